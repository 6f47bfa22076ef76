using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A bot or a mission NPC: its health and bar, its battle with the player, and its reward.
/// </summary>
public class NPCBehaviour : MonoBehaviour, IInterractable
{
    public int reward;
    /// <summary>
    /// What missions count it as; the first is its MonoPull group.
    /// </summary>
    public List<string> task_keys;
    /// <summary>
    /// A mission point: the spawner leaves it alone.
    /// </summary>
    public bool dontDestroy;
    /// <summary>
    /// Its reach: it hits the player inside it, and a mission zone around it takes its size.
    /// </summary>
    public SphereCollider InteractableTrigger;
    public HealthIndicator health_indicator;
    public float max_health = 10;
    public float damage = 5;

    float health;
    bool battle;

    void Awake()
    {
        health_indicator.Init();
        Restore();
    }

    /// <summary>
    /// Full health and out of battle, as it comes out of the pool.
    /// </summary>
    public void Restore()
    {
        health = max_health;
        health_indicator.value = 1;
        battle = false;
    }

    public void Hit(float damage)
    {
        health -= damage;
        health_indicator.value = health / max_health;

        if (health <= 0)
        {
            BotController.Instance.Died(this);
        }
    }

    public void ToBattleState()
    {
        if (battle) return;
        battle = true;
        health_indicator.Show();
        StartCoroutine("cr_Battle");
    }

    public void ToSimpleState()
    {
        if (!battle) return;
        battle = false;
        health_indicator.Hide();
        StopCoroutine("cr_Battle");
    }

    /// <summary>
    /// Once a second, hits the player if it is in reach.
    /// </summary>
    IEnumerator cr_Battle()
    {
        var wfs = new WaitForSeconds(1f);
        while (true)
        {
            yield return wfs;

            var player = PlayerController.Instance;
            float reach = InteractableTrigger.radius;
            if (Vector3.SqrMagnitude(player.position - transform.position) <= reach * reach)
            {
                player.Hit(damage);
            }
        }
    }
}
