using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's progress, kept in PlayerPrefs: each property reads and writes its key at once.
/// </summary>
public static class StaticData
{
    public const int MaxLevel = 40;
    const int GoldPerLevel = 100;
    const int UpgradePricePerLevel = 100;

    /// <summary>
    /// Each stat's upgrade level: 1 at first, 11 at the cap.
    /// </summary>
    public static Dictionary<StatType, int> StatLevels;

    /// <summary>
    /// The mission being played; 0 is survival.
    /// </summary>
    public static int MissionLevel
    {
        get { return PlayerPrefs.GetInt("MissionLevel", 0); }
        set { PlayerPrefs.SetInt("MissionLevel", value); }
    }

    public static int HigestLevel
    {
        get { return PlayerPrefs.GetInt("HigestLevel", 1); }
        set { PlayerPrefs.SetInt("HigestLevel", value); }
    }

    public static int GoldCurrent
    {
        get { return PlayerPrefs.GetInt("GoldCurrent", 0); }
        set { PlayerPrefs.SetInt("GoldCurrent", value); }
    }

    public static int PlayerLevel
    {
        get { return PlayerPrefs.GetInt("PlayerLevel", 1); }
        set { PlayerPrefs.SetInt("PlayerLevel", value); }
    }

    /// <summary>
    /// All gold earned, spent or not; the player's level follows it.
    /// </summary>
    static int GoldEarned
    {
        get { return PlayerPrefs.GetInt("GoldEarned", 0); }
        set { PlayerPrefs.SetInt("GoldEarned", value); }
    }

    public static bool TutorialCompleted
    {
        get { return PlayerPrefs.GetInt("TutorialCompleted", 0) != 0; }
        set { PlayerPrefs.SetInt("TutorialCompleted", value ? 1 : 0); }
    }

    public static void Init()
    {
        StatLevels = new Dictionary<StatType, int>();
        foreach (StatType type in System.Enum.GetValues(typeof(StatType)))
        {
            StatLevels[type] = PlayerPrefs.GetInt("Stat_" + type, 1);
        }
    }

    public static void Save()
    {
        foreach (var item in StatLevels)
        {
            PlayerPrefs.SetInt("Stat_" + item.Key, item.Value);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The player's level rises by one each time the gold earned passes the next level's mark,
    /// GoldPerLevel for each level: 100 gold reaches level 2, 200 level 3.
    /// </summary>
    public static void AddGold(int gold)
    {
        GoldCurrent += gold;
        GoldEarned += gold;
        while (GoldEarned >= PlayerLevel * GoldPerLevel)
        {
            PlayerLevel++;
        }
    }

    public static int GetUpgradePrice(StatType type)
    {
        return StatLevels[type] * UpgradePricePerLevel;
    }

    /// <summary>
    /// Every value back to its default, saved.
    /// </summary>
    public static void LoadDefault()
    {
        PlayerPrefs.DeleteAll();
        Init();
        Save();
    }
}
