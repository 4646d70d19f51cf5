/*
 * Declares the contract that concrete in-game pages implement. It covers setters that fill a page
 * for time-trial results, submission status, start and info text, world and level end, and
 * trophies, plus get and set of the player name.
 */
using System;
using UnityEngine;

public abstract class CInGamePageInfo : CPageInfo
{
    /// <summary>
    /// Passes the holder and effects objects straight to CPageInfo.
    /// </summary>
    public CInGamePageInfo(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
        : base(pageInfoHolder, pageInfoEffects)
    {

    }

    public abstract void SetPageInfoTimeTrial(Single timeTotal, Boolean record, String worldname, String playername);

    public abstract void SetPageInfoTimeTrialSubmit(String text, String statusImg, Boolean cont);

    public abstract void SetPageInfoTimeTrialStart(String worldname);

    public abstract void SetPageInfoTimeTrialInfo(String text);

    public abstract void SetPageInfoWorldEnd(Int32 world, Int32 level, Boolean gameCompleted, String title, String text1, String text2);

    public abstract void SetPageInfoLevelEnd(Int32 world, Int32 level, Boolean honor, String title, String text);
    
    public abstract void SetPageInfoTrophy(String spriteName, Color color, String title, String name, String text);

    public abstract void SetPlayerName(String playername);

    public abstract String GetPlayerName();
}
