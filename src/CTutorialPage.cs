/////////////////////////////////////////
// CTutorialPage
/////////////////////////////////////////
using UnityEngine;
using System;

/////////////////////////////////////////
// CTutorialPage
/////////////////////////////////////////
public class CTutorialPage : CPage
{
    public CTutorialPage()
    {
        return;
    }

    /////////////////////////////////////////
    // HandleAddedToStage
    /////////////////////////////////////////
    public override void HandleAddedToStage()
    {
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
        FButton buttonBack;

        
        // Background
        sprBackground = new FSprite("imgGameLevelBackground");
        sprBackground.anchorX = 0.0f;
        sprBackground.anchorY = 0.0f;
        sprBackground.scaleX = Futile.screen.width / sprBackground.textureRect.width;
        sprBackground.scaleY = Futile.screen.height / sprBackground.textureRect.height;
        AddChild(sprBackground);


        // ButtonBack
        buttonBack = new FButton("buttonBack2_normal", "buttonBack2_over", "ClickSound");
        buttonBack.anchorX = 0.0f;
        buttonBack.anchorY = 0.0f;
        buttonBack.x = CConsts.posButtonBack.x;
        buttonBack.y = CConsts.posButtonBack.y;
        // This shares a handler with the Escape key path in HandleUpdate.
        buttonBack.SignalRelease += HandleButtonBackRelease;
        AddChild(buttonBack);


        // Tutorial
        CTutorialPageInfo pageInfoTut = CPageInfoFactories.CreateTutorialPageInfo();
        pageInfoTut.AddToContainer(this);
        // Starts at world 1, slide 0, the first of the three rule slides.
        SetPageInfo(pageInfoTut, 1, 0);
        pageInfoTut.SlideIn(null);

        // eventArgs[0] names the action. For "slide", eventArgs[1] must be a boxed int holding the
        // slide index to show.
        pageInfoTut.EventHandler += delegate(CPageInfo sender, object[] eventArgs)
        {
            if (eventArgs[0].ToString() == "slide") {
                // Stays in world 1; an index outside 0 to 2 leaves the panel cleared.
                SetPageInfo(pageInfoTut, 1, (int)eventArgs[1]);
            } else if (eventArgs[0].ToString() == "play") {
                CMain.instance.GameState.TutorialDone = true;
                // Coming from level select, play goes straight into the game; otherwise it returns
                // to whichever page opened the tutorial.
                if (CMain.instance.LastPageType == CPageType.LevelSelectPage) {
                    CMain.instance.GoToPage(CPageType.InGamePage, true);
                } else {
                    CMain.instance.GoToPage(CMain.instance.LastPageType, true);
                }

                // Page navigation is requested first; the panel then animates out and detaches
                // itself when the slide-out finishes.
                pageInfoTut.SlideOut(() => { pageInfoTut.RemoveFromContainer(); });
            }
        };

        return;
    }

    /////////////////////////////////////////
    // HandleUpdate
    /////////////////////////////////////////
    protected void HandleUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true) {
            // Passing null skips the button disabling but navigates the same way.
            HandleButtonBackRelease(null);
        }

        return;
    }

    private void HandleButtonBackRelease(FButton button)
    {
        // Disables the pressed button so it cannot fire again while the page change is under way.
        if (button != null) {
            button.Enabled = false;
        }

        CMain.instance.GoToPage(CMain.instance.LastPageType, true);
    }

    /////////////////////////////////////////
    // SetPageInfo
    /////////////////////////////////////////
    public static void SetPageInfo(CTutorialPageInfo pageInfo, int world, int slide)
    {
        // Clears the previous slide first, so a world or slide with no match ends up as an empty
        // panel.
        pageInfo.ClearSlide();

        // Worlds 2 to 5 and 7 have one slide each, with only play shown. World 1 has three slides
        // and world 6 has two.
        switch (world) {
            case 1:
                if (slide == 0) {
                    // The three booleans after the text show the previous, next and play buttons;
                    // slide 0 has no previous and only the last slide offers play. The two ints
                    // offset the picture and the last flag shows the blinking portal.
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide1-1", "Draw a line through the walls of a shape\nto solve the puzzle", false, true, false, 0, 0, false);
                } else if (slide == 1) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide1-2", "The line may only cross the walls once", true, true, false, 0, 0, false);
                } else if (slide == 2) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide1-3", "The line may not cross itself", true, false, true, 0, 0, false);
                }
                break;
            case 2:
                if (slide == 0) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide2-1", "Finish with honors by ending within\nthe room with a star", false, false, true, 0, 0, false);
                }
                break;
            case 3:
                if (slide == 0) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide3-1", "Cross walls in direction of the arrows", false, false, true, 0, 0, false);
                }
                break;
            case 4:
                if (slide == 0) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide4-1", "Walls with two circles must be crossed twice", false, false, true, 0, 0, false);
                }
                break;
            case 5:
                if (slide == 0) {
                    // This slide and both slides in world 6 are the only ones with non-zero
                    // picture offsets.
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide5-1", "Cross walls with keys to open locked walls", false, false, true, -25, 0, false);
                }
                break;
            case 6:
                if (slide == 0) {
                    // The only slide that shows the blinking portal.
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide6-1", "Drawing into a room with a portal\nwill activate the other portal", false, true, false, -30, 18, true);
                } else if (slide == 1) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide6-2", "You must now draw a new line\nfrom the activated portal", true, false, true, 0, 18, false);
                }
                break;
            case 7:
                if (slide == 0) {
                    pageInfo.SetTutorialPageInfo("imgTutorialSlide7-1", "Crossing one of the two connected walls\nwill also cross the other", false, false, true, 0, 0, false);
                }
                break;
            // An unknown world still reaches FadeIn and shows the cleared panel.
            default:
                break;
        }

        // Runs for every world and slide, including ones with no match.
        pageInfo.FadeIn(null);
    }
}
