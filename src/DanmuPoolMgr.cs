using System.Collections.Generic;
using UnityEngine;

// Pool of the danmu objects: a hidden one is reused before a new one is made.
public class DanmuPoolMgr : LTComm.Singleton<DanmuPoolMgr>
{
    public List<GameObject> allpoolsObjects = new List<GameObject>();

    // A pooled object that is free (hidden), or null when all are flying.
    public GameObject GetUsableObject()
    {
        allpoolsObjects.RemoveAll(o => o == null);
        foreach (GameObject o in allpoolsObjects)
        {
            if (!o.activeSelf)
            {
                return o;
            }
        }
        return null;
    }

    public void ClearPool()
    {
        foreach (GameObject o in allpoolsObjects)
        {
            if (o != null)
            {
                Object.Destroy(o);
            }
        }
        allpoolsObjects.Clear();
    }
}
