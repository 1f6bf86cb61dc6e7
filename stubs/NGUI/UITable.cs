// Stand-in for NGUI: UITable, lays out its active children in rows of `columns`, each cell as large as its widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    // The children that take part in the layout, in layout order.
    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            Transform myTrans = transform;
            for (int i = 0; i < myTrans.childCount; i++)
            {
                Transform t = myTrans.GetChild(i);
                if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
            }
            if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            return list;
        }
    }

    void Start() { Reposition(); }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> list = children;
        int cols = columns > 0 ? columns : list.Count;
        if (cols == 0) return;
        int rows = (list.Count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[list.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            // bounds in the child's own space, scaled into the table's units
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
            Vector3 s = list[i].localScale;
            b.SetMinMax(Vector3.Scale(b.min, s), Vector3.Scale(b.max, s));
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                int i = r * cols + c;
                Bounds b = bounds[i];
                Vector3 pos = list[i].localPosition;
                pos.x = x + padding.x - b.min.x;
                // rows go down from the top edge, or up from the bottom edge
                pos.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
                list[i].localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.UpdateScrollbars(true);
    }
}
