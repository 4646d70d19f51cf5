/*
 * Lays out the in-game info pages (trophy, level end, world end and the time-trial start, info,
 * result and submit screens) as Futile labels and sprites inside one private container that sits
 * in the page holder's node. Each Set method appends its widgets without clearing, so ClearSlide
 * must run before another page is built or the layouts overlap. Bottom-row buttons come from
 * AddButton, disable themselves on release and report through the base OnEvent as an object array
 * led by a string such as "continue", "replay", "start" or "submit". The time-trial result page
 * creates the name label that later events and the name accessors read.
 */
using System;
using UnityEngine;

public class CInGamePageInfoImpl : CInGamePageInfo {
  /// <summary>
  /// Parent of every widget the Set methods create; it lives inside the holder's node, so fading or
  /// clearing it leaves the board itself in place.
  /// </summary>
  private readonly FContainer _holder;
  /// <summary>
  /// Created only by SetPageInfoTimeTrial and never set back to null, so after ClearSlide it still
  /// holds the last name although it is off screen.
  /// </summary>
  private FLabel _labelPlayername;
  /// <summary>
  /// Offset in both axes between the grey copy of a heading and the black copy drawn over it,
  /// giving a one-unit drop shadow.
  /// </summary>
  private readonly int shadowOffset = 1;
  /// <summary>
  /// Horizontal distance of a side button's caption sprite from the centre; AddButton puts the
  /// button itself at 180.
  /// </summary>
  private readonly int posButtonX = 210;

  public CInGamePageInfoImpl(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
      : base(pageInfoHolder, pageInfoEffects) {
    // The container is attached only here; the base RemoveFromContainer clears the holder's
    // children, which detaches it as well.
    _holder = new FContainer();
    _pageInfoHolder.GetHolder().AddChild(_holder);
  }

  /// <summary>
  /// Empty; C# still runs the base CPageInfo finalizer after this one.
  /// </summary>
  ~CInGamePageInfoImpl() {
  }

  public sealed override void SetSlide(params object[][] a) {
  }

  public override void ClearSlide() {
    // Removes every widget the Set methods added.
    _holder.RemoveAllChildren();
    if (_labelPlayername != null) _labelPlayername.RemoveFromContainer();
  }

  /// <summary>
  /// Fades only the page content in _holder, not the holder's whole node as the base version does.
  /// </summary>
  public override void FadeIn(Action func) {
    _pageInfoEffects.FadeIn(this._holder, func);
  }

  public override void FadeOut(Action func) {
    _pageInfoEffects.FadeOut(this._holder, func);
  }

  public override void SetPageInfoTrophy(string spriteName, Color color, string title, string name, string text) {
    // Headings are drawn twice: first a grey copy shifted right and down by shadowOffset, then the
    // black copy, which Futile draws over the earlier child, so the grey edge shows as a shadow.
    FLabel trophy = new FLabel("DKCrayonCrumble", title);
    trophy.y = -50 - shadowOffset;
    trophy.x = 0 + shadowOffset;
    trophy.color = Color.grey;
    _holder.AddChild(trophy);

    trophy = new FLabel("DKCrayonCrumble", title);
    trophy.y = -50;
    trophy.color = Color.black;
    _holder.AddChild(trophy);

    FSprite trophyBackground = new FSprite("imgTrophyBackground");
    trophyBackground.y = -180;
    trophyBackground.scale = 0.9f;
    _holder.AddChild(trophyBackground);

    // The trophy image shares the background's position and scale, so it sits centred on it.
    FSprite trophySprite = new FSprite(spriteName);
    trophySprite.y = -180;
    trophySprite.scale = 0.9f;
    _holder.AddChild(trophySprite);

    // Stars flank the trophy at x = ±140, y = -180; the one at -deltax is mirrored by scaleX -1 so
    // the pair is symmetric.
    int deltax = 140;
    int y = -180;
    FSprite trophyStarLeft = new FSprite("imgTrophyStars");
    trophyStarLeft.x = deltax;
    trophyStarLeft.y = y;
    trophyStarLeft.scale = 1f;
    _holder.AddChild(trophyStarLeft);

    FSprite trophyStarRight = new FSprite("imgTrophyStars");
    trophyStarRight.x = -deltax;
    trophyStarRight.y = y;
    trophyStarRight.scale = 1f;
    trophyStarRight.scaleX = -1f;
    _holder.AddChild(trophyStarRight);

    FLabel trophyName = new FLabel("DKCrayonCrumble", name);
    trophyName.y = -290;
    // Only the name line takes the caller's color; title and text stay black.
    trophyName.color = color;
    trophyName.scale = 0.8f;
    _holder.AddChild(trophyName);

    FLabel trophyText = new FLabel("DKCrayonCrumble", text);
    trophyText.y = -320;
    trophyText.color = Color.black;
    trophyText.scale = 0.9f;
    _holder.AddChild(trophyText);

    // Each button handler disables its own button before raising the event, so further releases on
    // it send no second event.
    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "imgContinue", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "continue" });
    });
  }

  public override void SetPageInfoTimeTrialSubmit(string text, string statusImg, bool cont) {
    FLabel fronttitle = new FLabel("DKCrayonCrumble", "Time Trial");
    fronttitle.y = -50 - shadowOffset;
    fronttitle.x = 0 + shadowOffset;
    fronttitle.scale = 2f;
    fronttitle.color = Color.grey;
    _holder.AddChild(fronttitle);

    fronttitle = new FLabel("DKCrayonCrumble", "Time Trial");
    fronttitle.y = -50;
    fronttitle.scale = 2f;
    fronttitle.color = Color.black;
    _holder.AddChild(fronttitle);

    FLabel label = new FLabel("DKCrayonCrumble", text);
    label.y = -150;
    label.color = Color.black;
    label.scale = 0.9f;
    _holder.AddChild(label);

    // Compared with string.Empty, so only an empty string skips the status sprite.
    if (statusImg != string.Empty) {
      int height = -245;
      // The sprite moves 10 lower when the first newline is at index 3 or later: "Saved\nRank 4"
      // has it at 5 and gives -255, while text with no newline (IndexOf returns -1) keeps -245.
      if (text.IndexOf("\n") >= 3) height = -255;
      FSprite spriteStatus = new FSprite(statusImg);
      spriteStatus.y = height;
      _holder.AddChild(spriteStatus);
    }

    // Without cont the page gets no button and raises no event.
    if (cont) {
      AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "imgContinue", delegate(FButton button) {
        button.Enabled = false;
        // Reads _labelPlayername, which only SetPageInfoTimeTrial creates, so that method must
        // have run on this instance before this button is released.
        this.OnEvent(this, new object[] { "continueSubmit", this._labelPlayername.text });
      });
    }
  }

  public override void SetPlayerName(string playername) {
    // Does nothing until SetPageInfoTimeTrial has created the label.
    if (_labelPlayername != null) _labelPlayername.text = playername;
  }

  public override string GetPlayerName() {
    // Until that label exists the literal "Enter name" is returned.
    if (_labelPlayername != null) return _labelPlayername.text;
    return "Enter name";
  }

  public override void SetPageInfoTimeTrial(float timeTotal, bool record, string worldname, string playername) {
    FLabel fronttitle = new FLabel("DKCrayonCrumble", "Time Trial");
    fronttitle.y = -50 - shadowOffset;
    fronttitle.x = 0 + shadowOffset;
    fronttitle.scale = 2f;
    fronttitle.color = Color.grey;
    _holder.AddChild(fronttitle);

    fronttitle = new FLabel("DKCrayonCrumble", "Time Trial");
    fronttitle.y = -50;
    fronttitle.scale = 2f;
    fronttitle.color = Color.black;
    _holder.AddChild(fronttitle);

    // anchorY 1 hangs the text from y = -90, so any extra lines grow downward.
    FLabel trophy = new FLabel("DKCrayonCrumble", worldname + " completed!");
    trophy.y = -90 - shadowOffset;
    trophy.x = 0 + shadowOffset;
    trophy.anchorY = 1f;
    trophy.scale = 1.1f;
    trophy.color = Color.grey;
    _holder.AddChild(trophy);

    trophy = new FLabel("DKCrayonCrumble", worldname + " completed!");
    trophy.y = -90;
    trophy.anchorY = 1f;
    trophy.scale = 1.1f;
    trophy.color = Color.black;
    _holder.AddChild(trophy);

    // Two honor marks flank the time line at x = ±150.
    FSprite starSprite = new FSprite("markHonorsInGame");
    starSprite.x = 150;
    starSprite.y = -235;
    _holder.AddChild(starSprite);
    starSprite = new FSprite("markHonorsInGame");
    starSprite.x = -150;
    starSprite.y = -235;
    _holder.AddChild(starSprite);

    string title = CUtils.FloatToTimeStr(timeTotal);
    FLabel trophyName = new FLabel("DKCrayonCrumble", "Your time: " + title);
    trophyName.y = -240;
    trophyName.scale = 0.9f;
    trophyName.color = Color.black;
    _holder.AddChild(trophyName);

    // Tapping the name field raises "playername" with the current text but does not edit the
    // label; the label changes only through SetPlayerName.
    FButton _buttonPlayName = new FButton("buttonEditField_normal", "buttonEditField_normal", "ClickSound");
    _buttonPlayName.y = -180;
    _buttonPlayName.x = 0;
    _buttonPlayName.SignalRelease += (button) => {
      this.OnEvent(this, new object[] { "playername", this._labelPlayername.text });
    };
    _holder.AddChild(_buttonPlayName);

    // Added after the field button so it is drawn over it at the same spot; replaces any label
    // reference from an earlier call.
    _labelPlayername = new FLabel("DKCrayonCrumble", playername);
    _labelPlayername.x = 0;
    _labelPlayername.y = -180;
    _labelPlayername.scale = 0.9f;
    _labelPlayername.color = Color.black;
    _holder.AddChild(_labelPlayername);

    // Submit sits centred at y = -300, above the bottom row where AddButton places continue at
    // -350.
    FButton _buttonSubmit = new FButton("imgInfoPageNext", "imgInfoPageNext", "ClickSound");
    _buttonSubmit.scaleX = 1f; _buttonSubmit.x = 0;_buttonSubmit.y = -300;
    _holder.AddChild(_buttonSubmit);
    // Disables only the captured submit button; continue stays active, so the page can still be
    // left after submitting.
    _buttonSubmit.SignalRelease += delegate(FButton button) {
      _buttonSubmit.Enabled = false;
      this.OnEvent(this, new object[] { "submit", this._labelPlayername.text });
    };

    // The captions are added after the submit button so they are drawn on top of it.
    FLabel trophyText = new FLabel("DKCrayonCrumble", "Submit");
    trophyText.y = -300 - shadowOffset;
    trophyText.x = 0 + shadowOffset;
    trophyText.scale = 1.3f;
    trophyText.color = Color.grey;
    _holder.AddChild(trophyText);

    trophyText = new FLabel("DKCrayonCrumble", "Submit");
    trophyText.y = -300;
    trophyText.x = 0;
    trophyText.scale = 1.3f;
    trophyText.color = Color.black;
    _holder.AddChild(trophyText);    

    // Continue also carries the current name, as submit does.
    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "imgContinue", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "continue", this._labelPlayername.text });
    });
  }

  public override void SetPageInfoTimeTrialStart(string worldname) {
    FLabel label = new FLabel("DKCrayonCrumble", "Time Trial");
    label.y = -70 - shadowOffset;
    label.x = 0 + shadowOffset;
    label.scale = 2f;
    label.color = Color.grey;
    _holder.AddChild(label);

    label = new FLabel("DKCrayonCrumble", "Time Trial");
    label.y = -70;
    label.scale = 2f;
    label.color = Color.black;
    _holder.AddChild(label);

    // Three lines; anchorY 1 on the label keeps the first at y = -120 and pushes the rest
    // downward.
    String t="Complete all levels in\n"
    +worldname
    +"\nas fast as possible";

    FLabel trophyText = new FLabel("DKCrayonCrumble", t);
    trophyText.y = -120;
    trophyText.anchorY = 1f;
    trophyText.scale = 1f;
    trophyText.color = Color.black;
    _holder.AddChild(trophyText);

    // The same clock pair at the same positions as on the time-trial info page.
    FSprite spriteBlueClock = new FSprite("imgClockBlue");
    spriteBlueClock.x = 180;
    spriteBlueClock.y = -105;
    _holder.AddChild(spriteBlueClock);
    FSprite spriteRedClock = new FSprite("imgClockRed");
    spriteRedClock.x = -160;
    spriteRedClock.y = -290;
    _holder.AddChild(spriteRedClock);

    // The caption here is the play sprite, but the event is "start", as on the info page.
    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "buttonTutorialPlay_normal", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "start" });
    });
  }

  public override void SetPageInfoWorldEnd(int world, int level, bool gameCompleted, string title, string text1, string text2) {
    FLabel label = new FLabel("DKCrayonCrumble", title);
    label.y = -50 - shadowOffset;
    label.x = 0 + shadowOffset;
    label.color = Color.grey;
    label.scale = 1.5f;
    _holder.AddChild(label);

    label = new FLabel("DKCrayonCrumble", title);
    label.y = -50;
    label.color = Color.black;
    label.scale = 1.5f;
    _holder.AddChild(label);

    // Stars flank the title at x = ±170, y = -50; the one at -deltax is mirrored.
    int deltax = 170;
    int y = -50;
    FSprite trophyStarLeft = new FSprite("imgPrizeStar");
    trophyStarLeft.x = deltax;
    trophyStarLeft.y = y;
    _holder.AddChild(trophyStarLeft);
    FSprite trophyStarRight = new FSprite("imgPrizeStar");
    trophyStarRight.x = -deltax;
    trophyStarRight.y = y;
    trophyStarRight.scaleX = -1f;
    _holder.AddChild(trophyStarRight);

    // Two layouts by gameCompleted: a world picture at y = -200 with text2 at -300, or two player
    // sprites and a star in a row at -150 with text2 raised to -250 and scaled 0.8.
    if (!gameCompleted) {
      FLabel trophyText1 = new FLabel("DKCrayonCrumble", text1);
      trophyText1.y = -110;
      trophyText1.scale = 0.9f;
      trophyText1.color = Color.black;
      _holder.AddChild(trophyText1);

      FLabel trophyText2 = new FLabel("DKCrayonCrumble", text2);
      trophyText2.y = -300;
      trophyText2.scale = 0.9f;
      trophyText2.color = Color.black;
      _holder.AddChild(trophyText2);

      // The picture name is built from the world number, e.g. world 3 gives "imgWorldEnd3".
      FSprite spriteLevel = new FSprite("imgWorldEnd" + world);
      spriteLevel.y = -200;
      spriteLevel.scale = 1f;
      _holder.AddChild(spriteLevel);

    }

    if (gameCompleted) {
      FLabel trophyText1 = new FLabel("DKCrayonCrumble", text1);
      trophyText1.y = -110;
      trophyText1.scale = 0.9f;
      trophyText1.color = Color.black;
      _holder.AddChild(trophyText1);

      FLabel trophyText2 = new FLabel("DKCrayonCrumble", text2);
      trophyText2.y = -250;
      trophyText2.scale = 0.8f;
      trophyText2.color = Color.black;
      _holder.AddChild(trophyText2);

      // The players stand at x = ±70 with the star between them at x = 0.
      int x = 70;
      y = -150;
      FSprite spriteChildPlayer = new FSprite("imgGirlblue");
      spriteChildPlayer.x = x;
      spriteChildPlayer.y = y;
      _holder.AddChild(spriteChildPlayer);
      FSprite spriteAdultPlayer = new FSprite("imgBoyred");
      spriteAdultPlayer.x = -x;
      spriteAdultPlayer.y = y;
      _holder.AddChild(spriteAdultPlayer);
      FSprite spriteCup = new FSprite("imgPrizeStar");
      spriteCup.y = y;
      _holder.AddChild(spriteCup);
    }
    // Continue raises "gameContinue" after the last world and "worldContinue" otherwise; the left
    // button raises "replay".
    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "imgContinue", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { (gameCompleted ? "gameContinue" : "worldContinue") });
    });
    AddButton(_holder, CButtonSide.Left, "imgInfoPageNext", "imgReplay", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "replay" });
    });
  }

  public override void SetPageInfoLevelEnd(int world, int level, bool honor, string title, string text) {
    FLabel trophy = new FLabel("DKCrayonCrumble", title);
    trophy.y = -50 - shadowOffset;
    trophy.x = 0 + shadowOffset;
    trophy.color = Color.grey;
    _holder.AddChild(trophy);

    trophy = new FLabel("DKCrayonCrumble", title);
    trophy.y = -50;
    trophy.color = Color.black;
    _holder.AddChild(trophy);

    // anchorY 1 lets multi-line text grow downward from y = -130.
    FLabel trophyText = new FLabel("DKCrayonCrumble", text);
    trophyText.y = -130;
    trophyText.anchorY = 1;
    trophyText.scale = 0.9f;
    trophyText.color = Color.black;
    _holder.AddChild(trophyText);

    // Unlike the world-end page neither side star is mirrored, and a third star sits centred at y
    // = -100.
    int deltax = 170;
    int y = -50;
    FSprite trophyStarLeft = new FSprite("imgPrizeStar");
    trophyStarLeft.x = deltax;
    trophyStarLeft.y = y;
    _holder.AddChild(trophyStarLeft);
    FSprite trophyStarRight = new FSprite("imgPrizeStar");
    trophyStarRight.x = -deltax;
    trophyStarRight.y = y;
    _holder.AddChild(trophyStarRight);
    FSprite trophyStarCenter = new FSprite("imgPrizeStar");
    trophyStarCenter.x = 0;
    trophyStarCenter.y = -100;
    _holder.AddChild(trophyStarCenter);

    // The honors picture appears only when world is above 1 and honor is set; world 1 with honor
    // true still gets imgGameLevelEnd, shifted 20 right.
    if (world > 1 && honor) {
      FSprite spriteLevel = new FSprite("imgLevelEndWithHonors");
      spriteLevel.y = -250;
      spriteLevel.scale = 1f;
      _holder.AddChild(spriteLevel);
      string honorSprite = honor ? "imgPageInfoHonor" : "imgPageInfoNoHonor";
      // Built from the element fetched from Futile's atlas manager, drawn at three times size 20
      // units below the honors picture.
      FSprite spriteHonor = new FSprite(Futile.atlasManager.GetElementWithName(honorSprite));
      spriteHonor.y = -270;
      spriteHonor.scale = 3f;
      _holder.AddChild(spriteHonor);
    }
    else {
      FSprite spriteLevel = new FSprite(Futile.atlasManager.GetElementWithName("imgGameLevelEnd"));
      spriteLevel.x = 20;
      spriteLevel.y = -250;
      _holder.AddChild(spriteLevel);
    }

    AddButton(_holder, CButtonSide.Left, "imgInfoPageNext", "imgReplay", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "replay" });
    });
    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "imgContinue", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "continue" });
    });
  }

  public override void SetPageInfoTimeTrialInfo(string text) {
    FLabel label = new FLabel("DKCrayonCrumble", "Time Trial");
    label.y = -70 - shadowOffset;
    label.x = 0 + shadowOffset;
    label.scale = 2f;
    label.color = Color.grey;
    _holder.AddChild(label);

    label = new FLabel("DKCrayonCrumble", "Time Trial");
    label.y = -70;
    label.scale = 2f;
    label.color = Color.black;
    _holder.AddChild(label);

    // Same layout as the time-trial start page, but with the caller's text, its top at y = -135,
    // and the GO sprite as caption.
    FLabel trophyText = new FLabel("DKCrayonCrumble", text);
    trophyText.y = -135;
    trophyText.anchorY = 1f;
    trophyText.scale = 1f;
    trophyText.color = Color.black;
    _holder.AddChild(trophyText);

    FSprite spriteBlueClock = new FSprite("imgClockBlue");
    spriteBlueClock.x = 180;
    spriteBlueClock.y = -105;
    _holder.AddChild(spriteBlueClock);
    FSprite spriteRedClock = new FSprite("imgClockRed");
    spriteRedClock.x = -160;
    spriteRedClock.y = -290;
    _holder.AddChild(spriteRedClock);

    AddButton(_holder, CButtonSide.Right, "imgInfoPageNext", "buttonGO_normal", delegate(FButton button) {
      button.Enabled = false;
      this.OnEvent(this, new object[] { "start" });
    });
  }

  /// <summary>
  /// Which side of the bottom row a button goes to; AddButton switches on the case, not the number.
  /// </summary>
  private enum CButtonSide {
    Left = 0, Middle = 1, Right = 2
  }
  /// <summary>
  /// Adds a button and its caption sprite to the bottom row at y = -350 and subscribes
  /// signalRelease to the button's release.
  /// </summary>
  private void AddButton(FContainer holder, CButtonSide buttonSide, string button, string sprite,
      FButton.ButtonSignalDelegate signalRelease) {
    int posButton = 1;
    float anchorx = 1f;
    // Side sets the x sign and caption anchor: Right puts the button at 180 and the caption's
    // right edge at 210, extending inward; Left mirrors that at -180 and -210 with anchor 0;
    // Middle centres both at 0.
    switch (buttonSide) {
      case CButtonSide.Left: posButton = -1; anchorx = 0f; break;
      case CButtonSide.Middle: posButton = 0; anchorx = 0.5f; break;
      case CButtonSide.Right: posButton = 1; anchorx = 1f; break;
      // Any other value keeps the Right defaults set above.
      default: break;
    }

    // The same image serves as normal and pressed state.
    FButton _button = new FButton(button, button, "ClickSound");
    _button.scaleX = 1f; _button.x = posButton*180; _button.y = -350;
    holder.AddChild(_button);
    _button.SignalRelease += signalRelease;

    // Added after the button, so the caption is drawn over it.
    FSprite _sprite = new FSprite(sprite);
    _sprite.y = -350;
    _sprite.x = posButton * posButtonX;
    _sprite.anchorX = anchorx;
    holder.AddChild(_sprite);
  }
}
