using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mission objects, each with the level it belongs to: only the current level's are active.
/// </summary>
public class SetObjActiveOnLevel : MonoBehaviour
{
    [System.Serializable]
    public class LevelObject
    {
        public GameObject obj;
        public int level;
    }

    public List<LevelObject> objects;

    void Awake()
    {
        foreach (var item in objects)
        {
            item.obj.SetActive(item.level == StaticData.MissionLevel);
        }
    }

    /// <summary>
    /// The first active NPC among this level's objects that carries the key, or null.
    /// </summary>
    public Transform FindInMissionObjectsNPCWithKey(string key)
    {
        foreach (var item in objects)
        {
            if (item.level != StaticData.MissionLevel) continue;

            var npc = item.obj.GetComponentInChildren<NPCBehaviour>();
            if (npc != null && npc.task_keys.Contains(key)) return npc.transform;
        }
        return null;
    }
}
