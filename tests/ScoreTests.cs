/*
 * Runs the game against a local ScoreServer on a free loopback port, or against a port with
 * nothing listening, and checks the submit messages, the high-score tables' rows and yellow
 * highlighting, the order of local times, CRest.Md5Sum and the purchase check on restart.
 * WaitUntil advances frames in real time because CRest handles its answers in Update. Submit
 * starts a fresh game on a new data folder for each call, so each score is sent as from a new
 * device.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>High scores, local and online: CRest against the score server, local tables, the purchase key.</summary>
public class ScoreTests
{
	[Fact]
	public void SubmittedTimeIsListedInYellowInItsWorldsTable()
	{
		using (ScoreServer server = new ScoreServer(FreePort()))
		{
			server.Start();
			Play.Start(null, server.Address);
			Play.TimeTrial();
			Play.PassTrophies();
			// Read before submitting, to find the same time later as a yellow label.
			string time = Play.State.TimeTrialCounter.FloatToTimeStr();
			Play.Tap("buttonEditField_normal");
			Host.Type("Ann");
			Play.Tap("Submit");
			WaitUntil(() => Play.Shows("Your score has been succesfully submitted\nView High Scores to check your ranking"));
			Assert.True(Play.Shows("imgOK"));

			Play.Tap("imgContinue");
			Play.Tap("buttonWorldSelectBack_normal");
			Play.Tap("buttonHighScore_normal");
			WaitUntil(() => Yellow("1. Ann") != null);
			// The container holding "1. Playgrounds" is world 1's table; the yellow name and time
			// must sit in that same container.
			FContainer table = Play.Find("1. Playgrounds").container;
			Assert.Same(table, Yellow("1. Ann").container);
			Assert.Same(table, Yellow(time).container);
		}
	}

	[Fact]
	public void SubmitWithNoServerShowsTheFailureAndKeepsTheTimeLocally()
	{
		// FreePort releases its port at once, so nothing listens there and the submit fails.
		Play.Start(null, "http://127.0.0.1:" + FreePort() + "/");
		Play.FinishTimeTrial();
		Play.PassTrophies();
		Play.Tap("Submit");
		WaitUntil(() => Play.Shows("Your score could not be submitted\nMake sure you are connected to the internet,\nthen try to submit again"));
		Assert.True(Play.Shows("imgFailed"));
		// The failed submit still leaves the run in the local table for world 1.
		Assert.True(Play.State.TimeTrialHighScoreGet(1, 0).HighScore > 0f);
	}

	[Fact]
	public void OwnRowBelowTheTopSixTakesTheLastRowInYellow()
	{
		using (ScoreServer server = new ScoreServer(FreePort()))
		{
			server.Start();
			// Seven others at 61 to 67 s, then this device at 90 s, which ranks eighth.
			foreach (int other in new int[] { 3, 7, 1, 5, 2, 6, 4 }) Submit(server, "P" + other, 60f + other);
			Submit(server, "Me", 90f);
			Play.Tap("buttonHighScore_normal");
			WaitUntil(() => Yellow("8. Me") != null);

			List<string> rows = new List<string>();
			foreach (FNode node in Play.Nodes())
			{
				// Labels at x 5 in world 1's table are its name column.
				if (node.container == Play.Find("1. Playgrounds").container && node is FLabel && node.x == 5f) rows.Add(((FLabel)node).text);
			}
			// The top five, then the own row at rank 8 taking the sixth row.
			Assert.Equal(new string[] { "1. P1", "2. P2", "3. P3", "4. P4", "5. P5", "8. Me" }, rows);
			// Only the own row is yellow.
			Assert.Null(Yellow("1. P1"));
		}
	}

	[Fact]
	public void LocalTableListsTimesFastestFirst()
	{
		Play.Start(null, "http://127.0.0.1:" + FreePort() + "/");
		// Set 80 s first, then 70 s; the 70 s time must be listed first, higher on screen since y
		// grows upward.
		Play.State.TimeTrialHighScoreSet(1, 80f, "Ann");
		Play.State.TimeTrialHighScoreSet(1, 70f, "Bo");
		Play.Tap("buttonHighScore_normal");
		Assert.True(Play.Find("1. Bo").y > Play.Find("2. Ann").y, Host.Screen());
		// 70 s shows as "1m 10.0s" on the same row as its name.
		Assert.Equal(Play.Find("1. Bo").y, Play.Find("1m 10.0s").y);
	}

	[Fact]
	public void Md5SumIsTheLowerCaseHexOfTheUtf8Text()
	{
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", CRest.Md5Sum("The quick brown fox jumps over the lazy dog"));
		Assert.Equal("66ddcd97cfdeabb2f6fb8a999b4bc76f", CRest.Md5Sum("\u00e9"));
	}

	[Fact]
	public void PurchaseCheckAcceptsTheSavedKeyAndRefusesAMadeUpOne()
	{
		string data = Play.Start();
		Play.State.GameBought = true;
		Host.Quit();
		Play.Start(data);
		Assert.True(Play.State.GameBought);

		Host.Quit();
		// With key "B" overwritten by the MD5 of the device identifier alone, the restart must not
		// count the game as bought.
		PlayerPrefs.SetString("B", CRest.Md5Sum(SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.Save();
		Play.Start(data);
		Assert.False(Play.State.GameBought);
	}

	/// <summary>Submits a world-1 time through CRest as a new device.</summary>
	private static void Submit(ScoreServer server, string name, float time)
	{
		Play.Start(null, server.Address);
		Play.State.World = 1;
		Play.State.TimeTrialCounter = time;
		string error = "pending";
		// The callback stores its second argument; null means success, and the "pending" string
		// tells an unanswered request apart from that.
		CMain.instance.Rest.Submit_Highscore(name, (dict, e) => error = e);
		WaitUntil(() => error != "pending");
		Assert.Null(error);
	}

	private static FLabel Yellow(string text)
	{
		return (FLabel)Play.Nodes().Find(node => node is FLabel && ((FLabel)node).text == text && ((FLabel)node).color == CConsts.Yellow);
	}

	/// <summary>Runs frames in real time until done (CRest answers in Update), then lets fades end.</summary>
	private static void WaitUntil(Func<bool> done)
	{
		// Up to 1000 frames 10 ms apart, about ten seconds, before failing with a dump of the
		// screen.
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Host.Frames(1);
			Thread.Sleep(10);
		}
		Assert.True(done(), Host.Screen());
		Host.Wait(1f);
	}

	private static int FreePort()
	{
		// Port 0 lets the system pick a free port; the listener is stopped so the game or the
		// server can take it.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
