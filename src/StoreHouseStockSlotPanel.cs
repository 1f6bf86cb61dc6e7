/*
 * Keeps a static handle to the stock slot strip, builds its grid on Start and plays the removal
 * sequence when a stock slot finishes. DoFinishAni starts a coroutine that tops up the cell's
 * progress bar if it is not full, then plays the cell's finish animation. The coroutine then drops
 * the cell from the creator's item list and destroys it. It re-indexes the remaining cells and
 * slides them into place, then appends a fresh cell at the end. Event subscriptions made in Start
 * are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class StoreHouseStockSlotPanel : MonoBehaviour
{
	public static StoreHouseStockSlotPanel instance;

	private bool isInit = false;
	
	[SerializeField]
	public GridItemCreator_StoreHouseStock StoreHouseStockCreator;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		StoreHouseManager.OnStoreHouseStockEnds += StoreHouseManager_OnStoreHouseStockEnds;
		StoreHouseManager.OnStoreHouseStockGoods += StoreHouseManager_OnStoreHouseStockEnds;

		InitStockProgress();
	}

	private void StoreHouseManager_OnStoreHouseStockEnds(StoreHouseManager.StockProgress obj)
	{

	}

	public void OnDestroy()
	{
		StoreHouseManager.OnStoreHouseStockEnds -= StoreHouseManager_OnStoreHouseStockEnds;
		StoreHouseManager.OnStoreHouseStockGoods -= StoreHouseManager_OnStoreHouseStockEnds;
	}

	void InitStockProgress()
	{
		StoreHouseStockCreator.CreateGrid(true, true);
		
	}

	public void DoFinishAni(StoreHousePanelCell_Stock storeHousePanelCell_Stock, float finishBySpeedUp)
	{
		StartCoroutine(StartFinishiAnimation(storeHousePanelCell_Stock, finishBySpeedUp));
	}

	IEnumerator StartFinishiAnimation(StoreHousePanelCell_Stock storeHousePanelCell_Stock, float finishBySpeedUp)
	{
		if(finishBySpeedUp < 1)
		{			
			storeHousePanelCell_Stock.Progress.fillAmount = finishBySpeedUp;
			storeHousePanelCell_Stock.ToDestroy();

			// The rest of the fill runs at one unit per second, so a bar at 0.3 fills in 0.7
			// seconds before the finish animation starts.
			float fillTime = 1 - finishBySpeedUp;
			Holoville.HOTween.HOTween.To(storeHousePanelCell_Stock.Progress, fillTime, new Holoville.HOTween.TweenParms().Prop("fillAmount", 1));

			yield return new WaitForSeconds(fillTime);
		}

		storeHousePanelCell_Stock.haveItem.SetActive(false);
		float aniLength = storeHousePanelCell_Stock.PlayFinishAnimation();

		// Removing the cell before the loop below means the loop only indexes and lays out the
		// remaining cells.
		StoreHouseStockCreator.itemList.Remove(storeHousePanelCell_Stock);
		yield return new WaitForSeconds(aniLength);

		Destroy(storeHousePanelCell_Stock.gameObject);

		int i = 0;
		float cellWidth = StoreHouseStockCreator.GridObj.GetComponent<UIGrid>().cellWidth;
		while(i < StoreHouseStockCreator.itemList.Count)
		{
			StoreHousePanelCell_Stock itemObj = StoreHouseStockCreator.itemList[i];
			itemObj.GridItemCellSetUp(i);

			// Cells sit at index times cellWidth along x, so with a width of 100 the cell at index
			// 2 targets x 200. Only cells that are not already there are tweened.
			Vector3 targetPosition = cellWidth * Vector3.right * i;
			if(itemObj.transform.localPosition != targetPosition)
			{
				TweenPosition.Begin(itemObj.gameObject, itemObj.MoveTime, targetPosition).animationCurve = itemObj.MoveCurve;
			}			
			i++;
		}
		
		// Here i equals the list count, so the new cell takes the slot after the last remaining
		// cell. It stays hidden for MoveTime while the others slide.
		StoreHousePanelCell_Stock newItem = StoreHouseStockCreator.CreateSingleItem(i, false, false);
		newItem.gameObject.SetActive(false);

		yield return new WaitForSeconds(newItem.MoveTime);

		newItem.gameObject.SetActive(true);
		Vector3 newTargetPosition = cellWidth * Vector3.right * i;
		newItem.transform.localPosition = newTargetPosition;

		newItem.ShowCreate();
		
	}
}
