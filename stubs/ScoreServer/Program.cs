// Stands in for the game's online score server process: runs ScoreServer until killed.
using System;
using System.Threading;

/// <summary>
/// Takes an optional port (default 8765), starts ScoreServer on it, then blocks forever.
/// </summary>
internal static class Program
{
	private static int Main(string[] args)
	{
		int port = 8765;
		if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
		{
			Console.Error.WriteLine("usage: ScoreServer [PORT]");
			return 2;
		}

		ScoreServer server = new ScoreServer(port);
		try
		{
			server.Start();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("ScoreServer: cannot listen on " + server.Address + ": " + e.Message);
			return 1;
		}
		Console.WriteLine("Score server listening on " + server.Address);
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
