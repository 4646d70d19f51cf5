// The start's host: does what the game's scene and the Unity player did. It adds Futile and CMain
// to a GameObject, runs the player loop, feeds touches and keys, and lists what the stage shows.
// The console program (Program.cs) and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>Pixels the finger moves each frame while dragging.</summary>
	public const float DragStep = 4f;

	public static bool Quitted { get; private set; }

	/// <summary>Starts the game on a data folder; the first frame runs CMain.Start.</summary>
	public static void Start(string dataFolder, string serverAddress)
	{
		PlayerLoop.Reset(dataFolder);
		Quitted = false;
		GameObject main = new GameObject("Main");
		main.AddComponent<Futile>();
		main.AddComponent<CMain>();
		Frames(1);
		if (serverAddress != null) CMain.instance.Rest.ServerAddress = serverAddress;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Quitted; i++)
		{
			PlayerLoop.Frame();
			if (PlayerLoop.QuitRequested) Quit();
		}
	}

	public static void Wait(float seconds)
	{
		Frames((int)Math.Ceiling(seconds / Time.deltaTime));
	}

	/// <summary>Runs the frames of that many seconds at a device's pace, so real time passes as well (the start's wait).</summary>
	public static void WaitRealTime(float seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 1; i <= (int)Math.Ceiling(seconds / Time.deltaTime) && !Quitted; i++)
		{
			Frames(1);
			int ahead = (int)(i * Time.deltaTime * 1000f - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	public static void Tap(float x, float y)
	{
		Input.SetTouch(new Vector2(x, y), true);
		Frames(1);
		Input.SetTouch(new Vector2(x, y), false);
		Frames(1);
	}

	/// <summary>Touches down at the first point, moves through the others, then lifts.</summary>
	public static void Drag(params Vector2[] points)
	{
		Input.SetTouch(points[0], true);
		Frames(1);
		for (int i = 1; i < points.Length; i++)
		{
			Vector2 from = points[i - 1];
			float length = (points[i] - from).magnitude;
			for (float done = DragStep; done < length + DragStep; done += DragStep)
			{
				Input.SetTouch(from + (points[i] - from) * Math.Min(1f, done / length), true);
				Frames(1);
			}
		}
		Input.SetTouch(points[points.Length - 1], false);
		Frames(1);
	}

	public static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Frames(1);
	}

	/// <summary>Types into the open device keyboard, or else as keys the GUI reads.</summary>
	public static void Type(string text)
	{
		if (!TouchScreenKeyboard.Type(text)) PlayerLoop.TypeKeys(text);
		Frames(1);
	}

	public static void Pause(bool pause)
	{
		PlayerLoop.Pause(pause);
	}

	public static void Quit()
	{
		if (Quitted) return;
		PlayerLoop.Quit();
		Quitted = true;
	}

	/// <summary>Runs one command line; what it prints goes to output.</summary>
	public static void Execute(string line, System.IO.TextWriter output)
	{
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		List<float> numbers = new List<float>();
		for (int i = 1; i < words.Length; i++)
		{
			float value;
			if (float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) numbers.Add(value);
		}
		switch (words[0])
		{
			case "frames": Frames((int)numbers[0]); break;
			case "wait": WaitRealTime(numbers[0]); break;
			case "tap": Tap(numbers[0], numbers[1]); break;
			case "drag":
				List<Vector2> points = new List<Vector2>();
				for (int i = 0; i + 1 < numbers.Count; i += 2) points.Add(new Vector2(numbers[i], numbers[i + 1]));
				Drag(points.ToArray());
				break;
			case "key":
				if (words.Length > 1 && words[1] == "escape") Key(KeyCode.Escape);
				else output.WriteLine("unknown key: " + line.Trim());
				break;
			case "type": Type(line.Trim().Substring(4).Trim()); break;
			case "pause": Pause(true); break;
			case "resume": Pause(false); break;
			case "quit": Quit(); break;
			case "screen": output.Write(Screen()); break;
			default: output.WriteLine("unknown command: " + line.Trim()); break;
		}
	}

	/// <summary>
	/// Every visible node on the stage in draw order, indented by depth: type, element name or
	/// label text, screen rectangle (left, bottom, right, top), then alpha, colour and disabled
	/// where they are not the default. GUI labels of the last frame follow.
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		if (Futile.stage != null)
		{
			for (int i = 0; i < Futile.stage.GetChildCount(); i++) List(Futile.stage.GetChildAt(i), 0, text);
		}
		foreach (string label in GUI.Labels) text.AppendLine("GUI.Label \"" + label + "\"");
		return text.ToString();
	}

	/// <summary>The node's rectangle on the screen: its sprite's, label's or button's.</summary>
	public static Rect ScreenRect(FNode node)
	{
		Rect local;
		FNode owner = node;
		if (node is FButton)
		{
			owner = ((FButton)node).sprite;
			local = ((FButton)node).sprite.localRect;
		}
		else if (node is FSprite) local = ((FSprite)node).localRect;
		else if (node is FLabel) local = ((FLabel)node).textRect;
		else return new Rect();
		float left = float.MaxValue, bottom = float.MaxValue, right = float.MinValue, top = float.MinValue;
		foreach (Vector2 corner in new Vector2[] { new Vector2(local.xMin, local.yMin), new Vector2(local.xMax, local.yMin), new Vector2(local.xMin, local.yMax), new Vector2(local.xMax, local.yMax) })
		{
			Vector2 p = owner.LocalToScreen(corner);
			left = Math.Min(left, p.x); right = Math.Max(right, p.x);
			bottom = Math.Min(bottom, p.y); top = Math.Max(top, p.y);
		}
		return new Rect(left, bottom, right - left, top - bottom);
	}

	private static void List(FNode node, int depth, StringBuilder text)
	{
		if (!node.isVisible) return;
		text.Append(new string(' ', depth * 2)).Append(node.GetType().Name);
		Color color = Color.white;
		if (node is FButton)
		{
			text.Append(' ').Append(((FButton)node).sprite.element.name);
			color = ((FButton)node).sprite.color;
		}
		else if (node is FSprite && ((FSprite)node).element != null)
		{
			text.Append(' ').Append(((FSprite)node).element.name);
			color = ((FSprite)node).color;
		}
		else if (node is FLabel)
		{
			text.Append(" \"").Append(((FLabel)node).text.Replace("\n", "\\n")).Append('"');
			color = ((FLabel)node).color;
		}
		Rect r = ScreenRect(node);
		if (r.width > 0f || r.height > 0f)
		{
			text.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0}, {2:0}, {3:0})", r.xMin, r.yMin, r.xMax, r.yMax));
		}
		if (node.concatenatedAlpha != 1f) text.Append(string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", node.concatenatedAlpha));
		if (color != Color.white)
		{
			text.Append(string.Format(CultureInfo.InvariantCulture, " color=#{0:X2}{1:X2}{2:X2}", (int)Math.Round(color.r * 255), (int)Math.Round(color.g * 255), (int)Math.Round(color.b * 255)));
		}
		if (node is FButton && !((FButton)node).Enabled) text.Append(" disabled");
		text.AppendLine();

		FContainer container = node as FContainer;
		if (container == null) return;
		for (int i = 0; i < container.GetChildCount(); i++)
		{
			FNode child = container.GetChildAt(i);
			if (node is FButton && child == ((FButton)node).sprite) continue;
			List(child, depth + 1, text);
		}
	}
}
