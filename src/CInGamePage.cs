/*
 * Runs one play session of a level. Start builds the background, buttons, level, chalk path and
 * labels, and may first show a tutorial or a time-trial start panel that holds play back. Once the
 * page is on stage, HandleUpdate runs every frame: it feeds the path's bar passes to the level,
 * advances the time-trial clock and checks whether the ok-bar count has reached the bar count.
 * When it has, the page decides whether honors were earned, records progress, and then either
 * reloads itself for the next time-trial level or shows an end panel whose events lead to replay,
 * the next level, trophies, score submission or another page. The flags _gameStartet, _gamePaused
 * and _gameEnded gate drawing, the clock and the end check, and _gameEnded makes the end handling
 * run once per page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page that takes single-touch callbacks. Touch and per-frame updates only reach it after
/// HandleAddedToStage has registered them.
/// </summary>
public class CInGamePage : CPage, FSingleTouchableInterface
{
	// Touch
	private Vector2 _oldTouchPosition;
	private Vector2 _touchPosition;

    /// <summary>
    /// When true, Start creates the FPS label and HandleUpdate writes the measured frame rate into
    /// it.
    /// </summary>
    private bool _enableFps = true;

    private FLabel _labelFps;
    /// <summary>
    /// Created only in time-trial mode, where HandleUpdate writes the running clock into it. In
    /// normal play it stays null.
    /// </summary>
    private FLabel _labelTimeTrial;

    /// <summary>
    /// Time.time of the last FPS sample. Because it starts at zero, the first sample is taken once
    /// Time.time reaches one second.
    /// </summary>
    private float _lastFPSUpdate;
    private int _frameCount;

    /// <summary>
    /// Holders for option and edit controls. The options and edit handlers toggle them so that at
    /// most one is in the game holder at a time.
    /// </summary>
    private FContainer _holderOptionButtons;
    private FContainer _holderEditButtons;

    private FButton _buttonOptions;
    private FButton _buttonEdit;

    /// <summary>
    /// The level's children are its bars, since every loop below casts each child to CBar.
    /// HandleUpdate therefore treats GetChildCount as the bar count.
    /// </summary>
    private CLevel _level;
    private CPointPath _pointPath;

    /// <summary>
    /// Gates the completion check in HandleUpdate. It is true from Start on.
    /// </summary>
    private bool _gameMode = true;
    /// <summary>
    /// Becomes true once a level's end handling has run, which also stops the time-trial clock.
    /// </summary>
    private bool _gameEnded = false;

    private FButton _buttonBack;
    private FButton _buttonReset;

    /// <summary>
    /// Analytics key such as "InGame 2-5" or "TimeTrial 2-5". Start begins a timed event with it,
    /// and the same key ends that event on completion or when leaving through Back.
    /// </summary>
    private string _eventID;

    private FLabel _labelLevel;

    /// <summary>
    /// Keyboard opened for the time-trial player name. HandleUpdate copies its text into
    /// _inGamePageInfo.
    /// </summary>
    private CKeyboard _keyboard;

    private FContainer _holderGame;

    /// <summary>
    /// False while the tutorial covers the level. The value is copied into the point path and set
    /// to true when the tutorial's fade-in finishes.
    /// </summary>
    private bool _gameStartet;

    /// <summary>
    /// Result panel for the last time-trial level. It is only created there, and the keyboard sync
    /// in HandleUpdate runs only while both it and _keyboard are set.
    /// </summary>
    private CInGamePageInfo _inGamePageInfo;

    private FButton _buttonPause;
    /// <summary>
    /// While true, the time-trial clock stops and the level-end check is skipped. The pause button
    /// sets it, and so does the time-trial start panel while it is shown.
    /// </summary>
    private bool _gamePaused;

    /// <summary>
    /// Set when the final time-trial screen opens with a trophy. After the last trophy, the next
    /// continue then shows the time result instead of leaving.
    /// </summary>
    private bool _timeTrialPrize;

    public CInGamePage() : base()
	{
    }

    public override void HandleAddedToStage()
    {
        // Registers for touches and per-frame updates. HandleRemovedFromStage undoes both, so a
        // page that leaves the stage stops updating and stops receiving touches.
        Futile.touchManager.AddSingleTouchTarget(this);
        Futile.instance.SignalUpdate += HandleUpdate;

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        Futile.touchManager.RemoveSingleTouchTarget(this);
        Futile.instance.SignalUpdate -= HandleUpdate;

        base.HandleRemovedFromStage();
    }

    public override void Start()
    {
        FSprite background = new FSprite("imgGameLevelBackground");
        background.anchorX = 0f;
        background.anchorY = 0f;
        // Stretches the background over the whole screen by scaling each axis by screen size over
        // texture size. The aspect ratio is not kept.
        background.scaleX = Futile.screen.width / background.textureRect.width;
        background.scaleY = Futile.screen.height / background.textureRect.height;
        AddChild(background);

        // Game
        _holderGame = new FContainer();
        // Everything in the game holder fades as one unit when alpha is tweened. The buttons added
        // directly to the page stay visible.
        AddChild(_holderGame);

        // Back
        _buttonBack = new FButton("buttonBack2_normal", "buttonBack2_over", "ClickSound");
        _buttonBack.anchorX = 0f;
        _buttonBack.anchorY = 0f;
        _buttonBack.x = CConsts.posButtonBack.x;
        _buttonBack.y = CConsts.posButtonBack.y;
        _buttonBack.SignalRelease += HandleButtonBackRelease;
        AddChild(_buttonBack);

        // Reset
        _buttonReset = new FButton("buttonReset2_normal", "buttonReset2_over", "ClickSound");
        _buttonReset.anchorX = 1f;
        _buttonReset.anchorY = 0f;
        // Right-anchored 60 units from the right edge, with its bottom at 1/32 of the screen
        // height.
        _buttonReset.x = Futile.screen.width - 60f;
        _buttonReset.y = Futile.screen.height * 0.03125f;
        _buttonReset.SignalRelease += HandleButtonResetRelease;
        AddChild(_buttonReset);

        // Assumes play starts right away. The tutorial branch below may override both values.
        _holderGame.alpha = 1f;
        _gameStartet = true;
        _inGamePageInfo = null;

        // The tutorial is never shown in time trials or when World is at or above MaxWorlds.
        // Otherwise it appears until TutorialDone is set, and again on a first try of any world
        // after the first.
        if (!CMain.instance.GameState.TimeTrial && CMain.instance.GameState.World < CGameState.MaxWorlds)
        {
            if (!CMain.instance.GameState.TutorialDone || (CMain.instance.GameState.World > 1 && CMain.instance.GameState.WorldFirstTry()))      // First world starting at (1-1)
            {
                // Hides the level and holds drawing back until the player leaves the tutorial.
                _holderGame.alpha = 0f;
                _gameStartet = false;

                CTutorialPageInfo pageInfoTut = CPageInfoFactories.CreateTutorialPageInfo();
                pageInfoTut.AddToContainer(this);

                int worldIndex = CMain.instance.GameState.World;
                CTutorialPage.SetPageInfo(pageInfoTut, worldIndex, 0);
                pageInfoTut.SlideIn(null);

                // Tutorial events carry their kind in eventArgs[0]. For "slide", eventArgs[1]
                // holds the new slide index, which is cast to int.
                pageInfoTut.EventHandler += delegate(CPageInfo sender, object[] eventArgs)
                {
                    if (eventArgs[0].ToString() == "slide")
                    {
                        CTutorialPage.SetPageInfo(pageInfoTut, worldIndex, (int)eventArgs[1]);
                    }
                    else if (eventArgs[0].ToString() == "play")
                    {
                        // TutorialDone is set before the slide-out, so the tutorial is not forced
                        // on the next visit. The level then fades in over 0.15 s.
                        CMain.instance.GameState.TutorialDone = true;
                        pageInfoTut.SlideOut(delegate() 
                        { 
                            pageInfoTut.RemoveFromContainer(); 
                            Go.to(_holderGame, 0.15f, new TweenConfig()
                                .setDelay(0f)
                                .setEaseType(EaseType.Linear)
                                .floatProp("alpha", 1f)
                                .onComplete(delegate(AbstractTween c)
                                {
                                    _gameStartet = true;
                                    // This reads _pointPath when the fade completes, not when the
                                    // handler is registered, so it reaches the path that Start
                                    // assigns further down.
                                    _pointPath.GameStartet = _gameStartet;
                                }));
                        });
                    }
                };
            }
        }

        // Level
        _level = new CLevel();
        _holderGame.AddChild(_level);
        // The level's bars exist from here on, and both the point path and the end check depend on
        // them.
        _level.LoadLevelFromAssets();

        // If timetrial, no point
        if (CMain.instance.GameState.TimeTrial && _level.Mark != null)
        {
            _level.Mark.RemoveFromContainer();
            _level.Mark = null;
        }

        // Point path
        _pointPath = new CPointPath("Images/imgChalkLine", _level);
        _pointPath.GameStartet = _gameStartet;
        _holderGame.AddChild(_pointPath);

        if (_enableFps)
        {
            _labelFps = new FLabel("DKCrayonCrumble", "30");
            _labelFps.scale = 0.8f;
            _labelFps.anchorX = 0f;
            _labelFps.x = Futile.screen.halfWidth + 200f;
            _labelFps.y = Futile.screen.height - 28f;
        }

        _gameMode = true;
        _gameEnded = false;
        _gamePaused = false;

        if (CMain.instance.GameState.TimeTrial)
        {
            // The label starts from the counter already held in game state when the page opens.
            _labelTimeTrial = new FLabel("DKCrayonCrumble", CUtils.FloatToTimeStr(CMain.instance.GameState.TimeTrialCounter));
            _labelTimeTrial.scale = 0.75f;
            _labelTimeTrial.x = Futile.screen.halfWidth;
            _labelTimeTrial.y = Futile.screen.height - 40f;
            _holderGame.AddChild(_labelTimeTrial);

            _buttonPause = new FButton("imgPause", "imgPause", "ClickSound");
            _buttonPause.x = Futile.screen.width - 25f;
            _buttonPause.y = Futile.screen.height - 20f;
            _buttonPause.anchorX = 1f;
            _buttonPause.anchorY = 1f;
            // Each press flips pause. While paused, reset and drawing are disabled, and
            // HandleUpdate stops both the clock and the end check.
            _buttonPause.SignalRelease += delegate(FButton button)
            {
                _gamePaused = !_gamePaused;
                _buttonReset.Enabled = !_gamePaused;

                if (_pointPath != null)
                {
                    _pointPath.Enabled = !_gamePaused;
                }
            };
            AddChild(_buttonPause);
        }

        // World name
        string worldName = CGameState.WorldNames[CMain.instance.GameState.World - 1];
        FLabel labelWorldName = new FLabel("DKCrayonCrumble", worldName);
        labelWorldName.anchorX = 0f;
        labelWorldName.anchorY = 1f;
        labelWorldName.x = 20f;
        labelWorldName.y = Futile.screen.height - 15f;
        labelWorldName.lineHeightDelta = 170f;
        _holderGame.AddChild(labelWorldName);

        // Level name
        string levelName = "Level " + CMain.instance.GameState.Level;
        // In time trials the label also shows the level count: Level 3 reads "Level 3 / " followed
        // by LevelsPerWorld.
        if (CMain.instance.GameState.TimeTrial)
        {
            levelName += " / " + CGameState.LevelsPerWorld;
        }
        _labelLevel = new FLabel("DKCrayonCrumble", levelName);
        _labelLevel.anchorX = 0f;
        _labelLevel.anchorY = 1f;
        _labelLevel.x = 20f;
        // Sits under the world name: it steps down 0.8 of its own text height plus the same
        // 15-unit top margin.
        _labelLevel.y = Futile.screen.height - (_labelLevel.textRect.height * 0.8f) - 15f;
        _labelLevel.lineHeightDelta = 170f;
        _holderGame.AddChild(_labelLevel);

        // Only the first level of a time trial shows the start panel. Clearing the flag stops
        // later levels, which reload this page, from showing it again.
        if (CMain.instance.GameState.TimeTrial && CMain.instance.GameState.TimeTrialFirstLevel)
        {
            CMain.instance.GameState.TimeTrialFirstLevel = false;

            _buttonReset.Enabled = false;

            // Each control is hidden by zero scale instead of being removed. The start panel's
            // handler can then restore it by setting the scale back to 1.
            if (_buttonOptions != null)
            {
                _buttonOptions.scale = 0f;
            }
            if (_buttonEdit != null)
            {
                _buttonEdit.scale = 0f;
            }
            if (_pointPath != null)
            {
                _pointPath.Enabled = false;
            }
            if (_holderOptionButtons != null)
            {
                _holderOptionButtons.scale = 0f;
            }
            if (_holderEditButtons != null)
            {
                _holderEditButtons.scale = 0f;
            }
            if (_buttonPause != null)
            {
                _buttonPause.scale = 0f;
            }

            CInGamePageInfo ingamePageInfo = CPageInfoFactories.CreateIngamePageInfo();
            // Added to the game holder, so the panel fades along with the level.
            ingamePageInfo.AddToContainer(_holderGame);

            ingamePageInfo.SetPageInfoTimeTrialStart(CGameState.WorldNames[CMain.instance.GameState.World - 1]);
            // Any event from the start panel unpauses play and restores the controls. The event
            // kind is not checked.
            ingamePageInfo.EventHandler += delegate(CPageInfo sender, object[] eventArgs)
            {
                _gamePaused = false;

                _buttonReset.Enabled = true;
                if (_buttonOptions != null)
                {
                    _buttonOptions.scale = 1f;
                }
                if (_buttonEdit != null)
                {
                    _buttonEdit.scale = 1f;
                }
                if (_pointPath != null)
                {
                    _pointPath.Enabled = true;
                }
                if (_holderOptionButtons != null)
                {
                    _holderOptionButtons.scale = 1f;
                }
                if (_holderEditButtons != null)
                {
                    _holderEditButtons.scale = 1f;
                }
                if (_buttonPause != null)
                {
                    _buttonPause.scale = 1f;
                }

                ingamePageInfo.SlideOut(delegate() { ingamePageInfo.RemoveFromContainer(); });
            };
            ingamePageInfo.SlideIn();

            // Paused while the start panel is up, so the clock does not run before the player
            // begins.
            _gamePaused = true;
        }

        if (!CMain.instance.GameState.TimeTrial)
        {
            // Alpha is still 1 only when no tutorial hid the level. In that case the level fades
            // in over 0.3 s here, while the tutorial path runs its own fade.
            if (_holderGame.alpha == 1f)
            {
                _holderGame.alpha = 0f;
                Go.to(_holderGame, 0.3f, new TweenConfig()
                    .setDelay(0f)
                    .floatProp("alpha", 1f)
                );
            }
        }

        // Keyboard
        _keyboard = null;

        // Stats event
        _eventID = "InGame";
        // Builds the key from mode, world and level. For example, a time trial at World 2, Level 5
        // gives "TimeTrial 2-5".
        if (CMain.instance.GameState.TimeTrial)
        {
            _eventID = "TimeTrial";
        }
        _eventID += " " + CMain.instance.GameState.World + "-" + CMain.instance.GameState.Level;
        // Starts a timed analytics event. LogEndTimedEvent with the same key ends it, either on
        // completion or through Back.
        CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.LogEventTimed, _eventID));
        CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.InGameStart, "Start"));
    }

    /// <summary>
    /// Runs every frame while the page is on stage. Its steps are: back key, name-keyboard sync,
    /// FPS, bar passes, the time-trial clock, and then the completion check, which does all
    /// end-of-level work once and sets _gameEnded.
    /// </summary>
    protected void HandleUpdate()
    {
        _frameCount++;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Passes null, so no button gets disabled, and otherwise leaves exactly as the Back
            // button does.
            HandleButtonBackRelease(null);
        }

        // Keyboard
        if (_keyboard != null && _inGamePageInfo != null)
        {
            // On Android the name is synced every frame while the keyboard is open. On other
            // platforms it is synced only once the keyboard reports done.
            if (_keyboard.done || (Application.platform == RuntimePlatform.Android && _keyboard.active))
            {
                // An empty entry shows "Enter name" as a prompt, except on Android, where the
                // field stays empty.
                if (_keyboard.text == string.Empty)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        _inGamePageInfo.SetPlayerName(string.Empty);
                    }
                    else
                    {
                        _inGamePageInfo.SetPlayerName("Enter name");
                    }
                }
                else if (_inGamePageInfo.GetPlayerName() != _keyboard.text)
                {
                    string playerName = _keyboard.text;
                    // Names are capped at 13 characters; a 16-character entry keeps its first 13.
                    // The cut text is written back to the keyboard as well, so both hold the same
                    // string and the comparison above stops firing.
                    playerName = playerName.Substring(0, Math.Min(playerName.Length, 13));
                    _keyboard.text = playerName;
                    _inGamePageInfo.SetPlayerName(playerName);
                }
            }
        }

        float timeNow = Time.time;
        // Frame rate is frames counted divided by elapsed time, sampled about once a second. For
        // example, 45 frames over 1.5 s shows "30".
        float timeDelta = timeNow - _lastFPSUpdate;
        if (timeDelta >= 1f)
        {
            if (_enableFps)
            {
                _labelFps.text = (_frameCount / timeDelta).ToString("0");
            }
            _frameCount = 0;
            _lastFPSUpdate = Time.time;
        }

        if (_pointPath != null && _level != null)
        {
            // Checks the path against the level's bars every frame. The count returned by the
            // follow-up call is discarded; only the call itself matters.
            bool passed = _pointPath.PassBars(_level);
            if (passed)
            {
                _level.GetBarOkCount();       // Force HandlePassed
            }
        }

        // Timetrial 
        if (CMain.instance.GameState.TimeTrial && !_gameEnded && !_gamePaused)
        {
            // Runs only in time trials, before the end and while not paused. The counter is
            // clamped so it never drops below zero.
            CMain.instance.GameState.TimeTrialCounter += Time.deltaTime;
            CMain.instance.GameState.TimeTrialCounter = Mathf.Max(CMain.instance.GameState.TimeTrialCounter, 0f);

            _labelTimeTrial.text = CUtils.FloatToTimeStr(CMain.instance.GameState.TimeTrialCounter);
        }

        // The level ends when the ok-bar count reaches the number of bars. With 3 bars and 3 ok it
        // ends; with 2 of 3 it does not. The > 0 test means a level with no bars never ends.
        if (_gameMode && _level.GetBarOkCount() > 0 && _level.GetBarOkCount() >= _level.GetChildCount())
        {
            if (!_gameEnded && !_gamePaused)
            {
                // Input is locked first, so nothing changes the path while the end panels are
                // shown.
                _buttonReset.Enabled = false;

                if (_buttonOptions != null)
                {
                    _buttonOptions.scale = 0f;
                }
                if (_buttonEdit != null)
                {
                    _buttonEdit.scale = 0f;
                }
                if (_pointPath != null)
                {
                    _pointPath.Enabled = false;
                }
                if (_holderOptionButtons != null)
                {
                    _holderGame.RemoveChild(_holderOptionButtons);
                }
                if (_holderEditButtons != null)
                {
                    _holderGame.RemoveChild(_holderEditButtons);
                }

                // Mark
                MarkType markCurrent = CMain.instance.GameState.GetLevelMark();
                // This check can only produce Honors or None.
                MarkType markNew = MarkType.None;

                bool addHonors = true;
                // Without a mark, which covers every time trial, honors are never given.
                if (_level.Mark != null)
                {
                    // End
                    Vector2 end = _pointPath.LastPassedPoint;
                    {
                        // Find last bar
                        bool foundBarStart = false;
                        CBar barLast = null;
                        // Finds the first bar, in child order, whose box contains the last passed
                        // point.
                        for (int i = 0; i < _level.GetChildCount(); ++i)
                        {
                            CBar bar = (CBar)_level.GetChildAt(i);
                            if (RMath.PointInBox(bar.From, bar.To, bar.Width, _pointPath.LastPassedPoint))
                            {
                                barLast = bar;
                                foundBarStart = true;
                                break;
                            }
                        }

                        // Get end point
                        if (foundBarStart)
                        {
                            bool foundPointEnd = false;
                            // Walks back from the newest path point down to index 1. It takes the
                            // first point that lies in no bar's box, which is the last place the
                            // line was outside all bars.
                            for (int i = _pointPath.GetPointCount() - 1; i > 0; --i)
                            {
                                foundPointEnd = true;
                                for (int j = 0; j < _level.GetChildCount(); ++j)
                                {
                                    CBar bar = (CBar)_level.GetChildAt(j);
                                    if (RMath.PointInBox(bar.From, bar.To, bar.Width, _pointPath.GetPointAt(i)))
                                    {
                                        foundPointEnd = false;
                                        break;
                                    }
                                }

                                if (foundPointEnd)
                                {
                                    end = _pointPath.GetPointAt(i);
                                    break;
                                }
                            }

                            // Bar pull
                            if (barLast == null)
                            {
                                Debug.Log("Error barLast is null!");
                            }
                            else
                            {
                                // Moves end toward the closest point on barLast's segment by 1.75
                                // bar widths. For example, a width of 8 shifts it 14 units toward
                                // the bar.
                                Vector2 barPull = RMath.GetClosetPoint(barLast.From, barLast.To, end, true);
                                end = end + ((barPull - end).normalized * (barLast.Width * 1.75f));
                            }
                        }
                    }

                    // Collision then we dont add honors
                    for (int i = 0; i < _level.GetChildCount(); ++i)
                    {
                        CBar bar = (CBar)_level.GetChildAt(i);
                        if (RMath.RayToLineSegmentIntersection(_level.Mark.x, _level.Mark.y, end.x, end.y, bar.From.x, bar.From.y, bar.To.x, bar.To.y))
                        {
                            addHonors = false;
                            break;
                        }
                    }
                }
                else
                {
                    addHonors = false;
                }

                // Honors
                if (addHonors)
                {
                    markNew = MarkType.Honors;
                }

                // Save new mark
                bool save = false;
                // Only an upgrade is saved. When markNew is None, it can only differ from a
                // current mark that is not None, and then the second condition fails. So current
                // None with new Honors saves, while current Honors with new None keeps Honors.
                // Time trials never store marks.
                if (markNew != markCurrent && (markNew == MarkType.Honors || markCurrent == MarkType.None))
                {
                    if (CMain.instance.GameState.TimeTrial == false)
                    {
                        CMain.instance.GameState.SetLevelMark(markNew);
                        save = true;
                    }
                }

                if (!CMain.instance.GameState.TimeTrial)
                {
                    // Normal levels record progress as soon as they are completed. The continue
                    // events below call AddProgress again.
                    CMain.instance.GameState.AddProgress(false);
                }

                if (save)
                {
                    // Written to disk only when the mark changed.
                    CMain.instance.GameState.SaveGame();
                }

                // Completion and the end of the timed event are reported for every finished level,
                // whether time trial or not.
                CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.InGameCompleted, "Completed"));
                CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.LogEndTimedEvent, _eventID));

                if (CMain.instance.GameState.TimeTrial)
                {
                    // Before the trial's last level, the page advances game state and reloads
                    // itself right away, with no end panel.
                    if (CMain.instance.GameState.Level < CGameState.LevelsPerWorld)
                    {
                        CMain.instance.GameState.TimeTrialNextLevel();
                        CMain.instance.GoToPage(CPageType.InGamePage, false);
                    }
                    else
                    {
                        // On the last trial level, every control, including Back, is locked while
                        // the result panels are shown.
                        _buttonBack.Enabled = false;
                        _buttonReset.Enabled = false;

                        if (_buttonOptions != null)
                        {
                            _buttonOptions.scale = 0f;
                        }
                        if (_buttonEdit != null)
                        {
                            _buttonEdit.scale = 0f;
                        }
                        if (_pointPath != null)
                        {
                            _pointPath.Enabled = false;
                        }
                        if (_holderOptionButtons != null)
                        {
                            _holderGame.RemoveChild(_holderOptionButtons);
                        }
                        if (_holderEditButtons != null)
                        {
                            _holderGame.RemoveChild(_holderEditButtons);
                        }
                        
                        // Tracking
                        CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.TimeTrialCompleted, "Completed"));

                        // Reuses the panel if one exists; otherwise creates it in the game holder.
                        if (_inGamePageInfo == null)
                        {
                            _inGamePageInfo = CPageInfoFactories.CreateIngamePageInfo();
                            _inGamePageInfo.AddToContainer(_holderGame);
                        }

                        _timeTrialPrize = false;

                        // Prize check
                        if (CMain.instance.GameState.PrizesAchieved.Count > 0)
                        {
                            _timeTrialPrize = true;

                            _inGamePageInfo.ClearSlide();
                            int prizeNum = CMain.instance.GameState.PrizesAchieved[0];
                            CMain.instance.GameState.PrizesAchieved.RemoveAt(0); 
                            _inGamePageInfo.SetPageInfoTrophy("imgPrize" + prizeNum, Color.black, "Congratulations\nYou earned a trophy", CPrizesPage.PrizesName[prizeNum - 1], CPrizesPage.PrizesText[prizeNum - 1]);
                        }
                        else
                        {
                            // With no trophy, the panel shows the total time, whether it is a
                            // personal best for this world, and a name prompt.
                            _inGamePageInfo.SetPageInfoTimeTrial(
                                CMain.instance.GameState.TimeTrialCounter,
                                CMain.instance.GameState.TimeTrialIsPersonalBest(CMain.instance.GameState.World, CMain.instance.GameState.TimeTrialCounter),
                                CGameState.WorldNames[CMain.instance.GameState.World - 1],
                                "Enter name"
                            );
                        }

                        // The panel's events run a sequence: the remaining trophies one at a time,
                        // then the time result if a trophy came first, and finally leaving for
                        // world select.
                        _inGamePageInfo.EventHandler += delegate(CPageInfo sender, object[] eventArgs)
                        {
                            if (eventArgs[0].ToString() == "continue")
                            {
                                if (CMain.instance.GameState.PrizesAchieved.Count > 0)
                                {
                                    _inGamePageInfo.FadeOut(
                                        delegate()
                                        {
                                            _inGamePageInfo.ClearSlide();
                                            int prizeNum = CMain.instance.GameState.PrizesAchieved[0];
                                            CMain.instance.GameState.PrizesAchieved.RemoveAt(0);
                                            _inGamePageInfo.SetPageInfoTrophy("imgPrize" + prizeNum, Color.black, "Congratulations\nYou earned a trophy", CPrizesPage.PrizesName[prizeNum - 1], CPrizesPage.PrizesText[prizeNum - 1]);
                                            _inGamePageInfo.FadeIn();
                                        }
                                    );
                                }
                                else if (_timeTrialPrize)
                                {
                                    _inGamePageInfo.FadeOut(
                                        delegate()
                                        {
                                            _timeTrialPrize = false;
                                            _inGamePageInfo.ClearSlide();
                                            _inGamePageInfo.SetPageInfoTimeTrial(
                                                CMain.instance.GameState.TimeTrialCounter,
                                                CMain.instance.GameState.TimeTrialIsPersonalBest(CMain.instance.GameState.World, CMain.instance.GameState.TimeTrialCounter),
                                                CGameState.WorldNames[CMain.instance.GameState.World - 1],
                                                "Enter name"
                                            );
                                            _inGamePageInfo.FadeIn();
                                        }
                                    );
                                }
                                else
                                {
                                    // Leaving through a plain continue still records the score
                                    // under the entered name before going to world select.
                                    CMain.instance.GameState.TimeTrialHighScoreSet(CMain.instance.GameState.World, CMain.instance.GameState.TimeTrialCounter, _inGamePageInfo.GetPlayerName());
                                    CMain.instance.GoToPage(CPageType.WorldSelectPage, true);
                                    _inGamePageInfo.SlideOut(delegate() { _inGamePageInfo.RemoveFromContainer(); });
                                }
                            }
                            else if (eventArgs[0].ToString() == "continueSubmit")
                            {
                                // Offered after a submit, where the score is already recorded, so
                                // this only leaves.
                                CMain.instance.GoToPage(CPageType.WorldSelectPage, true);
                                _inGamePageInfo.SlideOut(delegate() { _inGamePageInfo.RemoveFromContainer(); });
                            }
                            else if (eventArgs[0].ToString() == "submit")
                            {
                                // Records the score, shows a wait message, then sends it through
                                // Rest.Submit_Highscore. The callback fades in a success or
                                // failure message.
                                CMain.instance.GameState.TimeTrialHighScoreSet(CMain.instance.GameState.World, CMain.instance.GameState.TimeTrialCounter, _inGamePageInfo.GetPlayerName());
                                _inGamePageInfo.ClearSlide();
                                _inGamePageInfo.SetPageInfoTimeTrialSubmit(
                                    "Submitting your score\nPlease wait...",
                                    string.Empty,
                                    false
                                );
                                CMain.instance.Rest.Submit_Highscore(_inGamePageInfo.GetPlayerName(), delegate(Dictionary<string, object> dict, string error)
                                    {
                                        _inGamePageInfo.FadeOut(delegate()
                                        {
                                            _inGamePageInfo.ClearSlide();

                                            string messageTxt = "Your score has been succesfully submitted\nView High Scores to check your ranking";
                                            // A non-null error selects the failure text and image;
                                            // null selects success.
                                            if (error != null)
                                            {
                                                messageTxt = "Your score could not be submitted\nMake sure you are connected to the internet,\nthen try to submit again";
                                            }

                                            _inGamePageInfo.SetPageInfoTimeTrialSubmit(
                                                messageTxt,
                                                error == null ? "imgOK" : "imgFailed",
                                                true
                                            );
                                            _inGamePageInfo.FadeIn();
                                        });
                                    }
                                );
                            }
                            else if (eventArgs[0].ToString() == "playername")
                            {
                                // Any earlier keyboard is deactivated before a new one opens with
                                // the current name. HandleUpdate then copies the typed text into
                                // the panel.
                                if (_keyboard != null)
                                {
                                    _keyboard.active = false;
                                }
                                _keyboard = CKeyboard.Open(_inGamePageInfo.GetPlayerName(), false, false, false, true, "Enter name");
                            }
                        };
                        _inGamePageInfo.SlideIn();
                    }
                }
                else
                {
                    // Captured when the level ends. The handlers below use these values instead of
                    // reading game state again.
                    int world = CMain.instance.GameState.World;
                    int level = CMain.instance.GameState.Level;

                    CInGamePageInfo inGamePageInfo = CPageInfoFactories.CreateIngamePageInfo();
                    inGamePageInfo.AddToContainer(_holderGame);

                    // The end panel shows whether honors were earned on this play.
                    inGamePageInfo.SetPageInfoLevelEnd(world, level, markNew == MarkType.Honors, "Well Done", "You completed the level");
                    inGamePageInfo.EventHandler += delegate(CPageInfo sender, object[] eventArgs)
                    {
                        if (eventArgs[0].ToString() == "replay")
                        {
                            // Tracking
                            CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.InGameReplay, "Replay"));

                            // Replay fades the level out over 0.4 s and then reloads this page.
                            Go.to(_holderGame, 0.4f, new TweenConfig()
                                .setDelay(0f)
                                .setEaseType(EaseType.Linear)
                                .floatProp("alpha", 0f)
                                .onComplete(delegate(AbstractTween c)
                                {
                                    CMain.instance.GoToPage(CPageType.InGamePage, false);
                                }));
                            inGamePageInfo.SlideOut(delegate() { inGamePageInfo.RemoveFromContainer(); });
                        }
                        else if (eventArgs[0].ToString() == "continue")
                        {
                            // Pending trophies come first, one per continue, before anything else
                            // happens.
                            if (CMain.instance.GameState.PrizesAchieved.Count > 0)
                            {
                                inGamePageInfo.FadeOut(
                                    delegate()
                                    {
                                        inGamePageInfo.ClearSlide();
                                        int prizeNum = CMain.instance.GameState.PrizesAchieved[0];
                                        CMain.instance.GameState.PrizesAchieved.RemoveAt(0); 
                                        inGamePageInfo.SetPageInfoTrophy("imgPrize" + prizeNum, Color.black, "Congratulations\nYou earned a trophy", CPrizesPage.PrizesName[prizeNum - 1], CPrizesPage.PrizesText[prizeNum - 1]);
                                        inGamePageInfo.FadeIn();
                                    }
                                );
                            }
                            else if (level == CGameState.LevelsPerWorld)
                            {
                                CMain.instance.GameState.AddProgress(false);

                                inGamePageInfo.FadeOut(
                                    delegate()
                                    {
                                        string congrats = "Congratulations";
                                        string youCompleted = "You completed";
                                        string messageTxt = "and unlocked a new world.\nGo try it out";
                                        bool gameOver = CMain.instance.GameState.World >= CGameState.MaxWorlds;
                                        if (gameOver)
                                        {
                                            congrats = "Amazing!";
                                            youCompleted = "You completed the entire game";
                                            messageTxt = "On behalf of the entire Draw The Line team\nwe just want to thank you for playing our game\nand we hope you liked it.\nYou should check out Time Trial\nif you havn't done so already.";
                                        }

                                        inGamePageInfo.ClearSlide();
                                        inGamePageInfo.SetPageInfoWorldEnd(
                                            world,
                                            level,
                                            gameOver,
                                            congrats,
                                            youCompleted,
                                            messageTxt
                                        );
                                        inGamePageInfo.FadeIn();
                                    }
                                );
                            }
                            else
                            {
                                // On other levels, continue records progress, fades out and
                                // reloads this page, which then plays whatever level game state
                                // now holds.
                                CMain.instance.GameState.AddProgress(true);
                                Go.to(_holderGame, 0.4f, new TweenConfig()
                                    .setDelay(0f)
                                    .setEaseType(EaseType.Linear)
                                    .floatProp("alpha", 0f)
                                    .onComplete(delegate(AbstractTween c)
                                    {
                                        CMain.instance.GoToPage(CPageType.InGamePage, false);
                                    })
                                );
                                inGamePageInfo.SlideOut(delegate() { inGamePageInfo.RemoveFromContainer(); });
                            }
                        }
                        else if (eventArgs[0].ToString() == "worldContinue")
                        {
                            // From the world-end panel this records progress and goes to world
                            // select. gameContinue does the same but returns to the main menu.
                            CMain.instance.GameState.AddProgress(true);

                            CMain.instance.GoToPage(CPageType.WorldSelectPage, true);
                            inGamePageInfo.SlideOut(delegate() { inGamePageInfo.RemoveFromContainer(); });
                        }
                        else if (eventArgs[0].ToString() == "gameContinue")
                        {
                            CMain.instance.GameState.AddProgress(true);

                            CMain.instance.GoToPage(CPageType.MainMenuPage, true);
                            inGamePageInfo.SlideOut(delegate() { inGamePageInfo.RemoveFromContainer(); });
                        }
                    };
                    inGamePageInfo.SlideIn();
                }

                // Stars on top
                CPrizeSprite.MoveAllToTop(this);

                // Set last, so this block runs only once even though the completion condition
                // stays true on later frames.
                _gameEnded = true;
            }
        }
    }

    private void HandleButtonResetRelease(FButton button)
    {
        // Tracking
        CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.InGameReset, "Reset"));

        // Fades only the path out over 0.4 s, then clears it, restores its alpha and resets the
        // level's portals. The bars stay and drawing starts over.
        Go.to(_pointPath, 0.4f, new TweenConfig()
            .setDelay(0f)
            .setEaseType(EaseType.Linear)
            .floatProp("alpha", 0f)
            .onComplete(delegate(AbstractTween c)
            {
                _pointPath.Reset();
                _pointPath.alpha = 1f;
                _level.ResetPortals();
            })
        );
    }

    private void HandleButtonBackRelease(FButton button)
    {
        // Disables the pressed button so it cannot fire twice. The Escape key passes null and
        // skips this.
        if (button != null)
        {
            button.Enabled = false;
        }

        // Tracking
        CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.LogEndTimedEvent, _eventID));

        // Time trials return to world select; normal play returns to level select.
        if (CMain.instance.GameState.TimeTrial)
        {
            CMain.instance.GoToPage(CPageType.WorldSelectPage, true);
        }
        else
        {
            CMain.instance.GoToPage(CPageType.LevelSelectPage, true);
        }
    }

    private void HandleButtonOptionsRelease(FButton button)
    {
        // Toggles the options holder. Hiding it turns drawing back on; showing it removes the edit
        // holder and turns drawing off. Level editing is off either way, and both holders must
        // exist before this runs.
        if (_holderOptionButtons.container != null)
        {
            _holderOptionButtons.RemoveFromContainer();

            _level.EnableEdit(false);
            _pointPath.Enabled = true;
        }
        else
        {
            _holderEditButtons.RemoveFromContainer();
            _holderGame.AddChild(_holderOptionButtons);

            _level.EnableEdit(false);
            _pointPath.Enabled = false;
        }
    }

    private void HandleButtonEditRelease(FButton button)
    {
        // Toggles the edit holder in the same way. Only showing it turns level editing on, and
        // drawing stays off while it is shown.
        if (_holderEditButtons.container != null)
        {
            _holderEditButtons.RemoveFromContainer();

            _level.EnableEdit(false);
            _pointPath.Enabled = true;
        }
        else
        {
            _holderOptionButtons.RemoveFromContainer();
            _holderGame.AddChild(_holderEditButtons);

            _level.EnableEdit(true);
            _pointPath.Enabled = false;
        }
    }

    // Interface implementation

    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Records where the touch started and returns false for every touch.
        _oldTouchPosition = touch.position;
        return false;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        // Each move stores the midpoint between the new position and the last stored one, which
        // smooths the motion. For example, a last point of (0,0) and a touch at (100,40) give
        // (50,20).
        _touchPosition = (touch.position * 0.5f) + (_oldTouchPosition * 0.5f);
        _oldTouchPosition = _touchPosition;
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        // Zeroed when the touch ends; the cancel handler does the same.
        _oldTouchPosition.Set(0f, 0f);
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        _oldTouchPosition.Set(0f, 0f);
    }
}
