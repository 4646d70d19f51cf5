/*
 * Shows the world selection screen as a horizontal carousel with one button per world, plus arrow
 * buttons and a row of position dots. Start builds the page for one of three modes (time trial,
 * high score or normal). HandleUpdate, subscribed while the page is on stage, eases a fractional
 * position (_currentProgress) toward an integer world (_targetProgress) and moves the button
 * container to match. The touch handlers write drag deltas into shared fields that HandleUpdate
 * reads on the next frame, and they pass a tap on a world button through to that button. In
 * high-score mode a REST request later fills in the server rankings through
 * HandleResultHighscores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CWorldSelectPage : CPage, FSingleTouchableInterface {
	/// <summary>
	/// Dot sprites below the carousel; entry i stands for world i + 1.
	/// </summary>
	private List<FSprite> _spriteProgress;

    private FButton _buttonSliderRight;

    private FButton _buttonSliderLeft;

    private FContainer _holderMarkButtonWorlds;

    /// <summary>
    /// Pixel threshold for a smoothed move. Below it, a touch on a world button still counts as a
    /// tap. At release, a delta this large pushes the snap in the direction of the drag.
    /// </summary>
    private const int TouchSensibility = 3;
    /// <summary>
    /// Largest per-frame drag delta in pixels; it is divided by halfWidth to give a change in
    /// progress.
    /// </summary>
    private const int MaxSlideSpeed = 75;
    
    /// <summary>
    /// Set by the arrow buttons and by Start so that the next frame resets _easeTime.
    /// </summary>
    private bool _dirty;
    
    /// <summary>
    /// Set when the rounded progress changes, so that the next frame redraws the dots and the arrow
    /// states.
    /// </summary>
    private bool _updateProgress;
    
    private bool _touchOn;
    
    /// <summary>
    /// True once a drag has moved the carousel; the frame after the finger lifts uses it to snap to
    /// a world.
    /// </summary>
    private bool _touchSlide;
    
    /// <summary>
    /// While the time-trial info panel is shown, touches are refused and the arrows stay disabled.
    /// </summary>
    private bool _gamePaused;
    
    /// <summary>
    /// The world button that accepted the current touch; it is cleared as soon as the touch turns
    /// into a drag.
    /// </summary>
    private FButton _touchButton;
    
    /// <summary>
    /// Fractional world position: 1.0 centres world 1, and 2.5 is halfway between worlds 2 and 3.
    /// </summary>
    private float _currentProgress;
    
    private float _oldCurrentProgress;
    
    /// <summary>
    /// Integer world the carousel eases toward; after a flick it can briefly be 0 or MaxWorlds + 1
    /// so the carousel overshoots and bounces back.
    /// </summary>
    private int _targetProgress;
    
    /// <summary>
    /// Any value above zero lets HandleUpdate ease toward the target; dragging sets it to zero.
    /// </summary>
    private float _easeDuration;
    
    private float _easeCurrentValue;
    
    private float _easeTime;
    
    /// <summary>
    /// Smoothed previous touch position, not the raw one.
    /// </summary>
    private Vector2 _oldTouchPosition;
    
    private Vector2 _touchPosition;
    
    private Vector2 _touchPositionDelta;
	
	/// <summary>
	/// Registers for touches and per-frame updates. HandleRemovedFromStage undoes both, so the
	/// handlers stop once the page leaves the stage.
	/// </summary>
	public override void HandleAddedToStage() {
		Futile.touchManager.AddSingleTouchTarget(this);
		Futile.instance.SignalUpdate += HandleUpdate;

		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage() {
		Futile.touchManager.RemoveSingleTouchTarget(this);
		Futile.instance.SignalUpdate -= HandleUpdate;

		base.HandleRemovedFromStage();
	}
	
	public override void Start() {
		FSprite background;
		
		// Each axis is scaled separately to fill the screen, so the texture's aspect ratio is not
		// kept.
		background = new FSprite("imgGameLevelBackground") {
			anchorX = 0.0f,
			anchorY = 0.0f
		};
		background.scaleX = Futile.screen.width / background.textureRect.width;
		background.scaleY = Futile.screen.height / background.textureRect.height;
		AddChild(background);
		
		// Time trial takes precedence over high score when choosing the title.
		if (CMain.instance.GameState.TimeTrial) {
			FSprite spriteTitle = new FSprite("imgTimeTrialTitle");
			spriteTitle.x = Futile.screen.halfWidth;
			spriteTitle.y = Futile.screen.height - 60.0f;
			AddChild(spriteTitle);
		}
		else if (CMain.instance.GameState.HighScore) {
			FSprite spriteTitle = new FSprite("imgHighscoreTitle");
			spriteTitle.x = Futile.screen.halfWidth + 57;
			spriteTitle.y = Futile.screen.height - 60.0f;
			AddChild(spriteTitle);
			
			// The reply is drawn onto the world buttons by HandleResultHighscores.
			CMain.instance.Rest.Get_Highscores(HandleResultHighscores);
		}
		else {		
			FSprite spriteTitle = new FSprite("imgWorldSelectTitle");
			spriteTitle.x = Futile.screen.halfWidth;
			spriteTitle.y = Futile.screen.height - 60.0f;
			AddChild(spriteTitle);
		}
		
		FButton buttonBack = new FButton("buttonWorldSelectBack_normal", "buttonWorldSelectBack_over", "ClickSound");
		buttonBack.anchorX = 0.0f;
		buttonBack.anchorY = 0.0f;
		buttonBack.x = CConsts.posButtonBack.x;
		buttonBack.y = CConsts.posButtonBack.y;
		buttonBack.SignalRelease += delegate(FButton button) {
			button.Enabled = false;
			CMain.instance.GoToPage(CPageType.MainMenuPage);
		};
		AddChild(buttonBack);
		
		// Resets the time-trial clock so that a run started from this page begins at zero.
		CMain.instance.GameState.TimeTrialCounter = 0.0f;
		CMain.instance.GameState.TimeTrialFirstLevel = true;
		
		_holderMarkButtonWorlds = new FContainer();
		
		_holderMarkButtonWorlds.y = 15.0f;
		
		// One button per world, numbered from 1. The two branches test opposite HighScore values,
		// so exactly one of them builds the button.
		for (int index = 1; index <= CGameState.MaxWorlds; index++) {
			CMarkButton button = null;
			if (CMain.instance.GameState.HighScore == false) {
				button = new CMarkButton(Futile.screen.halfWidth, Futile.screen.halfHeight, string.Empty, index, "buttonWorld"+index+"_normal", "buttonWorld"+index+"_normal", string.Empty, "imgWorldSelectLocked");
				button.ButtonSignalRelease = HandleButtonWorldRelease;
				button.ReplaceLockedButton = true;
				button._spriteMark = null;
				button.Mark = CMain.instance.GameState.GetWorldMark(index);
				if (CMain.instance.GameState.TimeTrial) {
					// In time trial, honors are hidden: any mark that is not locked shows as None.
					button.Mark = button.Mark == MarkType.Locked ? MarkType.Locked : MarkType.None;
				}
				
				// Buttons sit half a screen apart. With halfWidth 480, world 1 is at x 480 and
				// world 3 is at x 480 + 960 = 1440.
				button.x += (index - 1) * Futile.screen.halfWidth;
				button.Button.NotEnableShowDownElement = false;
				// Buttons stay disabled; HandleSingleTouchBegan passes touches to them by hand so
				// that a drag can cancel a press.
				button.Button.Enabled = false;
				
				// Unlocked worlds in normal mode get a badge showing unlocked levels out of
				// LevelsPerWorld.
				if (CMain.instance.GameState.TimeTrial == false && button.Mark != MarkType.Locked) {
					FSprite spriteProgress = new FSprite("imgWorldProgress");
	                spriteProgress.x = -130.0f;
	                spriteProgress.y = -80.0f;
	                button.AddChild(spriteProgress);
	
	                string valueStr = CMain.instance.GameState.GetLevelsUnlocked(index) + "/" + CGameState.LevelsPerWorld;
	                FLabel labelProgress = new FLabel("DKCrayonCrumble", valueStr);
	                labelProgress.x = -90.0f;
	                labelProgress.y = -84.0f;
	                labelProgress.anchorX = 0.0f;
	                labelProgress.scale = 0.7f;
	                button.AddChild(labelProgress);
					
					// From world 2 on there is an honors icon, drawn white if honors were earned
					// and dark grey if not.
					if (index > 1) {
		                FSprite spriteHonors = new FSprite("imgWorldHonors");
		                spriteHonors.x = 85.0f;
		                spriteHonors.y = -80.0f;
		                button.AddChild(spriteHonors);
						
		                FSprite honor = new FSprite("markHonorsInGame");
		                honor.x = 145.0f;
		                honor.y = -75.0f;
		                honor.color = button.Mark == MarkType.Honors ? Color.white : new Color(0.3f, 0.3f, 0.3f);
		                button.AddChild(honor);
					}
				}
				
				if (CMain.instance.GameState.TimeTrial && button.Mark != MarkType.Locked) {
					// Shows the local best time, which is the rank-0 entry; a time of 0.001 or
					// less counts as no time.
					float time = CMain.instance.GameState.TimeTrialHighScoreGet(index, 0).HighScore;
					string bestTime = "Personal best: " + time.FloatToTimeStr();
					if (time <= 0.001f) {
						bestTime = "No times yet";
					}
					
					FLabel labelProgress = new FLabel("DKCrayonCrumble", bestTime);
	                labelProgress.x = 0.0f;
	                labelProgress.y = -80.0f;
	                labelProgress.scale = 0.7f;
	                button.AddChild(labelProgress);
				}
			}
			if (CMain.instance.GameState.HighScore) {
				button = new CMarkButton(Futile.screen.halfWidth, Futile.screen.halfHeight, string.Empty, index,
					"imgHighscoreTable", "imgHighscoreTable", "markHonorsWorld", "markWorldLocked");
										
				
				// Spacing is 1.25 times wider than in normal mode, which matches the container
				// offset in HandleUpdate.
				button.x += (index - 1) * Futile.screen.halfWidth * 1.25f;
				button.Button.NotEnableShowDownElement = false;
				button.Button.Enabled = false;
				
				string nameWorld = index + ". " + CGameState.WorldNames[index - 1];
				FLabel labelNameWorld = new FLabel("DKCrayonCrumble", nameWorld);
                labelNameWorld.x = 0.0f;
                labelNameWorld.y = 80.0f;
                labelNameWorld.scale = 1.3f;
                button.AddChild(labelNameWorld);
				
				// Up to six local entries. Entries under 0.1 are skipped, which leaves their row
				// empty. Row n sits at y 10 - 18n, so rank index 2 is at y -26.
				for (int indexRank = 0; indexRank < 6; indexRank++) {
					string name = CMain.instance.GameState.TimeTrialHighScoreGet(index, indexRank).Playername;
					float time = CMain.instance.GameState.TimeTrialHighScoreGet(index, indexRank).HighScore;
					if (time < 0.1f) {
						continue;
					}
					
					string text = (indexRank + 1) + ". " + name;
					FLabel labelName = new FLabel("DKCrayonCrumble", text) {
						x = -200.0f, y = 10 - indexRank * 18, scale = 0.6f, anchorX = 0.0f
					};
					button.AddChild(labelName);
					
					FLabel labelTime = new FLabel("DKCrayonCrumble", time.FloatToTimeStr()) {
						x = -15.0f, y = 10 - indexRank * 18, scale = 0.6f, anchorX = 1.0f
					};
					button.AddChild(labelTime);
				}
			}
			
			if (button != null) {
				_holderMarkButtonWorlds.AddChild(button);
			}
		}
		AddChild(_holderMarkButtonWorlds);
		
		// bars
		FSprite barLeft = new FSprite("imgWorldBarLeftSide");
		barLeft.anchorX = 0.0f;
		barLeft.anchorY = 0.0f;
		// Bars are scaled by the background's texture ratios, not their own, so they line up with
		// the background.
		barLeft.scaleX = Futile.screen.width / background.textureRect.width;
		barLeft.scaleY = Futile.screen.height / background.textureRect.height;
		barLeft.width += 1.0f; // hairthin line fix
		barLeft.x = -1.0f;
		AddChild(barLeft);
		FSprite barRight = new FSprite("imgWorldBarRightSide");
		barRight.anchorX = 1.0f;
		barRight.anchorY = 0.0f;
		barRight.scaleX = Futile.screen.width / background.textureRect.width;
		barRight.scaleY = Futile.screen.height / background.textureRect.height;
		barRight.x = Futile.screen.width;
		AddChild(barRight);
		
		// progress
		_spriteProgress = new List<FSprite>();
		// Starts exactly on the current world with no easing, because current and target are
		// equal.
		_targetProgress = CMain.instance.GameState.World;
		_currentProgress = _targetProgress;
		
        _buttonSliderRight = new FButton("buttonWorldSelectNext_normal", "buttonWorldSelectNext_over", "ClickSound");
		_buttonSliderRight.x = Futile.screen.halfWidth + 180.0f;
		_buttonSliderRight.y = Futile.screen.halfHeight - 150.0f;
		_buttonSliderRight.SignalRelease += delegate(FButton button) {
			// Arrows move one world, clamped to 1..MaxWorlds, and ease over a nonzero duration.
			_targetProgress = Math.Min(_targetProgress + 1, CGameState.MaxWorlds);
			_easeDuration = 0.6f;
			_dirty = true;
        };
		_buttonSliderRight.Enabled = _targetProgress < CGameState.MaxWorlds;
        AddChild(_buttonSliderRight);
		
        _buttonSliderLeft = new FButton("buttonWorldSelectPrevious_normal", "buttonWorldSelectPrevious_over", "ClickSound");
		_buttonSliderLeft.x = Futile.screen.halfWidth - 180.0f;
		_buttonSliderLeft.y = Futile.screen.halfHeight - 150.0f;
		_buttonSliderLeft.SignalRelease += delegate(FButton button) {
			_targetProgress = Math.Max(_targetProgress - 1, 1);
			_easeDuration = 0.6f;
			_dirty = true;
        };
		_buttonSliderLeft.Enabled = _targetProgress > 1;
        AddChild(_buttonSliderLeft);
		
		for (int index = 0; index < CGameState.MaxWorlds; index++) {
            FSprite progressSprite = new FSprite("imgWorldSelectEmptyDot");
            // Dots are 33 px apart, starting 116 px left of centre; the dot for the starting world
            // is filled.
            progressSprite.x = (Futile.screen.halfWidth - 116) + (index * 33);
            progressSprite.y = Futile.screen.halfHeight - 150.0f;
			if (index + 1 == _targetProgress) {
				progressSprite.element = Futile.atlasManager.GetElementWithName("imgWorldSelectDotFull");
			}
			AddChild(progressSprite);
            _spriteProgress.Add(progressSprite);
        }
		
		_easeDuration = 1.0f;
		_updateProgress = false;
		_dirty = true;
		_touchButton = null;
		_touchSlide = false;
        _touchOn = false;
        _touchPositionDelta = new Vector2(0.0f, 0.0f);
		
		// Matching the old position to the current one keeps the first frame from seeing a change
		// in the rounded value.
		_oldCurrentProgress = _currentProgress;
		
		_gamePaused = false;
		// On the first time-trial visit, an info panel covers the page. Touches and arrows stay
		// blocked until its event fires, and then TimeTrialFirstTry is cleared.
		if (CMain.instance.GameState.TimeTrial && CMain.instance.GameState.TimeTrialFirstTry) {
			CInGamePageInfo pageInfo = CPageInfoFactories.CreateIngamePageInfo();
			pageInfo.AddToContainer(this);
			pageInfo.SetPageInfoTimeTrialInfo("Unlock more Time Trials\nby progressing in normal mode");
			
			pageInfo.EventHandler += delegate(CPageInfo sender, object[] eventArgs) {
				_gamePaused = false;
				_buttonSliderRight.Enabled = true;
				_buttonSliderLeft.Enabled = true;
			
				CMain.instance.GameState.TimeTrialFirstTry = false;
				pageInfo.SlideOut(delegate() {
					pageInfo.RemoveFromContainer();
				});
			};
			
			pageInfo.SlideIn(null);
			
			_gamePaused = true;
			_buttonSliderRight.Enabled = false;
			_buttonSliderLeft.Enabled = false;
		}
	}
	
	protected void HandleUpdate() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CMain.instance.GoToPage(CPageType.MainMenuPage);
		}
		
		if (_updateProgress) {
			// The rounded position is clamped because a drag can take _currentProgress from 0.75
			// to MaxWorlds + 0.25.
			int value = _targetProgress;
			if (_updateProgress) {
				value = Mathf.RoundToInt(_currentProgress);
			}
			
			value = Mathf.Clamp(value, 1, CGameState.MaxWorlds);
			
			for (int index = 1; index <= CGameState.MaxWorlds; index++) {
				if (index == value) {
					_spriteProgress[index - 1].element = Futile.atlasManager.GetElementWithName("imgWorldSelectDotFull");
				}
				else {
					_spriteProgress[index - 1].element = Futile.atlasManager.GetElementWithName("imgWorldSelectEmptyDot");
				}
			}
			
			_buttonSliderLeft.Enabled = value > 1;
			_buttonSliderRight.Enabled = value < CGameState.MaxWorlds;
			_updateProgress = false;
		}
		
		if (_dirty) {
			_easeTime = 0.0f;
			_dirty = false;
		}
		
		// While the finger is down, easing stops and progress follows the drag. A +30 px move with
		// halfWidth 480 lowers progress by 0.0625, so dragging right shows earlier worlds. The
		// clamp allows a quarter-world overshoot at each end.
		if (_touchOn) {
			_easeTime = 0.0f;
			_easeDuration = 0.0f;
			
			_currentProgress -= Mathf.Clamp(_touchPositionDelta.x, -MaxSlideSpeed, MaxSlideSpeed) / Futile.screen.halfWidth;
			_currentProgress = Mathf.Clamp(_currentProgress, 0.75f, CGameState.MaxWorlds + 0.25f);
			_touchSlide = true;
		}
		
		// The first frame after release snaps to a world. By default it rounds to the nearest one.
		// A last delta of at least +3 px floors instead, and steps back one more if that world is
		// within 0.4. For example, 2.3 becomes 2, then 1; but 2.7 becomes 2 and stays there.
		// Leftward moves work the same way with ceiling.
		if (_touchOn == false && _touchSlide) {
			_touchSlide = false;
			
			_targetProgress = Mathf.RoundToInt(_currentProgress);
			
			if (_touchPositionDelta.x >= TouchSensibility) {
				_targetProgress = Mathf.FloorToInt(_currentProgress);
				if (Mathf.Abs(_targetProgress - _currentProgress) < 0.4f) {
					_targetProgress--;
				}
			}
			
			if (_touchPositionDelta.x <= -TouchSensibility) {
				_targetProgress = Mathf.CeilToInt(_currentProgress);
				if (Mathf.Abs(_targetProgress - _currentProgress) < 0.4f) {
					_targetProgress++;
				}
			}
			
			_targetProgress = Mathf.Clamp(_targetProgress, 0, CGameState.MaxWorlds + 1);
			
			// Duration is the remaining distance capped at 1, or 1 above 0.6. A zero distance
			// leaves it at 0, so no easing runs.
			_easeDuration = Mathf.Clamp(Mathf.Abs(_targetProgress - _currentProgress), 0.0f, 1.0f);
			if (Mathf.Abs(_targetProgress - _currentProgress) > 0.6f) {
				_easeDuration = 1.0f;
			}
			
			_easeTime = 0.0f;
			_dirty = false;
		}
		
		if (_touchSlide == false && _easeDuration > 0.0f) {
			// When an overshoot passes the 0.75 or MaxWorlds + 0.25 bound, the target is pulled
			// back inside 1..MaxWorlds, so the carousel bounces back.
			if (_currentProgress <= 0.75f || _currentProgress >= CGameState.MaxWorlds + 0.25f) {
				_targetProgress = Mathf.Clamp(_targetProgress, 1, CGameState.MaxWorlds);
			}
			
			// Exponential approach: at 60 fps the factor is about 0.067, so about 6.7% of the
			// remaining gap closes each frame.
			_currentProgress = Mathf.Lerp(_currentProgress, _targetProgress, 4.0f * Time.deltaTime);
			_easeTime += Time.deltaTime;
		}
		
		// Progress 1 puts the container at x 0, and each further world shifts it left by one
		// spacing.
		_holderMarkButtonWorlds.x = -(_currentProgress - 1.0f) * Futile.screen.halfWidth;
		if (CMain.instance.GameState.HighScore) {
			_holderMarkButtonWorlds.x = -(_currentProgress - 1.0f) * Futile.screen.halfWidth * 1.25f;
		}
		
		// Only the centred world and its two neighbours stay visible; child i is world i + 1.
		int currentWorld = Mathf.RoundToInt(_currentProgress);

        var previousWorld = currentWorld;
        if (currentWorld > 1)
        {
           
            previousWorld = currentWorld - 1;
            

        }
        var nextWorld = currentWorld;
        if (currentWorld < CGameState.MaxWorlds)
        {
           
            nextWorld = currentWorld + 1;
            

        }

        for (int i = 0; i < _holderMarkButtonWorlds.GetChildCount(); i++)
        {
            _holderMarkButtonWorlds.GetChildAt(i).isVisible = i + 1 == currentWorld || i + 1 == previousWorld || i + 1 == nextWorld;
        }

		// A change in the rounded world asks the next frame to refresh the dots and arrows.
		if (Mathf.RoundToInt(_currentProgress) != Mathf.RoundToInt(_oldCurrentProgress)) {
			_updateProgress = true;
		}
		
		_oldCurrentProgress = _currentProgress;
	}
	
	/// <summary>
	/// One parsed server ranking row. Owner is true when the row's owner field is 1.
	/// </summary>
	private class CHighscore {
		public int World;
		public string Name;
		public float Score;
		public int Rank;
		public bool Owner;
		
		public CHighscore(int world, string name, float score, bool owner, int rank) {
			World = world;
			Name = name;
			Score = score;
			Rank = rank;
			Owner = owner;
		}
	}
	
	/// <summary>
	/// Picks the row for a display slot. Slots 1 to 5 match the rank directly. For the last slot,
	/// if the player's own row is already in the top five, the real rank-6 row is shown; otherwise
	/// the player's own row at rank 6 or lower is shown, and failing that the rank-6 row. The
	/// result is null when nothing matches.
	/// </summary>
	private CHighscore GetHighscore(List<CHighscore> highscores, int world, int rank) {
		if (rank < 6) {
			CHighscore result = highscores.Find(delegate(CHighscore Highscore) {
				return Highscore.World == world && Highscore.Rank == rank;
			});
	      	return result;
		}
		else {
			CHighscore result = highscores.Find(delegate(CHighscore Highscore) {
				return Highscore.World == world && Highscore.Rank < rank && Highscore.Owner;
			});
			if (result != null) {
				result = highscores.Find(delegate(CHighscore Highscore) {
					return Highscore.World == world && Highscore.Rank == rank;
				});
		      	return result;
			}
			
			result = highscores.Find(delegate(CHighscore Highscore) {
				return Highscore.World == world && Highscore.Rank >= rank && Highscore.Owner;
			});
			if (result != null) {
				return result;
			}
				
			result = highscores.Find(delegate(CHighscore Highscore) {
				return Highscore.World == world && Highscore.Rank == rank;
			});
	      	return result;
		}
	}
		
	/// <summary>
	/// On an error or a null reply, the result is only logged and no labels are added.
	/// </summary>
	private void HandleResultHighscores(Dictionary<string, object> dict, string error) {
		if (error != null) {
			Debug.Log(error);
			return;
		}
		else if (dict == null) {
			Debug.Log("No dict!");
			return;
		}
		
		List<CHighscore> highscores = new List<CHighscore>();
		
		// Each value that is itself a dictionary counts as a row; other values are skipped, and
		// keys are not used.
		foreach (string key in dict.Keys) {
			object data = "";
			dict.TryGetValue(key, out data);
			if (!(data is Dictionary<string, object>)) {
				continue;
			}
			
			object score;
			object worldObj;
			object nameObj;
			object ownerObj;
			object rankObj;
			
			Dictionary<string, object> row = (Dictionary<string, object>)data;
			if (!row.ContainsKey("World")
			 || !row.ContainsKey("Name")
			 || !row.ContainsKey("Score")
			 || !row.ContainsKey("Owner")
			 || !row.ContainsKey("Rank")) {
				continue;
			}
				
			if (!row.TryGetValue("World", out worldObj)
			 || !row.TryGetValue("Name", out nameObj)
			 || !row.TryGetValue("Score", out score)
			 || !row.TryGetValue("Owner", out ownerObj)
			 || !row.TryGetValue("Rank", out rankObj)) {
				continue;
			}
			
			int worldInt;
			// Fields are parsed from ToString, so they may arrive as numbers or as strings. Any
			// missing or unparsable field drops the row.
			if (worldObj == null || int.TryParse(worldObj.ToString(), out worldInt) == false) {
				continue;
			}
			
			if (nameObj == null) {
				continue;
			}
			string name = nameObj.ToString();
			// Names are cut to at most 13 characters.
			name = name.Substring(0, Math.Min(name.Length, 13));
				
			float scoreFloat;
			// Scores of 0.01 or less are dropped as empty.
			if (score == null || float.TryParse(score.ToString(), out scoreFloat) == false || scoreFloat <= 0.01f) {
				continue;
			}
			
			int ownerInt;
			if (ownerObj == null || int.TryParse(ownerObj.ToString(), out ownerInt) == false) {
				continue;
			}
			bool owner = ownerInt == 1;
			
			int rankInt;
			if (rankObj == null || int.TryParse(rankObj.ToString(), out rankInt) == false) {
				continue;
			}
			
			CHighscore highscore = new CHighscore(worldInt, name, scoreFloat, owner, rankInt);
			highscores.Add(highscore);
		}
		
		for (int world = 1; world <= CGameState.MaxWorlds; world++) {
			// Assumes child world - 1 is that world's CMarkButton, which is the order Start adds
			// them in.
			CMarkButton button = (CMarkButton) _holderMarkButtonWorlds.GetChildAt(world - 1);
			
			for (int rank = 1; rank <= 6; rank++) {
				CHighscore highscore = GetHighscore(highscores, world, rank);
				if (highscore == null) {
					continue;
				}
				
				Color color = Color.white;
				if (highscore.Owner) {
					color = CConsts.Yellow;
				}
				
				// The label shows the server rank, not the slot, so the last slot can read, for
				// example, "42. name". Labels go on the right of the table, at x 5 to 190.
				string labelText = highscore.Rank + ". " + highscore.Name;
				FLabel labelName = new FLabel("DKCrayonCrumble", labelText) {
					x = 5.0f, y = 10 - (rank-1) * 18, scale = 0.6f, anchorX = 0.0f, color = color
				};
				button.AddChild(labelName);
				
				FLabel labelTime = new FLabel("DKCrayonCrumble", highscore.Score.FloatToTimeStr()) {
					x = 190.0f, y = 10 - (rank-1) * 18, scale = 0.6f, anchorX = 1.0f, color = color
				};
				button.AddChild(labelTime);
			}
		}
	}
	
	/// <summary>
	/// Locked worlds ignore the press. Time trial jumps straight to level 1 in game; normal mode
	/// opens level selection.
	/// </summary>
	private void HandleButtonWorldRelease(CMarkButton button) {
		if (button.Mark != MarkType.Locked) {
			CMain.instance.GameState.World = (int)button.data;
			if (CMain.instance.GameState.TimeTrial) {
				CMain.instance.GameState.Level = 1;
				CMain.instance.GoToPage(CPageType.InGamePage);
			}
			if (CMain.instance.GameState.TimeTrial == false) {
				CMain.instance.GoToPage(CPageType.LevelSelectPage);
			}
		}
	}
	
	#region FSingleTouchableInterface implementation
	public bool HandleSingleTouchBegan(FTouch touch) {
		if (touch.position.y < _buttonSliderRight.y + _buttonSliderRight.anchorY * _buttonSliderRight.sprite.localRect.height + 10)  {
			return false;
		}
		if (_gamePaused) {
			return false;
		}
		
		_oldTouchPosition = touch.position;
        _touchPositionDelta.Set(0.0f, 0.0f);
        _touchOn = true;
		_touchButton = null;

        for (var index = 0; index < CGameState.MaxWorlds; index++)
        {
			FButton button = ((CMarkButton) _holderMarkButtonWorlds.GetChildAt(index)).Button;
			
			if (button.TouchBegan(touch))
			{
				_touchButton = button;
				break;
			}
        }
		return true;
	}
	
	/// <summary>
	/// Averages the new point with the last smoothed one, so the delta is half the raw move: from
	/// 100 to 120 it gives 110 and a delta of 10. While a button is held, moves under
	/// TouchSensibility are zeroed; a larger move cancels the press.
	/// </summary>
	public void HandleSingleTouchMoved(FTouch touch) {
		_touchPosition = (touch.position * 0.5f) + (_oldTouchPosition * 0.5f);
		_touchPositionDelta = _touchPosition - _oldTouchPosition;
		_oldTouchPosition = _touchPosition;
		
		if (Mathf.Abs(_touchPositionDelta.x) < TouchSensibility && _touchButton != null) {
			_touchPositionDelta.Set(0.0f, 0.0f);
		}
		else {
			if (_touchButton != null) {
				_touchButton.TouchCanceled(touch);
				_touchButton = null;
			}
		}
		
		_touchOn = true;
	}

	/// <summary>
	/// The last delta is kept so that HandleUpdate can use it to choose the snap direction; a held
	/// button receives the end of the touch as a tap.
	/// </summary>
	public void HandleSingleTouchEnded(FTouch touch) {
		_oldTouchPosition.Set(0.0f, 0.0f);
		_touchOn = false;
		
		if (_touchButton != null) {
			_touchButton.TouchEnded(touch);
		}
		_touchButton = null;
	}
	
	/// <summary>
	/// Same as a release, except the held button's press is cancelled rather than completed.
	/// </summary>
	public void HandleSingleTouchCanceled(FTouch touch) {
		_oldTouchPosition.Set(0.0f, 0.0f);
		_touchOn = false;
		
		if (_touchButton != null) {
			_touchButton.TouchCanceled(touch);
		}
		_touchButton = null;
	}
	#endregion
	
}	
