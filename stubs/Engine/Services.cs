// Stand-ins for the ad service (RevMob) and the app store's billing: neither is rebuilt.
// The ad call only logs that a fullscreen ad was shown; the store answers every purchase unpaid
// unless a test itself asks for a paid answer.
using System;

public interface IRevMobListener
{
	void AdDidReceive(string revMobAdType);
	void AdDidFail(string revMobAdType);
	void AdDisplayed(string revMobAdType);
	void UserClickedInTheAd(string revMobAdType);
	void UserClosedTheAd(string revMobAdType);
	void InstallDidReceive(string revMobAdType);
	void InstallDidFail(string revMobAdType);
}

public static class RevMob
{
	/// <summary>How many fullscreen ads were shown since the start.</summary>
	public static int FullscreenShown;

	public static void ShowFullscreen()
	{
		FullscreenShown++;
		Console.Error.WriteLine("Ad: fullscreen ad shown");
	}
}

public static class BillingStore
{
	private static bool _answerPaid;

	/// <summary>For a test's own call only: the next purchases are answered paid.</summary>
	public static void AnswerPaidForTest(bool paid) { _answerPaid = paid; }

	/// <summary>Asks the store to buy a product; true when it was paid.</summary>
	public static bool Buy(string sku)
	{
		Console.Error.WriteLine("Store: " + sku + (_answerPaid ? " paid" : " not paid"));
		return _answerPaid;
	}
}
