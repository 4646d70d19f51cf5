/*
 * Plays levels through touches to check reset, replay, a world's first-try tutorial and what
 * follows the last level of a world or of the game. Level marks are set to None before a level is
 * opened through the level select, so it can be opened from there. Each part waits out fades
 * before reading the screen or the current page.
 */
using Xunit;

/// <summary>Replay and reset in a level, a world's first-try tutorial, and the ends of a world and of the game.</summary>
public class WorldTests
{
	[Fact]
	public void ResetClearsTheLineAndReplayOpensTheLevelAgain()
	{
		Play.Start();
		Play.OpenLevel(1, 1);
		Play.Draw(30, 240, 400, 240);
		Play.Tap("buttonReset2_normal");
		Play.Draw(400, 240, 770, 240);
		// After the reset a line from the middle does not join the old line, so the level is not
		// solved.
		Assert.False(Play.Shows("Well Done"), "the line went on after the reset");

		Play.Tap("buttonReset2_normal");
		Play.Draw(30, 240, 770, 240);
		Play.Tap("imgReplay");
		// Replay reopens level 1 with no line drawn.
		Assert.False(Play.Shows("Well Done"));
		Assert.True(Play.Shows("Level 1"));
		Play.Draw(30, 240, 770, 240);
		Assert.True(Play.Shows("Well Done"), Host.Screen());
	}

	[Fact]
	public void AWorldShowsItsTutorialOnItsFirstTryOnly()
	{
		Play.Start();
		Play.State.TutorialDone = true;
		Play.State.SetLevelMark(2, 1, MarkType.None);
		Play.State.World = 2;
		CMain.instance.GoToPage(CPageType.LevelSelectPage);
		Host.Wait(1.5f);
		Play.Tap("imgLevelSelectLevel1");
		Assert.True(Play.Shows("imgTutorialSlide2-1"), Host.Screen());
		Play.Tap("buttonTutorialPlay_normal");
		Play.Draw(30, 240, 770, 240);
		Play.Tap("imgContinue");
		// The next level opens without the tutorial slide once level 2-1 has been played.
		Assert.True(Play.Shows("Level 2") && !Play.Shows("imgTutorialSlide2-1"), Host.Screen());

		// World 6's portal slide, shown again after the next one, stops blinking its portal once left.
		Play.State.SetLevelMark(6, 1, MarkType.None);
		Play.State.World = 6;
		CMain.instance.GoToPage(CPageType.LevelSelectPage);
		Host.Wait(1.5f);
		Play.Tap("imgLevelSelectLevel1");
		Play.Tap("imgInfoPageNext");
		Play.Tap("imgInfoPageNext");
		FSprite portal = (FSprite)Play.Find("imgTutorialPortal");
		Play.Tap("buttonBack2_normal");
		// Painting the sprite black after leaving and finding it still black 1.5 s later shows
		// nothing kept changing its colour.
		portal.color = UnityEngine.Color.black;
		Host.Wait(1.5f);
		Assert.Equal(UnityEngine.Color.black, portal.color);
	}

	[Fact]
	public void LevelFifteenOpensTheNextWorldAndWorldEightEndsTheGame()
	{
		Play.Start();
		Play.State.SetLevelMark(1, 15, MarkType.None);
		Play.OpenLevel(1, 15);
		Play.Draw(Play.WorldOneLine(15));
		Play.Tap("imgContinue");
		Assert.True(Play.Shows("and unlocked a new world.\nGo try it out"), Host.Screen());
		Play.Tap("imgContinue");
		Assert.Equal(CPageType.WorldSelectPage, Play.Page);
		// Finishing 1-15 leaves level 2-1 marked None, open to play.
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(2, 1));

		Play.State.SetLevelMark(8, 15, MarkType.None);
		Play.OpenLevel(8, 15);
		// The line for 8-15 runs right along y 150, down to y 330 and back left.
		Play.Draw(30, 150, 660, 150, 660, 330, 30, 330);
		Play.Tap("imgContinue");
		Assert.True(Play.Shows("You completed the entire game"), Host.Screen());
		Play.Tap("imgContinue");
		Assert.Equal(CPageType.MainMenuPage, Play.Page);
	}
}
