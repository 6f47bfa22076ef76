using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Object pool keyed by child name: each group's first child is the template, the rest are pooled
/// instances.
/// </summary>
public class MonoPull : MonoBehaviour
{
    public static MonoPull Instance;
    class PullNode
    {
        public GameObject obj;
        public bool active;

        public PullNode()
        {
        }
    }

    Dictionary<string, List<PullNode>> hash;
    Dictionary<string, GameObject> aux;

    public void Init()
    {
        Instance = this;
        hash = new Dictionary<string, List<PullNode>>();
        aux = new Dictionary<string, GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            var t = transform.GetChild(i);
            hash.Add(t.name, new List<PullNode>());
            // A group with no children makes GetChild(0) throw.
            aux.Add(t.name, t.GetChild(0).gameObject);
            for (int j = 1; j < t.childCount; j++)
            {
                hash[t.name].Add(new PullNode() { obj = t.GetChild(j).gameObject });
            }
        }
    }

    public GameObject Pop(string key)
    {
        PullNode a = null;

        // The catch rethrows, so an unknown key still throws.
        try
        {
            a = hash[key].Find(x => !x.active);
        }
        catch (Exception)
        {
            throw;
        }

        // With no free node, a new copy of the template is added to the group.
        if (a == null)
        {
            a = Extend(key);
        }
        a.active = true;
        a.obj.SetActive(true);
        return a.obj;
    }

    public void Return(GameObject obj, string key)
    {
        // Throws if obj is not in that group.
        var p = hash[key].Find(x => x.obj == obj);
        p.active = false;
        p.obj.SetActive(false);
    }

    public void Return(GameObject obj)
    {
        // Searches every group; throws if obj is in none.
        var s = (from x in hash where x.Value.Find(y => y.obj == obj) != null select x).First().Key;
        Return(obj, s);
    }

    PullNode Extend(string key)
    {
        var o = Instantiate(aux[key]);
        // New copies share the template's parent, keeping groups together.
        o.transform.SetParent(aux[key].transform.parent);
        var node = new PullNode() { obj = o };
        hash[key].Add(node);
        return node;
    }
}
