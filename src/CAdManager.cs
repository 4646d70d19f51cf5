/*
 * Shows a fullscreen ad after a completed game once the next page ends, or straight away on an
 * AdFullscreenShow event. Once the game is bought, it ignores every event.
 */
using UnityEngine;

public class CAdManager : CGameObserver
{
	/// <summary>
	/// This flag is set when a game is completed and cleared by the next PageEnd. That PageEnd
	/// shows the ad, so each completion gives at most one ad.
	/// </summary>
	private bool _gameCompleted;

	#region Methods

	public void Notify(CGameEvent gameEvent)
	{
		if (CMain.instance.GameState.GameBought) return;

		if (gameEvent.EventType == GameEventType.InGameCompleted && !CMain.instance.GameState.TimeTrial)
		{
			_gameCompleted = true;
		}

		if (gameEvent.EventType == GameEventType.AppOnUnPause)
		{
		}

		if (gameEvent.EventType == GameEventType.TimeTrialCompleted)
		{
			_gameCompleted = true;
		}

		if (gameEvent.EventType == GameEventType.AdFullscreenShow)
		{
			ShowFullscreenAd();
		}

		if (gameEvent.EventType == GameEventType.PageEnd)
		{
			if (_gameCompleted)
			{
				_gameCompleted = false;

				ShowFullscreenAd();
			}
		}
	}

	private void ShowFullscreenAd()
	{
		RevMob.ShowFullscreen();
	}

	#endregion
}
