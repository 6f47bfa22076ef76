/*
 * An object pool keyed by group name, built from this object's children. Each child is a group
 * whose first child is the template and whose other children are preallocated instances. Pop hands
 * out the first inactive instance and clones the template when none is free, and Return
 * deactivates an instance for reuse. Init sets Instance and must run before any Pop or Return.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour
{
    public static MonoPull Instance;
    class PullNode
    {
        public GameObject obj;
        /// <summary>
        /// Pop only hands out nodes whose active flag is false, and only Return clears the flag.
        /// </summary>
        public bool active;

        public PullNode()
        {
        }
    }

    Dictionary<string, List<PullNode>> groups;
    Dictionary<string, GameObject> templates;

    public void Init()
    {
        Instance = this;
        groups = new Dictionary<string, List<PullNode>>();
        templates = new Dictionary<string, GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            var t = transform.GetChild(i);
            groups.Add(t.name, new List<PullNode>());
            // Instances are read from index 1 onward, so the template itself is never handed out.
            templates.Add(t.name, t.GetChild(0).gameObject);
            for (int j = 1; j < t.childCount; j++)
            {
                groups[t.name].Add(new PullNode() { obj = t.GetChild(j).gameObject });
            }
        }
    }

    public GameObject Pop(string key)
    {
        // An unknown key throws.
        PullNode node = groups[key].Find(x => !x.active);

        if (node == null)
        {
            // When every instance is in use, the group grows by one clone that stays in the pool
            // for later reuse.
            node = Extend(key);
        }
        node.active = true;
        node.obj.SetActive(true);
        return node.obj;
    }

    public void Return(GameObject obj, string key)
    {
        var node = groups[key].Find(x => x.obj == obj);
        node.active = false;
        node.obj.SetActive(false);
    }

    public void Return(GameObject obj)
    {
        // Scans every group for obj, and First throws if no group contains it.
        var key = (from x in groups where x.Value.Find(y => y.obj == obj) != null select x).First().Key;
        Return(obj, key);
    }

    PullNode Extend(string key)
    {
        var copy = Instantiate(templates[key]);
        // The clone is parented next to the template, under the group's object.
        copy.transform.SetParent(templates[key].transform.parent);
        var node = new PullNode() { obj = copy };
        groups[key].Add(node);
        return node;
    }
}
