/////////////////////////////////////////
// CSettingsPage
/////////////////////////////////////////
using UnityEngine;
using System;

/////////////////////////////////////////
// CSettingsPage
/////////////////////////////////////////
public class CSettingsPage : CPage
{
    /// <summary>
    /// Two buttons share one screen spot; SetSoundOnOffButton keeps exactly one of them on the page
    /// to show the current sound state.
    /// </summary>
    FButton _buttonSoundOn;
    FButton _buttonSoundOff;


    public CSettingsPage()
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
        FSprite sprOverlay;
        FButton buttonBack;
        FLabel labelModel;
        Rect hitRect;


        // Background
        sprBackground = new FSprite("imgMainMenuBackground");
        sprBackground.anchorX = 0.0f;
        sprBackground.anchorY = 0.0f;
        sprBackground.scaleX = Futile.screen.width / sprBackground.textureRect.width;
        sprBackground.scaleY = Futile.screen.height / sprBackground.textureRect.height;
        AddChild(sprBackground);


        // Overlay
        sprOverlay = new FSprite("imgSettingsOverlay");
        sprOverlay.x = Futile.screen.halfWidth;
        sprOverlay.y = Futile.screen.halfHeight;
        AddChild(sprOverlay);


        // ButtonBack
        buttonBack = new FButton("buttonBack2_normal", "buttonBack2_over", "ClickSound");
        buttonBack.anchorX = 0.0f;
        buttonBack.anchorY = 0.0f;
        buttonBack.x = CConsts.posButtonBack.x;
        buttonBack.y = CConsts.posButtonBack.y;
        buttonBack.SignalRelease += (FButton button) =>
        {
            CMain.instance.GoToPage(CPageType.MainMenuPage, true);
        };
        AddChild(buttonBack);


        // Version
        labelModel = new FLabel("DKCrayonCrumble", "Version 1.0");
        labelModel.scale = 0.6f;
        // Places the label by screen fraction; on a 1024x640 screen this is (729.6, 100).
        labelModel.x = Futile.screen.width * 0.7125f;
        labelModel.y = Futile.screen.height * 0.15625f;
        AddChild(labelModel);


        // Sound on/off
        hitRect = new Rect();
        hitRect.width = 286.5f;
        hitRect.height = 300.0f;
        // Offsets the hit area relative to the button position: -0.75 * 286.5 = -214.875 and -0.4
        // * 300 = -120.
        hitRect.x = -0.75f * hitRect.width;
        hitRect.y = -0.4f * hitRect.height;

        _buttonSoundOn = new FButton("buttonSettingsSoundOn");
        _buttonSoundOn.x = Futile.screen.halfWidth - 90f;
        _buttonSoundOn.y = Futile.screen.halfHeight - 65f;
        // Rect is a struct, so each button receives its own copy of the same area.
        _buttonSoundOn.hitRect = hitRect;
        _buttonSoundOn.SignalRelease += HandleButtonSoundOnOffRelease;

        _buttonSoundOff = new FButton("buttonSettingsSoundOff");
        _buttonSoundOff.x = Futile.screen.halfWidth - 90f;
        _buttonSoundOff.y = Futile.screen.halfHeight - 65; ;
        _buttonSoundOff.hitRect = hitRect;
        _buttonSoundOff.SignalRelease += HandleButtonSoundOnOffRelease;

        // Must run after both buttons exist, because it removes and re-adds them.
        SetSoundOnOffButton();

        return;
    }

    /////////////////////////////////////////
    // HandleUpdate
    /////////////////////////////////////////
    protected void HandleUpdate()
    {
        // Polled every frame while on stage; Escape also acts as the Android back key in Unity.
        if (Input.GetKeyDown(KeyCode.Escape) == true) {
            CMain.instance.GoToPage(CPageType.MainMenuPage, true);
        }

        return;
    }

    /// <summary>
    /// Detaches both buttons, then attaches only the one matching the saved setting. The two if
    /// blocks test opposite values, so exactly one button is added.
    /// </summary>
    private void SetSoundOnOffButton()
    {
        _buttonSoundOn.RemoveFromContainer();
        _buttonSoundOff.RemoveFromContainer();

        if (CMain.instance.GameState.SettingsSoundOn == true) {
            AddChild(_buttonSoundOn);
        }

        if (CMain.instance.GameState.SettingsSoundOn == false) {
            AddChild(_buttonSoundOff);
        }

        return;
    }

    /// <summary>
    /// Both buttons share this handler, so a press on either one toggles the setting.
    /// </summary>
    private void HandleButtonSoundOnOffRelease(FButton button)
    {
        CMain.instance.GameState.SettingsSoundOn = !CMain.instance.GameState.SettingsSoundOn;
        // Keeps the engine mute flag as the inverse of the saved setting; the button swap then
        // follows the new value.
        FSoundManager.isMuted = !CMain.instance.GameState.SettingsSoundOn;

        SetSoundOnOffButton();

        return;
    }
}
