/*
 * Plays level 1-1 through the menus and loads every level file to compare it with its raw text. It
 * drives walls (CBar) through Pass steps without drawing. It also checks that a level saved after
 * editing, or under a comma-decimal culture, reads back through LoadBar.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void DrawingThroughEveryWallShowsTheResultAndOpensTheNextLevel()
	{
		Play.Start();
		Play.Tap("buttonStart_normal");
		Play.Tap("buttonWorld1_normal");
		Play.Tap("imgLevelSelectLevel1");
		Play.Tap("imgInfoPageNext");
		Play.Tap("imgInfoPageNext");
		Play.Tap("buttonTutorialPlay_normal");

		Play.Draw(30, 240, 770, 240);

		Assert.True(Play.Shows("Well Done"), Host.Screen());
		Assert.Equal(MarkType.None, Play.State.GetLevelMark(1, 2));
		Play.Tap("imgContinue", 0f);
		Host.Wait(1.5f);
		Assert.True(Play.Shows("Level 2"), Host.Screen());
	}

	[Fact]
	public void EveryLevelFileLoadsWhole()
	{
		Play.Start();
		FContainer holder = new FContainer();
		for (int world = 1; world <= CGameState.MaxWorlds; world++)
		{
			for (int level = 1; level <= CGameState.LevelsPerWorld; level++)
			{
				Play.State.World = world;
				Play.State.Level = level;
				CLevel loaded = new CLevel();
				holder.AddChild(loaded);

				loaded.LoadLevelFromAssets();

				string name = world + "-" + level;
				Assert.Equal(name, Play.State.World + "-" + Play.State.Level);
				string[] lines = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/Levels/World" + world + "/level" + name + ".txt"));
				// Each line beginning with Shape must become one child; for world 2, level 3 the
				// file read is Resources/Levels/World2/level2-3.txt.
				Assert.Equal(System.Array.FindAll(lines, l => l.StartsWith("Shape")).Length, loaded.GetChildCount());
				Assert.True(world == 1 || loaded.Mark != null, "no star in " + name);
				Assert.Equal(world == 6 ? 2 : 0, loaded.Portals.GetChildCount());
				loaded.Reset();
				holder.RemoveAllChildren();
			}
		}
	}

	/// <summary>A step into the bar's box and a step out, at height y.</summary>
	private static void Cross(CBar bar, float fromX, float toX, float y = 240)
	{
		// For Cross(bar, 380, 420) the steps are (380, 240) to (400, 240), then on to (420, 240);
		// the first ends on the wall's line.
		bar.Pass(new Vector2(fromX, y), new Vector2((fromX + toX) / 2, y));
		bar.Pass(new Vector2((fromX + toX) / 2, y), new Vector2(toX, y));
	}

	/// <summary>
	/// The wall spans y 100 to 380, so crossings at y 240 and 300 both fall within it.
	/// </summary>
	private static CBar Bar(CBar.BarTypes type, bool twin = false)
	{
		// A wall from top to bottom at x 400: its second edge faces left.
		return new CBar(new Vector2(400, 380), new Vector2(400, 100), 11, type, twin);
	}

	[Fact]
	public void WallsKeepTheirRules()
	{
		Play.Start();

		CBar oneWay = Bar(CBar.BarTypes.OneDir);
		Cross(oneWay, 380, 420);
		Assert.Equal(CBar.BarStatusTypes.OK, oneWay.BarStatus);
		// A fresh wall is made so the leftward check does not see the earlier rightward crossing.
		oneWay = Bar(CBar.BarTypes.OneDir);
		Cross(oneWay, 420, 380);
		Assert.Equal(CBar.BarStatusTypes.Error, oneWay.BarStatus);

		CBar twice = Bar(CBar.BarTypes.DobbelInvDir);
		Cross(twice, 380, 420);
		// A DobbelInvDir wall is only First after one crossing; crossing back the other way, at y
		// 300, makes it OK.
		Assert.Equal(CBar.BarStatusTypes.First, twice.BarStatus);
		Cross(twice, 420, 380, 300);
		Assert.Equal(CBar.BarStatusTypes.OK, twice.BarStatus);

		CBar normal = Bar(CBar.BarTypes.Normal);
		Cross(normal, 380, 420);
		Assert.Equal(CBar.BarStatusTypes.OK, normal.BarStatus);
		Cross(normal, 420, 380, 300);
		Assert.Equal(CBar.BarStatusTypes.Error, normal.BarStatus);

		CBar capped = Bar(CBar.BarTypes.Normal);
		// A step down the wall's own line from above its top end at y 380 to y 378 counts as an
		// error.
		capped.Pass(new Vector2(400, 400), new Vector2(400, 378));
		Assert.Equal(CBar.BarStatusTypes.Error, capped.BarStatus);
	}

	[Fact]
	public void LocksOpenOnlyAfterTheirKeyAndTwinsPassTogether()
	{
		Play.Start();
		CLevel level = new CLevel();
		CBar key = new CBar(new Vector2(200, 380), new Vector2(200, 100), 11, CBar.BarTypes.Key);
		CBar lockBar = new CBar(new Vector2(400, 380), new Vector2(400, 100), 11, CBar.BarTypes.Lock);
		level.AddNewBar(lockBar);
		level.AddNewBar(key);

		// Crossing the lock before its key is an error.
		Cross(lockBar, 380, 420, 300);
		Assert.Equal(CBar.BarStatusTypes.Error, lockBar.BarStatus);
		// The error is cleared so the later OK comes from the crossing after the key alone.
		lockBar.ClearStatus();
		Cross(key, 180, 220);
		Assert.Equal(CBar.BarStatusTypes.None, lockBar.BarStatus);
		Cross(lockBar, 380, 420);
		Assert.Equal(CBar.BarStatusTypes.OK, lockBar.BarStatus);

		CBar twin1 = new CBar(new Vector2(600, 380), new Vector2(600, 100), 11, CBar.BarTypes.Normal, true);
		CBar twin2 = new CBar(new Vector2(700, 380), new Vector2(700, 100), 11, CBar.BarTypes.Normal, true);
		level.AddNewBar(twin1);
		level.AddNewBar(twin2);
		// Crossing one twin marks its partner passed, so crossing twin2 afterwards is a second
		// pass and an error, as for the Normal wall.
		Cross(twin1, 580, 620);
		Assert.Equal(CBar.BarStatusTypes.OK, twin2.BarStatus);
		Cross(twin2, 680, 720);
		Assert.Equal(CBar.BarStatusTypes.Error, twin2.BarStatus);
	}

	[Fact]
	public void EditedLevelIsSavedAsLoadReadsIt()
	{
		string data = Play.Start();
		Play.OpenLevel(1, 1);
		CLevel level = (CLevel)Play.Nodes().Find(n => n is CLevel);
		((CPointPath)Play.Nodes().Find(n => n is CPointPath)).Enabled = false;
		level.EnableEdit(true);
		// Level 1-1's first three walls: one to drag, one to leave and one to delete.
		CBar moved = (CBar)level.GetChildAt(0), kept = (CBar)level.GetChildAt(1), deleted = (CBar)level.GetChildAt(2);
		Vector2 from = moved.From, keptFrom = kept.From;

		Host.Drag(moved.Center(), moved.Center() + new Vector2(50, 0));
		level.SetEditMode(CLevel.EditModeTypes.delete);
		Host.Tap(deleted.Center().x, deleted.Center().y);
		level.SetEditMode(CLevel.EditModeTypes.honor);
		Host.Tap(700, 300);
		level.SetEditMode(CLevel.EditModeTypes.portal);
		// The portal tap at (652, 151) is expected in the file as 650.0, 150.0, while the mark tap
		// keeps 700, 300.
		Host.Tap(652, 151);
		level.SetEditMode(CLevel.EditModeTypes.twin);
		Host.Tap(moved.Center().x, moved.Center().y);
		// Twin mode is set again before the second tap; the two taps pair moved with kept, as
		// TwinPartner asserts below.
		level.SetEditMode(CLevel.EditModeTypes.twin);
		Host.Tap(kept.Center().x, kept.Center().y);
		level.SaveLevel();

		Assert.True(moved.From.x > from.x && moved.From.y == from.y);
		Assert.Equal(keptFrom, kept.From);
		Assert.Same(kept, moved.TwinPartner);
		string[] lines = File.ReadAllLines(Path.Combine(data, "Levels/World1/level1-1.txt"));
		Assert.Equal(new[] { "Mark=0,700.0,300.0", "Portal=0,650.0,150.0" }, new[] { lines[2], lines[3] });
		for (int i = 0; i < 2; i++)
		{
			CBar saved = (CBar)level.GetChildAt(i), read = CBar.LoadBar(lines[i].Substring("Shape=".Length), 0);
			Assert.Equal(saved.From + "" + saved.To + saved.GetBarType() + saved.TwinEnabled, read.From + "" + read.To + read.GetBarType() + read.TwinEnabled);
		}
	}

	[Fact]
	public void ACommaDecimalLocaleSavesAndReadsLevelLinesWithPoints()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// de-DE writes decimals with a comma; the file must still use points.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			string data = Play.Start();
			CLevel level = new CLevel();
			level.AddNewBar(new CBar(new Vector2(140.5f, 370), new Vector2(140, 125), 11, CBar.BarTypes.OneDir));
			level.Mark = new FSprite("markHonorsInGame") { x = 700.5f, y = 300 };
			level.SaveLevel();

			string[] lines = File.ReadAllLines(Path.Combine(data, "Levels/World1/level1-1.txt"));
			// With no portals the file holds only these two lines.
			Assert.Equal(new[] { "Shape=2, 140.5, 370.0, 140.0, 125.0, 10, 0", "Mark=0,700.5,300.0" }, lines);
			Assert.Equal(new Vector2(140.5f, 370), CBar.LoadBar(lines[0].Substring("Shape=".Length), 0).From);
		}
		finally
		{
			// The culture is restored in finally so later tests run under the original one.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
