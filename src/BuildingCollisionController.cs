/*
 * Keeps a byte grid of collision flags, one per map cell, as a component. Constructor() must run
 * first to set the cell sizes and grid size from the tileSize setting and the world edges.
 * LoadCollisionData fills the grid from the binary file, UpdateMapData marks obstructed cells, and
 * SaveCollisionData writes the grid back.
 */
using UnityEngine;
using System.IO;
public class BuildingCollisionController : MonoBehaviour
{
	public float mMapCellTiled;
	public float mCollisionCellTiled;
	public int mWidthCollisionCell;
	public int mHeightCollisionCell;
	public int mWidthMapCell;
	public int mHeightMapCell;
	public byte[][] mCollisisonData;

	public enum CollisionType
	{
		Collision_None = 0,
		Collision_Building = 1,
		Collision_Terrain = 2
	}
	
	public const string 	MapCollisionDataPath 			= "/ExportData/MapCollisionData.bin";
	public void Constructor() 
	{
		float tiledSize = (float) SVProtoDatabase.GetSetting ("tileSize");
		mMapCellTiled		= tiledSize;
		// A collision cell is one third of a tile, so a tileSize of 30 gives collision cells of
		// size 10.
		mCollisionCellTiled = mMapCellTiled / 3;

		mWidthMapCell  = SVObstructionManager.WORLD_MAX_EDGE_X - SVObstructionManager.WORLD_MIN_EDGE_X;
		mHeightMapCell = SVObstructionManager.WORLD_MAX_EDGE_Y - SVObstructionManager.WORLD_MIN_EDGE_Y;
		mWidthCollisionCell	= mWidthMapCell * 3;
		mHeightCollisionCell = mHeightMapCell * 3;
	}

	public GameObject LoadMapPrintObj()
	{
		
		// Create map print.
		GameObject controller = GameObject.Find ("MapEditController");
		if (controller != null)
			GameObject.Destroy (controller);
		controller = new GameObject ("MapEditController");
		MapEditFootPrint footPrint = controller.AddComponent<MapEditFootPrint> ();
		Vector3 worldPos = new Vector3 ();
		
		footPrint.generMapEditPrint (mCollisionCellTiled, mWidthCollisionCell, mHeightCollisionCell);
		return controller;
	}

	public void LoadCollisionData() 
	{
		string filePath = Path.Combine (Application.dataPath, MapCollisionDataPath.TrimStart ('/'));
		FileStream fs = File.Open (filePath, FileMode.Open);
		BinaryReader br = new BinaryReader (fs);
		
		// Reads width times height bytes into the grid with x outer and y inner, so with height
		// 50, cell (2,7) comes from byte 107.
		int totalCellCount = mWidthMapCell * mHeightMapCell;
		byte[] tempBuffer = new byte[totalCellCount];
		br.Read (tempBuffer, 0, totalCellCount);

		int passIndex = 0;
		mCollisisonData = new byte[mWidthMapCell][];
		for (int x = 0; x < mWidthMapCell; ++x) 
		{
			mCollisisonData[x] = new byte[mHeightMapCell];
			for (int y = 0; y < mHeightMapCell; ++y) 
			{
				mCollisisonData[x][y] = tempBuffer[passIndex];
				passIndex++;			
			}
		}

		br.Close ();
		fs.Close ();
	}

	/// <summary>
	/// FileMode.Open requires the file to exist. The grid is written from the start of the file in
	/// the same order it is read.
	/// </summary>
	public void SaveCollisionData() 
	{
		string filePath = Path.Combine (Application.dataPath, MapCollisionDataPath.TrimStart ('/'));
		FileStream fs = File.Open (filePath, FileMode.Open);
		BinaryWriter br = new BinaryWriter (fs);
		
		int totalCellCount = mWidthMapCell * mHeightMapCell;
		int passIndex = 0;

		byte[] tempBuffer = new byte[totalCellCount];
		for (int x = 0; x < mWidthMapCell; ++x) 
		{
			for (int y = 0; y < mHeightMapCell; ++y) 
			{
				tempBuffer[passIndex] = mCollisisonData[x][y];
				passIndex++;				
			}
		}
		
		br.Write (tempBuffer, 0, totalCellCount);
		br.Close ();
		fs.Close ();
	}

	public void UpdateMapData()
	{
		SVObstructionManager obstructionManager = SVObstructionManager.Instance;
		foreach (int key in obstructionManager.CoveredObstructionCells(0, 0, mWidthMapCell, mHeightMapCell)) 
		{
			if(obstructionManager.IsObstructed(key))
			{
				int collisionX = 0;
				int collisionY = 0;
				obstructionManager.DecodeKey(key, out collisionX, out collisionY);
				// Visits the 3 by 3 collision cells under the map cell but divides by 3 when
				// writing. For example, collisionX 4 covers x 12 to 14, all stored at index 4, so
				// each obstructed map cell ends up set to 1.
				for( int x = collisionX * 3, maxX = collisionX * 3 + 3; x < maxX; ++x)
				{
					for( int y = collisionY * 3, maxY = collisionY * 3 + 3; y < maxY; ++y)
					{
						mCollisisonData[x / 3][y / 3] = 1;
					}
				}
			}
		}
	}  
}
