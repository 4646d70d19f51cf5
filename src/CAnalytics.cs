/*
 * Registered as a game observer, but ignores every event it receives.
 */
using UnityEngine;

public class CAnalytics : CGameObserver
{
	public CAnalytics()
	{
	}

	#region Methods

	public void Notify(CGameEvent gameEvent)
	{
	}

	#endregion
}
