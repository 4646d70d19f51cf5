/*
 * Shows a full-screen screenshot backdrop with a back button to the main menu, and follows a
 * single finger while the page is on stage. Adding the page to the stage registers it for Futile
 * single-touch events and per-frame updates, and removing it undoes both, so the handlers run only
 * while the page is shown. The touch handlers share a smoothed finger position in fields: began
 * seeds it, each move averages the finger with the last smoothed point and records the step, and
 * ended or canceled reset it. The ad listener callbacks either log the ad event or do nothing.
 */
using UnityEngine;

/////////////////////////////////////////
// CScreenShotPage
/////////////////////////////////////////
public class CScreenShotPage : CPage, FSingleTouchableInterface, IRevMobListener
{
    private CPathSprite _pathSprite;
    private Vector2 _lastPoint = Vector2.zero;
    /// <summary>
    /// Last smoothed finger position; each move reads it and then replaces it.
    /// </summary>
    private Vector2 _oldTouchPosition;
    private Vector2 _touchPositionDelta;
    private bool _touchOn;
    private Vector2 _touchPosition;


    public CScreenShotPage()
    {
        return;
    }

    /////////////////////////////////////////
    // HandleAddedToStage
    /////////////////////////////////////////
    public override void HandleAddedToStage()
    {
        // Each registration here must be matched in HandleRemovedFromStage, or the handlers keep
        // firing after the page leaves and pile up when it is added again.
        Futile.touchManager.AddSingleTouchTarget(this);
        Futile.instance.SignalUpdate += HandleUpdate;

        base.HandleAddedToStage();

        return;
    }

    /////////////////////////////////////////
    // HandleRemovedFromStage
    /////////////////////////////////////////
    public override void HandleRemovedFromStage()
    {
        Futile.touchManager.RemoveSingleTouchTarget(this);
        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();

        return;
    }


    /////////////////////////////////////////
    // Start
    /////////////////////////////////////////
    public override void Start()
    {
        FSprite sprBackdrop;
        FButton buttonBack;


        sprBackdrop = new FSprite("Images/imgScreenDump");
        sprBackdrop.anchorX = 0.0f;
        sprBackdrop.anchorY = 0.0f;
        // Stretches the image to the full screen on each axis independently; for example, a
        // 480-wide texture on a 960-wide screen gives scaleX 2. With anchor 0,0 the bottom-left
        // corner sits at the page origin.
        sprBackdrop.scaleX = Futile.screen.width / sprBackdrop.textureRect.width;
        sprBackdrop.scaleY = Futile.screen.height / sprBackdrop.textureRect.height;
        AddChild(sprBackdrop);


        buttonBack = new FButton("buttonBackWorld_normal", "buttonBackWorld_over", "ClickSound");
        buttonBack.anchorX = 0.0f;
        buttonBack.anchorY = 0.0f;
        buttonBack.x = CConsts.posButtonBack.x;
        buttonBack.y = CConsts.posButtonBack.y;
        buttonBack.SignalRelease += (FButton button) =>
        {
            CMain.instance.GoToPage(CPageType.MainMenuPage, true);
        };
        AddChild(buttonBack);

        return;
    }

    /////////////////////////////////////////
    // HandleUpdate
    /////////////////////////////////////////
    protected void HandleUpdate()
    {
        // Nothing for now.

        return;
    }

    public bool HandleSingleTouchBegan(FTouch touch) {
        this._oldTouchPosition = touch.position;
        this._touchPositionDelta.Set(0f, 0f);
        this._touchOn = true;
        // Returning true accepts the touch for this page.
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) {
        // Moves halfway from the last smoothed point toward the finger. For example, with old
        // (0,0) and finger (10,4) this gives (5,2) and a delta of (5,2). A second move with the
        // finger still at (10,4) gives (7.5,3) and a delta of (2.5,1).
        this._touchPosition = touch.position * 0.5f + this._oldTouchPosition * 0.5f;
        this._touchPositionDelta = this._touchPosition - this._oldTouchPosition;
        this._oldTouchPosition = this._touchPosition;
        this._touchOn = true;
    }

    public void HandleSingleTouchEnded(FTouch touch) {
        // Resets the smoothing origin; the next Began reseeds it from the new touch.
        this._oldTouchPosition.Set(0f, 0f);
        this._touchOn = false;
    }
    
    public void HandleSingleTouchCanceled(FTouch touch) {
        this._oldTouchPosition.Set(0f, 0f);
        this._touchOn = false;
    }

    public void AdDidReceive(string revMobAdType)
    {
        Debug.Log("Ad did receive.");
    }

    public void AdDidFail(string revMobAdType)
    {
        Debug.Log("Ad did fail.");
    }

    public void AdDisplayed(string revMobAdType)
    {
        Debug.Log("Ad displayed.");
    }

    public void UserClickedInTheAd(string revMobAdType)
    {
        Debug.Log("Ad clicked.");
    }

    public void UserClosedTheAd(string revMobAdType)
    {
        Debug.Log("Ad closed.");
    }

    public void InstallDidReceive(string revMobAdType)
    {
    }
    public void InstallDidFail(string revMobAdType)
    {
    }
}
