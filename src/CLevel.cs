/*
 * Holds one puzzle level as a display container whose children are bars, loads it from a text
 * resource and, in edit mode, lets touches move, delete, twin and place things on it.
 * LoadLevelFromAssets picks the file from the world and level in the game state, splits it into
 * lines and hands them to LoadLevel, which rebuilds the bars through AddNewBar plus an honors mark
 * sprite and a lazily created portal group. SaveLevel writes the same Shape, Mark and Portal line
 * format back out. The edit mode type is state shared by the touch handlers: Began arms a tool or
 * acts, Moved drags, and Ended or Canceled disarm most tools.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CLevel : FContainer, FSingleTouchableInterface
{
    /// <summary>
    /// Static pixle to grid conversion for Level Editing
    /// </summary>
    public static float GridX = 5;
    /// <summary>
    /// Both grid steps are static, so they are shared by every level; portal placement and move
    /// mode snap with them by truncating toward zero.
    /// </summary>
    public static float GridY = 5;
    
    /// <summary>
    /// Edit mode
    /// </summary>
    public enum EditModeTypes 
    {
        /// <summary>
        /// None means no tool is armed: in edit mode a touch focuses the bar under it so Moved can
        /// drag it.
        /// </summary>
        None,
        /// <summary>
        /// move, delete, honor and portal are one-shot tools that fall back to None when the touch
        /// ends; twin stays armed.
        /// </summary>
        move,
        delete,
        honor,
        portal,
        twin
    }

    /// <summary>
    /// How many bars are ok?
    /// </summary>
    public int GetBarOkCount()
    {
        // Every child is cast to CBar, which holds because the mark and portals are added through
        // _container rather than this level's AddChild.
        int barOkCount = 0;
        for (int i = 0; i < GetChildCount(); i++)
        {
            CBar bar = (CBar)GetChildAt(i);
            if (bar.StatusOk())
            {
                barOkCount++;
            }
        }
        return barOkCount;
    }
    
    /// <summary>
    /// How many bars has an error?
    /// </summary>
    public int GetBarErrorCount()
    {
        int barErrorCount = 0;
        for (int i = 0; i < GetChildCount(); i++)
        {
            CBar bar = (CBar)GetChildAt(i);
            if (bar.StatusError())
            {
                barErrorCount++;
            }
        }
        return barErrorCount;
    }
    
    /// <summary>
    /// Edit mode type
    /// </summary>
    private EditModeTypes _editModeType;
    /// <summary>
    /// _touchPosition is the smoothed touch point, and _oldTouchPosition is the previous smoothed
    /// point that Moved averages against.
    /// </summary>
    private Vector2 _touchPosition;
    private Vector2 _oldTouchPosition;
    private bool _editMode;
    private CBar _focusedBar;
    /// <summary>
    /// Honors Mark
    /// </summary>
    private FSprite _mark;
    /// <summary>
    /// Anchor for move mode: the last grid-snapped touch point, so each Moved step shifts the bars
    /// only by the distance since the previous step.
    /// </summary>
    private Vector2 _editModeMoveAllOffset;

    /// <summary>
    /// Created lazily on the first portal line, the first portal edit or the first read of Portals.
    /// </summary>
    private CPortals _portals;

    /// <summary>
    /// Constructor
    /// </summary>
    public CLevel()
    {
        // A new level starts with no tool armed and nothing focused; edit mode itself stays off
        // until EnableEdit.
        _editModeType = EditModeTypes.None;
        _focusedBar = null;
    }

    /// <summary>
    /// Reset
    /// </summary>
    public void Reset()
    {
        // This clears the armed tool but leaves _editMode as it was.
        _focusedBar = null;
        _editModeType = EditModeTypes.None;
        RemoveAllChildren();
        if(_mark != null)
        {
            // The mark and portals are detached from whatever container holds them before the
            // references are dropped, so they do not stay on screen.
            _mark.RemoveFromContainer();
            _mark = null;
        }
        if(_portals != null)
        {
            _portals.RemoveFromContainer();
            _portals = null;
        }
    }
    
    /// <summary>
    /// Reset
    /// </summary>
    public void ResetPortals()
    {
        if(_portals == null)
        {
            return;
        }
        // Portals are kept, only switched off, so a level can be replayed without rebuilding them.
        for (int i = 0; i < _portals.GetChildCount(); i++) // Loop child portals
        {
            CPortal portal = (CPortal)_portals.GetChildAt(i);
            portal.Active = false;
            portal.Effect = false;
        }
    }
    
    /// <summary>
    /// Load level from assets
    /// </summary>
    public void LoadLevelFromAssets()
    {
        // The current world and level are normalised first, so the file name below is built from
        // wrapped values.
        CMain.instance.GameState.GetLevel(true);

        TextAsset textAsset;
        while (true)
        {
            string levelFilename = "Levels/World" + CMain.instance.GameState.World + "/level"+ CMain.instance.GameState.World + "-" + CMain.instance.GameState.Level;
            textAsset = (TextAsset)Resources.Load(levelFilename, typeof(TextAsset));
            if (textAsset == null)
            {
                Debug.Log("Couldn't find level file " + levelFilename);
                // A missing file moves on to the next level. From level 15 of world 2, level 16 is
                // tried next, then 17 exceeds 16, so the search goes to world 3 level 1. Past
                // world 3 it wraps to world 1.
                CMain.instance.GameState.Level++;

                // Check level exists
                if (CMain.instance.GameState.Level > 16)
                {
                    CMain.instance.GameState.Level = 1;
                    CMain.instance.GameState.World++;
                    if (CMain.instance.GameState.World > 3)
                    {
                        CMain.instance.GameState.World = 1;
                    }
                }
            }
            else
            {
                break;
            }
        }

        // The text is split on "\n" first. For a file with "\r\n" endings, that leaves a trailing
        // "\r" on each line, which the Trim in LoadLevel removes. The other separators are tried
        // only when a split yields one line or none.
        string[] lines = textAsset.text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length <= 1)
        {
            lines = textAsset.text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        if (lines.Length <= 1)
        {
            lines = textAsset.text.Split(new string[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
        }
        if (lines.Length <= 1)
        {
            // A file that still splits into one line or fewer is rejected, so a level needs at
            // least two non-empty lines.
            throw new Exception("Your level file is messed up");
        }
        LoadLevel(lines);
    }

    /// <summary>
    /// Loads a level from the device's file system.
    /// </summary>
    [System.Obsolete("Don't use this! It is never called (for safety reasons)")]
    public void LoadLevelDialog()
    {
    }

    /// <summary>
    /// Load Level
    /// </summary>
    /// <param name='lines'>
    /// Lines.
    /// </param>
    private void LoadLevel(string[] lines)
    {
        // This clears the same things as Reset but keeps the armed edit tool.
        _focusedBar = null;
        RemoveAllChildren();
        if(_mark != null)
        {
            _mark.RemoveFromContainer();
            _mark = null;
        }
        if(_portals != null)
        {
            _portals.RemoveFromContainer();
            _portals = null;
        }    

        // Add device offset
        float offset = (Futile.screen.height - 480.0f) / 2.0f;

        // Example offset: a screen 568 high gives (568 - 480) / 2 = 44, which is added to every
        // loaded y so the 480-high layout sits centred.
        foreach (string line in lines)
        {
            if (line == null) break;

            string l = line.Trim();
            if (l != string.Empty)
            {
                // Lines without '=' are skipped. The text before '=' only has to start with Shape,
                // Mark or Portal, and any other prefix is ignored.
                int index = l.IndexOf("=");
                if (index < 0) continue;

                if (l.StartsWith("Shape"))
                {
                    l = l.Substring(index + 1);

                    // Create the new bar
                    CBar bar = CBar.LoadBar(l, offset);

                    // Add bar to level
                    AddNewBar(bar);
                }
                else if (l.StartsWith("Mark"))
                {
                    l = l.Substring(index + 1);
                    Vector2 position = new Vector2(100, 100 + offset);
                    try
                    {
                        // Field 0 is ignored, and x and y are read from fields 1 and 2 with the
                        // invariant culture, matching the "0," prefix and the format SaveLevel
                        // writes. A line that fails to parse is logged and skipped.
                        string[] shArray = l.Split(new char[] { ',' });
                        position.x = Convert.ToSingle(shArray[1], CultureInfo.InvariantCulture);
                        position.y = Convert.ToSingle(shArray[2], CultureInfo.InvariantCulture) + offset;
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Exception: " + e);
                        continue;
                    }
                    // The mark goes into _container, not AddChild, so the bar-only child list is
                    // kept.
                    _mark = new FSprite("markHonorsInGame");
                    _mark.x = position.x;
                    _mark.y = position.y;
                    _container.AddChild(_mark);
                }
                else if (l.StartsWith("Portal"))
                {
                    l = l.Substring(index + 1);
                    Vector2 position = new Vector2(100, 100 + offset);
                    try
                    {
                        string[] shArray = l.Split(new char[] { ',' });
                        position.x = Convert.ToSingle(shArray[1], CultureInfo.InvariantCulture);
                        position.y = Convert.ToSingle(shArray[2], CultureInfo.InvariantCulture) + offset;
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Exception: " + e);
                        continue;
                    }
                    if(_portals == null)
                    {
                        _portals = new CPortals("imgPortal1", "imgPathStart1","Images/imgPortalFull");
                        _container.AddChild(_portals);
                    }
                    _portals.AddPortal(position.x, position.y);                    
                }
            }
        }

        // Update portals, and add portals to container
        if(_portals != null)
        {
            // Once all portal lines are read, the portals are updated against this level. The
            // level is then moved to the top of its container's draw order.
            _portals.UpdatePortals(this);
            _portals.AddPortalsToContainer(_portals);
            this.MoveToTop();
        }
    }

    
    /// <summary>
    /// Save Level to file
    /// </summary>
    public void SaveLevel()
    {
        System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
        for (int i = 0; i < GetChildCount(); i++)
        {
            // The bars are written first and in child order, then the mark and the portals, each
            // coordinate to one decimal. Saved y values include the screen offset added at load.
            lines.Add("Shape=" + ((CBar)GetChildAt(i)).SaveBar());
        }
        if (_mark != null)
        {
            lines.Add("Mark=0," + _mark.x.ToString("0.0", CultureInfo.InvariantCulture) + "," + _mark.y.ToString("0.0", CultureInfo.InvariantCulture));
        }
        for (int i = 0; _portals != null && i < _portals.GetChildCount(); i++)
        {
            lines.Add("Portal=0," + _portals.GetChildAt(i).x.ToString("0.0", CultureInfo.InvariantCulture) + "," + _portals.GetChildAt(i).y.ToString("0.0", CultureInfo.InvariantCulture));
        }

        // The file goes under the persistent data path, not Resources, so Resources.Load in
        // LoadLevelFromAssets does not read it back. CreateDirectory makes the World folder first
        // so that WriteAllLines does not fail on a missing directory.
        string levelFilename = "Levels/World" + CMain.instance.GameState.World + "/level" + CMain.instance.GameState.World + "-" + CMain.instance.GameState.Level + ".txt";
        string path = System.IO.Path.Combine(Application.persistentDataPath, levelFilename);
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        System.IO.File.WriteAllLines(path, lines);
    }

    /// <summary>
    /// Enable Edit
    /// </summary>
    /// <param name='enableEdit'>
    /// Enable edit.
    /// </param>
    public void EnableEdit(bool enableEdit)
    {
        // Turning edit mode on or off always disarms the current tool.
        _editMode = enableEdit;
        _editModeType = EditModeTypes.None;
    }

    /// <summary>
    /// Set Edit Mode.
    /// </summary>
    /// <param name='editModeType'>
    /// Edit mode.
    /// </param>
    public void SetEditMode(EditModeTypes editModeType)
    {
        // Tools can be armed only while edit mode is on.
        if (!_editMode) return;
        _editModeType = editModeType;
    }

    /// <summary>
    /// Honors Mark Sprite
    /// </summary>
    public FSprite Mark
    {
        get
        {
            return _mark;
        }
        set
        {
            // Only the reference changes; the sprite is neither added to nor removed from any
            // container here.
            if (value == _mark) return;
            _mark = value;
        }
    }

    /// <summary>
    /// Add new bar.
    /// </summary>
    /// <param name='barType'>
    /// Bar type.
    /// </param>
    public void AddNewBar(CBar.BarTypes barType)
    {
        // Create a new bar
        CBar bar = new CBar(new Vector2(200, 200), new Vector2(400, 200), 10, barType, false);

        // Add bar to level
        AddNewBar(bar);
    }
    
    /// <summary>
    /// Add new bar.
    /// </summary>
    /// <param name='bar'>
    /// Bar.
    /// </param>
    public void AddNewBar(CBar bar)
    {
        // Nothing to add
        if(bar == null)
        {
            return;
        }

        // Handle locks first
        if (bar.GetBarType() == CBar.BarTypes.Lock)
        {
            // Pair ids are computed before the new bar is added, so it never counts itself.
            // Example: with locks paired 1 and 2, a new lock gets 3 and partners with any key
            // already holding pair 3.
            int highest_id = 0;
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar otherbar = (CBar)GetChildAt(i);
                if (otherbar.GetBarType() == CBar.BarTypes.Lock)
                {
                    highest_id = Math.Max(otherbar.Pair, highest_id);
                }
            }

            bar.Pair = highest_id + 1;
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar otherbar = (CBar)GetChildAt(i);
                if (otherbar.GetBarType() == CBar.BarTypes.Key)
                {
                    if (otherbar.Pair == bar.Pair)
                    {
                        // Set up partner status
                        bar.Partner = otherbar;
                        otherbar.Partner = bar;
                    }
                }
            }
        }
        
        // Then keys
        if (bar.GetBarType() == CBar.BarTypes.Key)
        {
            // Keys mirror the lock numbering, so the nth lock and the nth key added end up
            // partners whichever comes first.
            int highest_id = 0;
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar otherbar = (CBar)GetChildAt(i);
                if (otherbar.GetBarType() == CBar.BarTypes.Key)
                {
                    highest_id = Math.Max(otherbar.Pair, highest_id);
                }
            }

            bar.Pair = highest_id + 1;
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar otherbar = (CBar)GetChildAt(i);
                if (otherbar.GetBarType() == CBar.BarTypes.Lock)
                {
                    if (otherbar.Pair == bar.Pair)
                    {
                        // Set up partner status
                        bar.Partner = otherbar;
                        otherbar.Partner = bar;
                    }
                }
            }
        }

        // Then twins
        if (bar.TwinEnabled)
        {
            // A twin-enabled bar is linked to every other twin-enabled child. With several of
            // them, its own partner ends up as the last one in child order.
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar otherbar = (CBar)GetChildAt(i);
                if (otherbar.TwinEnabled && bar != otherbar)
                {
                    otherbar.TwinPartner = bar;
                    bar.TwinPartner = otherbar;
                }
            }
        }

        // Add bar to level
        bar.Level = this;
        // Level is set before AddChild so the bar knows its owner as soon as it is in the
        // container.
        AddChild(bar);
    }

    /// <summary>
    /// Portals in this level
    /// </summary>
    public CPortals Portals
    {
        // Reading this property creates an empty portal group if there is none, so it never
        // returns null.
        get
        {
            if(_portals == null)
            {
                _portals = new CPortals("imgPortal1", "imgPathStart1","Images/imgPortalFull");
                _container.AddChild(_portals);
            }

            return _portals;
        }
    }

    /// <summary>
    /// Handle added to stage
    /// </summary>
    public override void HandleAddedToStage()
    {
        // The level receives touches only while it is on stage; removal unregisters it.
        Futile.touchManager.AddSingleTouchTarget(this);
        base.HandleAddedToStage();
    }

    /// <summary>
    /// Handle removed from stage
    /// </summary>
    public override void HandleRemovedFromStage()
    {
        Futile.touchManager.RemoveSingleTouchTarget(this);
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Handle Single Touch Began
    /// </summary>
    /// <param name='touch'>
    /// Touch.
    /// </param>
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Outside edit mode no branch below claims the touch, and the method returns false.
        _touchPosition = touch.position;
        _oldTouchPosition = _touchPosition;

        if (_editMode)
        {
            if (_editModeType == EditModeTypes.None || _editModeType == EditModeTypes.delete)
            {
                if (_focusedBar == null)
                {
                    if (_editModeType == EditModeTypes.delete)
                    {
                        if(_mark != null)
                        {
                            // The hit box is the sprite's local rect shifted by its position.
                            if (RMath.IsInBox(new Vector2(_mark.x + _mark.localRect.x, _mark.y + _mark.localRect.y), new Vector2(_mark.x + _mark.localRect.x + _mark.width, _mark.y + _mark.localRect.y + _mark.height), _touchPosition))
                            {
                                _mark.RemoveFromContainer();
                                _mark = null;
                                return true;
                            }
                        }
                        if (_portals != null)
                        {
                            CPortal portal = _portals.HitPortals(_touchPosition);
                            if (portal != null)
                            {
                                // A hit portal is removed but the touch goes on, so a bar under it
                                // can be deleted by the same touch.
                                portal.RemoveFromContainer();
                            }
                        }
                    }
                    for (int i = 0; i < GetChildCount(); i++)
                    {
                        CBar bar = (CBar)GetChildAt(i);
                        // The first bar in child order whose Press reports a hit wins. In None
                        // mode it stays focused for Moved to drag. In delete mode it is removed,
                        // released and the tool is disarmed.
                        if (bar.Press(_touchPosition.x, _touchPosition.y))
                        {
                            // Bar is focused
                            _focusedBar = bar;
                            if (_editModeType == EditModeTypes.delete)
                            {
                                RemoveChild(_focusedBar);
                                _focusedBar.Release();
                                _focusedBar = null;
                                _editModeType = EditModeTypes.None;
                            }

                            return true;
                        }
                    }
                }
            }
        }

        if (_editMode && _editModeType == EditModeTypes.twin)
        {
            CBar origbar = null;
            CBar bar = null;
            // Find first
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar childbar = (CBar)GetChildAt(i);
                // The first loop does not stop on a bar that is not twinned, so the last such hit
                // in child order is chosen. Touching a bar that is already twinned unlinks both
                // sides and ends the search.
                if (RMath.PointInBox(childbar.From, childbar.To, childbar.Width, touch.position))
                {
                    origbar = childbar;
                    if (origbar.TwinEnabled)
                    {
                        // Remove twin
                        if (origbar.TwinPartner != null)
                        {
                            origbar.TwinPartner.TwinPartner = null;
                        }
                        origbar.TwinEnabled = false;
                        origbar.TwinPartner = null;
                        origbar = null;
                        break;
                    }
                }
            }

            // Find Second
            if (origbar != null)
            {
                for (int i = 0; i < GetChildCount(); i++)
                {
                    CBar checkbar = (CBar)GetChildAt(i);
                    // Only an unpartnered twin-enabled bar can become the partner. If any other
                    // twin bar already has a partner, nothing is linked. If none exists, the
                    // touched bar is enabled with a null partner and waits. Example: touch A, then
                    // touch B, and A and B become twins.
                    if (checkbar.TwinEnabled && origbar != checkbar)
                    {
                        bar = checkbar;
                        if(checkbar.TwinPartner != null)
                        {
                            origbar = null;
                            break;
                        }
                    }
                }
            }

            // Make them twins
            if (origbar != null)
            {
                origbar.TwinEnabled = true;
                origbar.TwinPartner = bar;
                if (bar != null)
                {
                    bar.TwinPartner = origbar;
                }
                // Only a successful link disarms the twin tool; an unlink or a cancelled link
                // leaves it armed and falls through.
                _editModeType = EditModeTypes.None;
                return true;
            }
        }

        if (_editMode && _editModeType == EditModeTypes.move)
        {
            // Move mode only records the anchor here; the bars shift in Moved.
            _editModeMoveAllOffset = _touchPosition;
            return true;
        }

        if (_editMode && _editModeType == EditModeTypes.honor)
        {
            if (_mark == null)
            {
                _mark = new FSprite("markHonorsInGame");
                _container.AddChild(_mark);
            }

            _mark.x = _touchPosition.x;
            _mark.y = _touchPosition.y;

            return true;
        }

        if (_editMode && _editModeType == EditModeTypes.portal)
        {
            // Add portal if they don't exist
            if (_portals == null)
            {
                _portals = new CPortals("imgPortal1", "imgPathStart1","Images/imgPortalFull");
                _container.AddChild(_portals);
            }

            // Augmet to grid
            var posTemp = _touchPosition;
            // Example: x = 123.7 with GridX 5 gives (int)24.74 = 24, times 5 = 120.
            posTemp.x = (int)(posTemp.x/GridX)*GridX;
            posTemp.y = (int)(posTemp.y/GridY)*GridY;
            _portals.AddPortal(posTemp.x, posTemp.y);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handle Single Touch Moved
    /// </summary>
    /// <param name='touch'>
    /// Touch.
    /// </param>
    public void HandleSingleTouchMoved(FTouch touch)
    {
        // Avoid jerky bar movements
        _touchPosition = (touch.position * 0.5f) + (_oldTouchPosition * 0.5f);
        // Each point is half the raw touch and half the previous smoothed point. Example: previous
        // (100,100) and a touch at (110,100) give (105,100).
        _oldTouchPosition = _touchPosition;
        
        if (_editModeType == EditModeTypes.None && _focusedBar != null)
        {
            _focusedBar.Press(_touchPosition.x, _touchPosition.y);
        }

        if (_editModeType == EditModeTypes.move)
        {
            Vector2 diff;
            Vector2 pos = _touchPosition;
            // Both the touch point and the difference are snapped, so bars move in whole grid
            // steps. Only bars move; the mark and portals stay put.
            pos.x = (int)(pos.x/GridX)*GridX;
            pos.y = (int)(pos.y/GridY)*GridY;
            diff = pos - _editModeMoveAllOffset;
            diff.x = (int)(diff.x/GridX)*GridX;
            diff.y = (int)(diff.y/GridY)*GridY;
            _editModeMoveAllOffset = pos;
            for (int i = 0; i < GetChildCount(); i++)
            {
                CBar bar = (CBar)GetChildAt(i);

                bar.Move(diff);
            }
        }
        
        if(_editModeType == EditModeTypes.honor)
        {
            if(_mark != null)
            {
                _mark.x = _touchPosition.x;
                _mark.y = _touchPosition.y;
            }
        }
    }

    /// <summary>
    /// Handle Single Touch Ended
    /// </summary>
    /// <param name='touch'>
    /// Touch.
    /// </param>
    public void HandleSingleTouchEnded(FTouch touch)
    {
        // Began reseeds the old position, so this reset does not affect the next touch's
        // smoothing.
        _oldTouchPosition.Set(0, 0);

        if (_editModeType == EditModeTypes.None && _focusedBar != null)
        {
            _focusedBar.Release();
            _focusedBar = null;
        }

        // Twin is left armed so several twin edits can follow without re-arming.
        if (_editModeType == EditModeTypes.move || _editModeType == EditModeTypes.delete || _editModeType == EditModeTypes.honor || _editModeType == EditModeTypes.portal)
        {
            _editModeType = EditModeTypes.None;
        }
    }

    /// <summary>
    /// Handle Single Touch Canceled
    /// </summary>
    /// <param name='touch'>
    /// Touch.
    /// </param>
    public void HandleSingleTouchCanceled(FTouch touch)
    {
        _oldTouchPosition.Set(0, 0);

        // Unlike Ended, any focused bar is released whatever tool is armed; only move, delete and
        // honor are disarmed here.
        if (_focusedBar != null)
        {
            _focusedBar.Release();
            _focusedBar = null;
        }

        if (_editModeType == EditModeTypes.move || _editModeType == EditModeTypes.delete || _editModeType == EditModeTypes.honor)
        {
            _editModeType = EditModeTypes.None;
        }
    }
}
