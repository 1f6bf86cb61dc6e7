// Fills a grid with one cell (from the cell prefab) per data item that the subclass lists.
using System.Collections.Generic;
using UnityEngine;

public abstract class GridItemCreator<TCell, TData> : MonoBehaviour where TCell : GridItemCreatorCellBase<TData>
{
    public GameObject GridObj;
    public GameObject CellPrefab;
    public List<TCell> itemList = new List<TCell>();

    protected abstract IEnumerator<TData> createIenumerator();

    // Makes the cells of the listed data; clear drops the old cells first, keepPosition leaves the scroll where it is.
    public void CreateGrid(bool clear, bool keepPosition = false)
    {
        if (clear)
        {
            foreach (TCell cell in itemList)
            {
                if (cell != null)
                {
                    cell.transform.parent = null;
                    Destroy(cell.gameObject);
                }
            }
            itemList.Clear();
        }
        IEnumerator<TData> data = createIenumerator();
        while (data != null && data.MoveNext())
        {
            CreateSingleItem(data.Current, false, keepPosition);
        }
        Reposition(keepPosition);
    }

    public TCell CreateSingleItem(TData data, bool reposition, bool keepPosition)
    {
        GameObject parent = GridObj != null ? GridObj : gameObject;
        if (CellPrefab == null)
        {
            return null;
        }
        GameObject go = NGUITools.AddChild(parent, CellPrefab);
        TCell cell = go.GetComponent<TCell>();
        if (cell == null)
        {
            cell = go.AddComponent<TCell>();
        }
        cell.GridItemCellSetUp(data);
        itemList.Add(cell);
        if (reposition)
        {
            Reposition(keepPosition);
        }
        return cell;
    }

    private void Reposition(bool keepPosition)
    {
        UIGrid grid = GridObj == null ? null : GridObj.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        if (!keepPosition)
        {
            UIDraggablePanel panel = GridObj == null ? null : NGUITools.FindInParents<UIDraggablePanel>(GridObj);
            if (panel != null)
            {
                panel.ResetPosition();
            }
        }
    }
}
