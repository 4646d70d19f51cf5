/*
 * Shows a screen offering an ad-free purchase: a stretched background, a close button, a text
 * image, an arrow and a buy button. Releasing the buy button sends a billing-buy game event with a
 * product identifier string to the game manager's observers. Closing the screen, by button or by
 * the Escape key, goes to whatever page type CMain reports as the last one.
 */
using UnityEngine;

public class CLineTestPage : CPage
{
    public CLineTestPage()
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
        FSprite spriteBackground = new FSprite("imgGameLevelBackground");
        spriteBackground.anchorX = 0;
        spriteBackground.anchorY = 0;
        spriteBackground.scaleX = Futile.screen.width/spriteBackground.textureRect.width;
        spriteBackground.scaleY = Futile.screen.height/spriteBackground.textureRect.height;
        AddChild(spriteBackground);

        FButton buttonBack = new FButton("imgClose")
        {
            x = Futile.screen.width*0.935f,
            y = Futile.screen.height*0.9f
        };
        buttonBack.SignalRelease += HandleButtonBackRelease;
        AddChild(buttonBack);

        FSprite spriteAdFreeText = new FSprite("imgAdFreeAdText")
        {
            x = Futile.screen.halfWidth,
            y = Futile.screen.halfHeight + 80,
        };
        AddChild(spriteAdFreeText);

        FSprite spriteArrow = new FSprite("imgArrow_white")
        {
            x = Futile.screen.halfWidth,
            y = Futile.screen.halfHeight - 60,
        };
        AddChild(spriteArrow);

        FButton buttonBuy = new FButton("buttonAdFreeIconGreen_normal", "buttonAdFreeIconGreen_normal",
                "ClickSound")
            {
                x = Futile.screen.halfWidth + 10,
                y = Futile.screen.halfHeight - 140,
            };
        // The page only sends the event; it neither waits for a purchase result nor changes what
        // it shows.
        buttonBuy.SignalRelease += (button) =>
                {
                    CMain.instance.GameManager.NotifyObservers(new CGameEvent (GameEventType.BillingBuy,
                        "sku_apple"));
                };
        AddChild(buttonBuy);
    }

    protected void HandleUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape passes null because there is no button to disable, and
            // HandleButtonBackRelease checks for that.
            HandleButtonBackRelease(null);
        }
    }

    private void HandleButtonBackRelease(FButton button)
    {
        if (button != null)
        {
            button.Enabled = false;
        }
        // The target is the recorded previous page type rather than a fixed page.
        CMain.instance.GoToPage(CMain.instance.LastPageType);
    }
}
