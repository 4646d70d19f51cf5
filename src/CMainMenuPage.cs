/*
 * Builds the main menu, where each button leads to another page and sets game state flags on the
 * way. The high score and time trial buttons both open world selection and differ only in the
 * HighScore and TimeTrial flags. Start clears both flags first, so the plain start button reaches
 * world selection with both off. The title image is also a button that either wipes all progress
 * or opens every level, depending on whether world 2 is locked. On every frame, Escape saves and
 * quits, and while the rate-me flag is set a countdown adds a rating popup when it runs out.
 */
using UnityEngine;

public class CMainMenuPage : CPage
{
    public CMainMenuPage()
    {
    }

    public override void HandleAddedToStage()
    {
        Futile.instance.SignalUpdate += HandleUpdate;
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();
    }

    public override void Start()
    {
        FSprite spriteBackground = new FSprite("imgMainMenuBackground");
        spriteBackground.anchorX = 0;
        spriteBackground.anchorY = 0;
        spriteBackground.scaleX = Futile.screen.width/spriteBackground.textureRect.width;
        spriteBackground.scaleY = Futile.screen.height/spriteBackground.textureRect.height;
        AddChild(spriteBackground);

        FButton buttonTopic = new FButton("imgMainMenuDrawtheLineTopic", "imgMainMenuDrawtheLineTopic", "ClickSound")
        {
            x = Futile.screen.halfWidth + 43,
            y = Futile.screen.height - 70
        };
        buttonTopic.Enabled = true;
        buttonTopic.SignalRelease += (button) =>
        {
            // When world 2 is not locked, this resets the levels, prizes, high scores and the
            // tutorial flag and sets TimeTrialFirstTry; when world 2 is locked, it opens all
            // levels instead.
            if (CMain.instance.GameState.GetWorldMark(2) != MarkType.Locked)
            {
                CMain.instance.GameState.ResetAllLevels();
                CMain.instance.GameState.TutorialDone = false;
                CMain.instance.GameState.ResetAllPrizes();
                CMain.instance.GameState.ResetAllHighscores();
                CMain.instance.GameState.TimeTrialFirstTry = true;
            }
            else
            {
                CMain.instance.GameState.OpenAllLevels();
            }
        };
        AddChild(buttonTopic);

        FButton buttonStart = new FButton("buttonStart_normal", "buttonStart_over",
            "ClickSound")
            {
                x = Futile.screen.halfWidth,
                y = Futile.screen.halfHeight + 50,
            };
        buttonStart.SignalRelease += (button) =>
        {
            CMain.instance.GoToPage(CPageType.WorldSelectPage);
        };
        AddChild(buttonStart);

        // Cleared on every visit, so only a press of the high score button below carries the flag
        // into world selection.
        CMain.instance.GameState.HighScore = false;
        FButton buttonHighScore = new FButton("buttonHighScore_normal", "buttonHighScore_over", 
            "ClickSound")
            {
                x = Futile.screen.halfWidth + 210,
                y = Futile.screen.halfHeight - 40,
            };
        buttonHighScore.SignalRelease += (button) =>
        {
            CMain.instance.GameState.HighScore = true;
            CMain.instance.GoToPage(CPageType.WorldSelectPage);
        };
        AddChild(buttonHighScore);

        FButton buttonPrizes = new FButton("buttonPrizes_normal", "buttonPrizes_over", "ClickSound")
        {
            x = Futile.screen.halfWidth - 190,
            y = Futile.screen.halfHeight - 40,
        };
        buttonPrizes.SignalRelease += (button) =>
        {
            CMain.instance.GoToPage(CPageType.PrizesPage);
        };
        AddChild(buttonPrizes);

        // Cleared here for the same reason as HighScore: only the time trial button's release sets
        // it before world selection opens.
        CMain.instance.GameState.TimeTrial = false;
        FButton buttonTimeTrial = new FButton("buttonTimeTrials_normal", "buttonTimeTrials_over", 
            "ClickSound")
            {
                x = Futile.screen.halfWidth + 29,
                y = Futile.screen.halfHeight - 93,
            };
        buttonTimeTrial.SignalRelease += (button) =>
        {
            CMain.instance.GameState.TimeTrial = true;

            CMain.instance.GoToPage(CPageType.WorldSelectPage);
        };
        AddChild(buttonTimeTrial);

        FButton buttonSettings = new FButton("buttonSettings_normal", "buttonSettings_over",
            "ClickSound")
            {
                x = Futile.screen.halfWidth - 15,
                y = 35,
            };
        buttonSettings.SignalRelease += (button) =>
        {
            CMain.instance.GoToPage(CPageType.SettingsPage);
        };
        AddChild(buttonSettings);

        FButton buttonQuit = new FButton("buttonQuit_normal", "buttonQuit_over",
            "ClickSound")
            {
                x = Futile.screen.width - 75,
                y = 45,
            };
        buttonQuit.SignalRelease += (button) =>
        {
            // The game is saved before Application.Quit so progress is kept; inside the Unity
            // editor, Quit has no effect.
            CMain.instance.GameState.SaveGame();
            Application.Quit();
        };
        AddChild(buttonQuit);

        FButton buttonHowTo = new FButton("buttonHowTo_normal", "buttonHowTo_over", "ClickSound")
        {
            x = 20,
            y = 20,
        };
        // With its anchor at the lower left corner, x = 20 and y = 20 keep the button's corner 20
        // units in from the bottom-left of the screen, unlike the centred buttons.
        buttonHowTo.anchorX = 0;
        buttonHowTo.anchorY = 0;
        buttonHowTo.SignalRelease += (button) =>
        {
            CMain.instance.GoToPage(CPageType.TutorialPage);
        };
        AddChild(buttonHowTo);

        CMain.instance.GameState.TimeTrial = false;

        // Saves once on each visit to the menu, after the flags above have been reset.
        CMain.instance.GameState.SaveGame();
    }

    protected void HandleUpdate()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CMain.instance.GameState.SaveGame();
            Application.Quit();
        }
        
        if(CMain.instance.RameMeEnabled)
        {
            // Counts down by frame time while enabled; for example, a timer of 2.0 seconds at 60
            // frames per second runs out after about 120 frames.
            CMain.instance.RateMeTimer -= Time.deltaTime;
            if(CMain.instance.RateMeTimer <= 0.0f)
            {
                // The flag is cleared before the popup is built, so each countdown adds exactly
                // one popup and the timer stops being decremented.
                CMain.instance.RameMeEnabled = false;
                CRateMe rateWindow = new CRateMe("imgRateMeBackground", "buttonRateMeYes_normal", "buttonRateMeYes_over", "buttonRateMeLater_normal", "buttonRateMeLater_over", "ClickSound");
                rateWindow.x = Futile.screen.halfWidth;
                rateWindow.y = Futile.screen.halfHeight;
                AddChild(rateWindow);
            }
        }
    }
}
