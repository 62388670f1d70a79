/*
 * Keeps a player's saved progress: a wool total, per-god power levels, completed levels with their
 * best sheep and flower counts, consumable counts, and sound and language settings. Lookups scan
 * the lists in order and return the first entry whose name or god matches. When the list is null
 * or nothing matches, they return 0, false or null. CompleteLevel is the main write path: it keeps
 * the best results, adds bonuses from GetWoolBonuses, and sets the net wool through the Wool
 * setter, which raises the woollet change event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class GodPower
{
    /// <summary>
    /// HasGodPower and GetGodPower treat an entry with a negative Level as not held, while
    /// HasGodPowerLevel and UnlockNextGodTier still match such an entry.
    /// </summary>
    public GodPower(God god, int level)
    {
        this.God = god;
        this.Level = level;
    }

    public GodPower() { }
    
    public God God { get; set; }
    public int Level { get; set; }
}

/// <summary>
/// Data that will be serialized to player prefs.
/// Note that serialization is in order of declaration
/// </summary>
[Serializable]
public class PlayerStatistics
{
    public PlayerStatistics()
    {
        this.GodPowers = new List<GodPower>();
        this.CompletedLevels = new List<Level>();
    }

    #region Properties
    [NonSerialized]int wool;
    /// <summary>
    /// Every set fires the change event with the new total, including Reset's zero and each
    /// CompleteLevel.
    /// </summary>
    public int Wool
    {
        get { return wool; }
        set
        {
            wool = value;
            PantheonEvents.FireOnChangeWoollet(wool);
        }
    }
    public List<GodPower> GodPowers { get; set; }
    public List<Level> CompletedLevels { get; set; }

    [NonSerialized]int[] consumables;
    /// <summary>
    /// A null array is replaced on read by one sized to the number of ConsumableTypes names, all
    /// zero, so callers never get null.
    /// </summary>
    public int[] Consumables { 
        get{
            if (consumables == null)
            {
                consumables = new int[0];
                UpdateConsumableArray();
            }
            return consumables;
        } 
        set{ consumables = value; } 
    }
    public bool SoundIsMuted { get; set; }
    public string PreferredLanguage { get; set; }
    #endregion

    /// <summary>
    /// The array is resized to match the enum first, because the enum value cast to int is used
    /// directly as the index.
    /// </summary>
    public void AddConsumable(ConsumableTypes consumable, int amount)
    {
        UpdateConsumableArray();
        this.Consumables[(int)consumable] += amount;
    }

    public bool HasGodPower(God god)
    {
        if (this.GodPowers != null)
        {
            foreach (var power in this.GodPowers)
            {
                if (power.God == god && power.Level >= 0)
                    return true;
            }
        }

        return false;
    }
    
    public int GetCollectedSheepCount(string levelName)
    {
        if (this.CompletedLevels != null)
        {
            foreach (var level in this.CompletedLevels)
            {
                if (level.Name.Equals(levelName))
                    return level.CollectedSheep;
            }
        }

        return 0;
    }

    public Level GetLevel(string levelName)
    {

        if (this.CompletedLevels != null)
        {
            foreach (var level in CompletedLevels)
            {
                if (level.Name == levelName)
                {
                    return level;
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Only the first matching entry is raised by one. A god with no entry gets none, so nothing
    /// changes.
    /// </summary>
    public void UnlockNextGodTier(God god)
    {
        if (this.GodPowers != null)
        {
            foreach (var power in this.GodPowers)
            {
                if (power.God == god)
                {
                    power.Level += 1;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the first entry for the god decides; for example, Level 2 passes a request for 2 but
    /// fails one for 3.
    /// </summary>
    public bool HasGodPowerLevel(God god, int level)
    {
        if (this.GodPowers != null)
        {
            foreach (var power in this.GodPowers)
            {
                if (power.God == god)
                {
                    return power.Level >= level;
                }
            }
        }

        return false;
    }

    public GodPower GetGodPower(God god)
    {
        if (this.GodPowers != null)
        {
            foreach (var power in this.GodPowers)
            {
                if (power.God == god && power.Level >= 0)
                    return power;
            }
        }

        return null;
    }

    public bool HasCompletedLevel(string levelName)
    {
        if (this.CompletedLevels != null)
        {
            foreach (var level in this.CompletedLevels)
            {
                if (level.Name.Equals(levelName))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Completes the level.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    public void CompleteLevel(string levelName, int sheepCollected, int flowersCollected, int woolCollected, int penalty, bool isPerfectRun)
    {
		if (this.CompletedLevels == null)
			this.CompletedLevels = new List<Level>();
	
        // Replays keep the best counts and pay sheep bonus wool only for the improvement. For
        // example, a stored 3 and a new 5 stores 5 and pays for 2, while a new 2 keeps 3 and pays
        // for none.
        if (this.HasCompletedLevel(levelName))
        {
            // Single expects exactly one entry with this name.
            var level = this.CompletedLevels.Where(x => x.Name.Equals(levelName)).Single();
            var oldSheepCollected = level.CollectedSheep;
            var oldFlowersCollected = level.CollectedFlowers;

            level.CollectedSheep = sheepCollected > oldSheepCollected ? sheepCollected : oldSheepCollected;
            level.CollectedFlowers = flowersCollected > oldFlowersCollected ? flowersCollected : oldFlowersCollected;

            // The perfect-run bonus is paid on every perfect completion, not only the first.
            woolCollected += this.GetWoolBonuses(isPerfectRun, sheepCollected > oldSheepCollected ? sheepCollected - oldSheepCollected : 0);
        }
        else
        {
            var level = new Level(levelName, sheepCollected, flowersCollected);
            this.CompletedLevels.Add(level);

            // Only a first completion records the world-map start level in PlayerPrefs and runs
            // the unlock check.
            woolCollected += GetWoolBonuses(isPerfectRun, sheepCollected);

            PlayerPrefs.SetString("WorldmapTokenStartLevel", levelName);

            Unlockables.CheckForUnlocks(levelName);
        }
        
        // Earned wool and penalty are combined so the change event fires once per completion; a
        // penalty larger than the earned wool lowers the total.
        this.Wool += woolCollected - penalty;
    }

    public int GetCollectedFlowerCount(string levelName)
    {
        if (this.CompletedLevels != null)
        {
            foreach (var level in this.CompletedLevels)
            {
                if (level.Name.Equals(levelName))
                    return level.CollectedFlowers;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each flag clears one part on its own. Nulling the consumables makes the next Consumables
    /// read rebuild a zeroed array of the current size.
    /// </summary>
    public void Reset(bool godPowers, bool completedLevels, bool wool, bool consumables)
    {
        if (godPowers)
        {
            this.GodPowers.Clear();
        }

        if (completedLevels)
        {
            this.CompletedLevels.Clear();
        }

        if (wool)
        {
            this.Wool = 0;
        }

        if (consumables)
        {
            this.consumables = null;
        }
    }

    public int GetWoolBonuses(bool isPerfectRun, int firstTimeSheep)
    {
        int wool = 0;
        
        // Make sure that firstTimeSheep is 0 or positive.
        if (firstTimeSheep < 0)
        	firstTimeSheep = 0;

        if (isPerfectRun)
            wool += ScoreModifiers.perfectLevelBonusWool;

        wool += firstTimeSheep * ScoreModifiers.sheepBonusWool;
        
        return wool;
    }

    /// <summary>
    /// Fits the array to the number of ConsumableTypes names, copying counts at shared indices.
    /// Going from 3 to 5 types keeps the first 3 counts and adds two zeros; shrinking drops the
    /// trailing counts.
    /// </summary>
    void UpdateConsumableArray()
    {
        if (consumables == null)
            consumables = new int[0];

        var currentLength = consumables.Length;
        var amountOfTypes = Enum.GetNames(typeof(ConsumableTypes)).Length;

        if (currentLength != amountOfTypes)
        {
            int[] newConsumables = new int[amountOfTypes];

            for (int i = 0; i < consumables.Length; i++)
            {
                if (i < newConsumables.Length && i < consumables.Length)
                {
                    newConsumables[i] = consumables[i];
                }
            }

            this.consumables = newConsumables;
        }
    }
}
