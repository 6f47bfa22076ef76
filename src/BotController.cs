using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns bots from MonoPull's groups near the player and sends far ones back, and reports the
/// deaths and the eating of bots and mission NPCs.
/// </summary>
public class BotController : MonoBehaviour
{
    public static BotController Instance;

    public event System.Action<NPCBehaviour> OnDeath;
    public event System.Action<NPCBehaviour> OnEated;

    /// <summary>
    /// The MonoPull groups it spawns from.
    /// </summary>
    public string[] keys;
    public int max_count = 4;
    public float spawn_time = 2;
    public float spawn_distance = 3;
    public float despawn_distance = 40;

    List<NPCBehaviour> bots = new List<NPCBehaviour>();

    public void Init()
    {
        Instance = this;
        StartCoroutine(cr_Spawn());
    }

    IEnumerator cr_Spawn()
    {
        var wfs = new WaitForSeconds(spawn_time);
        while (true)
        {
            yield return wfs;

            foreach (var bot in bots.ToArray())
            {
                if (!bot.dontDestroy && Vector3.SqrMagnitude(bot.transform.position - PlayerController.Instance.position) > despawn_distance * despawn_distance)
                {
                    bots.Remove(bot);
                    MonoPull.Instance.Return(bot.gameObject);
                }
            }

            if (bots.Count < max_count)
            {
                // Random.value may be 1, which the modulo keeps inside keys.
                Spawn(keys[(int)(Random.value * keys.Length) % keys.Length]);
            }
        }
    }

    /// <summary>
    /// Pops a bot of that group near the player; an unknown group throws.
    /// </summary>
    public NPCBehaviour Spawn(string key)
    {
        var npc = MonoPull.Instance.Pop(key).GetComponent<NPCBehaviour>();
        npc.Restore();

        float angle = Random.value * 2 * System.MathF.PI;
        npc.transform.position = PlayerController.Instance.position + new Vector3(System.MathF.Cos(angle), 0, System.MathF.Sin(angle)) * spawn_distance;

        bots.Add(npc);
        return npc;
    }

    /// <summary>
    /// A bot out that carries the key, else a new one where the pool has that group, else null.
    /// </summary>
    public NPCBehaviour FindWithKey(string key)
    {
        var npc = bots.Find(x => x.task_keys.Contains(key));
        if (npc != null) return npc;

        try
        {
            return Spawn(key);
        }
        catch (KeyNotFoundException)
        {
            return null;
        }
    }

    public void Died(NPCBehaviour npc)
    {
        Remove(npc, OnDeath);
    }

    public void Eated(NPCBehaviour npc)
    {
        Remove(npc, OnEated);
    }

    /// <summary>
    /// The NPC is no longer out and the event is raised. A mission object's NPC, which is no
    /// pool's, goes inactive before it, so the next one can be found; a bot goes back to the pool
    /// after it, so the event can't pop it again.
    /// </summary>
    void Remove(NPCBehaviour npc, System.Action<NPCBehaviour> handler)
    {
        bool pooled = bots.Remove(npc);

        if (!pooled) npc.gameObject.SetActive(false);

        if (handler != null) handler(npc);

        if (pooled) MonoPull.Instance.Return(npc.gameObject);
    }
}
