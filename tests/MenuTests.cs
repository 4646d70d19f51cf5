/*
 * Starts the game, checks the main menu's buttons and the page each opens. It then restarts on the
 * same data folder to check that sound, progress, the current world and a reset outlast a quit.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartOpensTheMainMenuWithItsEightButtons()
	{
		Play.Start();

		Assert.Equal(CPageType.MainMenuPage, Play.Page);
		Assert.True(Play.Shows("imgMainMenuBackground"));
		string[] buttons = { "imgMainMenuDrawtheLineTopic", "buttonStart_normal", "buttonHighScore_normal", "buttonPrizes_normal",
			"buttonTimeTrials_normal", "buttonSettings_normal", "buttonQuit_normal", "buttonHowTo_normal" };
		// Assert.IsType needs exactly FButton, not a type derived from it.
		foreach (string button in buttons) Assert.IsType<FButton>(Play.Find(button));
	}

	[Fact]
	public void StartLoadsSavedProgressAndSound()
	{
		string data = Play.Start();
		Play.Tap("buttonSettings_normal");
		Play.Tap("buttonSettingsSoundOn");
		Play.State.SetLevelMark(1, 2, MarkType.None);
		Host.Quit();

		Play.Start(data);

		Assert.False(Play.State.SettingsSoundOn);
		// Sound off in settings must also mute FSoundManager after the restart.
		Assert.True(FSoundManager.isMuted);
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(1, 2));
	}

	/// <summary>
	/// Three buttons lead to the world select page and are told apart by its title image.
	/// </summary>
	[Theory]
	[InlineData("buttonStart_normal", CPageType.WorldSelectPage, "imgWorldSelectTitle")]
	[InlineData("buttonHighScore_normal", CPageType.WorldSelectPage, "imgHighscoreTitle")]
	[InlineData("buttonTimeTrials_normal", CPageType.WorldSelectPage, "imgTimeTrialTitle")]
	[InlineData("buttonPrizes_normal", CPageType.PrizesPage, "imgTrophiesTitle")]
	[InlineData("buttonSettings_normal", CPageType.SettingsPage, "imgSettingsOverlay")]
	[InlineData("buttonHowTo_normal", CPageType.TutorialPage, "imgTutorialSlide1-1")]
	public void MenuButtonsOpenTheirPages(string button, CPageType page, string shown)
	{
		Play.Start();

		Play.Tap(button);

		Assert.Equal(page, Play.Page);
		Assert.True(Play.Shows(shown), Host.Screen());
	}

	[Fact]
	public void QuitAndEscapeSaveAndQuit()
	{
		string data = Play.Start();
		Play.State.World = 3;
		Play.Tap("buttonQuit_normal");
		Assert.True(Host.Quitted);
		// The default of 1 means a 3 here can only come from the save on quit.
		Assert.Equal(3, PlayerPrefs.GetInt("World", 1));

		Play.Start(data);
		Play.State.World = 4;
		Host.Key(KeyCode.Escape);
		Assert.True(Host.Quitted);
		Assert.Equal(4, PlayerPrefs.GetInt("World", 1));
	}

	[Fact]
	public void TitleOpensAllLevelsWhileWorldTwoIsLockedAndResetsProgressAfter()
	{
		string data = Play.Start();

		Play.Tap("imgMainMenuDrawtheLineTopic");
		// The first title tap opens every level, down to the last, 8-15.
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(8, 15));

		// A high score and a prize are set so the second tap's reset has something to clear.
		Play.State.TimeTrialHighScoreSet(1, 50f, "Me");
		Play.State.SetPrizeDateTime(1, System.DateTime.Now);
		Play.Tap("imgMainMenuDrawtheLineTopic");
		Assert.Equal(MarkType.Locked, Play.State.GetWorldMark(2));
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(1, 1));
		Assert.False(CMain.instance.PrizeManager.Achieved(1));

		// The reset is kept over a quit and a new start.
		Host.Quit();
		Play.Start(data);
		Assert.Equal(MarkType.Locked, Play.State.GetWorldMark(2));
		Assert.False(CMain.instance.PrizeManager.Achieved(1));
		Assert.Equal(0f, Play.State.TimeTrialHighScoreGet(1, 0).HighScore);
	}
}
