/*
 * Earns trophies by play and reads them back through PrizeManager.Achieved, after setting level
 * marks or prize dates straight on the game state to put the save just short of, or just at, each
 * rule. FinishLevelOne replays world-1 level 1 so the prize rules run again on the changed marks.
 * Each test repeats a run after one change to show that change alone decides the prize.
 */
using System;
using Xunit;

/// <summary>Trophies awarded by the rules of CPrizesPage.PrizesText, and the trophies page.</summary>
public class PrizeTests
{
	[Fact]
	public void TimeTrialEarnsQuickLinesWhichThePageShowsUnlockedWithItsDate()
	{
		Play.Start();
		Play.TimeTrial();
		Assert.True(Play.Shows("Congratulations\nYou earned a trophy"), Host.Screen());
		Assert.True(Play.Shows("Quick Lines"));
		Play.Tap("imgContinue");
		Assert.True(Play.Shows("Playgrounds completed!"), "the time follows the trophy\n" + Host.Screen());
		Play.Tap("imgContinue");
		Play.Tap("buttonWorldSelectBack_normal");
		Play.Tap("buttonPrizes_normal");

		Assert.True(Play.Shows("imgPrize1Lineup"), Host.Screen());
		Play.Tap("imgPrize5");
		// The unlock text holds today's long date, compared against DateTime.Now in the same run.
		Assert.True(Play.Shows("Unlocked (" + DateTime.Now.ToLongDateString() + ")\nFinish one time trial"), Host.Screen());
	}

	[Fact]
	public void WorldsCountAsCompleteOnlyWithNoLevelLocked()
	{
		Play.Start();
		MarkWorlds(1, MarkType.None);
		// With level 3-15 locked none of prizes 1 to 3 is earned; unlocking it and finishing again
		// earns all three.
		Play.State.SetLevelMark(3, 15, MarkType.Locked);
		FinishLevelOne();
		Assert.False(Achieved(1) || Achieved(2) || Achieved(3));

		Play.State.SetLevelMark(3, 15, MarkType.None);
		FinishLevelOne();
		Assert.True(Achieved(1) && Achieved(2) && Achieved(3));
		Play.Tap("imgContinue");
		Assert.True(Play.Shows("Playtime is over"), Host.Screen());
	}

	[Fact]
	public void FullHonoursCountFromWorldTwoOnWholeWorldsOnly()
	{
		Play.Start();
		MarkWorlds(1, MarkType.None);
		// Worlds 2 to 8 get honours, but with 8-15 set to None prize 6 is not earned until that
		// level has honours too.
		MarkWorlds(2, MarkType.Honors);
		Play.State.SetLevelMark(8, 15, MarkType.None);
		FinishLevelOne();
		Assert.True(Achieved(4));
		Assert.False(Achieved(6));

		Play.State.SetLevelMark(8, 15, MarkType.Honors);
		FinishLevelOne();
		Assert.True(Achieved(6));
	}

	[Fact]
	public void AllTimeTrialsCountTheRunJustFinishedButNotOneShort()
	{
		Play.Start();
		// Prizes 1 to 6 are given dates, so only 7 and 8 can be newly earned; worlds 3 to 8
		// completed leaves world 2, at index 1, short, and world 1 is the run being finished.
		for (int prize = 1; prize <= 6; prize++) Play.State.SetPrizeDateTime(prize, DateTime.Now);
		for (int world = 3; world <= 8; world++) Play.State.TimeTrialCompletedWorlds[world - 1] = true;
		Play.FinishTimeTrial();
		Assert.False(Achieved(7) || Achieved(8));

		Play.State.TimeTrialCompletedWorlds[1] = true;
		Play.FinishTimeTrial();
		Assert.True(Achieved(7) && Achieved(8));
	}

	private static bool Achieved(int prize) { return CMain.instance.PrizeManager.Achieved(prize); }

	private static void MarkWorlds(int fromWorld, MarkType mark)
	{
		// Marks every level of worlds fromWorld through MaxWorlds.
		for (int world = fromWorld; world <= CGameState.MaxWorlds; world++)
		{
			for (int level = 1; level <= CGameState.LevelsPerWorld; level++) Play.State.SetLevelMark(world, level, mark);
		}
	}

	private static void FinishLevelOne()
	{
		Play.OpenLevel(1, 1);
		Play.Draw(Play.WorldOneLine(1));
		Assert.True(Play.Shows("You completed the level"), Host.Screen());
	}
}
