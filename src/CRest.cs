using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Client of the online score server. Requests run off the main thread; their callbacks run on the
/// main thread in Update, since they change the display. A callback gets a null error on success,
/// else the server's or the network's message.
/// </summary>
public class CRest : MonoBehaviour
{
	public string ServerAddress = "http://localhost:8765/";

	private static readonly HttpClient _client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

	private readonly ConcurrentQueue<Action> _finished = new ConcurrentQueue<Action>();

	/// <summary>
	/// MD5 of the UTF-8 text as lower-case hex.
	/// </summary>
	public static string Md5Sum(string text)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	/// <summary>
	/// Submits the current time-trial result; dict holds the stored row with its rank.
	/// </summary>
	public void Submit_Highscore(string playerName, Action<Dictionary<string, object>, string> callback)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["world"] = CMain.instance.GameState.World;
		body["name"] = playerName ?? string.Empty;
		body["score"] = CMain.instance.GameState.TimeTrialCounter;
		body["device"] = SystemInfo.deviceUniqueIdentifier;
		string json = JsonSerializer.Serialize(body);
		string url = Address() + "scores";

		Send(callback, delegate() {
			return _client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
		});
	}

	/// <summary>
	/// Asks the ranking of every world for this device: one row a key, each a dictionary with
	/// World, Name, Score, Owner and Rank.
	/// </summary>
	public void Get_Highscores(Action<Dictionary<string, object>, string> callback)
	{
		string url = Address() + "highscores?device=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier);

		Send(callback, delegate() {
			return _client.GetAsync(url);
		});
	}

	private void Update()
	{
		Action action;
		while (_finished.TryDequeue(out action)) {
			action();
		}
	}

	private string Address()
	{
		return ServerAddress.EndsWith("/") ? ServerAddress : ServerAddress + "/";
	}

	/// <summary>
	/// Runs the request on the thread pool and queues the callback with its answer for Update.
	/// </summary>
	private void Send(Action<Dictionary<string, object>, string> callback, Func<Task<HttpResponseMessage>> request)
	{
		Task.Run(async delegate() {
			Dictionary<string, object> dict = null;
			string error = null;
			try {
				using (HttpResponseMessage response = await request()) {
					string text = await response.Content.ReadAsStringAsync();
					object answer = null;
					try {
						using (JsonDocument document = JsonDocument.Parse(text)) {
							answer = ToValue(document.RootElement);
						}
					}
					catch (JsonException) {
					}
					dict = answer as Dictionary<string, object>;

					if (!response.IsSuccessStatusCode) {
						object message = null;
						if (dict == null || !dict.TryGetValue("error", out message) || message == null) {
							message = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
						}
						error = message.ToString();
						dict = null;
					}
					else if (dict == null) {
						error = "Bad answer from the score server";
					}
				}
			}
			catch (TaskCanceledException) {
				error = "The score server did not answer in time";
			}
			catch (Exception e) {
				error = e.Message;
			}

			if (callback != null) {
				_finished.Enqueue(delegate() { callback(dict, error); });
			}
		});
	}

	/// <summary>
	/// JSON to plain values: objects to Dictionary&lt;string, object&gt;, arrays to List&lt;object&gt;,
	/// whole numbers to int (else float), strings, bools and null.
	/// </summary>
	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject()) {
				dict[property.Name] = ToValue(property.Value);
			}
			return dict;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(ToValue(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			int whole;
			if (element.TryGetInt32(out whole)) {
				return whole;
			}
			return float.Parse(element.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
