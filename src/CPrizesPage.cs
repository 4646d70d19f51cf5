/*
 * Shows eight trophy buttons. Pressing one slides in a panel with the trophy's name, its
 * description and whether and when it was earned. Each button's data is a zero-based prize index
 * into PrizesName and PrizesText, and that index plus one is the prize number asked of the prize
 * manager and the game state. While a panel is shown, _prizeVisible blocks further presses and the
 * buttons are disabled; the panel's end event clears the panel and enables them again. Every
 * enabling pass also refreshes each button's image from the prize's current achieved state.
 */
using System;
using UnityEngine;

public class CPrizesPage : CPage
{
    /// <summary>
    /// The size of _prizeButtons; the two text tables below also hold eight entries, one for each
    /// index from 0 to 7.
    /// </summary>
    private const int _prizesCount = 8;

    /// <summary>
    /// Indexed by the zero-based prize index held in a button's data; for example, data 7 gives
    /// Mastermind.
    /// </summary>
    public static readonly string[] PrizesName = new string[]
    {
        "Playtime is over",
        "A valiant effort",
        "Persistency Pays",
        "Pursuing Honor",
        "Quick Lines",
        "Honorable Mind",
        "Fast Thinker",
        "Mastermind",
    };

    public static readonly string[] PrizesText = new string[]
    {
        "Complete world 1 to 3",
        "Complete world 1 to 6",
        "Complete world 1 to 8",
        "Finish one world with full honors",
        "Finish one time trial",
        "Finish World 1 to 8 plus honors",
        "Finish all time trials",
        "Receive all other trophies",
     };

    public CPrizesPage()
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

    /// <summary>
    /// The status label shown in place of an earned date while a prize is not achieved.
    /// </summary>
    private string _prizeUnlock = "Locked";
    private string _prizeUnlocked = "Unlocked";
    private FButton[] _prizeButtons = new FButton[_prizesCount];
    /// <summary>
    /// True from a press until the trophy panel raises its end event; HandlePrizeButton ignores
    /// presses while it is set.
    /// </summary>
    private bool _prizeVisible;
    private CTrophyPageInfo _pageInfoTrophy;

    public override void Start()
    {
        FSprite spriteBackground = new FSprite("imgGameLevelBackground");
        spriteBackground.anchorX = 0;
        spriteBackground.anchorY = 0;
        spriteBackground.scaleX = Futile.screen.width / spriteBackground.textureRect.width;
        spriteBackground.scaleY = Futile.screen.height / spriteBackground.textureRect.height;
        AddChild(spriteBackground);

        FButton buttonBack = new FButton("buttonBack2_normal", "buttonBack2_over", "ClickSound");
        buttonBack.anchorX = 0;
        buttonBack.anchorY = 0;
        buttonBack.x = CConsts.posButtonBack.x;
        buttonBack.y = CConsts.posButtonBack.y;
        buttonBack.SignalRelease += (button) =>
        {
            CMain.instance.GoToPage(CPageType.MainMenuPage);
        };
        AddChild(buttonBack);

        FSprite spriteTitle = new FSprite ("imgTrophiesTitle");
        spriteTitle.x = Futile.screen.halfWidth + 25;
        spriteTitle.y = Futile.screen.height - 55;
        AddChild(spriteTitle);

        // Array slots and data run in opposite orders: slot 0 holds data 7 with imgPrize8 at the
        // top centre, and slot 7 holds data 0 with imgPrize1. SetButtonsEnable replaces the image
        // names given here at the end of Start.
        _prizeButtons[0] = new FButton("imgPrize8", "imgPrize8", "ClickSound")
        {
            x = Futile.screen.halfWidth,
            y = Futile.screen.halfHeight + 31f,
        };
        _prizeButtons[0].SignalRelease += HandlePrizeButton;
        _prizeButtons[0].data = 7;
        AddChild(_prizeButtons[0]);

        _prizeButtons[1] = new FButton("imgPrize7", "imgPrize7", "ClickSound")
        {
            x = Futile.screen.halfWidth - 155f,
            y = Futile.screen.halfHeight -40f,
        };
        _prizeButtons[1].SignalRelease += HandlePrizeButton;
        _prizeButtons[1].data = 6;
        AddChild(_prizeButtons[1]);

        _prizeButtons[2] = new FButton("imgPrize6", "imgPrize6", "ClickSound")
        {
            x = Futile.screen.halfWidth + 155f,
            y = Futile.screen.halfHeight -40f,
        };
        _prizeButtons[2].SignalRelease += HandlePrizeButton;
        _prizeButtons[2].data = 5;
        AddChild(_prizeButtons[2]);

        _prizeButtons[3] = new FButton("imgPrize5", "imgPrize5", "ClickSound")
        {
            x = Futile.screen.halfWidth - 290,
            y = Futile.screen.halfHeight + 45,
        };
        _prizeButtons[3].SignalRelease += HandlePrizeButton;
        _prizeButtons[3].data = 4;
        AddChild(_prizeButtons[3]);

        _prizeButtons[4] = new FButton("imgPrize4", "imgPrize4", "ClickSound")
        {
            x = Futile.screen.halfWidth + 295,
            y = Futile.screen.halfHeight + 45,
        };
        _prizeButtons[4].SignalRelease += HandlePrizeButton;
        _prizeButtons[4].data = 3;
        AddChild(_prizeButtons[4]);

        _prizeButtons[5] = new FButton("imgPrize3", "imgPrize3", "ClickSound")
        {
            x = Futile.screen.halfWidth - 120,
            y = Futile.screen.halfHeight - 155,
        };
        _prizeButtons[5].SignalRelease += HandlePrizeButton;
        _prizeButtons[5].data = 2;
        AddChild(_prizeButtons[5]);

        _prizeButtons[6] = new FButton("imgPrize2", "imgPrize2", "ClickSound")
        {
            x = Futile.screen.halfWidth + 120,
            y = Futile.screen.halfHeight - 155,
        };
        _prizeButtons[6].SignalRelease += HandlePrizeButton;
        _prizeButtons[6].data = 1;
        AddChild(_prizeButtons[6]);

        _prizeButtons[7] = new FButton("imgPrize1", "imgPrize1", "ClickSound")
        {
            x = Futile.screen.halfWidth,
            y = Futile.screen.halfHeight - 110,
        };
        _prizeButtons[7].SignalRelease += HandlePrizeButton;
        _prizeButtons[7].data = 0;
        AddChild(_prizeButtons[7]);

        // Page info
        _pageInfoTrophy = CPageInfoFactories.CreateTrophyPageInfo();
        _pageInfoTrophy.AddToContainer(this);
        // The panel reports events as an object array whose first entry names the event; only end
        // is handled, and it frees the page for another press.
        _pageInfoTrophy.EventHandler += delegate(CPageInfo sender, object[] eventArg)
        {
            if (eventArg[0].ToString () == "end")
            {
                _pageInfoTrophy.ClearSlide();
                _prizeVisible = false;
                SetButtonsEnable(_prizeButtons, true);
            }
        };
        _prizeVisible = false;

        // This first call sets each button to its earned or Lineup image before the page is seen.
        SetButtonsEnable(_prizeButtons, true);
    }

    protected void HandleUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CMain.instance.GoToPage(CPageType.MainMenuPage);
        }
    }

    // PRIVATE
    private void HandlePrizeButton(FButton button)
    {
        // A second press while a panel is shown does nothing.
        if (_prizeVisible) return;

        SetButtonsEnable(_prizeButtons, false);

        // For data 3 with prize 4 achieved, the text is Unlocked followed by the earn date in long
        // format in parentheses, then a newline and Finish one world with full honors; an
        // unachieved prize shows Locked instead of the first line.
        string prizeText = CMain.instance.PrizeManager.Achieved((int)button.data + 1)
            ? _prizeUnlocked + " (" + CMain.instance.GameState.GetPrizeDateTime((int)button.data + 1).ToLongDateString() + ")"
            : _prizeUnlock;
        prizeText += "\n" + PrizesText [(int)button.data];
        // Gray text marks a prize not yet earned. The panel also takes the image name currently on
        // the button, so an unearned prize shows its Lineup image.
        Color prizeTextColor = CMain.instance.PrizeManager.Achieved((int)button.data + 1)
            ? Color.black : Color.gray;
        // Show big achievement
        _pageInfoTrophy.SetTrophyPageInfo(
            button.sprite.element.name,
            prizeTextColor,
            PrizesName[(int)button.data],
            prizeText);
        // The slide-in callback only clears the slide; _prizeVisible and the buttons are restored
        // by the end event handler set up in Start.
        _pageInfoTrophy.SlideIn(delegate()
        {
            _pageInfoTrophy.ClearSlide();
        });
        _prizeVisible = true;
    }

    private void SetButtonsEnable(FButton[] buttons, bool enable)
    {
        foreach (FButton prizeButton in buttons)
        {
            // Null slots are skipped.
            if (prizeButton != null)
            {
                prizeButton.Enabled = enable;
                // Builds imgPrizeN for an earned prize N and imgPrizeNLineup otherwise; for data 0
                // not yet earned this gives imgPrize1Lineup. Up and down get the same element, so
                // a press shows no change of image.
                string name = "imgPrize" + ((int)prizeButton.data + 1) +
                              (CMain.instance.PrizeManager.Achieved((int)prizeButton.data + 1) ? string.Empty : "Lineup");
                prizeButton.sprite.element = Futile.atlasManager.GetElementWithName(name);
                prizeButton.upElement = prizeButton.sprite.element;
                prizeButton.downElement = prizeButton.sprite.element;
            }
        }
    }
}
