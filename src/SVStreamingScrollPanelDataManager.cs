// Feeds a scroll panel page by page: asks its owner for each page of rows and makes a cell per row in the grid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVStreamingScrollPanelDataManager : MonoBehaviour
{
    public delegate void FetchDataCallback(int fetchOffset, int fetchLimit, List<object> items);

    // The panel's parts.
    [Serializable]
    public class Parts
    {
        public UIDraggablePanel DragPanel;
        public GameObject ScrollableHitZone;
        public UIGrid Grid;
        public GameObject CellPrefab;
    }

    public Parts StreamingPanel = new Parts();
    public int PageSize = 20;

    private readonly List<GameObject> _cells = new List<GameObject>();
    private int _requestId;

    private ISVStreamingScrollPanel Owner
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
                {
                    if (mb is ISVStreamingScrollPanel)
                    {
                        return (ISVStreamingScrollPanel)mb;
                    }
                }
            }
            return null;
        }
    }

    // Starts over from the first page (dropping the cells made when clear).
    public void Reset(bool clear)
    {
        if (clear)
        {
            foreach (GameObject cell in _cells)
            {
                if (cell != null)
                {
                    Destroy(cell);
                }
            }
            _cells.Clear();
        }
        _requestId++;
        FetchPage(0, _requestId);
    }

    private void FetchPage(int offset, int requestId)
    {
        ISVStreamingScrollPanel owner = Owner;
        if (owner == null)
        {
            return;
        }
        owner.PerformFetch(offset, PageSize, delegate(int fetchOffset, int fetchLimit, List<object> items)
        {
            if (requestId != _requestId || this == null || items == null)
            {
                return;
            }
            GameObject parent = StreamingPanel.Grid != null ? StreamingPanel.Grid.gameObject : gameObject;
            foreach (object item in items)
            {
                GameObject cell = StreamingPanel.CellPrefab != null ? NGUITools.AddChild(parent, StreamingPanel.CellPrefab) : NGUITools.AddChild(parent);
                _cells.Add(cell);
                owner.PopulateCell(cell, item);
            }
            if (StreamingPanel.Grid != null)
            {
                StreamingPanel.Grid.Reposition();
            }
            // a full page: there may be more
            if (items.Count >= fetchLimit && fetchLimit > 0)
            {
                FetchPage(fetchOffset + fetchLimit, requestId);
            }
        });
    }
}
