/*
 * Plays world-1 time trials through touches and checks the clock in TimeTrialCounter, the end
 * panel's name field and the stored high score. OpenNameField reaches the name field quickly by
 * jumping straight to level 15 through FinishTimeTrial. The last test runs CTextfield on its own
 * and reads what it drew from GUI.Labels.
 */
using UnityEngine;
using Xunit;

/// <summary>The time trial, and the name entry of its end panel.</summary>
public class TimeTrialTests
{
	[Fact]
	public void RunOfFifteenLevelsKeepsItsTimeUnderTheTypedName()
	{
		Play.Start();
		Play.TimeTrial();
		Play.PassTrophies();
		float time = Play.State.TimeTrialCounter;
		// Above 30 s shows the clock ran across all fifteen levels, not just the last one.
		Assert.True(time > 30f, "the clock counts all fifteen levels: " + time);
		Assert.True(Play.Shows("Your time: " + time.FloatToTimeStr()), Host.Screen());

		Play.Tap("buttonEditField_normal");
		Host.Type("Ann");
		Assert.True(Play.Shows("Ann"), Host.Screen());
		Play.Tap("imgContinue");

		Assert.Equal(CPageType.WorldSelectPage, Play.Page);
		Assert.Equal("Ann", Play.State.TimeTrialHighScoreGet(1, 0).Playername);
		Assert.Equal(time, Play.State.TimeTrialHighScoreGet(1, 0).HighScore);
		Assert.True(Play.Shows("Personal best: " + time.FloatToTimeStr()), Host.Screen());
		Assert.False(Play.Shows("buttonGO_normal"), "the info panel shows on the first try only");
	}

	[Fact]
	public void StartPanelAndPauseStopTheClockAndTheDrawing()
	{
		Play.Start();
		Play.Tap("buttonTimeTrials_normal");
		Play.Tap("imgInfoPageNext");
		Play.Tap("buttonWorld1_normal");
		Host.Wait(1f);
		// The start panel is still up, so no time has been counted.
		Assert.Equal(0f, Play.State.TimeTrialCounter);

		Play.Tap("imgInfoPageNext");
		Play.Tap("imgPause");
		float paused = Play.State.TimeTrialCounter;
		Assert.True(paused > 0f);
		Play.Draw(Play.WorldOneLine(1));
		// Drawing while paused neither moves the clock nor finishes level 1.
		Assert.Equal(paused, Play.State.TimeTrialCounter);
		Assert.Equal(1, Play.State.Level);

		Play.Tap("imgPause");
		Play.Draw(Play.WorldOneLine(1));
		Assert.Equal(2, Play.State.Level);
	}

	[Fact]
	public void TypedNameIsCutToThirteenCharacters()
	{
		OpenNameField();
		Host.Type("Abcdefghijklmnop");
		// Sixteen letters typed, thirteen kept.
		Assert.True(Play.Shows("Abcdefghijklm"), Host.Screen());
	}

	[Fact]
	public void EmptyEntryLeavesTheNameBlankOnAndroid()
	{
		OpenNameField();
		Host.Type("");
		Assert.False(Play.Shows("Enter name"), Host.Screen());
		Assert.True(Play.Shows(""), Host.Screen());
	}

	[Fact]
	public void TextfieldShowsTheCodeOfTheLastTypedCharacter()
	{
		Play.Start();
		new GameObject("t").AddComponent<CTextfield>();
		Host.Frames(1);
		Host.Tap(790f, 300f);
		Host.Type("Ab");
		Host.Frames(3);
		// After typing "Ab" only the code of "b", 98, is drawn.
		Assert.Equal(new string[] { "98" }, GUI.Labels);
	}

	private static void OpenNameField()
	{
		Play.Start();
		Play.FinishTimeTrial();
		Play.PassTrophies();
		Play.Tap("buttonEditField_normal");
	}
}
