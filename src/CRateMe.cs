/*
 * Builds a popup that asks the player to rate the app: a half-transparent black backdrop, a
 * background image and two buttons. Both buttons remove the popup from its container, and the yes
 * button first opens a store URL. While on stage, the popup registers as a single-touch target
 * that accepts every touch that begins, and it subscribes an update handler that does nothing.
 */
using UnityEngine;

public class CRateMe : FContainer, FSingleTouchableInterface
{
    public CRateMe(string elemBackground, string elemYes_normal, string elemYes_over, string elemLater_normal, string elemLater_over, string elemClickSound)
    {
        _fadeBackground = new FSprite("Images/imgBackgroundBlack");
        _fadeBackground.x = 0;
        _fadeBackground.y = 0;
        _fadeBackground.scaleX = Futile.screen.halfWidth;
        _fadeBackground.scaleY = Futile.screen.halfHeight;
        // With its anchor at the centre, the backdrop is centred on the popup's own origin rather
        // than placed from its corner.
        _fadeBackground.anchorX = 0.5f;
        _fadeBackground.anchorY = 0.5f;
        _fadeBackground.alpha = 0.5f;
        AddChild(_fadeBackground);

        AddChild(new FSprite(elemBackground));

        FButton buttonYes = new FButton(elemYes_normal,elemYes_over,elemClickSound);
        // The two buttons sit 90 units to either side of the popup's centre and 70 units below it.
        buttonYes.x = 90;
        buttonYes.y = -70;
        buttonYes.SignalRelease += (button) => {
            Application.OpenURL("market://details?id=YOUR_APP_PACKAGE_ID");
            RemoveFromContainer();
        };
        AddChild(buttonYes);

        FButton buttonLater = new FButton(elemLater_normal,elemLater_over,elemClickSound);
        buttonLater.x = -90;
        buttonLater.y = -70;
        buttonLater.SignalRelease += (button) => {
            RemoveFromContainer();
        };
        AddChild(buttonLater);
    }
    
    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        base.Redraw(shouldForceDirty, shouldUpdateDepth);
    }
    
    public override void HandleAddedToStage()
    {
        // Registered only while on stage and removed in HandleRemovedFromStage, so a popup taken
        // off the stage no longer receives touches.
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
    
    // Handle update
    protected void HandleUpdate()
    {
    }
    
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        // Returns true for every touch, whatever its position; the moved, ended and canceled
        // handlers do nothing with it.
        return true;
    }
    
    public void HandleSingleTouchMoved(FTouch touch)
    {
    }
    
    public void HandleSingleTouchEnded(FTouch touch)
    {
    }
    
    public void HandleSingleTouchCanceled(FTouch touch)
    {
    }
    
    private FSprite _fadeBackground;
    
}
