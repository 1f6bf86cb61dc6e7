/*
 * Shows TipObj when at least one upgrade can be paid for. The check runs on start and again each
 * time the coin balance changes.
 */
using UnityEngine;
using AlnoLor;

/// <summary>
/// 商城建筑升级提示
/// </summary>
public class MarketJzUpTipAlert : MonoBehaviour
{

    public GameObject TipObj;
    // Use this for initialization
	void Start ()
	{
	    TipObj.SetActive(recalculate());
        SVEngineNotifications.InventoryCurrencyChangedEvent += SVEngineNotifications_InventoryCurrencyChangedEvent;
	}

    void OnDestroy()
    {
         SVEngineNotifications.InventoryCurrencyChangedEvent -= SVEngineNotifications_InventoryCurrencyChangedEvent;   
    }

    void SVEngineNotifications_InventoryCurrencyChangedEvent(string reason, string currency, int amount)
    {
        if (currency == "coin")
        {
            TipObj.SetActive(recalculate());
        }
    }

    /// <summary>
    /// Returns false below prise level 7. Otherwise it returns true if current coins cover the next
    /// upgrade of any shop or house. For example, with 500 coins and a shop whose upgradeConsume is
    /// 400, the tip shows.
    /// </summary>
    private static bool recalculate()
    {
        if (SuperMarketMgr.Instance.curPriseLevel < 7)
        {
            return false;
        }
        int cur = InventoryHelper.Currency.GetCount("coin");
        foreach (var shopData in SuperMarketMgr.Instance.shopDatas)
        {
            if (shopData.CurShopConf != null && cur >= shopData.CurShopConf.upgradeConsume.amount)
            {
                return true;
            }
        } 
        foreach (var houseData in SuperMarketMgr.Instance.houseDatas)
        {
            if (houseData.CurHouseConf != null && cur >= houseData.CurHouseConf.upGradeCost.amount)
            {
                return true;
            }
        }
        return false;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
