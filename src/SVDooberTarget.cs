// A world object doobers fly to (the barn, the silo...), registered by its id.
using System.Collections.Generic;
using UnityEngine;

public class SVDooberTarget : MonoBehaviour
{
    public static Dictionary<string, SVDooberTarget> targets = new Dictionary<string, SVDooberTarget>();

    public string id;

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(id))
        {
            targets[id] = this;
        }
    }

    void OnDisable()
    {
        SVDooberTarget current;
        if (!string.IsNullOrEmpty(id) && targets.TryGetValue(id, out current) && current == this)
        {
            targets.Remove(id);
        }
    }

    // Whether doobers of this item fly here; by default the item whose name is the id.
    protected virtual bool IsTargetForItem(string itemName)
    {
        return itemName == id;
    }

    public static GameObject GetDooberTargetForItem(string itemName)
    {
        foreach (SVDooberTarget target in targets.Values)
        {
            if (target != null && target.IsTargetForItem(itemName))
            {
                return target.gameObject;
            }
        }
        return null;
    }
}
