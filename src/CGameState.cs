using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game state
/// </summary>
public class CGameState
{
	/// <summary>
	/// MaxHighScoresPerWorld
	/// </summary>
    private const int MaxHighScoresPerWorld = 10;
	/// <summary>
	/// MaxWorlds
	/// </summary>
    public const int MaxWorlds = 8;
	/// <summary>
	/// LevelsPerWorld
	/// </summary>
    public const int LevelsPerWorld = 15;
	/// <summary>
	/// MaxPrizes
	/// </summary>
    public const int MaxPrizes = 8;

    /// <summary>
    /// A world's name
    /// </summary>
    public static readonly string[] WorldNames = new string[] { 
        "Playgrounds",
        "Elementary",
        "Summer Camp",
        "Higher learning",
        "Unlocked potential",
        "Jumping ahead",
        "Double the effort",
        "All in one"
    };

    /// <summary>
    /// Set by every setter that changes persisted data and cleared only after SaveGame has written
    /// everything; while false, SaveGame writes nothing.
    /// </summary>
    private bool _dirty;

    /// <summary>
    /// Store level results
    /// </summary>
    private MarkType[,] _levelMarks;
    private bool _tutorialDone;
    private bool _timeTrial;
    private float _timeTrialCounter;

    /// <summary>
    /// TimeTrialFirstLevel
    /// </summary>
    public bool TimeTrialFirstLevel { get; set; }

    /// <summary>
    /// TimeTrialPlayerName
    /// </summary>
    /// <value>
    /// The name of the time trial player
    /// </value>
    private string TimeTrialPlayerName { get; set; }

    /// <summary>
    /// TimeTrialFirstTry
    /// </summary>
    public bool TimeTrialFirstTry { get; set; }

    /// <summary>
    /// One flag per world, indexed from 0, persisted as "TimeTrialCompletedWorld0" to
    /// "TimeTrialCompletedWorld7". It is set whenever a time-trial score above 0.1 is recorded for
    /// that world.
    /// </summary>
    public readonly bool[] TimeTrialCompletedWorlds;

    /// <summary>
    /// HighScore
    /// </summary>
    public bool HighScore { get; set; }

    /// <summary>
    /// High scores in Time Trial-mode
    /// </summary>
    private readonly TimeTrialHighScore[,] _timeTrialHighScores = new TimeTrialHighScore[CGameState.MaxWorlds, CGameState.MaxHighScoresPerWorld];

    /// <summary>
    /// Store dates for prizes tackled
    /// </summary>
    private DateTime[] _prizeDates = new DateTime[CGameState.MaxPrizes];
    private bool _settingsSoundOn;
    
    /// <summary>
    /// Store prizes since they can't be read from the API.
    /// </summary>
    public readonly List<int> PrizesAchieved = new List<int>();

    /// <summary>
    /// A structure for High Score entries
    /// </summary>
    public struct TimeTrialHighScore
    {
        /// <summary>
        /// The highscore
        /// </summary>
        public float HighScore;
    
        /// <summary>
        /// The name of the player
        /// </summary>
        public string Playername;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="CGameState"/> class.
    /// </summary>
    public CGameState()
    {
        // TimeTrialCompletedWorlds is readonly, so it can only be allocated here. LoadGame fills
        // it element by element and needs it non-null before it runs.
        _levelMarks = new MarkType[CGameState.MaxWorlds, CGameState.LevelsPerWorld];

        TimeTrialCompletedWorlds = new bool[CGameState.MaxWorlds];

        // Every instance starts from the persisted PlayerPrefs values, or from the per-key
        // defaults in LoadGame where a key is missing.
        LoadGame();
    }

    /// <summary>
    /// SaveGame
    /// </summary>
    public void SaveGame()
    {
        // Callers may invoke SaveGame freely; it does nothing unless a change was flagged since
        // the last save.
        if (_dirty)
        {
            // World and Level are stored 1-based, exactly as the properties hold them.
            PlayerPrefs.SetInt("World", _world);
            PlayerPrefs.SetInt("Level", _level);
            if (_tutorialDone)
            {
                PlayerPrefs.SetInt("TutorialDone", 1);
            }
            else
            {
                PlayerPrefs.SetInt("TutorialDone", 0);
            }

            if (_settingsSoundOn)
            {
                PlayerPrefs.SetInt("SoundOn", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SoundOn", 0);
            }
            
            if (TimeTrialFirstTry)
            {
                PlayerPrefs.SetInt("TimeTrialFirstTry", 1);
            }
            else
            {
                PlayerPrefs.SetInt("TimeTrialFirstTry", 0);
            }

            // Keys use 0-based indices: "LM{world}-{level}" for marks, and "TTHS{world}I{pos}" and
            // "TTPN{world}I{pos}" for time-trial entries. World 2, level 5 as passed to
            // SetLevelMark is stored under "LM1-4".
            for (int world = 0; world < CGameState.MaxWorlds; world++)
            {
                for (int level = 0; level < CGameState.LevelsPerWorld; level++)
                {
                    // The enum is stored as its int value and cast back in LoadGame, so reordering
                    // MarkType members changes the meaning of saved data.
                    PlayerPrefs.SetInt("LM" + world + "-" + level, (int)_levelMarks[world, level]);
                }
                
                for (int pos = 0; pos < CGameState.MaxHighScoresPerWorld; pos++)
                {
                    PlayerPrefs.SetFloat("TTHS" + world + "I" + pos, _timeTrialHighScores[world, pos].HighScore);
                    PlayerPrefs.SetString("TTPN" + world + "I" + pos, _timeTrialHighScores[world, pos].Playername);
                }
                
                PlayerPrefs.SetInt("TimeTrialCompletedWorld" + world, TimeTrialCompletedWorlds[world] ? 1 : 0);
            }

            for (int prize = 0; prize < CGameState.MaxPrizes; prize++)
            {
                // Stored as the current culture's short date, without a time. LoadGame reads it
                // back with TryParse and ends with MinValue if the text cannot be parsed.
                PlayerPrefs.SetString("PrizeDate" + prize, _prizeDates[prize].ToShortDateString());
            }
            
            if(_gameBought)
            {
                // Stored as an MD5 of the device identifier plus a fixed suffix, so the value only
                // matches on a device reporting the same identifier. LoadGame compares against the
                // same expression.
                PlayerPrefs.SetString("B", CRest.Md5Sum(SystemInfo.deviceUniqueIdentifier + "<purchase-salt>"));
            }
            else
            {
                // Any value other than the hash reads back as not bought.
                PlayerPrefs.SetString("B", "0");
            }

            // Flushes PlayerPrefs; _dirty is cleared only after this write.
            PlayerPrefs.Save();

            // Reset to needing to save again
            _dirty = false;
        }
    }

    /// <summary>
    /// LoadGame
    /// </summary>
    public void LoadGame()
    {
        // Defaults of 1 match the 1-based World and Level used everywhere else.
        _world = PlayerPrefs.GetInt("World", 1);
        _level = PlayerPrefs.GetInt("Level", 1);
        _tutorialDone = (PlayerPrefs.GetInt("TutorialDone", 0) == 1) ? true : false;
        // On a fresh install, sound is on, the time-trial first try is true and the tutorial is
        // not done.
        _settingsSoundOn = (PlayerPrefs.GetInt("SoundOn", 1) == 1) ? true : false;
        TimeTrialFirstTry = (PlayerPrefs.GetInt("TimeTrialFirstTry", 1) == 1) ? true : false;
        
        _levelMarks = new MarkType[CGameState.MaxWorlds, CGameState.LevelsPerWorld];
        for (int world = 0; world < CGameState.MaxWorlds; world++)
        {
            for (int level = 0; level < CGameState.LevelsPerWorld; level++)
            {
                // A missing key reads as mark value 1 cast to MarkType.
                _levelMarks[world, level] = (MarkType)PlayerPrefs.GetInt("LM" + world + "-" + level, 1);
            }

            for (int pos = 0; pos < CGameState.MaxHighScoresPerWorld; pos++)
            {
                var name = PlayerPrefs.GetString("TTPN" + world + "I" + pos, string.Empty);
                // A score of 0 marks an empty slot; the time-trial methods treat anything below
                // 0.1 as free.
                _timeTrialHighScores[world, pos].HighScore = PlayerPrefs.GetFloat("TTHS" + world + "I" + pos, 0.0f);
                // Names are capped at 13 characters, matching the cap in TimeTrialHighScoreSet.
                _timeTrialHighScores[world, pos].Playername = name.Substring(0, Math.Min(name.Length, 13));
            }
            
            TimeTrialCompletedWorlds[world] = (PlayerPrefs.GetInt("TimeTrialCompletedWorld" + world, 0) == 1);
        }

        for (int prize = 0; prize < CGameState.MaxPrizes; prize++)
        {
            string dateTimeString = PlayerPrefs.GetString("PrizeDate" + prize, string.Empty);

            // An unset prize key or unparsable text ends as DateTime.MinValue.
            if (DateTime.TryParse(dateTimeString, out _prizeDates[prize]))
            {
            }
            else
            {
                // Cannot parse
                _prizeDates[prize] = DateTime.MinValue;
            }
        }

        // World 1, level 1 will be unlocked if locked (for version update problems)
        if (_levelMarks[0, 0] == MarkType.Locked)
        {
            // Runs after the marks are read, so the first level is playable even if the saved data
            // has it Locked.
            _levelMarks[0, 0] = MarkType.None;
        }
        // Recomputed on every load. Any stored value other than the expected hash, including a
        // missing key, loads as not bought.
        _gameBought = (PlayerPrefs.GetString("B") == CRest.Md5Sum(SystemInfo.deviceUniqueIdentifier + "<purchase-salt>"));
    }

    /// <summary>
    /// Set level mark for the level
    /// </summary>
    public void SetLevelMark(int world, int level, MarkType mark)
    {
        // World and level are 1-based. Out-of-range values are logged and ignored, and nothing
        // changes.
        if (world < 1 || world > CGameState.MaxWorlds)
        {
            Debug.Log("Trying to set level: " + world + "-" + level);
            return;
        }

        if (level < 1 || level > CGameState.LevelsPerWorld)
        {
            Debug.Log("Trying to set level: " + world + "-" + level);
            return;
        }

        // Setting the same mark again leaves the state unchanged and not dirty; it only logs.
        if (_levelMarks[world - 1, level - 1] != mark)
        {
            _levelMarks[world - 1, level - 1] = mark;
            _dirty = true;
        }
        else
        {
            Debug.Log("Trying to set level: " + world + "-" + level);
        }
    }

    /// <summary>
    /// Get level mark for the level
    /// </summary>
    /// <returns>
    /// The level mark.
    /// </returns>
    public MarkType GetLevelMark(int world, int level)
    {
        // Out-of-range requests read as Locked rather than throwing.
        if (world < 1 || world > CGameState.MaxWorlds)
        {
            Debug.Log("Trying to get level: " + world + "-" + level);
            return MarkType.Locked;
        }

        if (level < 1 || level > CGameState.LevelsPerWorld)
        {
            Debug.Log("Trying to get level: " + world + "-" + level);
            return MarkType.Locked;
        }

        return _levelMarks[world - 1, level - 1];
    }

    /// <summary>
    /// Set the level mark
    /// </summary>
    public void SetLevelMark(MarkType mark)
    {
        // Applies to the current World and Level.
        SetLevelMark(_world, _level, mark);
    }

    /// <summary>
    /// Get the level mark
    /// </summary>
    /// <returns>
    /// The level mark.
    /// </returns>
    public MarkType GetLevelMark()
    {
        return GetLevelMark(_world, _level);
    }
    
    /// <summary>
    /// World is 1-based, 1 to MaxWorlds, and is not range-checked here. A world counts as completed
    /// when none of its levels is Locked, so a level only needs to be unlocked to count.
    /// </summary>
    public bool WorldCompleted(int world)
    {
        bool completed = true;
        
        for (int level = 0; level < CGameState.LevelsPerWorld; level++)
        {
            if(_levelMarks[world - 1, level] == MarkType.Locked)
            {
                completed = false;
            }
        }
        
        return completed;
    }
    
    /// <summary>
    /// Returns Locked if every level is Locked, and Honors only if no level is Locked or None;
    /// otherwise None. For example, 14 Honors levels and one None give None.
    /// </summary>
    public MarkType GetWorldMark(int world)
    {
        bool locked = true;
        bool honors = true;
        for (int level = 0; level < CGameState.LevelsPerWorld; level++)
        {
            if(_levelMarks[world - 1, level] == MarkType.Locked || _levelMarks[world - 1, level] == MarkType.None)
            { 
              honors = false;
            }
            
            if(_levelMarks[world - 1, level] != MarkType.Locked)
            {
                locked = false;
            }
        }
        
        if(locked)
        {
            return MarkType.Locked;            
        }
        else if(honors)
        {
            return MarkType.Honors;
        }
        return MarkType.None;
    }

    /// <summary>
    /// Add progress to the game-state
    /// </summary>
    public void AddProgress(bool saveChange = false)
    {
        // Unlocks the level after the current one, rolling over world ends. At world 2 level 15
        // the next is world 3 level 1, and after world 8 level 15 it is world 1 level 1. The
        // current position moves only when saveChange is true.
        int lvl = _level;
        int wrld = _world;

        lvl++;
        if (lvl > CGameState.LevelsPerWorld)
        {
            wrld++;
            lvl = 1;
        }
        if (wrld > CGameState.MaxWorlds)
        {
            // Go back to first world
            wrld = 1;
        }

        if (GetLevelMark(wrld, lvl) == MarkType.Locked)
        {
            // Level not unlocked. Unlock it!
            SetLevelMark(wrld, lvl, MarkType.None);
        }

        if (saveChange)
        {
            // Go to that level, but don't run onChange
            Level = lvl;
            // These property setters flag the state dirty only if the value actually changes.
            World = wrld;
        }
    }

    /// <summary>
    /// Go to the next level
    /// </summary>
    public void GetLevel(bool saveChange = true)
    {
        // Does not advance the position; it only normalises it. A Level past LevelsPerWorld
        // becomes level 1 of the next world, and a World past MaxWorlds becomes 1. World 3 level
        // 16 becomes world 4 level 1.
        int lvl = _level;
        int wrld = _world;

        if (lvl > CGameState.LevelsPerWorld)
        {
            wrld++;
            lvl = 1;
        }
        if (wrld > CGameState.MaxWorlds)
        {
            // Go back to first world
            wrld = 1;
        }

        if (saveChange)
        {
            Level = lvl;
            World = wrld;
        }
    }

    /// <summary>
    /// Get how many levels is unlocked for world
    /// </summary>
    public int GetLevelsUnlocked(int world)
    {
        // Counts from the first level and stops at the first Locked one, so unlocked levels after
        // a gap are not counted. None, None, Locked, None gives 2.
        int count = 0;
        for (int level = 0; level < CGameState.LevelsPerWorld; level++)
        {
            if (_levelMarks[world - 1, level] != MarkType.Locked)
            {
                count++;
            }
            else
            {
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// Reset all
    /// </summary>
    public void ResetAllLevels()
    {
        // These go through the properties, which flag the state dirty only when the value changes;
        // replacing the marks below does not set _dirty by itself.
        Level = 1;
        World = 1; // Reset current-level to the beginning
        TutorialDone = false; // Reset tutorial to not done
        _levelMarks = new MarkType[CGameState.MaxWorlds, CGameState.LevelsPerWorld];
        for (int world = 0; world < CGameState.MaxWorlds; world++)
        {
            for (int level = 0; level < CGameState.LevelsPerWorld; level++)
            {
                _levelMarks[world, level] = MarkType.Locked;
            }
        }

        // World 1, level 1 should be unlocked
        _levelMarks[0, 0] = MarkType.None;
    }
    
    /// <summary>
    /// Open all levels
    /// </summary>
    public void OpenAllLevels()
    {
        _levelMarks = new MarkType[CGameState.MaxWorlds, CGameState.LevelsPerWorld];
        for (int world = 0; world < CGameState.MaxWorlds; world++)
        {
            for (int level = 0; level < CGameState.LevelsPerWorld; level++)
            {
                if(_levelMarks[world, level] == MarkType.Locked)
                {
                    _levelMarks[0, 0] = MarkType.None;
                }
            }
        }
        
        _dirty = true;
    }

    /// <summary>
    /// Current world
    /// </summary>
    private int _world = 1;
    /// <summary>
    /// World as a read/write property
    /// </summary>
    /// <value>
    /// The world.
    /// </value>
    public int World
    {
        get
        {
            return _world;
        }
        set
        {
            // Only a real change marks the state dirty, so redundant sets do not force a write.
            if (_world != value)
            {
                _world = value;
                _dirty = true;
            }
        }
    }

    /// <summary>
    /// Current level
    /// </summary>
    private int _level = 1;
    /// <summary>
    /// Level as a read/write property
    /// </summary>
    /// <value>
    /// The level.
    /// </value>
    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            if (_level != value)
            {
                _level = value;
                _dirty = true;
            }
        }
    }

    /// <summary>
    /// Tutorial Done
    /// </summary>
    public bool TutorialDone
    {
        get
        {
            return _tutorialDone;
        }
        set
        {
            if (_tutorialDone != value)
            {
                _tutorialDone = value;
                _dirty = true;
            }
        }
    }

    public bool SettingsSoundOn
    {
        get
        {
            return _settingsSoundOn;
        }
        set
        {
            if (_settingsSoundOn != value)
            {
                _settingsSoundOn = value;
                _dirty = true;
            }
        }
    }

    /// <summary>
    /// TimeTrial
    /// </summary>
    public bool TimeTrial
    {
        get
        {
            return _timeTrial;
        }
        set
        {
            if (_timeTrial != value)
            {
                // TimeTrial and TimeTrialCounter are never persisted and do not mark the state
                // dirty.
                _timeTrial = value;
            }
        }
    }

    /// <summary>
    /// TimeTrialCounter
    /// </summary>
    public float TimeTrialCounter
    {
        get
        {
            return _timeTrialCounter;
        }
        set
        {
            if (_timeTrialCounter != value)
            {
                _timeTrialCounter = value;
            }
        }
    }
    
    /// <summary>
    /// TimeTrialNextLevel
    /// </summary>
    public void TimeTrialNextLevel()
    {
        // Goes through the Level property so the change is flagged. There is no wrap past
        // LevelsPerWorld here; GetLevel rolls it over later.
        Level++;
    }
    
    /// <summary>
    /// TimeTrialHighScoreGet
    /// </summary>
    /// <returns>
    /// A <see cref="TimeTrialHighScore"/>.
    /// Returns a default value if the pos is out of bound for the array.
    /// </returns>
    /// <param name='world'>
    /// World.
    /// </param>
    /// <param name='pos'>
    /// Pos.
    /// </param>
    public TimeTrialHighScore TimeTrialHighScoreGet(int world, int pos)
    {
        // This default entry is returned only for an out-of-range pos. World is 1-based and is not
        // range-checked.
        TimeTrialHighScore tths;
        tths.Playername = "Enter name";
        tths.HighScore = 0.0f;
        if (pos < 0 || pos >= CGameState.MaxHighScoresPerWorld)
        {
            return tths;
        }
        
        return _timeTrialHighScores[world - 1, pos];
    }
    
    /// <summary>
    /// TimeTrialHighScoreSet
    /// </summary>
    public void TimeTrialHighScoreSet(int world, float highscore, string playername)
    {
        // Scores of 0.1 or less are ignored, and lower scores rank higher. The new score goes into
        // the first slot holding a larger score or an empty one, and later entries shift down.
        // With [12, 15, 0, ...], a 13 gives [12, 13, 15, 0, ...].
        if (highscore > 0.1f)
        {
            // Set even when the score does not make the table.
            TimeTrialCompletedWorlds[world - 1] = true;
            for (int pos = 0; pos < CGameState.MaxHighScoresPerWorld; pos++)
            {
                if (highscore < _timeTrialHighScores[world - 1, pos].HighScore || Math.Abs(_timeTrialHighScores[world - 1, pos].HighScore) < 0.1)
                {
                    // Copies from the bottom up so no entry is overwritten before it moves; the
                    // entry in the last slot drops off.
                    for (int pos2 = CGameState.MaxHighScoresPerWorld - 1; pos2 > pos; pos2--)
                    {
                        _timeTrialHighScores[world - 1, pos2] = _timeTrialHighScores[world - 1, pos2-1];
                    }
                    
                    _timeTrialHighScores[world - 1, pos].HighScore = highscore;
                    // Playername must be non-null; names longer than 13 characters are cut to 13.
                    playername = playername.Substring(0, Math.Min(playername.Length, 13));
                    _timeTrialHighScores[world - 1, pos].Playername = playername;
                    
                    _dirty = true;
                    
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Check if new PB
    /// </summary>
    public bool TimeTrialIsPersonalBest(int world, float highscore)
    {
        // Uses the same ranking test as TimeTrialHighScoreSet without changing anything. Returns
        // true whenever the score would enter the table.
        if (highscore > 0.1f)
        {
            for (int pos = 0; pos < CGameState.MaxHighScoresPerWorld; pos++)
            {
                if (highscore < _timeTrialHighScores[world - 1, pos].HighScore || Math.Abs(_timeTrialHighScores[world - 1, pos].HighScore) < 0.1)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// TimeTrialCompleted
    /// </summary>
    public bool TimeTrialCompleted()
    {
        // True if any single world has been completed, not all of them.
        for (int world = 0; world < TimeTrialCompletedWorlds.Length; world++)
        {
            if (TimeTrialCompletedWorlds[world])
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Find out if world only has 1 level unlocked
    /// </summary>
    /// <returns>
    /// A boolean. True if only one level is unlocked in the current world
    /// </returns>
    public bool WorldFirstTry()
    {
        // Starts at index 1 to skip the first level. Returns true when every other level in the
        // current world is Locked.
        for (int level = 1; level < CGameState.LevelsPerWorld; level++)
        {
            if (_levelMarks[_world - 1, level] != MarkType.Locked)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Get the prize at the prize date
    /// </summary>
    /// <returns>
    /// A DateTime-value. Returns a default DateTime if the prize doesn't exist.
    /// </returns>
    public DateTime GetPrizeDateTime(int prize)
    {
        // Prize is 1-based. Out of range returns default(DateTime), which equals
        // DateTime.MinValue.
        if (prize >= 1 && prize <= CGameState.MaxPrizes)
        {
            return _prizeDates[prize-1];
        }
        else
        {
            // Return a default value
            return new DateTime();
        }
    }

    /// <summary>
    /// Set the prize date (specifies that player has completed it)
    /// </summary>
    public void SetPrizeDateTime(int prize, DateTime dateTime)
    {
        if (prize < 1 || prize > CGameState.MaxPrizes)
        {
            // Outside the prize range - don't set it
            return;
        }

        // Store the prize's completion date 
        _prizeDates[prize-1] = dateTime;
    
        // Also store it in our own list
        if (!PrizesAchieved.Contains(prize))
        {
            // PrizesAchieved is neither written by SaveGame nor read by LoadGame, so it only holds
            // prizes set during this run.
            PrizesAchieved.Add(prize);
        }

       _dirty = true;
        // Saved immediately, before observers are notified.
        SaveGame();
       // The event payload is the 1-based prize number as a string.
       CMain.instance.GameManager.NotifyObservers(new CGameEvent(GameEventType.AchievementCompleted, prize.ToString()));
    }
    
    /// <summary>
    /// Resets all prizes
    /// </summary>
    public void ResetAllPrizes()
    {
        PrizesAchieved.Clear();

        for (int prize = 1; prize <= CGameState.MaxPrizes; prize++)
        {
            // MinValue matches what LoadGame produces for an unset date. Nothing is written until
            // the next SaveGame.
            _prizeDates[prize-1] = DateTime.MinValue;
        }
        _dirty = true;
    }
    
    /// <summary>
    /// ResetAllHighscores
    /// </summary>
    public void ResetAllHighscores()
    {
        for (int world = 0; world < CGameState.MaxWorlds; world++)
        {
            TimeTrialCompletedWorlds[world] = false;
            for (int pos = 0; pos < CGameState.MaxHighScoresPerWorld; pos++)
            {
                _timeTrialHighScores[world, pos].HighScore = 0.0f;
                // After a reset, names are empty strings; "Enter name" is only returned for an
                // out-of-range pos.
                _timeTrialHighScores[world, pos].Playername = string.Empty;
            }
        }
        _dirty = true;
    }
    
    /// <summary>
    /// Markets the game is sold in
    /// </summary>
    public enum MarketTypes
    {
    }

    private bool _gameBought = false;
    public bool GameBought
    {
        get
        {
            return _gameBought;
        }
        set
        {
            if (value != _gameBought)
            {
                _gameBought = value;
                _dirty = true;
                // Writes immediately, including the "B" entry, rather than waiting for the next
                // SaveGame call.
                SaveGame();
            }
        }
    }
}
