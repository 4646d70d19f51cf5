/////////////////////////////////////////
// CTimeTrialPage
/////////////////////////////////////////
using UnityEngine;

/////////////////////////////////////////
// CTimeTrialPage
/////////////////////////////////////////
public class CTimeTrialPage : CPage
{
    /// <summary>
    /// Builds nothing here; the page content is created in Start.
    /// </summary>
    public CTimeTrialPage()
    {
        return;
    }

    /////////////////////////////////////////
    // HandleAddedToStage
    /////////////////////////////////////////
    public override void HandleAddedToStage()
    {
        // Paired with the unsubscription in HandleRemovedFromStage, so Escape is only polled while
        // this page is on stage.
        Futile.instance.SignalUpdate += HandleUpdate;

        base.HandleAddedToStage();

        return;
    }

    /////////////////////////////////////////
    // HandleRemovedFromStage
    /////////////////////////////////////////
    public override void HandleRemovedFromStage()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;

        base.HandleRemovedFromStage();

        return;
    }

    /////////////////////////////////////////
    // Start
    /////////////////////////////////////////
    public override void Start()
    {
        FSprite sprBackground;
        
        
        // Background
        sprBackground = new FSprite("imgLevelSelectBackground");
        sprBackground.anchorX = 0.0f;
        sprBackground.anchorY = 0.0f;
        // Scales the background to the full screen, with the bottom-left corner at the origin
        // because of anchor 0,0.
        sprBackground.scaleX = Futile.screen.width / sprBackground.textureRect.width;
        sprBackground.scaleY = Futile.screen.height / sprBackground.textureRect.height;
        AddChild(sprBackground);

        return;
    }

    /////////////////////////////////////////
    // HandleUpdate
    /////////////////////////////////////////
    protected void HandleUpdate()
    {
        // The only way off this page is Escape, which returns to the main menu.
        if (Input.GetKeyDown(KeyCode.Escape) == true) {
            CMain.instance.GoToPage(CPageType.MainMenuPage, true);
        }

        return;
    }
}
