/*
 * Fills the shop's scrollable NGUI grids and moves them. Each of the three CreateGrid overloads
 * first empties the currency, big-currency and animal grids, then fills one of them. The contents
 * are buyable animals, purchasable currency and gift cells, or a level-filtered random pick of
 * materials. That pick is cached in curMaterialListShow and reused until a time-up refresh. The
 * list overloads store the owning StorePanel and hook OnDragEnd to the drag panel; resetPanelGrid
 * then snaps that panel to whole cell widths, either after a drag or when OnNextGift/OnPreGift
 * step the parent's gift index with wraparound. OnNextGoods/OnPreGoods set a direction and replay
 * the curtain animation, and OnShopItemLayout pages the material grid two columns per call in that
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;


    public class shopItemCreator : MonoBehaviour
    {
        /// <summary>
        /// Set only by the two list-based CreateGrid overloads; OnDragEnd and the gift navigation
        /// read it, so one of those overloads must run first.
        /// </summary>
        private StorePanel _Parent;
        /// <summary>
        /// Cells by key: the StoreCurrency id in currency mode, the display position in material
        /// mode. Its Count bounds the gift-index wraparound in resetPanelGrid.
        /// </summary>
        public Dictionary<int, shopItemGrid> currencyCellList;
        /// <summary>
        /// Currency ids in creation order, rebuilt by the currency overload.
        /// </summary>
        private List<int> cellKeyList;
        public UIDraggablePanel currencyDragPanel;
        public Transform _transparent;//遮罩
        public GameObject materialCellPrefab;
        public GameObject currencyCellPrefab;
        public GameObject currencyBigCellPrefab;
        public GameObject shopItem;

        public UIGrid currencyGrid;
        public UIGrid currencyBigGrid;
        public UIGrid animalsGrid;
        [HideInInspector]
        public Vector3 dragpanelInitPos = Vector3.one * -1000;
        public UIDragPanelContents scrollableHitZone;//panel

        public Animator curtainAnim;
        /// <summary>
        /// Paging buttons toggled by OnShopItemLayout; once the array is non-empty both index 0 and
        /// index 1 are read, so it needs two entries.
        /// </summary>
        public GameObject[] BtnSwitcher;

        public UISprite[] bgs;
        public UISprite curtitleTxt;

        public GameObject freeGiftPrefab;

        /// <summary>
        /// Level-filtered material groups 1 to 4; the random pick removes chosen items from these
        /// lists.
        /// </summary>
        private List<ShopMaterial> materialGroup1;
        private List<ShopMaterial> materialGroup2;
        private List<ShopMaterial> materialGroup3;
        private List<ShopMaterial> materialGroup4;
        /// <summary>
        /// Material items currently shown, kept across calls so that a plain rebuild shows the same
        /// picks; null or empty forces a new roll.
        /// </summary>
        private List<ShopMaterial> curMaterialListShow;

        /// <summary>
        /// Paging direction for OnShopItemLayout: true moves the grid left by two columns, false
        /// moves it right.
        /// </summary>
        private bool isUp = true;


        /// <summary>
        /// Position the drag panel was last snapped to; resetPanelGrid compares it with the current
        /// position to tell which way a drag went.
        /// </summary>
        private Vector3 dragpanelMovedPos;
        /// <summary>
        /// 1-based cell index of that snapped position, used to build the title sprite name.
        /// </summary>
        private int setIndex;
        /// <summary>
        /// Grid position at the last list CreateGrid call; OnShopItemLayout's paging limits are
        /// measured from it.
        /// </summary>
        private Vector3 curGridInitPos;

        /// <summary>
        /// Rebuilds only the animal grid from TinyFarmManager's buyable list; unlike the list
        /// overloads it does not store the parent or touch the drag panel.
        /// </summary>
        public void CreateGrid(StorePanel parent)
        {
            while (currencyGrid.transform.childCount > 0)
            {
                Transform child = currencyGrid.transform.GetChild(0);
                // Unparenting lowers childCount at once, so the while loop moves on to the next
                // child even if the destroy itself is deferred.
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }
            while (currencyBigGrid.transform.childCount > 0)
            {
                Transform child = currencyBigGrid.transform.GetChild(0);
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }

			List<TinyFarmAnimalsCategory> buyList = TinyFarmManager.GetBuyableAnimalsList();

			while(animalsGrid.transform.childCount > 0)
			{
				NGUITools.Destroy(animalsGrid.transform.GetChild(0).gameObject);
			}
			for(int i = 0; i < buyList.Count; i++){
				TinyFarmAnimalsCategory animalsConfig = buyList[i];

				GameObject cell = NGUITools.AddChild(animalsGrid.gameObject,shopItem);
				cell.GetComponent<TinyFarmShopItem>().Setup(parent.gameObject ,animalsConfig,scrollableHitZone.gameObject);
				// Flags the UIGrid to lay out its children again on its next update.
				animalsGrid.repositionNow = true;

			}
        }

        /// <summary>
        /// Builds one cell per shown currency entry under currencyBigGrid and records each one by
        /// id, leaving currencyGrid empty.
        /// </summary>
        public void CreateGrid(StorePanel parent, List<StoreCurrency> list)
        {
            Debug.Log("CreateGrid : " + list.Count);
            _Parent = parent;
            if (currencyDragPanel != null)
            {
			    if(dragpanelInitPos.x == -1000){
				    dragpanelInitPos = currencyDragPanel.transform.localPosition;
			    }

			    dragpanelMovedPos = dragpanelInitPos;
                // Assigned with '=', so repeated rebuilds replace the handler rather than stacking
                // callbacks.
                currencyDragPanel.onDragFinished = OnDragEnd;
            }
            curGridInitPos = currencyGrid.transform.localPosition;
            while (currencyGrid.transform.childCount > 0)
            {
                Transform child = currencyGrid.transform.GetChild(0);
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }

            while (currencyBigGrid.transform.childCount > 0)
            {
                Transform child = currencyBigGrid.transform.GetChild(0);
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }

			while(animalsGrid.transform.childCount > 0){
				NGUITools.Destroy(animalsGrid.transform.GetChild(0).gameObject);
			}
            int length = list.Count;
            currencyCellList = new Dictionary<int, shopItemGrid>();
            cellKeyList = new List<int>();
            for (int i = 0; i < length; i++)
            {
                // Free-gift entries bypass the cell prefabs and currencyCellList. They are skipped
                // when GoogleSymble.isGoogle is set and shouldHaveVideo returns false; otherwise
                // LoadFreeGift instantiates them.
                if (list[i].type.Equals("freeGift"))
                {

                    if (GoogleSymble.isGoogle && GMGSDKAssist.shouldHaveVideo() == false)
                        continue;
                    LoadFreeGift(list[i]);
                    continue;
                }
                // Gift entries are shown only if IAPManager_New accepts their giftid.
                if (list[i].type.Equals("gift"))
                {
                    //do not show when shopgift group is not in list
                    if (!IAPManager_New.Instance.CheckGiftKey(list[i].giftid))
                    {
                        continue;
                    }
                }


                // Gifts use the big prefab and every other type the normal one, yet both kinds go
                // under currencyBigGrid.
                GameObject item = list[i].type == ("gift") ? currencyBigCellPrefab : currencyCellPrefab;
                GameObject parentObj = currencyBigGrid.gameObject;
                GameObject obj = NGUITools.AddChild(parentObj, item);
                shopItemGrid grid = obj.GetComponent<shopItemGrid>();
                grid.SetGridData(parent, list[i], scrollableHitZone.gameObject);
                // Dictionary.Add throws on a repeated key, so the ids of shown entries must be
                // unique.
                currencyCellList.Add(list[i].id, grid);
                cellKeyList.Add(list[i].id);
            }

            // Repositioning lays out the new cells, including free-gift objects that LoadFreeGift
            // parented to currencyBigGrid.
            UIHelper.ForceRepositionGrid(gameObject, currencyGrid);
            UIHelper.ForceRepositionGrid(gameObject, currencyBigGrid);
        }

        //init a cols
        public void CreateGrid(StorePanel parent, List<ShopMaterial> list, bool TimeUpRefresh = false)
        {
            // Material mode: picks the items to show, or reuses the last pick, then builds one
            // material cell per item in currencyGrid.
            _Parent = parent;
            if (currencyDragPanel != null)
            {
			    if(dragpanelInitPos.x == -1000){
				    dragpanelInitPos = currencyDragPanel.transform.localPosition;
			    }

			    dragpanelMovedPos = dragpanelInitPos;
                currencyDragPanel.onDragFinished = OnDragEnd;
            }

            curGridInitPos = currencyGrid.transform.localPosition;
            while (currencyGrid.transform.childCount > 0)
            {
                Transform child = currencyGrid.transform.GetChild(0);
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }

            while (currencyBigGrid.transform.childCount > 0)
            {
                Transform child = currencyBigGrid.transform.GetChild(0);
                child.parent = null;
                NGUITools.Destroy(child.gameObject);
            }
			
			while(animalsGrid.transform.childCount > 0){
				NGUITools.Destroy(animalsGrid.transform.GetChild(0).gameObject);
			}

            //对不同的组的材质选择几个生成最终显示的材质表	
            if (TimeUpRefresh || curMaterialListShow == null || curMaterialListShow.Count < 1)
            {
                // A new pick is rolled on a time-up refresh or when nothing is cached; otherwise
                // the previous curMaterialListShow is shown again unchanged. Each group keeps only
                // items whose level range covers the player's current level.
                int playerLv = SVLevelManager.Instance.Level;
                materialGroup1 = GetMaterialItemsByID(list, 1, playerLv);
                materialGroup2 = GetMaterialItemsByID(list, 2, playerLv);
                materialGroup3 = GetMaterialItemsByID(list, 3, playerLv);
                materialGroup4 = GetMaterialItemsByID(list, 4, playerLv);

                // Quotas of 7, 2, 2 and 1 cap the pick at 12 items. A group with no eligible items
                // yields null, which the bucketing loop skips.
                List<ShopMaterial> subMaterialGroup1 = GetMaterialItemsByCount(materialGroup1, 7, true);
                List<ShopMaterial> subMaterialGroup2 = GetMaterialItemsByCount(materialGroup2, 2, true);
                List<ShopMaterial> subMaterialGroup3 = GetMaterialItemsByCount(materialGroup3, 2, true);
                List<ShopMaterial> subMaterialGroup4 = GetMaterialItemsByCount(materialGroup4, 1, true);

                // Buckets set the display order: items with both sailtab and discount positive
                // first, then sailtab only, then discount only, then neither; within a bucket the
                // order of groups 1 to 4 is kept.
                List<ShopMaterial> showMaterial_sail_discount = new List<ShopMaterial>();
                List<ShopMaterial> showMaterial_sail = new List<ShopMaterial>();
                List<ShopMaterial> showMaterial_discount = new List<ShopMaterial>();
                List<ShopMaterial> showMaterial_other = new List<ShopMaterial>();
                List<ShopMaterial>[] finalGroup = new List<ShopMaterial>[4] { subMaterialGroup1, subMaterialGroup2, subMaterialGroup3, subMaterialGroup4 };

                for (int vps = 0; vps < 4; vps++) {
                    if (finalGroup[vps] != null) {
                        for (int vpsjj = 0; vpsjj < finalGroup[vps].Count; vpsjj++) {
                            if (finalGroup[vps][vpsjj].sailtab > 0) {
                                if (finalGroup[vps][vpsjj].discount > 0) {
                                    showMaterial_sail_discount.Add(finalGroup[vps][vpsjj]);
                                } else {
                                    showMaterial_sail.Add(finalGroup[vps][vpsjj]);
                                }
                            } else {
                                if (finalGroup[vps][vpsjj].discount > 0) {
                                    showMaterial_discount.Add(finalGroup[vps][vpsjj]);
                                } else {
                                    showMaterial_other.Add(finalGroup[vps][vpsjj]);
                                }
                            }

                        }
                    }
                }


                List<ShopMaterial>[] finalGroup_01 = new List<ShopMaterial>[4] {showMaterial_sail_discount, showMaterial_sail,
                                                                        showMaterial_discount, showMaterial_other };


                // The cached list is cleared in place rather than replaced.
                if (curMaterialListShow == null)
                    curMaterialListShow = new List<ShopMaterial>();
                else
                    curMaterialListShow.Clear();

                // Builds the id record saved under MTRKD; for example, ids 3 and 8 give "_3_8".
                string matsRecordIDss = string.Empty;
                for (int vsz = 0; vsz < finalGroup_01.Length; vsz++) {
                    for (int vszj = 0; vszj < finalGroup_01[vsz].Count; vszj++) {
                        curMaterialListShow.Add(finalGroup_01[vsz][vszj]);
                        // A time-up refresh also writes "unsailed" under a key made from each
                        // newly shown id.
                        if (TimeUpRefresh) {
                            PlayerPrefs.SetString("matesIDssa" + finalGroup_01[vsz][vszj].id, "unsailed");
                        }
                        matsRecordIDss = matsRecordIDss + "_" + finalGroup_01[vsz][vszj].id;
                    }
                }
                PlayerPrefs.SetString("MTRKD", matsRecordIDss);
            } else if (curMaterialListShow == null) {
                curMaterialListShow = list;
            }




            // Keys here are display positions 0 to n-1, not item ids.
            currencyCellList = new Dictionary<int, shopItemGrid>();
            int itemsCount = curMaterialListShow.Count;
            for (int i = 0; i < itemsCount; i++)
            {
                GameObject item = materialCellPrefab;
                GameObject parentObj = currencyGrid.gameObject;
                GameObject obj = NGUITools.AddChild(parentObj, item);
                shopItemGrid grid = obj.GetComponent<shopItemGrid>();
                grid.SetGridData(parent, curMaterialListShow[i], scrollableHitZone.gameObject);
                currencyCellList.Add(i, grid);
            }
            UIHelper.ForceRepositionGrid(gameObject, currencyGrid);
            UIHelper.ForceRepositionGrid(gameObject, currencyBigGrid);
        }

        /// <summary>
        /// Keeps the entries of one group whose MinlimitLv..MaxlimitLv range includes roleLv, with
        /// both ends inclusive; a range of 5 to 10 accepts levels 5 and 10.
        /// </summary>
        private List<ShopMaterial> GetMaterialItemsByID(List<ShopMaterial> datas, int groupId, int roleLv)
        {
            List<ShopMaterial> returnMateriList = new List<ShopMaterial>();
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].group == groupId && roleLv >= datas[i].MinlimitLv && roleLv <= datas[i].MaxlimitLv)
                {
                    returnMateriList.Add(datas[i]);
                    //存储list
                }
            }
            return returnMateriList;
        }

        /// <summary>
        /// Picks itemsCount random entries. With diff set, each pick is removed from datas, so the
        /// caller's list loses those entries and no entry repeats. An empty list returns null.
        /// </summary>
        private List<ShopMaterial> GetMaterialItemsByCount(List<ShopMaterial> datas, int itemsCount, bool diff)
        {
            if (datas.Count < 1) return null;

            int getMatsCount = itemsCount;
            List<ShopMaterial> originMaterials = datas;
            List<ShopMaterial> returnMateriList = null;
            // When the quota covers the whole group, datas itself is returned and only the excess
            // is looped over. Picks then come from and go back into that same list, and each
            // Remove drops the first occurrence. So 5 items with a quota of 7 make 2 passes and
            // still leave 5 items.
            if (itemsCount >= datas.Count) {
                getMatsCount = getMatsCount - datas.Count;
                returnMateriList = datas;
            }
            if (returnMateriList == null) returnMateriList = new List<ShopMaterial>();

            for (int i = 0; i < getMatsCount; i++)
            {
                // With int arguments the upper bound is exclusive, so randPos is always a valid
                // index of the list as it currently stands.
                int randPos = UnityEngine.Random.Range(0, originMaterials.Count);
                returnMateriList.Add(originMaterials[randPos]);
                if (diff)
                {
                    originMaterials.Remove(originMaterials[randPos]);
                }
            }
            return returnMateriList;
        }

        /// <summary>
        /// Runs when a drag ends: snaps the panel to a cell, hides the parent's intro arrow tip and
        /// shows the title sprite for the resulting index, so setIndex 2 shows "txt2".
        /// </summary>
        public void OnDragEnd()
        {
            resetPanelGrid(true);

            // 结束礼包引导clip
            _Parent.IntroArrow.arrowTips.SetActive(false);

			if(curtitleTxt != null){
				curtitleTxt.spriteName = "txt"+setIndex;
			}
        }

        /// <summary>
        /// Returns the 1-based cell index the drag panel is sprung to. With isAuto false it jumps
        /// straight to setId and wraps past either end. With 3 cells, setId 4 becomes 1 at
        /// dragpanelInitPos and setId 0 becomes 3, two cell widths to the left. Wraps spring with
        /// strength 10, ordinary steps with 7.
        /// </summary>
        private int resetPanelGrid(bool isAuto = true, int Movelength = 0, int setId = 0)
        {
            int distance = 0;
            int moveLen = 0;
            if (!isAuto)
            {
                if (Movelength > 0)
                {
                    if (setId > currencyCellList.Count)
                    {
                        setId = 1;
                        SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos, 10);
                    }
                    else
                    {
                        SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos +
                                          Vector3.left * ((setId - 1) * currencyGrid.cellWidth), 7);
                    }
                }
                else
                {
                    if (setId < 1)
                    {
                        //如果在节点0
                        setId = currencyCellList.Count;
                        SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos +
                                          Vector3.left * ((currencyCellList.Count - 1) * currencyGrid.cellWidth), 10);
                    }
                    else
                    {
                        SpringPanel.Begin(currencyDragPanel.gameObject, dragpanelInitPos +
                                          Vector3.left * ((setId - 1) * currencyGrid.cellWidth), 7);
                    }
                }
                dragpanelMovedPos = dragpanelInitPos + Vector3.left * ((setId - 1) * currencyGrid.cellWidth);
                setIndex = setId;
                return setId;
            }

            // The panel sits left of its last snapped point, so the drag went forward; a position
            // beyond the last cell returns 0 and starts no spring.
            if (dragpanelMovedPos.x > currencyDragPanel.transform.localPosition.x)//left
            {
                distance = (int)(dragpanelInitPos - currencyDragPanel.transform.localPosition).x;
                if (distance > currencyGrid.cellWidth *
                    (currencyGrid.transform.childCount - 1))
                {
                    return 0;
                }
                // Snaps forward to the next boundary. With cellWidth 600, an init x of 0 and a
                // current x of -250, distance is 250, the target is -600 and the index is 2.
                moveLen = distance % (int)currencyGrid.cellWidth;
                dragpanelMovedPos = currencyDragPanel.transform.localPosition +
                      Vector3.left * (currencyGrid.cellWidth - moveLen);

            }
            else//Right
            {
                // The drag went back; a position past the start (negative distance) returns 0
                // without a spring.
                distance = (int)(dragpanelInitPos - currencyDragPanel.transform.localPosition).x;
                if (distance < 0)
                {
                    return 0;
                }
                // The net move is distance mod cellWidth to the right, back to the boundary at or
                // before the panel. Distance 1000 with cellWidth 600 moves 400 right, to -600,
                // giving index 2.
                moveLen = (int)currencyGrid.cellWidth - distance % (int)currencyGrid.cellWidth;
                dragpanelMovedPos = currencyDragPanel.transform.localPosition +
                      Vector3.right * (currencyGrid.cellWidth - moveLen);
            }
            SpringPanel.Begin(currencyDragPanel.gameObject,
                              dragpanelMovedPos, 5);
            // Converts the snapped offset into a 1-based cell index.
            setId = (int)((dragpanelInitPos.x - dragpanelMovedPos.x) / currencyGrid.cellWidth) + 1;
            setIndex = setId;
            return setId;
        }

        public void OnBuyGift()
        {
        }

        /// <summary>
        /// Resets the parent's gift timer and advances its gift index; resetPanelGrid wraps the
        /// index and the result is written back.
        /// </summary>
        public void OnNextGift()
        {
            _Parent.giftwaitTime = 0f;
            _Parent.giftGoodIndex++;

            _Parent.giftGoodIndex = resetPanelGrid(false, 1, _Parent.giftGoodIndex);


        }

        /// <summary>
        /// Mirror of OnNextGift that steps backward, wrapping from 1 to the last cell.
        /// </summary>
        public void OnPreGift()
        {
            _Parent.giftwaitTime = 0f;
            _Parent.giftGoodIndex--;

            _Parent.giftGoodIndex = resetPanelGrid(false, -1, _Parent.giftGoodIndex);

        }

        /// <summary>
        /// Sets isUp before replaying the curtain, so a later OnShopItemLayout call pages left.
        /// </summary>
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

        /// <summary>
        /// Deactivating and reactivating the Animator's object restarts it from its default state,
        /// so the clip replays even when it is mid-play.
        /// </summary>
        private void OnCurtainsMove()
        {

            curtainAnim.enabled = true;
            curtainAnim.gameObject.SetActive(false);
            curtainAnim.gameObject.SetActive(true);
        }

        /// <summary>
        /// Pages currencyGrid by two cell widths, clamped between curGridInitPos and the last page.
        /// Pages count four children each, rounded up. With 10 children and cellWidth 200 there are
        /// 3 pages and the limit is 800 left of the start, reached after two steps of 400.
        /// </summary>
        public void OnShopItemLayout()
        {
            Vector3 _p = currencyGrid.transform.localPosition;
            float distence;
            if (isUp)//右向左
            {
                distence = curGridInitPos.x - currencyGrid.cellWidth * 2 * (currencyGrid.transform.childCount / 4 +
                                                                            (currencyGrid.transform.childCount % 4 > 0 ? 1 : 0) - 1);
                _p.x -= currencyGrid.cellWidth * (2);
                // An overshoot clamps to the limit and returns without updating the buttons.
                if (_p.x < distence)
                {
                    _p.x = distence;
                    currencyGrid.transform.localPosition = _p;
                    return;
                }
                if (BtnSwitcher.Length > 0)
                {
                    BtnSwitcher[0].SetActive(true);
                    // Landing exactly on the last page hides button 1.
                    if (_p.x == distence)
                    {
                        BtnSwitcher[1].SetActive(false);
                    }
                }
            }
            else//左向右
            {
                distence = curGridInitPos.x;
                _p.x += currencyGrid.cellWidth * (2);
                // An overshoot past the start snaps back to curGridInitPos and returns without
                // updating the buttons.
                if (_p.x > distence)
                {
                    currencyGrid.transform.localPosition = curGridInitPos;
                    return;
                }
                if (BtnSwitcher.Length > 0)
                {
                    BtnSwitcher[1].SetActive(true);
                    if (_p.x == distence)
                    {
                        BtnSwitcher[0].SetActive(false);
                    }
                }
            }
            currencyGrid.transform.localPosition = _p;
        }

        /// <summary>
        /// Instantiates the free-gift prefab under currencyBigGrid with local position zero and
        /// scale one, so the grid reposition places it. It is not added to currencyCellList, so
        /// gift-index wrapping does not count it.
        /// </summary>
        private void LoadFreeGift(StoreCurrency currencyConfig)
        {
            Debug.Log("LoadFreeGift : " + currencyConfig.payid);
            GameObject currencyObject = (GameObject)Instantiate(freeGiftPrefab);
            currencyObject.transform.parent = currencyBigGrid.transform;
            currencyObject.transform.localPosition = Vector3.zero;
            currencyObject.transform.localScale = Vector3.one;
            currencyObject.GetComponent<ShopFreeGiftItem>().setUp(currencyConfig);
        }
    }
