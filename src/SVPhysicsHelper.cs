// Physics helpers: gives an object a collider of the asked kind.
using UnityEngine;

public static class SVPhysicsHelper
{
    // The object's collider of this kind (added when missing), set as a trigger or not.
    public static T AddCollider<T>(GameObject go, bool isTrigger) where T : Collider
    {
        T col = go.GetComponent<T>();
        if (col == null)
        {
            col = go.AddComponent<T>();
        }
        col.isTrigger = isTrigger;
        return col;
    }
}
