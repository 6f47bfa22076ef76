/*
 * Debug buttons: raise the player level and save, add 1000 gold, open the win screen with the
 * current task's reward, reset saved data and return to the menu, and refill every upgradable stat
 * to its maximum.
 */
using UnityEngine;

public class TestUI : MonoBehaviour
{
    public void GetLvl()
    {
		StaticData.PlayerLevel++;
		StaticData.Save();
    }

    public void GetGold()
    {
        StaticData.AddGold(1000);
    }

	public void Win()
	{
        WinScreen win = MainConroller.Instance.win_screen;
        TaskController tasker = MainConroller.Instance.task_controller;

        win.Show(tasker.Current_task.reward);
	}

    public void ClearData()
    {
        StaticData.LoadDefault();
        MainConroller.Instance.Menu();
    }

    public void RefreshPlayer ()
    {
        var player = PlayerController.Instance;

        foreach(var item in StaticData.StatLevels.Keys)
        {
            player.Stats.SetCurrentValue(item, player.Stats.GetMaxValue(item));
        }
    }
}
