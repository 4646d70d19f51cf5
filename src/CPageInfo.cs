/*
 * Base for info pages: it keeps the page holder and effects, forwards slide and fade tweens to the
 * effects, and relays page events to EventHandler subscribers. Subclasses raise events through
 * OnEvent, while AddToContainer and RemoveFromContainer move the holder's node in and out of the
 * scene.
 */
using System;

public abstract class CPageInfo {
    public delegate void PageInfoEventHandler(CPageInfo sender, object[] eventArg);

    /// <summary>
    /// Subscribers receive the sender and an object array whose content each subclass defines.
    /// </summary>
    public event PageInfoEventHandler EventHandler;

    #region Members

    public readonly CPageInfoHolder _pageInfoHolder;
    public readonly CPageInfoEffects _pageInfoEffects;

    #endregion

    public CPageInfo(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects) {
        _pageInfoHolder = pageInfoHolder;
        _pageInfoEffects = pageInfoEffects;
    }

    /// <summary>
    /// Finalizers run on the garbage collector's thread, so the removal of the display node is
    /// handed to the next update on the main thread.
    /// </summary>
    ~CPageInfo() {
        FContainer holder = _pageInfoHolder.GetHolder();
        // Declared before it is assigned so the delegate can unsubscribe itself, which makes it
        // run on one update only.
        Futile.FutileUpdateDelegate remove = null;
        remove = delegate() {
            Futile.instance.SignalUpdate -= remove;
            holder.RemoveFromContainer();
        };
        Futile.instance.SignalUpdate += remove;
    }

    #region Container in/out

    public void AddToContainer(FContainer holder) {
        holder.AddChild(_pageInfoHolder.GetHolder());
    }

    public void RemoveFromContainer() {
        _pageInfoHolder.GetHolder().RemoveFromContainer();
        // Clearing the node also drops any containers subclasses attached to it in their
        // constructors.
        _pageInfoHolder.GetHolder().RemoveAllChildren();
    }

    protected void OnEvent(CPageInfo sender, object[] eventArg) {
        // Raising with no subscribers does nothing.
        if (EventHandler != null) EventHandler(sender, eventArg);
    }

    #endregion

    #region Tweens

    public virtual void ClearSlide() {
    }

    public virtual void SlideIn(System.Action func = null) {
        _pageInfoEffects.SlideIn(_pageInfoHolder, func);
    }

    public virtual void SlideOut(System.Action func = null) {
        _pageInfoEffects.SlideOut(_pageInfoHolder, func);
    }

    public virtual void FadeIn(System.Action func = null) {
        _pageInfoEffects.FadeIn(_pageInfoHolder.GetHolder(), func);
    }

    public virtual void FadeOut(System.Action func = null) {
        _pageInfoEffects.FadeOut(_pageInfoHolder.GetHolder(), func);
    }

    #endregion

    public abstract void SetSlide(params object[][] a);
}
