/*
 * Button that shows what the next stock slot costs and buys it. refresh looks up the slot config
 * whose index equals the current unlocked count and shows either the cost item with its amount or
 * the free badge; it reruns whenever a slot unlocks. A click checks and spends the config's
 * currency, then asks the manager to add a slot.
 */
using UnityEngine;


/// <summary>
/// 扩充格子UI项
/// </summary>
public class StoreHouseSlotExpandItem : MonoBehaviour
{

    public GameObject free;
    public GameObject cost;

    public UILabel countText;
    public UISprite itemSp;

    private StoreHouseManager.StockSlotConfig config;


    private void Start()
    {
        StoreHouseManager.OnStoreHouseStockSlotUnlock += StoreHouseManager_OnStoreHouseStockSlotUnlock;
        refresh();
    }

    public void OnDestroy()
    {
        StoreHouseManager.OnStoreHouseStockSlotUnlock -= StoreHouseManager_OnStoreHouseStockSlotUnlock;
    }

    private void StoreHouseManager_OnStoreHouseStockSlotUnlock(int obj)
    {
        refresh();
    }

    private void refresh()
    {
        // With 2 slots unlocked, the config with index 2 describes the next slot; if none matches,
        // the free badge shows.
        config = MarketConfManager.instance.marketStockSlotConfig.Find(f => f.index == StoreHouseManager.StockUnlockCount);
        if (config != null && !config.isFree)
        {
            cost.SetActive(true);
            free.SetActive(false);
            countText.text = "x" + config.unlockCount;
            itemSp.spriteName = config.unlockItem;
        }
        else
        {
            cost.SetActive(false);
            free.SetActive(true);
        }
    }


    /// <summary>
    /// 增加仓库Item
    /// </summary>
    public void OnClickAddStockSlot()
    {
        // With no config the click does nothing; a free config still goes through the currency
        // check using its unlockItem and unlockCount.
        if (config == null)
        {
            return;
        }
        if (InventoryHelper.Currency.GetCount(config.unlockItem) < config.unlockCount)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("AddStockSlot", "AddStockSlot", config.unlockCount, null, false, config.unlockItem);
            return;
        }
        InventoryHelper.Currency.Remove(config.unlockItem, config.unlockCount);
        StoreHouseManager.AddStockSlot();
    }


}
