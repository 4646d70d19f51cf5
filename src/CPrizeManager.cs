using System;
using UnityEngine;

/// <summary>
/// Gives the trophies of CPrizesPage (prizes 1 to 8) when a level or a time trial ends and a rule
/// is newly met; a prize is achieved once the game state holds a date for it.
/// </summary>
public class CPrizeManager : CGameObserver
{
	#region Methods

	public void Notify(CGameEvent gameEvent)
	{
		if (gameEvent.EventType == GameEventType.InGameCompleted)
		{
			CheckPrizes(false);
		}

		if (gameEvent.EventType == GameEventType.TimeTrialCompleted)
		{
			// The run just finished counts, though its world is marked only when the score is kept.
			CheckPrizes(true);
		}
	}

	public bool Achieved(int prize)
	{
		return CMain.instance.GameState.GetPrizeDateTime(prize) > DateTime.MinValue;
	}

	private void CheckPrizes(bool timeTrialRun)
	{
		CGameState state = CMain.instance.GameState;

		bool[] met = new bool[CGameState.MaxPrizes + 1];
		met[1] = WorldsCompleted(3);
		met[2] = WorldsCompleted(6);
		met[3] = WorldsCompleted(CGameState.MaxWorlds);

		// World 1 has no stars, so honours count from world 2.
		bool allHonors = true;
		for (int world = 2; world <= CGameState.MaxWorlds; world++)
		{
			if (state.GetWorldMark(world) == MarkType.Honors)
			{
				met[4] = true;
			}
			else
			{
				allHonors = false;
			}
		}

		met[5] = timeTrialRun || state.TimeTrialCompleted();
		met[6] = met[3] && allHonors;

		met[7] = true;
		for (int world = 1; world <= CGameState.MaxWorlds; world++)
		{
			if (!state.TimeTrialCompletedWorlds[world - 1] && !(timeTrialRun && world == state.World))
			{
				met[7] = false;
			}
		}

		for (int prize = 1; prize < CGameState.MaxPrizes; prize++)
		{
			if (met[prize] && !Achieved(prize))
			{
				state.SetPrizeDateTime(prize, DateTime.Now);
			}
		}

		bool allOthers = true;
		for (int prize = 1; prize < CGameState.MaxPrizes; prize++)
		{
			allOthers &= Achieved(prize);
		}
		if (allOthers && !Achieved(CGameState.MaxPrizes))
		{
			state.SetPrizeDateTime(CGameState.MaxPrizes, DateTime.Now);
		}
	}

	private bool WorldsCompleted(int lastWorld)
	{
		for (int world = 1; world <= lastWorld; world++)
		{
			if (!CMain.instance.GameState.WorldCompleted(world))
			{
				return false;
			}
		}
		return true;
	}

	#endregion
}
