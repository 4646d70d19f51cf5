/*
 * Builds one tutorial slide inside a container attached to the page holder: a shadowed title, body
 * text, a picture, an optional blinking portal and previous/next/play buttons. The prev and next
 * buttons change the slide index, fade the container out, and only then raise a "slide" event
 * carrying the new index. The play button raises a "play" event. The portal blinks through a
 * per-frame update subscription that removes itself once the portal no longer reaches the stage.
 * Elements pile up in the container across calls until ClearSlide empties it.
 */
using UnityEngine;

public class CTutorialPageInfoImpl : CTutorialPageInfo
{
    /// <summary>
    /// Every slide element goes into this one container, so fades and clearing act on the whole
    /// slide at once.
    /// </summary>
    private readonly FContainer _holder;
    /// <summary>
    /// Not bounded here; the buttons change it and the handler of the "slide" event receives
    /// whatever value results.
    /// </summary>
    private int _slide;
    private FSprite _spritePortal;
    /// <summary>
    /// Start time of the current one-second blink cycle, in Time.time seconds.
    /// </summary>
    private float _timer;

    public CTutorialPageInfoImpl(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
        : base(pageInfoHolder, pageInfoEffects)
    {
        _holder = new FContainer();

        _pageInfoHolder.GetHolder().AddChild(_holder);

        //default slide is 0
        _slide = 0;
    }

    ~CTutorialPageInfoImpl()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
    }

    public override void ClearSlide()
    {
        // This also detaches the portal, so the next HandleUpdate finds it off the stage and
        // unsubscribes.
        _holder.RemoveAllChildren();
    }

    public override void FadeIn(System.Action func)
    {
        _pageInfoEffects.FadeIn(_holder, func);
    }

    public override void FadeOut(System.Action func)
    {
        _pageInfoEffects.FadeOut(_holder, func);
    }

    public override void SetTutorialPageInfo(string spriteName, string text, bool prev, bool next, bool play, int xOffset = 0, int yOffset = 0, bool showPortal = false)
    {
        // A grey copy sits one unit lower and to the right of the black copy added after it,
        // giving a shadow, because later children draw on top.
        var label = new FLabel("DKCrayonCrumble", "How to Play");
        label.y = -51;
        label.x = 1;
        label.color = Color.grey;
        _holder.AddChild(label);

        label = new FLabel("DKCrayonCrumble", "How to Play");
        label.y = -50;
        label.color = Color.black;
        _holder.AddChild(label);

        var textLable = new FLabel("DKCrayonCrumble", text);
        textLable.y = -80;
        // Anchoring at the top makes extra lines grow downward from y = -80.
        textLable.anchorY = 1f;
        textLable.scale = 0.9f;
        textLable.color = Color.black;

        _holder.AddChild(textLable);

        bool doubleLine = false;

        // A newline at index 0 does not count. For example, "a\nb" gives 1, so the picture drops
        // from -220 to -250.
        if (text.IndexOf("\n") > 0)
        {
            doubleLine = true;
        }

        if (showPortal)
        {
            // The portal is added before the photo, so the photo draws over it, 123 units to the
            // right at the same height.
            _spritePortal = new FSprite("imgTutorialPortal");
            _spritePortal.y = yOffset + (doubleLine ? -250 : -220);
            _spritePortal.x = xOffset + 123;

            _holder.AddChild(_spritePortal);

            // HandleUpdate removes this subscription once the portal has left the stage.
            Futile.instance.SignalUpdate += HandleUpdate;
        }

        var photo = new FSprite(spriteName);
        photo.y = yOffset + (doubleLine ? -250 : -220);
        photo.x = xOffset;

        _holder.AddChild(photo);

        if (prev)
        {
            var _buttonPrev = new FButton("imgInfoPageNext", "imgInfoPageNext", "ClickSound");
            _buttonPrev.scaleX = 1f;
            _buttonPrev.x = -190;
            _buttonPrev.y = -345;

            _holder.AddChild(_buttonPrev);

            // The button is disabled so repeated releases during the fade change _slide only once.
            // The event runs after the fade and reads _slide at that time.
            _buttonPrev.SignalRelease += delegate (FButton button)
            {
                _buttonPrev.Enabled = false;

                _slide--;

                FadeOut(delegate () { OnEvent(this, new object[] { "slide", _slide }); });
            };
        }

        if (next)
        {
            var _buttonNext = new FButton("imgInfoPageNext", "imgInfoPageNext", "ClickSound");
            _buttonNext.scaleX = 1f;
            _buttonNext.x = 190;
            _buttonNext.y = -345;

            _holder.AddChild(_buttonNext);

            _buttonNext.SignalRelease += delegate (FButton button)
            {
                _buttonNext.Enabled = false;

                _slide++;

                FadeOut(delegate () { OnEvent(this, new object[] { "slide", _slide }); });
            };
        }

        if (play)
        {
            var _buttonPlay = new FButton("buttonTutorialPlay_normal", "buttonTutorialPlay_normal", "ClickSound");
            _buttonPlay.scaleX = 1f;
            // This uses the same spot as the next button, so if both flags are set both buttons
            // are added there.
            _buttonPlay.x = 190;
            _buttonPlay.y = -345;

            _holder.AddChild(_buttonPlay);

            _buttonPlay.SignalRelease += delegate (FButton button)
            {
                _buttonPlay.Enabled = false;

                OnEvent(this, new object[] { "play" });
            };
        }

        if (prev)
        {
            var left = new FSprite("imgPageInfoArrow");
            left.x = -190;
            left.y = -345;
            // The same arrow image is turned 180 degrees to point left. The arrows are added after
            // the buttons, so they draw on top of them.
            left.rotation = 180;

            _holder.AddChild(left);
        }

        if (next)
        {
            var right = new FSprite("imgPageInfoArrow");
            right.x = 190;
            right.y = -345;

            _holder.AddChild(right);
        }
    }

    protected void HandleUpdate()
    {
        // Off the stage (slide cleared, panel or page removed), the portal no longer blinks.
        FNode top = _spritePortal;
        while (top.container != null) top = top.container;
        if (top != Futile.stage)
        {
            Futile.instance.SignalUpdate -= HandleUpdate;
            return;
        }

        if (_spritePortal != null)
        {
            // Each cycle is 0–0.5 s yellow and 0.5–1 s white, then the timer resets. Because
            // _timer starts at 0, the first frame usually just resets it.
            if (Time.time - _timer < 0.5f)
            {
                _spritePortal.color = CConsts.Yellow;
            }
            else if (Time.time - _timer < 1.0f)
            {
                _spritePortal.color = Color.white;
            }
            else
            {
                _timer = Time.time;
            }
        }
    }


}
