// Stand-in for NGUI: UIGrid, lays out its active children in cells, row by row (or column by column).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;

    int mColumns, mRows;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0, y = 0;
        mColumns = mRows = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (x + 1 > mColumns) mColumns = x + 1;
            if (y + 1 > mRows) mRows = y + 1;
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (arrangement == Arrangement.Vertical) { int c = mColumns; mColumns = mRows; mRows = c; }

        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
    }

    // Distance from the first cell's centre to the last one's after the last Reposition (y grows downward, so it is negative).
    public Vector2 getSize()
    {
        return new Vector2(Mathf.Max(mColumns - 1, 0) * cellWidth, -Mathf.Max(mRows - 1, 0) * cellHeight);
    }
}
