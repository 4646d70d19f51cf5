// Stands in for the game's online score server: keeps submitted time-trial scores in memory
// and answers the ranked tables that CRest asks for. Loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// HTTP score server on http://127.0.0.1:{port}/.
/// POST /scores with {"world":1..8,"name":"...","score":seconds,"device":"..."} stores a score and
/// answers the stored row; GET /highscores?device=... answers, for each world, ranks 1 to 6 by
/// shortest time plus the device's best row where it ranks lower, keyed "world-rank".
/// Errors answer {"error":"message"} with a 4xx status.
/// </summary>
public sealed class ScoreServer : IDisposable
{
	public const int Worlds = 8;
	public const int TableRows = 6;
	public const int MaxNameLength = 13;
	private const int MaxBodyLength = 4096;

	private class Entry
	{
		public int World;
		public string Name;
		public float Score;
		public string Device;
		public long Order;
	}

	private readonly HttpListener _listener = new HttpListener();
	private readonly List<Entry> _entries = new List<Entry>();
	private long _nextOrder;

	public ScoreServer(int port)
	{
		if (port < 1 || port > 65535)
			throw new ArgumentOutOfRangeException("port");
		Port = port;
		Address = "http://127.0.0.1:" + port + "/";
		_listener.Prefixes.Add(Address);
		_listener.Prefixes.Add("http://localhost:" + port + "/");
	}

	public int Port { get; private set; }

	/// <summary>The address to point CRest.ServerAddress at.</summary>
	public string Address { get; private set; }

	public void Start()
	{
		_listener.Start();
		Task.Run(Listen);
	}

	public void Dispose()
	{
		_listener.Close();
	}

	private async Task Listen()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await _listener.GetContextAsync();
			}
			catch (Exception)
			{
				return; // closed
			}
			_ = Task.Run(() => Handle(context));
		}
	}

	private void Handle(HttpListenerContext context)
	{
		int status = 200;
		object answer;
		try
		{
			string path = context.Request.Url.AbsolutePath.TrimEnd('/');
			string method = context.Request.HttpMethod;
			if (path == "/scores" && method == "POST")
				answer = Submit(context.Request);
			else if (path == "/highscores" && method == "GET")
				answer = Highscores(context.Request.QueryString["device"]);
			else if (path == "/scores" || path == "/highscores")
				throw new BadRequest(405, "method not allowed");
			else
				throw new BadRequest(404, "not found");
		}
		catch (BadRequest e)
		{
			status = e.Status;
			answer = Error(e.Message);
		}
		catch (Exception e)
		{
			status = 500;
			answer = Error(e.Message);
		}

		try
		{
			byte[] body = JsonSerializer.SerializeToUtf8Bytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
			context.Response.Abort(); // the client went away
		}
	}

	private Dictionary<string, object> Submit(HttpListenerRequest request)
	{
		string text;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
		{
			char[] buffer = new char[MaxBodyLength + 1];
			int length = reader.ReadBlock(buffer, 0, buffer.Length);
			if (length > MaxBodyLength)
				throw new BadRequest(400, "body too long");
			text = new string(buffer, 0, length);
		}

		Entry entry = new Entry();
		try
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				JsonElement root = document.RootElement;
				if (root.ValueKind != JsonValueKind.Object)
					throw new BadRequest(400, "body must be a JSON object");
				entry.World = GetWorld(root);
				entry.Score = GetScore(root);
				entry.Name = GetString(root, "name", true);
				entry.Device = GetString(root, "device", false);
			}
		}
		catch (JsonException)
		{
			throw new BadRequest(400, "body is not JSON");
		}
		if (entry.Name.Length > MaxNameLength)
			entry.Name = entry.Name.Substring(0, MaxNameLength);

		lock (_entries)
		{
			entry.Order = _nextOrder++;
			_entries.Add(entry);
			List<Entry> ranked = Ranked(entry.World);
			return Row(entry, ranked.IndexOf(entry) + 1, entry.Device);
		}
	}

	private Dictionary<string, object> Highscores(string device)
	{
		if (string.IsNullOrEmpty(device))
			throw new BadRequest(400, "device missing");

		Dictionary<string, object> result = new Dictionary<string, object>();
		lock (_entries)
		{
			for (int world = 1; world <= Worlds; world++)
			{
				List<Entry> ranked = Ranked(world);
				for (int index = 0; index < ranked.Count; index++)
				{
					Entry entry = ranked[index];
					bool own = entry.Device == device;
					if (index < TableRows || own)
						result[world + "-" + (index + 1)] = Row(entry, index + 1, device);
					if (index >= TableRows && own)
						break; // the device's best row below the table
				}
			}
		}
		return result;
	}

	/// <summary>One world's entries, shortest time first, earlier submission first on ties.</summary>
	private List<Entry> Ranked(int world)
	{
		List<Entry> ranked = _entries.FindAll(delegate(Entry e) { return e.World == world; });
		ranked.Sort(delegate(Entry a, Entry b)
		{
			int compare = a.Score.CompareTo(b.Score);
			return compare != 0 ? compare : a.Order.CompareTo(b.Order);
		});
		return ranked;
	}

	private static Dictionary<string, object> Row(Entry entry, int rank, string device)
	{
		Dictionary<string, object> row = new Dictionary<string, object>();
		row["World"] = entry.World;
		row["Name"] = entry.Name;
		row["Score"] = entry.Score;
		row["Owner"] = entry.Device == device ? 1 : 0;
		row["Rank"] = rank;
		return row;
	}

	private static Dictionary<string, object> Error(string message)
	{
		Dictionary<string, object> error = new Dictionary<string, object>();
		error["error"] = message;
		return error;
	}

	private static int GetWorld(JsonElement root)
	{
		JsonElement value;
		int world;
		if (!root.TryGetProperty("world", out value) || value.ValueKind != JsonValueKind.Number
		 || !value.TryGetInt32(out world) || world < 1 || world > Worlds)
			throw new BadRequest(400, "world must be a whole number from 1 to " + Worlds);
		return world;
	}

	private static float GetScore(JsonElement root)
	{
		JsonElement value;
		double seconds;
		if (!root.TryGetProperty("score", out value) || value.ValueKind != JsonValueKind.Number
		 || !value.TryGetDouble(out seconds))
			throw new BadRequest(400, "score must be a number of seconds");
		float score = (float)seconds;
		if (float.IsInfinity(score) || score <= 0.0f)
			throw new BadRequest(400, "score must be a finite number of seconds above 0");
		return score;
	}

	private static string GetString(JsonElement root, string name, bool emptyAllowed)
	{
		JsonElement value;
		if (!root.TryGetProperty(name, out value) || value.ValueKind != JsonValueKind.String
		 || (!emptyAllowed && value.GetString().Length == 0))
			throw new BadRequest(400, name + " must be a" + (emptyAllowed ? "" : " non-empty") + " string");
		return value.GetString();
	}

	private class BadRequest : Exception
	{
		public readonly int Status;

		public BadRequest(int status, string message) : base(message)
		{
			Status = status;
		}
	}
}
