/*
 * Builds a flat mesh with one quad per map cell and colors each quad from the obstruction grid.
 * generMapEditPrint rebuilds the geometry, then repaints it and sizes the object's BoxCollider to
 * the mesh bounds. RepaintFootprint alone only rewrites the vertex colors, so it is the cheap path
 * after the grid changes. Both methods walk the cells in the same x-outer, y-inner order, which
 * keeps four colors aligned with the four vertices of each quad.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapEditFootPrint : MonoBehaviour
{
    /// <summary>
    /// Green for open cells and red for blocked ones, both with alpha 0.4.
    /// </summary>
    public Color ColorNone = new Color(0, 1, 0, 0.4f);
    public Color ColorBlock = new Color(1, 0, 0, 0.4f);

    public void generMapEditPrint(float tilesize, int sizeX, int sizeY)
    {
        RedrawFootprint(tilesize, sizeX, sizeY);
    }

    void RedrawFootprint(float tilesize, int sizeX, int sizeY)
    {
        MeshFilter meshFilter = this.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.sharedMesh;
            // When no mesh exists, a new one is assigned through meshFilter.mesh, and reading
            // sharedMesh afterwards yields that same mesh.
            if (mesh == null)
            {
                meshFilter.mesh = new Mesh();
                mesh = meshFilter.sharedMesh;
            }

            // Clearing first drops the old triangles, so replacing the vertices with a different
            // count does not clash with stale indices.
            mesh.Clear();

            float cellSize = tilesize;
            float length = sizeX * cellSize;
            float width = sizeY * cellSize;
            // Every vertex is shifted by half the grid extent, which centers the mesh on the
            // object's origin.
            Vector3 offsetBuildingCell = new Vector3(length / 2f, 0, width / 2f);
            Vector2 p0 = new Vector2(0f, 0f);
            Vector2 p1 = new Vector2(0f, 1f);
            Vector2 p2 = new Vector2(1f, 1f);
            Vector2 p3 = new Vector2(1f, 0f);

            List<Vector3> newVertices = new List<Vector3>();
            List<Vector2> newUV = new List<Vector2>();
            List<int> newTriangles = new List<int>();

            int triangleIndex = 0;
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {

                    // These are the four corners of cell (x, y) in the XZ plane at height 0; grid
                    // y maps to world z.
                    Vector3 p0Vertex = new Vector3(x * cellSize, 0, y * cellSize);
                    Vector3 p1Vertex = new Vector3(x * cellSize + cellSize, 0, y * cellSize);
                    Vector3 p2Vertex = new Vector3(x * cellSize + cellSize, 0, y * cellSize + cellSize);
                    Vector3 p3Vertex = new Vector3(x * cellSize, 0, y * cellSize + cellSize);

                    p0Vertex = p0Vertex - offsetBuildingCell;
                    p1Vertex = p1Vertex - offsetBuildingCell;
                    p2Vertex = p2Vertex - offsetBuildingCell;
                    p3Vertex = p3Vertex - offsetBuildingCell;


                    // Each quad maps the whole texture, so the texture repeats once per cell.
                    Vector2[] uv = new Vector2[4] { p0, p1, p2, p3 };
                    newUV.AddRange(uv);
                    Vector3[] vertices = new Vector3[4] { p0Vertex, p1Vertex, p2Vertex, p3Vertex };
                    newVertices.AddRange(vertices);

                    // triangleIndex is the first vertex index of this quad, so the second cell
                    // starts at 4. The triangles (0,3,1) and (3,2,1) share the diagonal from p3 to
                    // p1.
                    int[] triangles = new int[6] { triangleIndex, triangleIndex + 3, triangleIndex + 1, triangleIndex + 3, triangleIndex + 2, triangleIndex + 1 };
                    newTriangles.AddRange(triangles);

                    triangleIndex += 4;
                }
            }
            mesh.vertices = newVertices.ToArray();
            mesh.triangles = newTriangles.ToArray();
            mesh.uv = newUV.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            RepaintFootprint(tilesize, sizeX, sizeY);
            // This changes the shared material, so every renderer that uses it sees the new scale.
            GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(1.0f, 1.0f);

            BoxCollider boxColldier = this.GetComponent<BoxCollider>();
            // Sizes the collider to cover the whole grid mesh.
            boxColldier.size = mesh.bounds.size;

        }
    }
    public void RepaintFootprint(float tilesize, int sizeX, int sizeY)
    {
        MeshFilter meshFilter = this.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            SVObstructionManager mgr = SVObstructionManager.Instance;
            // Reads the grid through the static instance, so MapCollisionController.Start must
            // already have set it. sizeX and sizeY must not exceed the grid dimensions.
            int[][] dic = MapCollisionController.instance.GetObstructed();
            List<Color> listColor = new List<Color>();

            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {

                    // Each cell adds four identical colors, one per quad vertex, so the color
                    // count equals the vertex count that Unity requires.
                    Color color = (dic[x][y] == 0) ? ColorNone : ColorBlock;
                    Color[] colorList = new Color[4] { color, color, color, color };
                    listColor.AddRange(colorList);
                }
            }

            Mesh mesh = meshFilter.sharedMesh;
            mesh.colors = listColor.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }
}
