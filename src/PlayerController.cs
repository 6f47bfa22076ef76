using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player: its stats, what is in its reach, and what the attack and eat buttons do.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public Camera camera;
    public InterractableSercher searcher;
    public AudioSource step_sound;
    public PlayerStats Stats;
    public float damage = 10;

    /// <summary>
    /// A stat's maximum at level 1, and what each level adds to it.
    /// </summary>
    public float base_value = 100;
    public float value_per_level = 10;

    List<IInterractable> in_reach = new List<IInterractable>();

    public Vector3 position
    {
        get { return transform.position; }
    }

    public void Init()
    {
        Instance = this;

        foreach (var type in StaticData.StatLevels.Keys)
        {
            StatIncreased(type);
        }

        searcher.Init(x => in_reach.Add(x), x => in_reach.Remove(x));
    }

    /// <summary>
    /// Each NPC in reach takes the damage, unless the hit counted as a Bite mission's bite.
    /// </summary>
    public void Attack()
    {
        var tasker = MainConroller.Instance.task_controller;

        foreach (var npc in in_reach.OfType<NPCBehaviour>().ToList())
        {
            if (!tasker.IsBit(npc.task_keys[0]))
            {
                npc.Hit(damage);
            }
        }
    }

    /// <summary>
    /// Eats or drinks the nearest thing in reach and fills the stat it feeds.
    /// </summary>
    public void Eat()
    {
        var nearest = in_reach.OrderBy(x => Vector3.SqrMagnitude(((Component)x).transform.position - position)).FirstOrDefault();

        if (nearest is Food food)
        {
            MainConroller.Instance.task_controller.ItemEated(food);
            food.gameObject.SetActive(false);
            Fill(StatType.hunger);
        }
        else if (nearest is water_barrel barrel && barrel.enable)
        {
            barrel.Use();
            Fill(StatType.water);
        }
        else if (nearest is NPCBehaviour npc)
        {
            BotController.Instance.Eated(npc);
            Fill(StatType.hunger);
        }
    }

    /// <summary>
    /// An NPC's hit; at zero health the lose screen shows and the game pauses.
    /// </summary>
    public void Hit(float damage)
    {
        Stats.SetCurrentValue(StatType.health, Stats.GetCurrentValue(StatType.health) - damage);

        if (Stats.GetCurrentValue(StatType.health) <= 0)
        {
            MainConroller.Instance.lose_screen.SetActive(true);
            MainConroller.Instance.Pause();
        }
    }

    /// <summary>
    /// The stat's maximum follows its upgrade level, and the stat is filled.
    /// </summary>
    public void StatIncreased(StatType type)
    {
        Stats.SetMaxValue(type, base_value + value_per_level * (StaticData.StatLevels[type] - 1));
        Fill(type);
    }

    void Fill(StatType type)
    {
        Stats.SetCurrentValue(type, Stats.GetMaxValue(type));
    }

    public void SoundStepOff()
    {
        step_sound.Stop();
    }

    /// <summary>
    /// Each stat's current and maximum value; each drives its HUD indicator, in StatType order.
    /// </summary>
    [System.Serializable]
    public class PlayerStats
    {
        public Indicator[] indicators;
        float[] max = new float[4];
        float[] current = new float[4];

        public float GetMaxValue(StatType type)
        {
            return max[(int)type];
        }

        public float GetCurrentValue(StatType type)
        {
            return current[(int)type];
        }

        public void SetMaxValue(StatType type, float value)
        {
            max[(int)type] = value;
        }

        public void SetCurrentValue(StatType type, float value)
        {
            int i = (int)type;
            current[i] = System.Math.Clamp(value, 0, max[i]);
            indicators[i].Value = current[i] / max[i];
            // Under a quarter the gauge shows LOW.
            indicators[i].Panic = indicators[i].Value < 0.25f;
        }
    }
}
