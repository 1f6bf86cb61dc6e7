/*
 * Builds a per-cell obstruction grid for the map and shows it as a colored footprint mesh. Start
 * publishes the component through the static instance, sizes the jagged grid from the world edge
 * constants, marks the cells listed in the obstruction proto, and then adds the editing and
 * rendering components to its own GameObject. The order matters because the footprint painter
 * reads the grid through instance, so instance and the grid must exist before LoadMapPrintObj
 * runs. GetObstructed returns the live array, so writes to it appear after Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class MapCollisionController : MonoBehaviour
{
    public enum CollisionType
    {
        Collision_None = 0,
        Collision_Block = 1,
        
    }

    /// <summary>
    /// Chooses which obstruction proto InitMapData loads. It is static, so it must be set before
    /// Start runs, and a value of 1 (Collision_Block) prefers the walk data.
    /// </summary>
    public static int collisionType = 0;

    public float mMapCellTiled = 0.0f;
    public float mCollisionCellTiled = 0.0f;
    public int mWidthMapCell = 0;
    public int mHeightMapCell = 0;
    /// <summary>
    /// Indexed [x][y], where 0 means open and 1 means obstructed. It has mWidthMapCell rows of
    /// mHeightMapCell entries each.
    /// </summary>
    public int[][] mCollisisonData;

    public Vector3 mPos = new Vector3();

    public MapEditFootPrint mEditFootPrint = null;

    public static MapCollisionController instance = null;

	public void Awake () {
        
    }

    // Use this for initialization
    public void Start()
    {
        instance = this;
        Constructor();
        InitMapData();
        LoadMapPrintObj();
    }

    public void Constructor()
    {
        float tileSize = (float)SVProtoDatabase.GetSetting("tileSize");
        mMapCellTiled = tileSize;

        mCollisionCellTiled = mMapCellTiled;
        // The edges are inclusive, so edges 0 and 99 give 100 cells.
        mWidthMapCell = SVObstructionManager.WORLD_MAX_EDGE_X - SVObstructionManager.WORLD_MIN_EDGE_X + 1;
        mHeightMapCell = SVObstructionManager.WORLD_MAX_EDGE_Y - SVObstructionManager.WORLD_MIN_EDGE_Y + 1;

        mCollisisonData = new int[mWidthMapCell][];
        for (int i = 0; i < mWidthMapCell; ++i)
        {
            mCollisisonData[i] = new int[mHeightMapCell];
        }
    }

    public void InitMapData()
    {
        ProtoMapObstruction mapObstructionInfo = SVProtoDatabase.GetDataByTypeAndId<ProtoMapObstruction>("mapObstructionInfo");

        // With Collision_Block the walk data is used, and the map data is the fallback when no
        // walk entry exists.
        if (collisionType == (int)CollisionType.Collision_Block)
        {
            mapObstructionInfo = SVProtoDatabase.GetDataByTypeAndId<ProtoMapObstruction>("walkObstructionInfo");
            if (mapObstructionInfo == null)
            {
                mapObstructionInfo = SVProtoDatabase.GetDataByTypeAndId<ProtoMapObstruction>("mapObstructionInfo");
            }
        }


        // xcoords and ycoords are paired by index, and each pair marks one cell. The coordinates
        // are used directly as array indices, and pairs outside the grid are skipped rather than
        // throwing.
        if (mapObstructionInfo.xcoords != null && mapObstructionInfo.ycoords != null)
        {
            for (int i = 0; i < mapObstructionInfo.xcoords.Length; ++i)
            {
                int x = mapObstructionInfo.xcoords[i];
                int y = mapObstructionInfo.ycoords[i];
                if (x >= mCollisisonData.Length || x < 0)
                {
                    continue;
                }
                if (y >= mCollisisonData[x].Length || y < 0)
                {
                    continue;
                }
                mCollisisonData[x][y] = 1;
            }
        }
    }

    public GameObject LoadMapPrintObj()
    {
        GameObject mapObj = gameObject;
        if (mapObj != null)
        {
            mapObj.AddComponent<MapLandEdit>();
            mEditFootPrint = mapObj.AddComponent<MapEditFootPrint>();
            MeshFilter meshFilter = mapObj.AddComponent<MeshFilter>();
            MeshRenderer meshRenderer =  mapObj.AddComponent<MeshRenderer>();
            meshRenderer.material = Resources.Load<Material>("Mat_Mine/Footprint (Instance)");
            // The footprint mesh is built centered on the object's origin, so moving the object by
            // half the grid extent puts the grid's corner at world x=0, z=0. For example, 100
            // cells of size 2 give x = 100.
            mPos.x = mCollisionCellTiled * mWidthMapCell / 2;
	        mPos.z = mCollisionCellTiled * mHeightMapCell / 2;
		    mapObj.transform.position = mPos;
            mEditFootPrint.generMapEditPrint(mCollisionCellTiled, mWidthMapCell, mHeightMapCell);
        }
        return mapObj;
    }

    public void Refresh()
    {
        mEditFootPrint.RepaintFootprint(mCollisionCellTiled, mWidthMapCell, mHeightMapCell);
    }

    public int[][] GetObstructed()
    {
        return mCollisisonData;
    }

    /// <summary>
    /// Scans in x-then-y order and returns each nonzero cell as a new {x, y} pair. An all-open grid
    /// gives an empty list.
    /// </summary>
    public List<int[]> getObstructCoords()
    {
        List<int[]> list = new List<int[]>();
         for (int i = 0; i < mCollisisonData.Length; ++i)
         {
            for (int j = 0; j < mCollisisonData[i].Length; ++j)
            {
                if (mCollisisonData[i][j] != 0)
                {
                    list.Add(new int[2] { i, j });
                }
            }
         }
        return list;
    }

}
