/*
 * On Android or iPhone only, runs a store purchase for each BillingBuy event. It reports the
 * result as BillingConsumed or BillingCancelled, carrying the same name.
 */
using UnityEngine;

using MarketTypes = CGameState.MarketTypes;


public class CBillingManager : CGameObserver
{
	public CBillingManager()
	{
		if(
			(Application.platform != RuntimePlatform.Android)
			&& (Application.platform != RuntimePlatform.IPhonePlayer)
			)
		{
			return;
		}
	}

	#region Methods

	public void Notify(CGameEvent gameEvent)
	{
		if((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer))
		{
			return;
		}

		if(gameEvent.EventType == GameEventType.BillingBuy)
		{
			// A successful buy sets GameBought before the follow-up event is sent. From then on,
			// CAdManager ignores every event.
			if(BillingStore.Buy(gameEvent.Name))
			{
				CMain.instance.GameState.GameBought = true;
				CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.BillingConsumed, gameEvent.Name));
			}
			else
			{
				CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.BillingCancelled, gameEvent.Name));
			}
		}
	}



	#endregion
}
