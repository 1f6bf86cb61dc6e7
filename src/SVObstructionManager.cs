// The world's tile grid: which cells are taken by obstructions (buildings, debris), keyed by cell.
using System.Collections.Generic;
using UnityEngine;

public class SVObstructionManager
{
    public const int WORLD_MIN_EDGE_X = 0;
    public const int WORLD_MIN_EDGE_Y = 0;
    public const int WORLD_MAX_EDGE_X = 96;
    public const int WORLD_MAX_EDGE_Y = 96;

    private static SVObstructionManager _instance;

    private readonly Dictionary<int, SVObstruction> _cells = new Dictionary<int, SVObstruction>();

    public static SVObstructionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SVObstructionManager();
            }
            return _instance;
        }
    }

    // World units of one cell (the "tileSize" setting).
    public static float tileSize
    {
        get
        {
            ProtoSetting setting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("tileSize");
            return setting == null ? 1f : (float)setting;
        }
    }

    public int EncodeKey(int x, int y)
    {
        return (x << 16) | (y & 0xffff);
    }

    public void DecodeKey(int key, out int x, out int y)
    {
        x = key >> 16;
        y = key & 0xffff;
    }

    public IEnumerable<int> CoveredObstructionCells(int x, int y, int sizeX, int sizeY)
    {
        for (int i = x; i < x + sizeX; i++)
        {
            for (int j = y; j < y + sizeY; j++)
            {
                yield return EncodeKey(i, j);
            }
        }
    }

    public bool IsObstructed(int key)
    {
        SVObstruction owner;
        if (!_cells.TryGetValue(key, out owner))
        {
            return false;
        }
        if (owner == null)
        {
            _cells.Remove(key);
            return false;
        }
        return true;
    }

    // The cell under a world position.
    public void WorldToCell(Vector3 position, out int x, out int y)
    {
        float size = tileSize;
        x = Mathf.FloorToInt(position.x / size) - WORLD_MIN_EDGE_X;
        y = Mathf.FloorToInt(position.z / size) - WORLD_MIN_EDGE_Y;
    }

    public void AddObstruction(SVObstruction obstruction)
    {
        int x, y;
        WorldToCell(obstruction.transform.position, out x, out y);
        foreach (int key in CoveredObstructionCells(x, y, obstruction.sizeX, obstruction.sizeZ))
        {
            _cells[key] = obstruction;
        }
    }

    public void RemoveObstruction(SVObstruction obstruction)
    {
        List<int> keys = new List<int>();
        foreach (KeyValuePair<int, SVObstruction> cell in _cells)
        {
            if (cell.Value == obstruction)
            {
                keys.Add(cell.Key);
            }
        }
        foreach (int key in keys)
        {
            _cells.Remove(key);
        }
    }
}
