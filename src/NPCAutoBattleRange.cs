/*
 * Once a second, puts the linked NPC into its battle state when the player is within the aggro
 * range, and into its simple state otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NPCBehaviour))]
public class NPCAutoBattleRange : MonoBehaviour
{
    NPCBehaviour linked_npc;
    PlayerController player;
    /// <summary>
    /// This is a squared distance, so a range of 10 units is entered as 100, which avoids a square
    /// root.
    /// </summary>
    public float agrro_range_sqr;

    private IEnumerator Start()
    {
        var wfs = new WaitForSeconds(1.0f);
        linked_npc = GetComponent<NPCBehaviour>();
        player = PlayerController.Instance;
        while (true)
        {            
            // The wait comes first, so the first check happens one second after Start.
            yield return wfs;            
            if(Vector3.SqrMagnitude(player.position - transform.position) < agrro_range_sqr)
            {
                linked_npc.ToBattleState();
            }
            else
            {
                linked_npc.ToSimpleState();
            }
        }
    }
}
