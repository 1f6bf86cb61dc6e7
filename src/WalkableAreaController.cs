using System.Collections.Generic;
using UnityEngine;

// The walkable tiles of the farm (a grid of PathPoints, one per tile) and an A* search over them,
// used by walking pets, friends' heroes and the building hero.
public class WalkableAreaController : MonoBehaviour
{
    private static WalkableAreaController _instance;

    public static WalkableAreaController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("WalkableAreaController").AddComponent<WalkableAreaController>();
            }
            return _instance;
        }
    }

    public int width = 40;
    public int depth = 40;

    public PathPoint[][] _map;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        BuildMap();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    float TileSize
    {
        get
        {
            ProtoSetting setting = SVProtoDatabase.GetSetting("tileSize");
            float size = setting != null ? (float)setting : 1f;
            return size > 0f ? size : 1f;
        }
    }

    // Every tile starts flat and walkable.
    void BuildMap()
    {
        _map = new PathPoint[width][];
        for (int x = 0; x < width; x++)
        {
            _map[x] = new PathPoint[depth];
            for (int z = 0; z < depth; z++)
            {
                _map[x][z] = new PathPoint(x, z, PathPoint.FLAT, _map);
            }
        }
    }

    // Marks the tile under a world position as blocked (-1) or walkable (1).
    public void SetMoveCost(Vector3 position, int moveCost)
    {
        PathPoint point = PointAt(position);
        if (point != null)
        {
            point._moveCost = moveCost;
        }
    }

    PathPoint PointAt(Vector3 position)
    {
        int x = Mathf.RoundToInt(position.x / TileSize);
        int z = Mathf.RoundToInt(position.z / TileSize);
        if (_map == null || x < 0 || z < 0 || x >= _map.Length || z >= _map[x].Length)
        {
            return null;
        }
        return _map[x][z];
    }

    // The tile centres from start to destination, or null when no walkable route exists.
    public Vector3[] SearchPath(Vector3 start, Vector3 destination)
    {
        PathPoint from = PointAt(start);
        PathPoint to = PointAt(destination);
        if (from == null || to == null || to._moveCost < 0)
        {
            return null;
        }
        List<PathPoint> open = new List<PathPoint>();
        HashSet<PathPoint> closed = new HashSet<PathPoint>();
        from._parent = null;
        from.SetValue(0, from.GetManhattanDistance(to));
        open.Add(from);
        while (open.Count > 0)
        {
            PathPoint current = open[0];
            foreach (PathPoint p in open)
            {
                if (p._fValue < current._fValue)
                {
                    current = p;
                }
            }
            if (current == to)
            {
                List<Vector3> path = new List<Vector3>();
                for (PathPoint p = to; p != null; p = p._parent)
                {
                    path.Insert(0, new Vector3(p._xIndex * TileSize, start.y, p._zIndex * TileSize));
                }
                return path.ToArray();
            }
            open.Remove(current);
            closed.Add(current);
            foreach (PathPoint next in current.GetAdjacentPoints())
            {
                if (next == null || next._moveCost < 0 || closed.Contains(next))
                {
                    continue;
                }
                int g = current._gValue + Mathf.Max(1, next._moveCost);
                if (!open.Contains(next))
                {
                    next._parent = current;
                    next.SetValue(g, next.GetManhattanDistance(to));
                    open.Add(next);
                }
                else if (g < next._gValue)
                {
                    next._parent = current;
                    next.SetValue(g, next._hValue);
                }
            }
        }
        return null;
    }
}
