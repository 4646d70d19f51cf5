/*
 * Scrolls a row of nodes horizontally one page at a time, with page dots and previous/next buttons
 * beneath. AddItem places each node one ItemsSpace further right and grows the page count, which
 * rebuilds the dots. The arrow buttons and drags only set _targetProgress. Every frame
 * HandleUpdate eases the fractional page _currentProgress toward it, shifts the item holder to
 * match, hides off-screen items and refreshes the dots when the rounded page changes. The touch
 * handlers feed drag deltas into that loop and pass taps through to item buttons.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CScrollHolder : FContainer, FSingleTouchableInterface
{
    /// <summary>
    /// Movement in points below which a drag still counts as a tap on an item button, and at or
    /// above which a release counts as a flick.
    /// </summary>
    private const Int32 TouchSensibility = 3;
    /// <summary>
    /// Cap on the per-frame drag delta, in points, before it is converted to pages.
    /// </summary>
    private const Int32 MaxSlideSpeed = 75;

    public float ItemsSpace
    {
        get
        {
            return _itemsSpace;
        }
        set
        {
            if (value != _itemsSpace)
            {
                // Every item already added is moved to its own page at the new spacing.
                for (Int32 i = 0; i < MaxProgress; i++)
                    _holderItems.GetChildAt(i).x += i * (value - _itemsSpace);

                _itemsSpace = value;
            }
        }
    }

    /// <summary>
    /// Number of pages, kept equal to the item count by AddItem and RemoveItem; setting it rebuilds
    /// every dot and re-enables the arrows for the current target.
    /// </summary>
    private Int32 MaxProgress
    {
        get
        {
            return _maxProgress;
        }
        set
        {
            if (value != _maxProgress)
            {
                _maxProgress = value;

                _holderSpriteProgress.RemoveAllChildren();
                _spriteProgress = new List<FSprite>();

                // Half the 33-point spacing for each dot after the first, so the row is centred.
                Single x = Futile.screen.halfWidth - (16.5f * (_maxProgress - 1)); //Center sprites depending on total number

                for (Int32 i = 0; i < _maxProgress; i++)
                {
                    FSprite temp = new FSprite("imgWorldSelectEmptyDot");
                    temp.x = x + (i * 33f);
                    temp.y = Futile.screen.halfHeight - 150f;

                    if ((i + 1) == _targetProgress)
                        temp.element = Futile.atlasManager.GetElementWithName("imgWorldSelectDotFull"); //imgWorldSelectDotFull
                        
                    _holderSpriteProgress.AddChild(temp);
                    _spriteProgress.Add(temp);
                }

                _buttonSliderLeft.Enabled = _targetProgress > 1;
                _buttonSliderRight.Enabled = _targetProgress < _maxProgress;
            }
        }
    }

    public Boolean ShowProgress
    {
        get
        {
            return _showProgress;
        }
        set
        {
            if (_showProgress != value)
            {
                _showProgress = value;
            }
        }
    }

    /// <summary>
    /// Setting it also sets _currentProgress, so the view jumps with no easing; the dots refresh on
    /// the next frame when the rounded page differs from the previous frame's.
    /// </summary>
    public Int32 TargetProgress
    {
        get
        {
            return _targetProgress;
        }
        set
        {
            if (_targetProgress != value)
            {
                _targetProgress = value;
                _currentProgress = value;
            }
        }
    }

    private Vector2 _oldTouchPosition;
    private Vector2 _touchPosition;
    private Boolean _touchOn;
    private Vector2 _touchPositionDelta;

    private FContainer _holderItems;
    private List<FSprite> _spriteProgress;
    private Single _currentProgress;
    private FButton _buttonSliderRight;
    private FButton _buttonSliderLeft;
    private Single _itemsSpace = Futile.screen.halfWidth;
    private Boolean _dirty;
    private Int32 _targetProgress;
    private Single _easeDuration;
    private Single _easeCurrentValue;
    private Single _easeTime;
    private Boolean _touchSlide;
    private Boolean _updateProgress;
    private FButton _touchButton;
    private Single _oldCurrentProgress;
    private Int32 _maxProgress;
    private Boolean _showProgress = true;
    private FContainer _holderSpriteProgress;

    //***************************************************************************************************************

    public CScrollHolder()
    {
        _holderItems = new FContainer();
        _holderItems.y = 20;
        AddChild(_holderItems);

        _spriteProgress = new List<FSprite>();
        _holderSpriteProgress = new FContainer();

        _targetProgress = 1;
        _currentProgress = _targetProgress;

        //right button
        _buttonSliderRight = new FButton("buttonWorldSelectNext_normal", "buttonWorldSelectNext_over", "ClickSound");
        _buttonSliderRight.x = (Futile.screen.halfWidth) + 210f;
        _buttonSliderRight.y = (Futile.screen.halfHeight) - 150;
        // Each arrow press moves the target one page, held within 1 to _maxProgress, and sets
        // _dirty so the ease restarts; a positive _easeDuration is what keeps the ease running.
        _buttonSliderRight.SignalRelease += delegate(FButton button)
            {
                _targetProgress = Math.Min(_targetProgress + 1, _maxProgress);
                _easeDuration = 0.6f;
                _dirty = true;
            };
        // _maxProgress starts at 0, so this stays disabled until the MaxProgress setter runs with
        // a second item present.
        _buttonSliderRight.Enabled = _targetProgress < _maxProgress;
        AddChild(_buttonSliderRight);

        //left button
        _buttonSliderLeft = new FButton("buttonWorldSelectPrevious_normal", "buttonWorldSelectPrevious_over", "ClickSound");
        _buttonSliderLeft.x = Futile.screen.halfWidth - 210f;
        _buttonSliderLeft.y = (Futile.screen.halfHeight) - 150f;
        _buttonSliderLeft.SignalRelease += delegate(FButton button)
            {
                _targetProgress = Math.Max(_targetProgress - 1, 1);
                _easeDuration = 0.6f;
                _dirty = true;
            };
        _buttonSliderLeft.Enabled = _targetProgress > 1;
        AddChild(_buttonSliderLeft);
        AddChild(_holderSpriteProgress);

        _easeDuration = 1;
        _updateProgress = false;
        _dirty = true;
        _touchButton = null;
        _touchSlide = false;
        _touchOn = false;
        _touchPositionDelta = new Vector2(0f, 0f);
        _oldCurrentProgress = _currentProgress;
    }

    public override void HandleAddedToStage()
    {
        // Undone in HandleRemovedFromStage, so touches and frame updates reach the holder only
        // while it is on stage.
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

    protected void HandleUpdate()
    {
        _buttonSliderLeft.isVisible = _showProgress;
        _buttonSliderRight.isVisible = _showProgress;
        _holderSpriteProgress.isVisible = _showProgress;

        //update progress
        if (_updateProgress)
        {
            Int32 target = _targetProgress;

            if (_updateProgress)
                target = Mathf.RoundToInt(_currentProgress);

            // The dot to fill follows the rounded current page, kept within the existing pages.
            target = Mathf.Clamp(target, 1, _maxProgress);

            for (Int32 i = 1; i <= _maxProgress; i++)
            {
                if (i == target)
                    _spriteProgress[i - 1].element = Futile.atlasManager.GetElementWithName("imgWorldSelectDotFull"); //imgWorldSelectDotFull
                else
                    _spriteProgress[i - 1].element = Futile.atlasManager.GetElementWithName("imgWorldSelectEmptyDot");
            }

            _buttonSliderLeft.Enabled = target > 1;
            _buttonSliderRight.Enabled = target < _maxProgress;

            _updateProgress = false;
        }

        //reset easing
        if (_dirty)
        {
            _easeTime = 0;
            _dirty = false;
        }

        //touch movement
        if (_touchOn)
        {
            _easeTime = 0;
            _easeDuration = 0;
            // Converts the capped delta from points to pages: with a half width of 480, a 48-point
            // move right lowers progress by 0.1, bringing the previous page into view.
            _currentProgress -= (Mathf.Clamp(_touchPositionDelta.x, -MaxSlideSpeed, MaxSlideSpeed) / Futile.screen.halfWidth);
            // Allows a quarter page of overdrag past the first and last pages.
            _currentProgress = Mathf.Clamp(_currentProgress, 0.75f, _maxProgress + 0.25f);
            _touchSlide = true;
        }

        //touch released, lets calculate target progress
        if (!_touchOn && _touchSlide)
        {
            _touchSlide = false;

            _targetProgress = Mathf.RoundToInt(_currentProgress);

            // A last move of 3 or more points right counts as a flick back: take the floor, and if
            // within 0.4 of it go one page further. Example: 2.3 gives floor 2, distance 0.3,
            // target 1; 2.7 gives target 2. A left flick mirrors this with the ceiling.
            if (_touchPositionDelta.x >= TouchSensibility)
            {
                _targetProgress = Mathf.FloorToInt(_currentProgress);

                if (Mathf.Abs(_targetProgress - _currentProgress) < 0.4f)
                    _targetProgress -= 1;
            }

            if (_touchPositionDelta.x <= -TouchSensibility)
            {
                _targetProgress = Mathf.CeilToInt(_currentProgress);

                if (Mathf.Abs(_targetProgress - _currentProgress) < 0.4f)
                    _targetProgress += 1;
            }

            //make sure we're in a valid interval
            _targetProgress = Mathf.Clamp(_targetProgress, 0, _maxProgress + 1);

            //time for easing this baby
            _easeDuration = Mathf.Clamp(Mathf.Abs(_targetProgress - _currentProgress), 0, 1);

            //make sure we're going per increment, not skipping levels
            if (Mathf.Abs(_targetProgress - _currentProgress) > 0.6f)
            {
                _easeDuration = 1f;
            }

            _easeTime = 0;
            _dirty = false;
        }

        //show, progress, holla!
        if (!_touchSlide && _easeDuration>0f)
        {
            // A target of 0 or _maxProgress + 1 lets the view overshoot the end page; once the
            // current value reaches the overdrag limit the target is pulled back into range, so
            // the view bounces back.
            if (_currentProgress <= 0.75f || _currentProgress >= _maxProgress + 0.25f)
                _targetProgress = Mathf.Clamp(_targetProgress, 1, _maxProgress);

            // Each frame covers 4 × deltaTime of the remaining distance, about 6.7% at 60 frames
            // per second, so the approach is exponential and never exactly arrives.
            _currentProgress = Mathf.Lerp(_currentProgress, _targetProgress, 4 * Time.deltaTime);

            _easeTime += Time.deltaTime;
        }

        // Places page _currentProgress at the holder's origin: with progress 3 and spacing 480 the
        // holder sits at -960, where the third item was added.
        _holderItems.x = -(_currentProgress - 1) * _itemsSpace;

        //deal with items
        for (Int32 i = 0; i < _holderItems.GetChildCount(); i++)
        {
            FNode item = _holderItems.GetChildAt(i);
            FSprite sprite = null;

            if (item is FButton)
                sprite = ((FButton)item).sprite;

            if (item is FSprite)
                sprite = (FSprite)item;

            if (sprite != null)
            {
                // The screen's left and right edges at mid height in the sprite's local space; an
                // item stays visible only while its texture rectangle overlaps that span. Nodes
                // that are neither FButton nor FSprite keep their visibility.
                Vector2 minPos = sprite.ScreenToLocal(new Vector2(0f, Futile.screen.halfHeight));
                Vector2 maxPos = sprite.ScreenToLocal(new Vector2(Futile.screen.width, Futile.screen.halfHeight));

                item.isVisible = ((sprite.textureRect.xMax > minPos.x) && (sprite.textureRect.xMin < maxPos.x));
            }
        }

        //progress icons update
        if (Mathf.RoundToInt(_currentProgress) != Mathf.RoundToInt(_oldCurrentProgress))
        {
            _updateProgress = true;
        }

        _oldCurrentProgress = _currentProgress;
    }

    public Boolean HandleSingleTouchBegan(FTouch touch)
    {
        if (touch.position.y < ((_buttonSliderRight.y + _buttonSliderRight.anchorY * _buttonSliderRight.sprite.localRect.height) + 10f))
            return false;
        
        _oldTouchPosition = touch.position;
        _touchPositionDelta.Set(0, 0);
        _touchOn = true;
        _touchButton = null;

        //look for items
        for (Int32 i = 0; i < _maxProgress; i++)
        {
            FButton item = _holderItems.GetChildAt(i) as FButton;

            if (item != null && item.TouchBegan(touch))
            {
                _touchButton = item;
                break;
            }
        }

        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        // Averages the new position with the previous one, halving each delta: from x 100 to 110
        // the position becomes 105 and the delta 5.
        _touchPosition = touch.position * 0.5f + _oldTouchPosition * 0.5f;
        _touchPositionDelta = _touchPosition - _oldTouchPosition;
        _oldTouchPosition = _touchPosition;

        // While a button is pressed, moves under 3 points are zeroed so the page does not drift; a
        // larger move cancels the press and turns the touch into a drag.
        if (Mathf.Abs(_touchPositionDelta.x) < TouchSensibility && _touchButton != null)
        {
            _touchPositionDelta.Set(0, 0);
        }
        else
        {
            if (_touchButton != null)
            {
                _touchButton.TouchCanceled(touch);
                _touchButton = null;
            }
        }
       

        _touchOn = true;
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        // Clearing _touchOn makes the next HandleUpdate run the release logic, which picks the
        // snap page from the last move's _touchPositionDelta, left untouched here.
        _oldTouchPosition.Set(0, 0);
        _touchOn = false;

        // A press that never turned into a drag completes as a tap on that item.
        if (_touchButton != null)
            _touchButton.TouchEnded(touch);

        _touchButton = null;
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        _oldTouchPosition.Set(0, 0);
        _touchOn = false;

        if (_touchButton != null)
            _touchButton.TouchCanceled(touch);

        _touchButton = null;
    }

    //***************************************************************************************************************

    public void AddItem(FNode node)
    {
        // Keeps the node's own x as an offset within its page: with two items and spacing 480, a
        // node at x 0 lands at 960. The MaxProgress increment then rebuilds the dots.
        node.x += MaxProgress * _itemsSpace;
        _holderItems.AddChild(node);

        MaxProgress++;
    }

    public void RemoveItem(Int32 index)
    {
        if (index >= 0 && index < MaxProgress)
        {
            FNode item = _holderItems.GetChildAt(index);
            item.RemoveFromContainer();

            MaxProgress--;

            // The items after the removed one move one page left.
            for (Int32 i = index; i < MaxProgress; i++)
                _holderItems.GetChildAt(i).x -= _itemsSpace;
        }
    }
}
