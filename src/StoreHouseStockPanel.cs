/*
 * Dialog that lists stored goods in a grid and shows storage used against capacity. Awake
 * publishes the instance in a static field and disperses the HUD. Start clicks the default tab,
 * fills the count and subscribes to four StoreHouseManager events, each of which refreshes the
 * count label; OnDestroy removes them. The tab handlers rebuild the storage grid, either for one
 * kind or with -1, and the expand button opens the storage expand panel.
 */
using UnityEngine;

public class StoreHouseStockPanel : MonoBehaviour
{
    [SerializeField]
    public GridItemCreator_StoreHouseStorage StoreHouseStorageCreator;
    public StoreHouseCountSelector CountSelector;

    public GameObject DefaultSelectTab;

    public UILabel StorageCountText;

    /// <summary>
    /// Set in Awake; storage cells take the count selector from it, and menu cells close this
    /// dialog through it.
    /// </summary>
    public static StoreHouseStockPanel instance;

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
        // Starting a stock reuses the stock-ends handler, so the count refreshes in both cases.
        StoreHouseManager.OnStoreHouseStockGoods += StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseExpand += StoreHouseManager_OnStoreHouseExpand;
    }

    private void StoreHouseManager_OnStoreHouseExpand()
    {
        RefreshStorageCount();
    }

    void StoreHouseManager_OnStoreHouseStockEnds(StoreHouseManager.StockProgress obj)
    {
        RefreshStorageCount();
    }

    void StoreHouseManager_OnStoreHouseStorageCountChange(StoreHouseManager.StoreHouseGoods arg1, int arg2)
    {
        RefreshStorageCount();
    }

    private void RefreshStorageCount()
    {
        if (StorageCountText != null)
        {
            StorageCountText.text = StoreHouseManager.TotalItemCount + "/" + StoreHouseManager.GetStorageCountForLevel(-1);
        }
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public void OnDestroy()
    {
        // The HUD is reset only when no StoreHousePanel instance is set, so the main storehouse
        // panel keeps the dispersed HUD.
        if (StoreHousePanel.instance == null)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        StoreHouseManager.OnStoreHouseStorageCountChange -= StoreHouseManager_OnStoreHouseStorageCountChange;
        StoreHouseManager.OnStoreHouseStockEnds -= StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseStockGoods -= StoreHouseManager_OnStoreHouseStockEnds;
        StoreHouseManager.OnStoreHouseExpand -= StoreHouseManager_OnStoreHouseExpand;
    }
    [SerializeField]
    public void UpdateItemForType(int kind)
    {
        StoreHouseStorageCreator.UpdateParam(kind);
        StoreHouseStorageCreator.CreateGrid(true);
    }


    public void OnTabStorageClicked()
    {
        // Passes -1 instead of a kind and an extra true to CreateGrid.
        StoreHouseStorageCreator.UpdateParam(-1);
        StoreHouseStorageCreator.CreateGrid(true, true);
    }

    public void OnExpandStorageAmountClicked()
    {
        StoreHouseManager.ShowStoreHouseExpandPanel();
    }
}
