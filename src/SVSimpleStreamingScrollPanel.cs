// A scroll list whose rows come from its owner: it fetches them, makes a cell per row from the cell prefab and stacks them by size.
using System.Collections.Generic;
using UnityEngine;

public class SVSimpleStreamingScrollPanel : MonoBehaviour
{
    public UIDraggablePanel DragPanel;
    public GameObject CellPrefab;
    // Where the cells go (the drag panel when not set).
    public GameObject Container;

    private readonly List<GameObject> _cells = new List<GameObject>();
    private bool _fetching;

    private ISVSimpleStreamingScrollPanel Owner
    {
        get
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb is ISVSimpleStreamingScrollPanel)
                {
                    return (ISVSimpleStreamingScrollPanel)mb;
                }
            }
            return null;
        }
    }

    // (its owner may have filled it already when it started)
    void Start()
    {
        if (_cells.Count == 0)
        {
            Fetch();
        }
    }

    // Drops the rows and fetches them again.
    public void Clear()
    {
        foreach (GameObject cell in _cells)
        {
            if (cell != null)
            {
                Destroy(cell);
            }
        }
        _cells.Clear();
        _fetching = false;
        Fetch();
    }

    private void Fetch()
    {
        ISVSimpleStreamingScrollPanel owner = Owner;
        if (owner == null || _fetching)
        {
            return;
        }
        _fetching = true;
        owner.PerformFetch(OnFetched);
    }

    private void OnFetched(List<object> rows)
    {
        _fetching = false;
        ISVSimpleStreamingScrollPanel owner = Owner;
        if (owner == null || rows == null || this == null)
        {
            return;
        }
        GameObject parent = Container != null ? Container : (DragPanel != null ? DragPanel.gameObject : gameObject);
        float y = 0f;
        foreach (GameObject old in _cells)
        {
            if (old != null) y = Mathf.Min(y, old.transform.localPosition.y - 1f);
        }
        foreach (object row in rows)
        {
            GameObject cell = CellPrefab != null ? NGUITools.AddChild(parent, CellPrefab) : NGUITools.AddChild(parent);
            cell.transform.localPosition = new Vector3(0f, y, 0f);
            y -= owner.CellDim(row);
            _cells.Add(cell);
            owner.PopulateCell(cell, row);
        }
    }
}
