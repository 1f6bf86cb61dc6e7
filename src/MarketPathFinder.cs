using System.Collections.Generic;
using UnityEngine;

// Finds a walking route over the market's waypoint graph (MarketPathWaypoint.mCanArrivedPoint).
// The route starts with the start point and stops before the target: the states add the target themselves.
public static class MarketPathFinder
{
    public static List<MarketPathWaypoint> GetPathNodes(ICharacter character, MarketPathWaypoint start, MarketPathWaypoint target, bool silent = false)
    {
        List<MarketPathWaypoint> path = new List<MarketPathWaypoint>();
        if (start == null || target == null || start == target)
        {
            return path;
        }
        string npcTypeName = character != null ? character.GetType().Name : string.Empty;

        // Dijkstra over the waypoints, edge cost = distance between the points.
        Dictionary<MarketPathWaypoint, float> cost = new Dictionary<MarketPathWaypoint, float>();
        Dictionary<MarketPathWaypoint, MarketPathWaypoint> from = new Dictionary<MarketPathWaypoint, MarketPathWaypoint>();
        List<MarketPathWaypoint> open = new List<MarketPathWaypoint>();
        HashSet<MarketPathWaypoint> closed = new HashSet<MarketPathWaypoint>();
        cost[start] = 0f;
        open.Add(start);
        while (open.Count > 0)
        {
            MarketPathWaypoint current = open[0];
            for (int i = 1; i < open.Count; i++)
            {
                if (cost[open[i]] < cost[current])
                {
                    current = open[i];
                }
            }
            open.Remove(current);
            if (current == target)
            {
                break;
            }
            closed.Add(current);
            if (current.mCanArrivedPoint == null)
            {
                continue;
            }
            foreach (MarketPathWaypoint next in current.mCanArrivedPoint)
            {
                if (next == null || closed.Contains(next) || IsInValidate(current, next, npcTypeName))
                {
                    continue;
                }
                if (next != target && !next.gameObject.activeInHierarchy)
                {
                    continue;
                }
                float nextCost = cost[current] + Vector3.Distance(current.transform.position, next.transform.position);
                float known;
                if (!cost.TryGetValue(next, out known) || nextCost < known)
                {
                    cost[next] = nextCost;
                    from[next] = current;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }
        }

        if (!from.ContainsKey(target))
        {
            if (!silent)
            {
                Debug.LogWarning("MarketPathFinder: no path from " + start.name + " to " + target.name + " for " + npcTypeName);
            }
            return path;
        }
        MarketPathWaypoint node = from[target];
        while (node != null)
        {
            path.Insert(0, node);
            MarketPathWaypoint prev;
            node = from.TryGetValue(node, out prev) ? prev : null;
        }
        return path;
    }

    // Steps listed in MarketConfManager.pathInValidateTexts (from:to:npcType) may not be walked by that kind of npc.
    static bool IsInValidate(MarketPathWaypoint a, MarketPathWaypoint b, string npcTypeName)
    {
        if (MarketConfManager.instance == null)
        {
            return false;
        }
        foreach (MarketPathInValidate item in MarketConfManager.instance.pathInValidateTexts)
        {
            if (item.from == a.name && item.to == b.name
                && (string.IsNullOrEmpty(item.npcTypeName) || item.npcTypeName == npcTypeName))
            {
                return true;
            }
        }
        return false;
    }
}
