/*
 * Win popup. Show pauses the game, plays the sound and animation, and stores the reward;
 * AE_ShowMoney then counts the reward up on screen over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WinScreen : MonoBehaviour
{

    public GameObject Next;
    public Text money;

    public Animator anim;

    int reward;

    float money_anim_time = 1f;

    [ContextMenu("Show")]
	public void Show(int reward)
	{
        MainConroller.Instance.Pause();

		gameObject.SetActive (true);

		Sounder.Instance.Play ("event");

        this.reward = reward;

        anim.Play("WinScreen");

		// The last mission hides Next.
		if (StaticData.MissionLevel == StaticData.MaxLevel) 
		{
			Next.SetActive(false);
		}
	}
    public void AE_ShowMoney()
    {
        StartCoroutine("cr_MoneyTick");
    }

    /// <summary>
    /// Runs on unscaled time, so it counts even while the time scale is 0. For example, a reward of
    /// 300 at half a second shows 150, and the exact reward is written at the end.
    /// </summary>
    IEnumerator cr_MoneyTick()
    {
        float t = 0;
        int val_at_tick = 0;

        while(t < money_anim_time)
        {
            float percent = (t / money_anim_time);
            val_at_tick = (int)(reward * percent);

            money.text = val_at_tick.ToString();

            t += Time.unscaledDeltaTime;

            yield return null;
        }

        money.text = reward.ToString();
    }
}
