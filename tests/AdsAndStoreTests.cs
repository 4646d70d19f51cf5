/*
 * Counts fullscreen ads by reading the shown-ad count before and after playing levels and a time
 * trial. It checks the test purchase through an observer registered on the game manager that
 * records game events. The purchase tests restart the game on the data folder that Play.Start
 * returns, to see whether the bought mark was saved. They also copy its PlayerPrefs.txt into a new
 * folder to see that the mark does not carry over.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>Fullscreen ads (CAdManager on RevMob) and the test purchase (CBillingManager on BillingStore).</summary>
public class AdsAndStoreTests
{
	[Fact]
	public void ACompletedLevelGivesOneAdWhenItsPageEnds()
	{
		Play.Start();
		// A baseline is read instead of assuming zero, so ads counted before this test do not
		// matter.
		int ads = RevMob.FullscreenShown;
		Play.OpenLevel(1, 1);
		Play.Draw(30, 240, 770, 240);
		Assert.Equal(ads, RevMob.FullscreenShown);

		Play.Tap("imgContinue");
		// The ad comes with the continue tap, not with the finished drawing checked just above.
		Assert.Equal(ads + 1, RevMob.FullscreenShown);

		// Level 1-2 is left unsolved: no second ad.
		Play.Tap("buttonBack2_normal");
		Assert.Equal(CPageType.LevelSelectPage, Play.Page);
		Assert.Equal(ads + 1, RevMob.FullscreenShown);
	}

	[Fact]
	public void ATimeTrialGivesOneAdAtItsEndAndNoneBetweenItsLevels()
	{
		Play.Start();
		int ads = RevMob.FullscreenShown;
		Play.State.TimeTrial = true;
		Play.State.TimeTrialFirstLevel = true;
		// Starting at level 14 leaves two levels, 14 and 15, before the trial ends.
		Play.State.Level = 14;
		CMain.instance.GoToPage(CPageType.InGamePage);
		Host.Wait(1.5f);
		Play.Tap("imgInfoPageNext");

		Play.Draw(Play.WorldOneLine(14));
		Assert.Equal(15, Play.State.Level);
		Assert.Equal(ads, RevMob.FullscreenShown);

		Play.Draw(Play.WorldOneLine(15));
		// A trophy panel, then the time panel, each with a continue button.
		for (int i = 0; i < 3 && Play.Page == CPageType.InGamePage; i++) Play.Tap("imgContinue");
		Assert.Equal(CPageType.WorldSelectPage, Play.Page);
		Assert.Equal(ads + 1, RevMob.FullscreenShown);
	}

	[Fact]
	public void AnUnpaidPurchaseLeavesTheGameUnboughtAndAdsShowing()
	{
		string data = Play.Start();
		List<CGameEvent> events = Listen();

		Buy();
		Assert.False(Play.State.GameBought);
		Assert.Contains(events, e => e.EventType == GameEventType.BillingCancelled && e.Name == "sku_apple");
		Assert.DoesNotContain(events, e => e.EventType == GameEventType.BillingConsumed);

		int ads = RevMob.FullscreenShown;
		CompleteLevelOneAndContinue();
		Assert.Equal(ads + 1, RevMob.FullscreenShown);

		Host.Quit();
		Play.Start(data);
		Assert.False(Play.State.GameBought);
	}

	[Fact]
	public void APaidPurchaseMarksTheGameBoughtForGoodOnThisDeviceAndStopsAds()
	{
		string data = Play.Start();
		List<CGameEvent> events = Listen();
		// The store is set back to unpaid in finally, so a failing Buy does not leave later tests
		// paying.
		BillingStore.AnswerPaidForTest(true);
		try
		{
			Buy();
		}
		finally
		{
			BillingStore.AnswerPaidForTest(false);
		}
		Assert.True(Play.State.GameBought);
		Assert.Contains(events, e => e.EventType == GameEventType.BillingConsumed && e.Name == "sku_apple");

		// Restarted without quitting: the purchase was saved when it was made.
		Play.Start(data);
		Assert.True(Play.State.GameBought);
		int ads = RevMob.FullscreenShown;
		CompleteLevelOneAndContinue();
		Assert.Equal(ads, RevMob.FullscreenShown);

		// The saved mark is bound to the device: the same data on another device is not bought.
		string other = Play.NewDataFolder();
		Directory.CreateDirectory(other);
		// Only the prefs file is copied, so nothing else from the first folder reaches the second
		// start.
		File.Copy(Path.Combine(data, "PlayerPrefs.txt"), Path.Combine(other, "PlayerPrefs.txt"));
		Play.Start(other);
		Assert.False(Play.State.GameBought);
	}

	private static void Buy()
	{
		CMain.instance.GoToPage(CPageType.LineTestPage);
		Host.Wait(1.5f);
		Play.Tap("buttonAdFreeIconGreen_normal");
	}

	private static void CompleteLevelOneAndContinue()
	{
		Play.OpenLevel(1, 1);
		Play.Draw(30, 240, 770, 240);
		Play.Tap("imgContinue");
	}

	private static List<CGameEvent> Listen()
	{
		// The returned list is the recorder's own, so it keeps filling as events arrive after
		// Listen returns.
		Recorder recorder = new Recorder();
		CMain.instance.GameManager.RegisterObservable(recorder);
		return recorder.Events;
	}

	private class Recorder : CGameObserver
	{
		public readonly List<CGameEvent> Events = new List<CGameEvent>();

		public void Notify(CGameEvent gameEvent) { Events.Add(gameEvent); }
	}
}
