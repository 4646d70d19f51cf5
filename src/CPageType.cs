/// <summary>
/// Every page the app can navigate between; None is first, so it is the default value.
/// </summary>
public enum CPageType {
	None,
	MainMenuPage,
	WorldSelectPage,
	LevelSelectPage,
	InGamePage,
	FullScreenAdPage,
	WorldEndPage,
	GameEndPage,
	CreditsPage,
	HighScorePage,
	PrizesPage,
	TimeTrialPage,
	TimeTrialEndPage,
	ScreenShotPage,
	TutorialPage,
	SettingsPage,
	LineTestPage
}
