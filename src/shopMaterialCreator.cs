/*
 * Fills a store page with item cells and drives its paging. CreateGrid destroys the old cells,
 * adds one cell per StoreCurrency into the small or big grid by issmallprefab, maps each id to its
 * shopItemGrid and records the drag panel's start position. resetPanelGrid snaps the drag panel to
 * whole cell widths, either after a drag or to a given 1-based page with wrap-around, and stores
 * that page in setIndex, which OnDragEnd shows as the title sprite. OnNextGoods and OnPreGoods
 * replay the curtain animation, and OnShopItemLayout pages the small grid two cell widths at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class shopMaterialCreator : MonoBehaviour
{
	 StorePanel _Parent;
    /// <summary>
    /// Keyed by StoreCurrency id; Dictionary.Add throws on a duplicate id in the list.
    /// </summary>
    public Dictionary<int, shopItemGrid> currencyCellList;
    List<int> cellKeyList;
    public UIDraggablePanel currencyDragPanel;
    public Transform _transparent;
    public GameObject currencyCellPrefab;
    public GameObject currencyBigCellPrefab;
    public UIGrid currencyGrid;
    public UIGrid currencyBigGrid;
    public Animator curtainAnim;
    public GameObject[] BtnSwitcher;
    public UISprite[] bgs;
    public UISprite curtitleTxt;    
    /// <summary>
    /// Panel position at page 1, and the position it was last snapped to; resetPanelGrid compares
    /// the live position with the latter to tell the drag direction.
    /// </summary>
    Vector3 dragpanelInitPos;
    Vector3 dragpanelMovedPos;
    bool isUp = true;
    int setIndex;
    Vector3 curGridInitPos;
    public void CreateGrid(StorePanel parent, List<StoreCurrency> list, bool isBigCell)
    {
        _Parent = parent;

        if (currencyDragPanel != null)
        {
            dragpanelInitPos = currencyDragPanel.gameObject.transform.localPosition;
            dragpanelMovedPos = dragpanelInitPos;
            currencyDragPanel.onDragFinished = OnDragEnd;
        }
        curGridInitPos = currencyGrid.transform.localPosition;
        // Unity defers Destroy, so each child is detached first to make childCount fall at once
        // and let the loop end.
        while (currencyGrid.transform.childCount > 0)
        {
            Transform t = currencyGrid.transform.GetChild(0);
            t.parent = null;
            NGUITools.Destroy(t.gameObject);
        }
        while (currencyBigGrid.transform.childCount > 0)
        {
            Transform t = currencyBigGrid.transform.GetChild(0);
            t.parent = null;
            NGUITools.Destroy(t.gameObject);
        }
        int count = list.Count;
        currencyCellList = new Dictionary<int, shopItemGrid>();
        if (isBigCell)
        {
            cellKeyList = new List<int>();
        }
        for (int i = 0; i < count; i++)
        {
            // issmallprefab picks both the prefab and the grid, whatever isBigCell is.
            GameObject cellPrefab = list[i].issmallprefab ? currencyCellPrefab : currencyBigCellPrefab;
            GameObject parentTarget = list[i].issmallprefab ? currencyGrid.gameObject : currencyBigGrid.gameObject;
            GameObject cell = NGUITools.AddChild(parentTarget, cellPrefab);

            shopItemGrid script = cell.GetComponent<shopItemGrid>();
            script.SetGridData(parent, list[i]);

            currencyCellList.Add(list[i].id, script);
            if (isBigCell)
            {
                cellKeyList.Add(list[i].id);
            }
        }
        UIHelper.ForceRepositionGrid(gameObject, currencyGrid);
        UIHelper.ForceRepositionGrid(gameObject, currencyBigGrid);
    }

    public void OnDragEnd()
    {
        resetPanelGrid();
        if (curtitleTxt != null)
        {
            curtitleTxt.spriteName = "txt" + setIndex;
        }
    }
    int resetPanelGrid(bool isAuto = true, int Movelength = 0, int setId = 0)
    {
        int dragFinalLength = 0;
        int remainLength = 0;
        // Explicit paging: setId is the wanted 1-based page and the sign of Movelength the
        // direction; past the last page it wraps to 1, below 1 to the last, and the panel springs
        // to the start minus (setId-1) cell widths, e.g. cellWidth 300 and page 3 give 600 to the
        // left.
        if (!isAuto)
        {
            if (Movelength > 0)
            {
                if (setId > currencyCellList.Count)
                {
                    setId = 1;
                    SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos, 10f);
                }
                else
                {
                    SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos + Vector3.left * ((setId - 1) * currencyGrid.cellWidth), 7f);                   
                }
            }
            else
            {
                if (setId < 1)
                {
                    setId = currencyCellList.Count;
                    SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos + Vector3.left * ((currencyCellList.Count - 1) * currencyGrid.cellWidth), 10f);
                }
                else
                {
                    SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos + Vector3.left * ((setId - 1) * currencyGrid.cellWidth), 7f);
                }
            }
            dragpanelMovedPos = dragpanelInitPos + Vector3.left * ((setId - 1) * currencyGrid.cellWidth);
            setIndex = setId;
            return setId;
        }
        // After a drag, a panel left of its last snapped spot was dragged forward and snaps on to
        // the next cell boundary, otherwise back to the previous one; drags past the last cell or
        // right of page 1 return 0 with no snap.
        if (dragpanelMovedPos.x > currencyDragPanel.gameObject.transform.localPosition.x)
        {
            dragFinalLength = (int)(dragpanelInitPos - currencyDragPanel.gameObject.transform.localPosition).x;
            if (dragFinalLength > currencyGrid.cellWidth * (currencyGrid.transform.childCount - 1))
            {
                return 0;
            }
            // E.g. cellWidth 300 and a 420 offset leave remainder 120, so the panel moves 180
            // further left to 600, and the page is 600/300+1 = 3.
            remainLength = dragFinalLength % (int)currencyGrid.cellWidth;
            dragpanelMovedPos = currencyDragPanel.gameObject.transform.localPosition + Vector3.left * (currencyGrid.cellWidth - remainLength);

        }
        else
        {
            dragFinalLength = (int)(dragpanelInitPos - currencyDragPanel.gameObject.transform.localPosition).x;
            if (dragFinalLength < 0)
            {
                return 0;
            }
            // Backward with a 420 offset: remainLength is 300-120 = 180, so the panel moves right
            // by 120 to 300, page 2.
            remainLength = (int)currencyGrid.cellWidth - dragFinalLength % (int)currencyGrid.cellWidth;
            dragpanelMovedPos = currencyDragPanel.gameObject.transform.localPosition + Vector3.right * (currencyGrid.cellWidth - remainLength);
        }
        SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelMovedPos, 5f);
        setId = (int)((dragpanelInitPos.x- dragpanelMovedPos.x) / currencyGrid.cellWidth) + 1;
        setIndex = setId;
        return setId;      
    }

    public void OnBuyGift()
    {
       
    }
    public void OnNextGift()
    {
        // Resets the parent's gift wait time and writes the wrapped page back to giftGoodIndex, so
        // manual paging keeps the parent's index in range.
        _Parent.giftwaitTime = 0f;
        _Parent.giftGoodIndex++;
        _Parent.giftGoodIndex= resetPanelGrid(false, 1, _Parent.giftGoodIndex);
    }
    public void OnPreGift()
    {
        _Parent.giftwaitTime = 0f;
        _Parent.giftGoodIndex--;      
        _Parent.giftGoodIndex= resetPanelGrid(false, -1, _Parent.giftGoodIndex);
    }

    public void OnNextGoods()
    {
        isUp = true;
        OnCurtainsMove();
    }

    public void OnPreGoods()
    {
        isUp = false;
        OnCurtainsMove();
    }

    void OnCurtainsMove()
    {        
        curtainAnim.enabled = true;
        curtainAnim.gameObject.SetActive(false);
        curtainAnim.gameObject.SetActive(true);
    }

    public void OnShopItemLayout()
    {
        Vector3 pos = currencyGrid.transform.localPosition;
        float target;
        if (isUp)
        {
            // Four cells per page, rounded up, each page two cell widths wide; e.g. 10 children
            // give 3 pages, so the last page sits 4 cell widths left of the start.
            target = curGridInitPos.x - currencyGrid.cellWidth * 2 * (currencyGrid.transform.childCount / 4 + (currencyGrid.transform.childCount % 4 > 0 ? 1 : 0) - 1);          
            pos.x -= currencyGrid.cellWidth * 2;            
            // A step past the last page clamps to it and returns without touching the switch
            // buttons.
            if (pos.x < target)
            {
                currencyGrid.transform.localPosition = new Vector3(target, pos.y, pos.z); 
                return;
            }
            // Any forward step enables BtnSwitcher[0], and landing exactly on the last page hides
            // BtnSwitcher[1]; the backward branch mirrors this.
            if (BtnSwitcher.Length > 0)
            {
                BtnSwitcher[0].SetActive(true);
                if (pos.x == target)
                {
                    BtnSwitcher[1].SetActive(false);
                }
            }
        }
        else
        {
             target = curGridInitPos.x;
            pos.x += currencyGrid.cellWidth * 2; 
            if (pos.x > target)
            {
                currencyGrid.transform.localPosition = curGridInitPos; 
                return;
            }
            if (BtnSwitcher.Length > 0)
            {
                BtnSwitcher[1].SetActive(true);
                if (pos.x == target)
                {
                    BtnSwitcher[0].SetActive(false);
                }
            }
            
        }            
        currencyGrid.transform.localPosition = pos;
    }
}
