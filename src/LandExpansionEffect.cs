using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LandExpansionEffect : MonoBehaviour {

    /// <summary>
    /// Keyed by block coordinate "x,z". Each list holds the block's four own verts and the corner
    /// verts around it.
    /// </summary>
    protected SODictionary<List<int>> _vertBuckets = new SODictionary<List<int>>();
	/// <summary>
	/// Entry i lists the four verts averaged into corner vert _cornerOffset + i.
	/// </summary>
	protected List<int[]> _cornerRefs = new List<int[]>();

    private int _cornerOffset = 0;

    protected byte _clearColor = 255;

    public float Tightness = 0.8f;
    public float EdgeWidth = 0.5f;

    private int _xMin = 0;
    private int _yMin = 0;
    private int _xMax = 0;
    private int _yMax = 0;

    private Mesh _mesh;
    private Color32[] _colors;

    public bool r = false;

    protected int _cellsPerTile
    {
        get
        {
            // Read from the settings database on every access, including inside the vertex loops.
            return (int)SVProtoDatabase.GetSetting("tilesPerExpansion");
        }
    }

    protected float _tileSize
    {
        get
        {
            return (float)SVProtoDatabase.GetSetting("tileSize");
        }
    }

    private void CreateMesh()
    {
		_vertBuckets = new SODictionary<List<int>>();
		_cornerRefs = new List<int[]>();
        // --------
        // Setup constants
        // --------
        float tightnessX = Tightness * 0.5f;
        float tightnessZ = Tightness * 0.5f;

        const int minPadding = 1;
        const int maxPadding = 1;

        // ----------
        // Verticies
        // ----------

        // Using edge variables from the land Expansion Manager

        int xPaddingMin = (_xMin / _cellsPerTile) - (_xMin % _cellsPerTile == 0 ? 0 : 1) - minPadding;
        int xPaddingMax = (_xMax / _cellsPerTile) + (_xMax % _cellsPerTile == 0 ? 0 : 1) + maxPadding;

        int zPaddingMin = (_yMin / _cellsPerTile) - (_yMin % _cellsPerTile == 0 ? 0 : 1) - minPadding;
        int zPaddingMax = (_yMax / _cellsPerTile) + (_yMax % _cellsPerTile == 0 ? 0 : 1) + maxPadding;


        // Size of the map's vertices on each side
        int width = xPaddingMax - xPaddingMin;
        int depth = zPaddingMax - zPaddingMin;
        int index = 0;

        //4 vertices per block
        int cornerOffset = (int)(width * depth) * 4;
        // Index of the first corner vert. PaintVerts uses it to tell corner verts from block
        // verts.
        _cornerOffset = cornerOffset;

        // Four verts per block, then one corner vert per interior crossing. Width 3 and depth 2
        // give 24 + 2 = 26.
        Vector3[] verts = new Vector3[(int)(width * depth) * 4 + ((width - 1) * (depth - 1))];

        // Create verticies . . . This is all collapsed together but for explanation:
        // Every block has 2 verticies in x, and 2 in y. Each of the 4 vertices corrisponds to where a block meets. Refer above.
        // You can imagine it as:
        /*
        x x - x - x x
         x     x     x
        x x - x - x x
         x
        */
        for (int x = xPaddingMin; x < xPaddingMax; x++)
        {
            // Don't trim the first edge, that would create a gap.
            float tightnessMinX = x != xPaddingMin ? tightnessX : EdgeWidth;
			
            float tightnessMaxX = x != xPaddingMax - 1 ? tightnessX : EdgeWidth;
            for (int z = zPaddingMin; z < zPaddingMax; z++)
            {
                // Don't trim the first edge, that would create a gap.
                float tightnessMinZ = z != zPaddingMin ? tightnessZ : EdgeWidth;
                float tightnessMaxZ = z != zPaddingMax - 1 ? tightnessZ : EdgeWidth;

				
				
				string coordKey = x + "," + z;
                List<int> bucket = GetVertBucket(coordKey);
                bucket.Add(index);
                bucket.Add(index + 1);
                verts[index++] = new Vector3((x + 0.5f - tightnessMinX) * _tileSize * _cellsPerTile, 0, (z + 0.5f - tightnessMinZ) * _tileSize * _cellsPerTile);
                verts[index++] = new Vector3((x + 0.5f - tightnessMinX) * _tileSize * _cellsPerTile, 0, (z + 0.5f + tightnessMaxZ) * _tileSize * _cellsPerTile);
            }
            for (int z = zPaddingMin; z < zPaddingMax; z++)
            {
               
                // Don't trim the first edge, that would create a gap.
                float tightnessMinZ = z != zPaddingMin ? tightnessZ : EdgeWidth;
                float tightnessMaxZ = z != zPaddingMax - 1 ? tightnessZ : EdgeWidth;

                string coordKey = x + "," + z;
                List<int> bucket = GetVertBucket(coordKey);
                bucket.Add(index);
                bucket.Add(index + 1);
                verts[index++] = new Vector3((x + 0.5f + tightnessMaxX) * _tileSize * _cellsPerTile, 0, (z + 0.5f - tightnessMinZ) * _tileSize * _cellsPerTile);
                verts[index++] = new Vector3((x + 0.5f + tightnessMaxX) * _tileSize * _cellsPerTile, 0, (z + 0.5f + tightnessMaxZ) * _tileSize * _cellsPerTile);
            }
           
        }


        for (int x = xPaddingMin; x < xPaddingMax - 1; x++)
        {
            for (int z = zPaddingMin; z < zPaddingMax - 1; z++)
            {

                int x1 = x + 1;
                int z1 = z + 1;

                // 2 verts for each square.
                // Adds cornerId references to the relevant verts
                _vertBuckets[x + "," + z].Add(cornerOffset);
                _vertBuckets[x1 + "," + z].Add(cornerOffset);
                _vertBuckets[x + "," + z1].Add(cornerOffset);
                _vertBuckets[x1 + "," + z1].Add(cornerOffset);

                verts[cornerOffset++] = new Vector3((x + 1) * _tileSize * _cellsPerTile, 0, (z + 1) * _tileSize * _cellsPerTile);             
            }
        }

        

        // -------
        // Tris
        // -------

        index = 0;
        cornerOffset = (int)(width * depth) * 4;
        int[] tris = new int[((width * 2 - 1) * (depth * 2 - 1)) * 6 + (width - 1) * (depth - 1) * 12];
        for (int x = 0; x < width * 2 - 1; x++)
        {
            // Vertex columns hold 2*depth verts each, so z walks one column and z + depth*2 is the
            // same row in the next column. Each step covers the quad between those two columns.
            for (int z = x * (depth * 2); z < (x + 1) * (depth * 2) - 1; z++)
            {
                // An odd column with an odd row is the gap where four blocks meet, and it becomes
                // a four-triangle fan around a corner vert. The corner verts were created in the
                // same x-then-z order, so cornerOffset++ here stays aligned with them and with
                // _cornerRefs.
                if (z % 2 == 1 && x % 2 == 1)
                {
                    // We are in the middle of a block. We want to add our 'corner' vert.
                    // This is a weird effect used to drape the land correctly.
                    // Don't mind all the hardcoded order.
                    int[] refs = { z, z + 1, z + (depth * 2) + 1, z + (depth * 2)};
                    _cornerRefs.Add(refs);

                    tris[index++] = z;
                    tris[index++] = z + 1;
                    tris[index++] = cornerOffset;

                    tris[index++] = z + 1;
                    tris[index++] = z + (depth * 2) + 1;
                    tris[index++] = cornerOffset;

                    tris[index++] = z + (depth * 2) + 1;
                    tris[index++] = z + (depth * 2);
                    tris[index++] = cornerOffset;

                    tris[index++] = z + (depth * 2);
                    tris[index++] = z;
                    tris[index++] = cornerOffset;

                    cornerOffset++;
                }
                else
                {
                    // Create 2 tris for the plane on this square
                    tris[index++] = z;
                    tris[index++] = z + 1;
                    tris[index++] = z + (depth * 2);

                    tris[index++] = z + (depth * 2);
                    tris[index++] = z + 1;
                    tris[index++] = z + (depth * 2) + 1;
                }
            }
        }

        // Create our plane object
        Mesh mesh = new Mesh();
        mesh.name = "Scripted_Plane_New_Mesh";
        mesh.vertices = verts;
        mesh.triangles = tris;

        // -------
        // Normals
        // -------
        mesh.RecalculateNormals();

        gameObject.GetComponent<MeshFilter>().mesh = mesh;

        // -------
        // Save
        // -------
        _mesh = mesh;
    }

    protected void DoUpdate()
    {
        // Check the colours here
        if (_colors != null)
        {
            // Colours painted since the last update are applied before a possible rebuild replaces
            // the mesh.
            _mesh.colors32 = _colors;
            _colors = null;
        }


        LandExpansionManager em = LandExpansionManager.Instance;

        if (em != null)
        {
            // Hack for editor and initial loaded city view.
            em.Enabled = true;

            if (r == true)
            {
                // Cleared before rebuilding so that one request causes one rebuild.
                r = false;
                CreateMesh();

               
                // Use these instead of the positions to inherit the correct uvs
                NormalizeUvs();


                // The reset colours are only assigned to the mesh on the next DoUpdate.
                Initialize();
            }
        }
    }

    private List<int> GetVertBucket(string id)
    {
        List<int> list;

        if (!_vertBuckets.TryGetValue(id, out list))
        {
            list = new List<int>();
            _vertBuckets[id] = list;
        }

        return list;
    }

    /// <summary>
    /// Initializes the effect properties
    /// </summary>
    protected virtual void Initialize()
    {
        // Get color buffer and make it white
        // The alpha channel of this color buffer is modified later on to create the reveal effect
        _colors = new Color32[_mesh.vertices.Length];
        for (int i = 0; i < _colors.Length; i++)
        {
            // Every vert starts with alpha _clearColor, and painting then changes the alpha per
            // block.
            _colors[i] = new Color32(255, 255, 255, _clearColor);
        }
    }

    private void NormalizeUvs()
    {
        Vector3[] vertices = _mesh.vertices;
        Vector2[] uvs = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Maps the flat x/z position into a diamond layout. For example, vertex (2, 0, 1) gets
            // uv (1, 1.5).
            float xCoord = vertices[i].x - vertices[i].z;
            float yCoord = (vertices[i].x + vertices[i].z) * 0.5f;
            uvs[i] = new Vector2(xCoord, yCoord);
        }
        _mesh.uv = uvs;
    }

    protected void PaintVerts(string key, byte color)
    {
        // Keys with no bucket are ignored.
        if (_vertBuckets.ContainsKey(key))
        {
            // Pending colours are reused, so several paints before the next DoUpdate add up.
            // DoUpdate pushes them to the mesh and clears them.
            if(_colors == null)
            {
                _colors = _mesh.colors32;
            }

            List<int> ambiguousVertexList = new List<int>();
            
            //paint the verts that are actually related to the key
            foreach (int vi in _vertBuckets[key])
            {
                //cache the ambiguous verts for later
                if (vi >= _cornerOffset && vi - _cornerOffset < _cornerRefs.Count)
                {
                    ambiguousVertexList.Add(vi);
                }
                //paint it
                else
                {
                    Color32 c32 = _colors[vi];
                    c32.a = color;
                    _colors[vi] = c32;
                }
            }
            
            //for the ambiguous verts (ugh), paint them lastly
            //as the average of the surrounding verts
            foreach (int vi in ambiguousVertexList)
            {
                //find the average alpha from our references
                int totalAlpha = 0;
                int totalAlphaComponents = 0;
                int[] references = _cornerRefs[vi - _cornerOffset];
                foreach (int ri in references)
                {
                    totalAlpha += _colors[ri].a;
                    ++totalAlphaComponents;
                }
                
                //paint it                
                Color32 c32 = _colors[vi];
                // There are always four references, so the divisor is never zero.
                c32.a = (byte)(totalAlpha / totalAlphaComponents);
                _colors[vi] = c32;
            }
        }
    }

    protected void Setup()
    {
        // The bounds cover both managers' edges and must be set before CreateMesh reads them.
        _xMin = Mathf.Min(SVObstructionManager.WORLD_MIN_EDGE_X, LandExpansionManager.WORLD_MIN_EDGE_X);
        _yMin = Mathf.Min(SVObstructionManager.WORLD_MIN_EDGE_Y, LandExpansionManager.WORLD_MIN_EDGE_Y);
        _xMax = Mathf.Max(SVObstructionManager.WORLD_MAX_EDGE_X, LandExpansionManager.WORLD_MAX_EDGE_X);
        _yMax = Mathf.Max(SVObstructionManager.WORLD_MAX_EDGE_Y, LandExpansionManager.WORLD_MAX_EDGE_Y);

        CreateMesh();
        _mesh = gameObject.GetComponent<MeshFilter>().mesh;
        NormalizeUvs();
        Initialize();

        MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
        mr.enabled = true;
    }
}
