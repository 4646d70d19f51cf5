using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (CMain.instance, Futile, PlayerPrefs), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start does: through Host and the player loop, finding what to touch on
/// the stage by element name or label text.
/// </summary>
public static class Play
{
	public static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	/// <summary>Starts the game on a new data folder (or the given one) and lets the menu settle.</summary>
	public static string Start(string dataFolder = null, string server = null)
	{
		dataFolder = dataFolder ?? NewDataFolder();
		Host.Start(dataFolder, server);
		Host.Wait(0.5f);
		return dataFolder;
	}

	public static CGameState State { get { return CMain.instance.GameState; } }

	public static CPageType Page { get { return CMain.instance.PageManager.CurrentPageType; } }

	/// <summary>Every visible node on the stage, in draw order.</summary>
	public static List<FNode> Nodes()
	{
		List<FNode> nodes = new List<FNode>();
		Collect(Futile.stage, nodes);
		return nodes;
	}

	public static string Name(FNode node)
	{
		if (node is FButton) return ((FButton)node).sprite.element.name;
		if (node is FSprite && ((FSprite)node).element != null) return ((FSprite)node).element.name;
		if (node is FLabel) return ((FLabel)node).text;
		return null;
	}

	/// <summary>The topmost visible node with that element name or label text, or null.</summary>
	public static FNode Find(string nameOrText)
	{
		List<FNode> nodes = Nodes();
		for (int i = nodes.Count - 1; i >= 0; i--)
		{
			if (Name(nodes[i]) == nameOrText) return nodes[i];
		}
		return null;
	}

	public static bool Shows(string nameOrText) { return Find(nameOrText) != null; }

	/// <summary>Taps the middle of the node, then waits for fades and slides to end.</summary>
	public static void Tap(string nameOrText, float wait = 1.5f)
	{
		FNode node = Find(nameOrText);
		Assert.True(node != null, "nothing shows " + nameOrText + "\n" + Host.Screen());
		Rect rect = Host.ScreenRect(node);
		Host.Tap(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
		Host.Wait(wait);
	}

	/// <summary>Draws a line through the points, then lets the game react.</summary>
	public static void Draw(params float[] xy)
	{
		Vector2[] points = new Vector2[xy.Length / 2];
		for (int i = 0; i < points.Length; i++) points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
		Host.Drag(points);
		Host.Wait(1f);
	}

	/// <summary>Opens a level from the level select, as the player does, passing the slides of a world's first level.</summary>
	public static void OpenLevel(int world, int level)
	{
		State.TutorialDone = true;
		State.World = world;
		CMain.instance.GoToPage(CPageType.LevelSelectPage);
		Host.Wait(1.5f);
		Tap("imgLevelSelectLevel" + level);
		while (Shows("imgInfoPageNext") && !Shows("buttonTutorialPlay_normal")) Tap("imgInfoPageNext");
		if (Shows("buttonTutorialPlay_normal")) Tap("buttonTutorialPlay_normal");
	}

	/// <summary>A line that solves world-1 level 1 to 15: straight across up to level 8, then around the wall in the middle.</summary>
	public static float[] WorldOneLine(int level)
	{
		return level <= 8 ? new float[] { 30, 240, 770, 240 } : new float[] { 30, 150, 330, 150, 330, 330, 770, 330 };
	}

	/// <summary>From the main menu, plays a world-1 time trial through touches to its end panel.</summary>
	public static void TimeTrial()
	{
		Tap("buttonTimeTrials_normal");
		if (Shows("buttonGO_normal")) Tap("imgInfoPageNext");
		Tap("buttonWorld1_normal");
		Tap("imgInfoPageNext");
		for (int level = 1; level <= 15; level++) Draw(WorldOneLine(level));
	}

	/// <summary>Opens the last level of a world-1 time trial, as a run reaches it, and solves it.</summary>
	public static void FinishTimeTrial()
	{
		State.TimeTrial = true;
		State.World = 1;
		State.Level = 15;
		State.TimeTrialFirstLevel = false;
		CMain.instance.GoToPage(CPageType.InGamePage);
		Host.Wait(1.5f);
		Draw(WorldOneLine(15));
	}

	/// <summary>Taps continue past every trophy the end panel shows.</summary>
	public static void PassTrophies()
	{
		while (Shows("Congratulations\nYou earned a trophy")) Tap("imgInfoPageNext");
	}

	/// <summary>The page whose dot is full, counting from 1 over the dots drawn.</summary>
	public static int FullDot(int pages)
	{
		List<string> dots = new List<string>();
		foreach (FNode node in Play.Nodes())
		{
			string name = Play.Name(node);
			if (name == "imgWorldSelectDotFull" || name == "imgWorldSelectEmptyDot") dots.Add(name);
		}
		Assert.Equal(pages, dots.Count);
		return dots.IndexOf("imgWorldSelectDotFull") + 1;
	}

	private static void Collect(FNode node, List<FNode> nodes)
	{
		if (!node.isVisible) return;
		nodes.Add(node);
		FContainer container = node as FContainer;
		for (int i = 0; container != null && i < container.GetChildCount(); i++)
		{
			// A button stands for its own sprite.
			if (!(node is FButton && container.GetChildAt(i) == ((FButton)node).sprite)) Collect(container.GetChildAt(i), nodes);
		}
	}
}
