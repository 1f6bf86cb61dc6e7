/*
 * Builds a horizontally paged strip of shop tabs. CreateGrid clears the grid and then adds one
 * cell per inner currency list; that cell's shopItemCreator fills itself from the list. The drag
 * panel snaps to whole cell widths after a drag or when OnNextGift/OnPreGift step the parent's
 * gift index. The snapping and wraparound arithmetic is the same as in shopItemCreator.
 */
using System.Collections.Generic;
using UnityEngine;
public class shopItemCreatorMaker : MonoBehaviour {
	private StorePanel _Parent;
	/// <summary>
	/// Tab creators keyed by position 0 to n-1; Count bounds the gift-index wraparound.
	/// </summary>
	public Dictionary<int, shopItemCreator> tabCellList;
	public UIDraggablePanel TabDragPanel;

	public GameObject tabCellPrefab;
	public GameObject tabpayCellPrefab;
	public UIGrid currencyGrid;

	private Vector3 curGridInitPos;
	private Vector3 dragpanelInitPos;

	private Vector3 dragpanelMovedPos;
	private int setIndex;

	public void CreateGrid(StorePanel parent, List<List<StoreCurrency>> list){
		_Parent = parent;
		if (TabDragPanel != null) {
			// Captured fresh on every call, unlike shopItemCreator's one-time capture, so snapping
			// measures from wherever the panel sits when the tabs are built.
			dragpanelInitPos = TabDragPanel.transform.localPosition;
			dragpanelMovedPos = dragpanelInitPos;
			TabDragPanel.onDragFinished = OnDragEnd;
		}
		curGridInitPos = currencyGrid.transform.localPosition;
		while(currencyGrid.transform.childCount > 0) {
			Transform child = currencyGrid.transform.GetChild(0);
			// Unparenting lowers childCount at once, so the loop moves on to the next child.
			child.parent = null;
			NGUITools.Destroy(child.gameObject);
		}
		int length = list.Count;
		tabCellList = new Dictionary<int, shopItemCreator>();
		for (int i = 0; i < list.Count; i++) {
			List<StoreCurrency> currencyConfigs = list[i];
			GameObject item = null;
					item = NGUITools.AddChild(currencyGrid.gameObject, tabpayCellPrefab);
			shopItemCreator grid = item.GetComponent<shopItemCreator>();
			// Each tab runs the currency overload, which also hooks that tab's own drag panel when
			// it has one.
			grid.CreateGrid(parent, currencyConfigs);
			tabCellList.Add(i, grid);
		}
		UIHelper.ForceRepositionGrid(gameObject, currencyGrid);
	}
	
	public void OnDragEnd() {
		resetPanelGrid();
	}
	
	/// <summary>
	/// Returns the 1-based tab index after snapping. With isAuto false it jumps to setId, wrapping
	/// past the last tab to 1 and from below 1 to the last tab. With isAuto true it snaps a
	/// finished drag to a boundary in the drag direction and returns 0 when the drag went beyond
	/// either end.
	/// </summary>
	private int resetPanelGrid(bool isAuto = true, int Movelength = 0, int setId = 0) {
		int distance = 0;
		int moveLen = 0;
		if (!isAuto) {
			if (Movelength > 0) {
				if (setId > tabCellList.Count) {
					setId = 1;
					SpringPanel.Begin(TabDragPanel.gameObject, dragpanelInitPos, 10);
				}else {
					SpringPanel.Begin(TabDragPanel.gameObject, dragpanelInitPos +
					                      Vector3.left * ((setId - 1)*currencyGrid.cellWidth), 7);
				}
			}else {
				if (setId < 1) {
					//如果在节点0
					setId = tabCellList.Count;
					SpringPanel.Begin(TabDragPanel.gameObject, dragpanelInitPos +
					                      Vector3.left * ((tabCellList.Count - 1)*currencyGrid.cellWidth), 10);
				}else {
					SpringPanel.Begin(TabDragPanel.gameObject, dragpanelInitPos +
					                      Vector3.left * ((setId - 1)*currencyGrid.cellWidth), 7);
				}
			}
			dragpanelMovedPos = dragpanelInitPos + Vector3.left * ((setId - 1)*currencyGrid.cellWidth);
			setIndex = setId;
			return setId;
		}
		
		if (dragpanelMovedPos.x > TabDragPanel.transform.localPosition.x)//left
		{
			distance = (int)(dragpanelInitPos - TabDragPanel.transform.localPosition).x;
			if (distance > currencyGrid.cellWidth *
			    (currencyGrid.transform.childCount - 1))
			{
				return 0;
			}
			moveLen = distance % (int)currencyGrid.cellWidth;
			dragpanelMovedPos = TabDragPanel.transform.localPosition +
				Vector3.left * (currencyGrid.cellWidth - moveLen);
			
		}else//Right
		{
			distance = (int)(dragpanelInitPos - TabDragPanel.transform.localPosition).x;
			if (distance < 0)
			{
				return 0;
			}
			moveLen = (int)currencyGrid.cellWidth - distance % (int)currencyGrid.cellWidth;
			dragpanelMovedPos = TabDragPanel.transform.localPosition +
				Vector3.right * (currencyGrid.cellWidth - moveLen);
		}
		SpringPanel.Begin(TabDragPanel.gameObject,
		                  dragpanelMovedPos, 5);
		setId = (int)((dragpanelInitPos.x - dragpanelMovedPos.x) / currencyGrid.cellWidth) + 1;
		setIndex = setId;
		return setId;
	}
	/// <summary>
	/// Resets the parent's gift timer and advances its index; the wrapped result is written back to
	/// the parent.
	/// </summary>
	public void OnNextGift() {
		_Parent.giftwaitTime = 0f;
		_Parent.giftGoodIndex ++;
		
		_Parent.giftGoodIndex = resetPanelGrid(false, 1, _Parent.giftGoodIndex);
		
		
	}
	
	/// <summary>
	/// Steps the index back, wrapping from 1 to the last tab.
	/// </summary>
	public void OnPreGift() {
		_Parent.giftwaitTime = 0f;
		_Parent.giftGoodIndex --;
		
		_Parent.giftGoodIndex = resetPanelGrid(false , -1, _Parent.giftGoodIndex);
		
	}
}
