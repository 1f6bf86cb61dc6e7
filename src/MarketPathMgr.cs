using System.Collections.Generic;
using UnityEngine;

// The market's waypoint root: keeps the target waypoints (shelves, cashier, door...) and the shelf layer (Huojia)
// under which NPCs, shelves and robots are placed.
public class MarketPathMgr : MonoBehaviour
{
    public static MarketPathMgr Instance;

    public List<MarketWaypoint> targetPoints = new List<MarketWaypoint>();

    public Transform Huojia;

    void Awake()
    {
        Instance = this;
        if (targetPoints == null || targetPoints.Count == 0)
        {
            targetPoints = new List<MarketWaypoint>(GetComponentsInChildren<MarketWaypoint>(true));
        }
        if (Huojia == null)
        {
            Huojia = transform;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
