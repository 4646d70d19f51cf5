// The start: plays the host's part for the game (see Host.cs) and reads commands from standard
// input, one a line; end of input quits.
// Usage: Player [--data FOLDER] [--server ADDRESS]
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "player-data";
		string server = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--server") server = args[i + 1];
		}

		Host.Start(data, server);
		string line;
		while (!Host.Quitted && (line = Console.ReadLine()) != null)
		{
			Host.Execute(line, Console.Out);
		}
		Host.Quit();
		return 0;
	}
}
