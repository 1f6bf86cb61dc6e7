/*
 * Main storehouse dialog that lists goods by kind in a menu grid and shows storage used against
 * capacity. Awake publishes the instance in a static field and disperses the HUD. Start clicks the
 * default tab, fills the count label and subscribes to four StoreHouseManager events, each of
 * which refreshes the count; OnDestroy removes the same handlers. SelectItem points the default
 * tab at an item's kind and, a few frames later, highlights the matching menu cell and scrolls the
 * panel to it.
 */
using UnityEngine;

public class StoreHousePanel : MonoBehaviour
{
    [SerializeField]
    public GridItemCreator_StoreHouseStock StoreHouseStockCreator;
    public GridItemCreator_StoreHouseMenu StoreHouseMenuCreator;
    [SerializeField]
    public StoreHouseCountSelector CountSelector;

    public GameObject DefaultSelectTab;

    public UILabel StorageCountText;

    /// <summary>
    /// Set in Awake; menu cells reach the count selector and stockGoodConf through it.
    /// </summary>
    public static StoreHousePanel instance;

    /// <summary>
    /// Indexed 0 to 4 in RefreshStorageCount, so it needs at least five entries.
    /// </summary>
    public GameObject[] RedPoint;

    [HideInInspector]
    public MarketGoodConf stockGoodConf;

    /// <summary>
    /// Indexed by MarketGoodConf.kind in SelectItem, so each kind in use needs an entry here.
    /// </summary>
    public GameObject[] ItemTable;

    public void Awake()
    {
        instance = this;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }

    public void Start()
    {
        DefaultSelectTab.SendMessage("OnClick");
        RefreshStorageCount();
        StoreHouseManager.OnStoreHouseStorageCountChange += StoreHouseManager_OnStoreHouseStorageCountChange;
        StoreHouseManager.OnStoreHouseStockEnds += StoreHouseManager_OnStoreHouseStockEnds;
        // Starting a stock reuses the stock-ends handler, so the count label refreshes in both
        // cases.
        StoreHouseManager.OnStoreHouseStockGoods += StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseExpand += StoreHouseManager_OnStoreHouseExpand;
        InitStockProgress();
    }

    private void StoreHouseManager_OnStoreHouseExpand()
    {
        RefreshStorageCount();
    }

    void StoreHouseManager_OnStoreHouseStockEnds(StoreHouseManager.StockProgress obj)
    {
        RefreshStorageCount();
        InitStockProgress();
    }

    void StoreHouseManager_OnStoreHouseStorageCountChange(StoreHouseManager.StoreHouseGoods arg1, int arg2)
    {
        RefreshStorageCount();
    }

    public void RefreshStorageCount()
    {
        if (StorageCountText != null)
        {
            // Shown as used over capacity, for example "12/50".
            StorageCountText.text = StoreHouseManager.TotalItemCount + "/" + StoreHouseManager.GetStorageCountForLevel(-1);
        }
        // Five kinds are checked; red point i reflects kind i + 1, so RedPoint[0] belongs to kind
        // 1.
        for (int i = 0; i < 5; i++)
        {
            CheckRedpointActive(i);
        }
    }

    private void CheckRedpointActive(int kind)
    {
        // The red point is lit when HaveStorageCountByKind returns false for that kind.
        RedPoint[kind].SetActive(!StoreHouseManager.HaveStorageCountByKind(kind + 1));
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public void OnDestroy()
    {
        // The HUD reset is skipped while a MarketRestockPanel instance exists.
        if (MarketRestockPanel.Instance == null)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        StoreHouseManager.OnStoreHouseStorageCountChange -= StoreHouseManager_OnStoreHouseStorageCountChange;
        StoreHouseManager.OnStoreHouseStockEnds -= StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseStockGoods -= StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseExpand -= StoreHouseManager_OnStoreHouseExpand;

    }

    private void InitStockProgress()
    {
    }

    public void UpdateItemForType(int kind)
    {

        // The menu grid is rebuilt with the new kind as its parameter.
        StoreHouseMenuCreator.UpdateParam(kind);
        StoreHouseMenuCreator.CreateGrid(true);

    }


    public void ShowStorage()
    {
        StoreHouseManager.ShowStoreHouseStockPanel();
    }


    public void SelectItem(MarketGoodConf cur_conf)
    {
        // Only the reference changes; Start sends OnClick to whichever tab is set, so this picks
        // the opened tab when it runs before Start.
        DefaultSelectTab = ItemTable[cur_conf.kind];
        // After two frames the cell whose config id matches is looked up in the rebuilt grid and
        // its select effect is shown.
        CoroutineHelper.StartYieldWaitFramesCallback(2, () =>
        {
            StoreHousePanelCell_Menu curCell = StoreHouseMenuCreator.itemList.Find(a => a.cur_conf.id == cur_conf.id);
            curCell.ShowSelectEffect();
        });

        // After five frames the cell is looked up again and the draggable panel around the grid is
        // sprung so that the cell is centred.
        CoroutineHelper.StartYieldWaitFramesCallback(5, () =>
        {
            StoreHousePanelCell_Menu curCell = StoreHouseMenuCreator.itemList.Find(a => a.cur_conf.id == cur_conf.id);
            UIDragPanelHelper.SpringPanelItemCenter(StoreHouseMenuCreator.GridObj.GetComponentInParent<UIDraggablePanel>(), curCell.transform, 10, true);
        });
    }
}
