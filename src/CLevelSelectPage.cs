/*
 * Builds the level selection screen for the current world: a stretched background, a title, a back
 * button and a 3-by-5 grid of level buttons numbered 1 to 15. Each button shows the mark the game
 * state holds for that world and level. Releasing an unlocked level stores it in the game state
 * and opens the in-game page. The back button and the Escape key both return to world selection,
 * and the Escape check runs from the update signal only while the page is on stage.
 */
using UnityEngine;

public class CLevelSelectPage : CPage
{
    public CLevelSelectPage()
    {
    }

    public override void HandleAddedToStage()
    {
        // The page subscribes here and unsubscribes on removal, so a page taken off the stage
        // stops polling the Escape key.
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
        FSprite spriteBackground = new FSprite("imgGameLevelBackground");
        spriteBackground.anchorX = 0;
        spriteBackground.anchorY = 0;
        // Each axis is scaled separately so the texture fills the whole screen, stretching it if
        // the aspect ratios differ.
        spriteBackground.scaleX = Futile.screen.width / spriteBackground.textureRect.width;
        spriteBackground.scaleY = Futile.screen.height / spriteBackground.textureRect.height;
        AddChild(spriteBackground);

        FSprite spriteTitle = new FSprite("imgLevelTitle");
        spriteTitle.x = Futile.screen.halfWidth;
        spriteTitle.y = Futile.screen.height - 60;
        AddChild(spriteTitle);

        FButton buttonBack = new FButton("buttonWorldSelectBack_normal", "buttonWorldSelectBack_over",
            "ClickSound");
        buttonBack.anchorX = 0;
        buttonBack.anchorY = 0;
        buttonBack.x = CConsts.posButtonBack.x;
        buttonBack.y = CConsts.posButtonBack.y;
        buttonBack.SignalRelease += (FButton button) =>
        {
            // The button is disabled first so that a second release cannot ask for another page
            // change while this one is under way.
            button.Enabled = false;
            CMain.instance.GoToPage(CPageType.WorldSelectPage);
        };
        AddChild(buttonBack);

        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < 5; col++)
            {
                // Levels are numbered row by row from the top, so row 1, col 2 gives 1*5 + 2 + 1 =
                // 8.
                int levelNum = row*5 + col + 1;

                // With a screen 1024 wide, halfWidth is 512, so the columns land at x = 256 +
                // 128*col, from 256 to 768; each row sits a fifth of the screen height below the
                // one before, starting at 70 percent of the height.
                CMarkButton levelButton = new CMarkButton(
                    Futile.screen.halfWidth*0.5f + Futile.screen.halfWidth*0.25f*col,
                    Futile.screen.height*0.7f - row*Futile.screen.height*0.2f,
                    string.Empty,
                    levelNum,
                    "imgLevelSelectLevel" + levelNum + string.Empty,
                    "imgLevelSelectLevel" + levelNum + string.Empty,
                    "markHonorsLevel",
                    "imgLevelSelectMarkLock"
                    );

                levelButton.Mark = CMain.instance.GameState.GetLevelMark(CMain.instance.GameState.World,
                    levelNum);
                // Only a lock mark is moved, to the lower right of its button, by 40 percent of
                // the button width and 60 percent of its height.
                if ((levelButton._spriteMark != null) && (levelButton.Mark == MarkType.Locked))
                {
                    levelButton._spriteMark.x = levelButton.Button.x + levelButton.Button.sprite.width*0.4f;
                    levelButton._spriteMark.y = levelButton.Button.y - levelButton.Button.sprite.height*0.6f;
                }
                levelButton.ButtonSignalRelease = HandleButtonLevelRelease;

                AddChild(levelButton);
            }
        }
    }

    private void HandleButtonLevelRelease(CMarkButton button)
    {
        // Releases on locked levels are ignored; otherwise the button's data, cast to int, becomes
        // the current level before the page changes.
        if (button.Mark != MarkType.Locked)
        {
            CMain.instance.GameState.Level = (int) button.data;
            CMain.instance.GoToPage(CPageType.InGamePage);
        }
    }

    protected void HandleUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CMain.instance.GoToPage(CPageType.WorldSelectPage);
        }
    }
}
