/*
 * A Unity component that boots the game. Start stores the singleton, sets tween defaults,
 * initialises Futile, loads atlases and fonts, and builds the game state, event subject and page
 * manager. It then registers four observers, announces AppOnStart and opens the main menu.
 * GoToPage turns each page change into PageEnd and PageStart events, which is when CAdManager can
 * show a pending ad. Pausing and quitting save the game state and then notify observers.
 */
using UnityEngine;

public class CMain : MonoBehaviour
{
	public static CMain instance;

	public float RateMeTimer;
	public bool RameMeEnabled;

	public CGameState GameState;

	public CGameSubject GameManager;
	public CPrizeManager PrizeManager;

	public CPageManager PageManager;

	public CPageType LastPageType
	{
		get { return PageManager.LastPageType; }
	}

	public CRest Rest;

	private void Start()
	{
		// This must be set before the AppOnStart notification below, because observers such as
		// CAdManager read CMain.instance.GameState inside Notify.
		CMain.instance = this;

		//----
		RateMeTimer = 1.0f;
		RameMeEnabled = false;

		//----
		Rest = gameObject.AddComponent<CRest>();

		Go.defaultEaseType = EaseType.Linear;
		// A new tween on a property that is already tweening replaces the old tween.
		Go.duplicatePropertyRule = DuplicatePropertyRuleType.RemoveOld;

		//----
		FutileParams futileParams = new FutileParams(true, true, false, false);

		futileParams.AddResolutionLevel(800f, 1f, 1f, string.Empty);

		futileParams.origin = new Vector2(0.0f, 0.0f);

		futileParams.targetFrameRate = 60;

		futileParams.clearFlags = CameraClearFlags.SolidColor;

		Futile.instance.Init(futileParams);

		//----
		Futile.atlasManager.LoadAtlas("Atlases/atlasGameLVL");
		Futile.atlasManager.LoadAtlas("Atlases/atlasWorldSelect");
		Futile.atlasManager.LoadAtlas("Atlases/atlasWorldSelect2");
		Futile.atlasManager.LoadAtlas("Atlases/atlasLevelSelect");
		Futile.atlasManager.LoadAtlas("Atlases/atlasTutorial4");
		Futile.atlasManager.LoadAtlas("Atlases/atlasMainMenu");
		Futile.atlasManager.LoadAtlas("Atlases/atlasPrizes2");
		Futile.atlasManager.LoadImage("Images/imgBackgroundBlack");
		Futile.atlasManager.LoadImage("Images/imgChalkLine");
		Futile.atlasManager.LoadImage("Images/imgChalkLinePoint");
		Futile.atlasManager.LoadImage("Images/imgPortalFull");
		Futile.atlasManager.LoadImage("Images/imgScreenDump");
		Futile.atlasManager.LoadFont("CourierNew", "CourierNew_0", "Atlases/CourierNew", 0.0f, 0.0f);
		Futile.atlasManager.LoadFont("DKCrayonCrumble", "DKCrayonCrumble_0", "Atlases/DKCrayonCrumble", 0.0f, 0.0f);

		//----
		GameState = new CGameState();

		GameManager = new CGameSubject();
		PrizeManager = new CPrizeManager();

		PageManager = new CPageManager(Futile.stage);

		GameManager.RegisterObservable(new CAnalytics());
		GameManager.RegisterObservable(PrizeManager);

		// Setup observers
		GameManager.RegisterObservable(new CAdManager());

		// Setup observers
		GameManager.RegisterObservable(new CBillingManager());
		// Sent only after all four observers have been registered and GameState exists.
		GameManager.NotifyObservers(new CGameEvent(GameEventType.AppOnStart, "OnStart"));

		//----
		// Mute audio before play any music
		FSoundManager.isMuted = !GameState.SettingsSoundOn;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		GoToPage(CPageType.MainMenuPage, false);
	}

	public void SetNextPage(CPageType page)
	{
		PageManager.LastPageType = PageManager.NextPageType;
		PageManager.NextPageType = page;
	}

	/// <summary>
	/// WorldSelectPage is reported as TimeTrial or HighScore depending on the mode. When both flags
	/// are set, HighScore wins because it is checked last.
	/// </summary>
	private string GetPageTypeName(CPageType page)
	{
		string xPage = page.ToString();
		if (page == CPageType.WorldSelectPage && instance.GameState.TimeTrial)
		{
			xPage = "TimeTrial";
		}
		if (page == CPageType.WorldSelectPage && instance.GameState.HighScore)
		{
			xPage = "HighScore";
		}

		return xPage;
	}

	/// <summary>
	/// Ignored while a page change is in progress. Once the current page ends, observers get
	/// PageEnd for the previous page (skipped when that is None) and then PageStart for the next
	/// page, before the next page starts.
	/// </summary>
	public void GoToPage(CPageType pageType, bool fade = true)
	{
		if (PageManager.PageChanging) return;

		PageManager.EndCurrentPage(pageType, fade, delegate ()
		{
			if (PageManager.LastPageType != CPageType.None)
			{
				GameManager.NotifyObservers(new CGameEvent(GameEventType.PageEnd, GetPageTypeName(PageManager.LastPageType)));
			}

			GameManager.NotifyObservers(new CGameEvent(GameEventType.PageStart, GetPageTypeName(PageManager.NextPageType)));

			PageManager.StartNextPage(fade, delegate ()
			{
			});
		});
	}

	#region Methods

	/// <summary>
	/// Pausing saves the game before observers hear AppOnPause. Resuming only sends AppOnUnPause.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			instance.GameState.SaveGame();
			if (GameManager != null)
			{
				GameManager.NotifyObservers(new CGameEvent(GameEventType.AppOnPause, "Pause"));
			}
		}
		else
		{
			if (GameManager != null)
			{
				GameManager.NotifyObservers(new CGameEvent(GameEventType.AppOnUnPause, "Unpause"));
			}
		}
	}

	public void OnApplicationQuit()
	{
		instance.GameState.SaveGame();

		if (GameManager != null)
		{
			GameManager.NotifyObservers(new CGameEvent(GameEventType.AppOnExit, "Exit"));
		}
	}

	#endregion

	private void Awake()
	{
		if (GameManager != null)
		{
			GameManager.NotifyObservers(new CGameEvent(GameEventType.AppOnStart, "OnStart"));
		}
	}
}
