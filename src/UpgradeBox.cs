/*
 * Upgrade panel for four stats. Init maps each stat to its UpgradeItem, and Show refreshes the
 * gold labels and every item. IncreaseStat spends gold, raises the level, notifies the player,
 * saves and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpgradeBox : MonoBehaviour 
{
    public UpgradeItem health;
    public UpgradeItem energy;
    public UpgradeItem hunger;
    public UpgradeItem water;
	[Space(5)]
	public Text gold;
    public Text goldGUIText;
    public Image crit;

	[Space(5)]
	public Sprite crit_locked;
	public Sprite crit_unlocked;

    Dictionary<StatType, UpgradeItem> items;

    void Awake()
    {
        Init();
    }

    public void Init ()
    {
        items = new Dictionary<StatType, UpgradeItem>();

        items.Add (StatType.health, health);
        items.Add (StatType.energy, energy);
        items.Add (StatType.hunger, hunger);
        items.Add (StatType.water, water);

        Show();
    }

    public void Show() 
	{
        gameObject.SetActive(true);

        gold.text = StaticData.GoldCurrent.ToString();
        goldGUIText.text = StaticData.GoldCurrent.ToString();

        foreach (var item in items)
        {
            // Level out of 11 fills the slider; for example, level 5 gives about 0.45 and level 11
            // gives exactly 1, which UpgradeItem shows as full.
            float percentage = StaticData.StatLevels[item.Key] / 11.0f;
            item.Value.SetValue (percentage , StaticData.GetUpgradePrice (item.Key));
        }

		// Crit stays locked below player level 21.
		crit.sprite = StaticData.PlayerLevel < 21? crit_locked :crit_unlocked;
	}

    public void IncreaseStat ( int s_type)
    {
        // Takes an int so a UI button can pass the stat. The price is read before the level rises,
        // so the current level's price is charged.
        StatType type = (StatType)s_type;

        if (StaticData.GoldCurrent < StaticData.GetUpgradePrice(type)) return;

        StaticData.GoldCurrent -= StaticData.GetUpgradePrice(type);
        StaticData.StatLevels[type]++;

        PlayerController.Instance.StatIncreased(type);

        StaticData.Save();

        Show();
    }
}
