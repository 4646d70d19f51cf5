/*
 * Sets marks and the world on Play.State directly, opens pages by taps or GoToPage, and checks
 * what shows through Play.Shows, Play.Find and named sprites. Saving is checked by restarting on
 * the same data folder. PlayerPrefs is read first to show nothing was saved before the pause or
 * the return to the main menu. The helpers tap the middle card, feed a slow drag frame by frame,
 * compare screen rectangles and capture Console.Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>World and level select, settings, saving, the rate-me prompt and the pages opened by GoToPage.</summary>
public class PageTests
{
	[Fact]
	public void WorldCardsShowLockHonoursAndUnlockedLevelCount()
	{
		Play.Start();
		// Four open levels in world 2 show 4/15, all of world 3 at Honors shows 15/15, and
		// untouched world 4 stays locked.
		for (int level = 1; level <= 4; level++) Play.State.SetLevelMark(2, level, MarkType.None);
		for (int level = 1; level <= 15; level++) Play.State.SetLevelMark(3, level, MarkType.Honors);
		Play.State.World = 3;

		Play.Tap("buttonStart_normal");

		// The page opens on world 3 with its neighbours beside it.
		Assert.True(Play.Shows("buttonWorld2_normal") && Play.Shows("4/15"), Host.Screen());
		Assert.True(Play.Shows("buttonWorld3_normal") && Play.Shows("15/15"));
		Assert.True(Play.Shows("imgWorldSelectLocked"), "world 4 shows locked");
		Assert.False(Play.Shows("buttonWorld4_normal"));
		List<FSprite> honours = Named("markHonorsInGame");
		Assert.Equal(2, honours.Count);
		// Of the two stars, the first in node order must be tinted and the second white; world 3
		// is the only world shown with every level at Honors.
		Assert.NotEqual(Color.white, honours[0].color);
		Assert.Equal(Color.white, honours[1].color);
		// The full page dot is world 3's, the world the page opened on.
		Assert.Equal(3, Play.FullDot(8));
	}

	[Fact]
	public void ASlowDragSnapsToTheNearestWorld()
	{
		Play.Start();
		Play.State.World = 3;
		Play.Tap("buttonStart_normal");

		// 0.3 of a world back stays, 0.7 goes.
		SlowDrag(300f, 420f);
		Assert.Equal(3, Play.FullDot(8));
		// A world is 400 pixels wide: the 120 pixel drag is 0.3 and stays on world 3, the 280
		// pixel one is 0.7 and moves to world 2.
		SlowDrag(300f, 580f);
		Assert.Equal(2, Play.FullDot(8));
	}

	[Fact]
	public void AnOpenWorldOpensItsLevelSelectALockedOneDoesNot()
	{
		Play.Start();
		Play.State.SetLevelMark(3, 1, MarkType.None);
		Play.State.World = 2;
		Play.Tap("buttonStart_normal");

		// Nothing in world 2 was opened, so tapping its middle card stays on world select.
		Host.Tap(400f, 250f);
		Host.Wait(1.5f);
		Assert.Equal(CPageType.WorldSelectPage, Play.Page);

		Play.Tap("buttonWorldSelectNext_normal");
		Host.Tap(400f, 250f);
		Host.Wait(1.5f);
		Assert.Equal(CPageType.LevelSelectPage, Play.Page);
		Assert.Equal(3, Play.State.World);
	}

	[Fact]
	public void BackAndEscapeLeaveWorldSelectForTheMainMenu()
	{
		Play.Start();
		Play.Tap("buttonStart_normal");
		Play.Tap("buttonWorldSelectBack_normal");
		Assert.Equal(CPageType.MainMenuPage, Play.Page);

		Play.Tap("buttonStart_normal");
		EscapeKey();
		Assert.Equal(CPageType.MainMenuPage, Play.Page);
	}

	[Fact]
	public void LevelsShowLockAndHonoursMarks()
	{
		Play.Start();
		Play.State.SetLevelMark(1, 1, MarkType.Honors);
		Play.State.SetLevelMark(1, 2, MarkType.None);
		OpenLevelSelect();

		for (int level = 1; level <= 15; level++) Assert.True(Play.Shows("imgLevelSelectLevel" + level));
		Assert.Single(Named("markHonorsLevel"));
		// Levels 1 and 2 are open, so 13 of the 15 show a lock.
		Assert.Equal(13, Named("imgLevelSelectMarkLock").Count);
		// The star is on level 1, the first lock on level 3.
		Assert.True(Overlap(Play.Find("markHonorsLevel"), "imgLevelSelectLevel1"));
		Assert.True(Overlap(Named("imgLevelSelectMarkLock")[0], "imgLevelSelectLevel3"));
	}

	[Fact]
	public void AnOpenLevelStartsALockedOneDoesNot()
	{
		Play.Start();
		Play.State.SetLevelMark(1, 2, MarkType.None);
		OpenLevelSelect();

		// Level 3 is locked, so the tap leaves the page as it was.
		Play.Tap("imgLevelSelectLevel3");
		Assert.Equal(CPageType.LevelSelectPage, Play.Page);

		Play.Tap("imgLevelSelectLevel2");
		Assert.Equal(CPageType.InGamePage, Play.Page);
		Assert.True(Play.Shows("Level 2"));
	}

	[Fact]
	public void BackAndEscapeLeaveLevelSelectForWorldSelect()
	{
		Play.Start();
		OpenLevelSelect();
		Play.Tap("buttonWorldSelectBack_normal");
		Assert.Equal(CPageType.WorldSelectPage, Play.Page);

		Host.Tap(400f, 250f);
		Host.Wait(1.5f);
		EscapeKey();
		Assert.Equal(CPageType.WorldSelectPage, Play.Page);
	}

	[Fact]
	public void PauseSavesProgressMadeInALevel()
	{
		string data = Play.Start();
		Play.OpenLevel(1, 1);
		Play.Draw(30, 240, 770, 240);
		// Before the pause this key still holds Locked, so the open level 1-2 after restart must
		// come from the pause's save.
		Assert.Equal((int)MarkType.Locked, PlayerPrefs.GetInt("LM0-1", 1));

		Host.Pause(true);

		// Restarted without quitting, as when a paused app is killed.
		Play.Start(data);
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(1, 2));
	}

	[Fact]
	public void ReturningToTheMainMenuSavesProgress()
	{
		string data = Play.Start();
		Play.OpenLevel(1, 1);
		Play.Draw(30, 240, 770, 240);
		Play.Tap("buttonBack2_normal");
		Play.Tap("buttonWorldSelectBack_normal");
		// Leaving the level and its world has not saved yet; the save comes with the main menu.
		Assert.Equal((int)MarkType.Locked, PlayerPrefs.GetInt("LM0-1", 1));

		Play.Tap("buttonWorldSelectBack_normal");
		Assert.Equal(CPageType.MainMenuPage, Play.Page);

		Play.Start(data);
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(1, 2));
	}

	[Fact]
	public void RateMePromptShowsOnceWhenItsTimeIsUpHoldsTouchesAndYesOpensTheStore()
	{
		Play.Start();
		CMain.instance.RameMeEnabled = true;
		// The prompt is not up after 0.5 seconds but is after 1.1.
		Host.Wait(0.5f);
		Assert.False(Play.Shows("imgRateMeBackground"));
		Host.Wait(0.6f);
		Assert.True(Play.Shows("imgRateMeBackground"));

		Play.Tap("buttonSettings_normal");
		// While the prompt shows, the settings tap does nothing.
		Assert.Equal(CPageType.MainMenuPage, Play.Page);

		// The store link is written to Console.Error, which Logged captures.
		string log = Logged(() => Play.Tap("buttonRateMeYes_normal"));
		Assert.Contains("OpenURL: market://details?id=", log);
		Assert.False(Play.Shows("imgRateMeBackground"));
		Host.Wait(2f);
		Assert.False(Play.Shows("imgRateMeBackground"), "the prompt came back");
	}

	[Fact]
	public void RateMeLaterClosesThePromptWithoutTheStoreAndFreesTouches()
	{
		Play.Start();
		CMain.instance.RameMeEnabled = true;
		Host.Wait(1.2f);

		string log = Logged(() => Play.Tap("buttonRateMeLater_normal"));
		Assert.DoesNotContain("OpenURL", log);
		Assert.False(Play.Shows("imgRateMeBackground"));

		// After Later, touches reach the menu again.
		Play.Tap("buttonSettings_normal");
		Assert.Equal(CPageType.SettingsPage, Play.Page);
	}

	[Fact]
	public void ScreenshotPageShowsTheScreenDumpAndBackOpensTheMainMenu()
	{
		Play.Start();
		Play.Tap("buttonSettings_normal");
		CMain.instance.GoToPage(CPageType.ScreenShotPage);
		Host.Wait(1.5f);
		Assert.True(Play.Shows("Images/imgScreenDump"));

		// Back leads to the main menu even though the page was reached from settings.
		Play.Tap("buttonBackWorld_normal");
		Assert.Equal(CPageType.MainMenuPage, Play.Page);
	}

	[Fact]
	public void LineTestPageBackAndEscapeReturnToThePageBefore()
	{
		Play.Start();
		Play.Tap("buttonSettings_normal");
		CMain.instance.GoToPage(CPageType.LineTestPage);
		Host.Wait(1.5f);
		Assert.True(Play.Shows("imgAdFreeAdText"));
		Play.Tap("imgClose");
		Assert.Equal(CPageType.SettingsPage, Play.Page);

		CMain.instance.GoToPage(CPageType.LineTestPage);
		Host.Wait(1.5f);
		EscapeKey();
		Assert.Equal(CPageType.SettingsPage, Play.Page);
	}

	[Fact]
	public void TimeTrialPageShowsAndEscapeReturnsToTheMainMenu()
	{
		Play.Start();
		Play.Tap("buttonSettings_normal");
		CMain.instance.GoToPage(CPageType.TimeTrialPage);
		Host.Wait(1.5f);
		Assert.Equal(CPageType.TimeTrialPage, Play.Page);
		Assert.True(Play.Shows("imgLevelSelectBackground"));

		// Escape leads to the main menu, not to the settings page it came from.
		EscapeKey();
		Assert.Equal(CPageType.MainMenuPage, Play.Page);
	}

	private static void OpenLevelSelect()
	{
		Play.Tap("buttonStart_normal");
		Host.Tap(400f, 250f);
		Host.Wait(1.5f);
		Assert.Equal(CPageType.LevelSelectPage, Play.Page);
	}

	private static void EscapeKey()
	{
		Host.Key(KeyCode.Escape);
		Host.Wait(1.5f);
	}

	/// <summary>Drags along y 420 two pixels a frame, slower than a flick, then lets the page settle.</summary>
	private static void SlowDrag(float fromX, float toX)
	{
		// For 300 to 420 the touch moves 2 pixels a frame through x 300, 302 and on to 418, 60
		// frames, then lifts at 420; equal ends send no moving frames.
		float step = Math.Sign(toX - fromX) * 2f;
		for (float x = fromX; Math.Abs(x - toX) > 0.5f; x += step)
		{
			Input.SetTouch(new Vector2(x, 420f), true);
			Host.Frames(1);
		}
		Input.SetTouch(new Vector2(toX, 420f), false);
		Host.Frames(1);
		Host.Wait(1.5f);
	}

	private static List<FSprite> Named(string name)
	{
		List<FSprite> found = new List<FSprite>();
		// Sprites come back in Play.Nodes order, which the star and lock checks index into.
		foreach (FNode node in Play.Nodes()) if (node is FSprite && Play.Name(node) == name) found.Add((FSprite)node);
		return found;
	}

	private static bool Overlap(FNode mark, string level)
	{
		Rect a = Host.ScreenRect(mark), b = Host.ScreenRect(Play.Find(level));
		// Open intervals: rectangles that only touch at an edge do not overlap.
		return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
	}

	private static string Logged(Action action)
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try
		{
			action();
		}
		finally
		{
			// Console.Error is put back even if the action throws.
			Console.SetError(error);
		}
		return log.ToString();
	}
}
