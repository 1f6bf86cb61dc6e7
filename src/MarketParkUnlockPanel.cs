/*
 * Confirms unlocking one parking slot, showing the required market level and the cost from the
 * config at the park's current level. Any ClickNewOperation raised after Start destroys the panel.
 * OnUnlock repeats the previous-slot and level checks. If the player holds enough currency, it
 * sends a request and applies the cost locally only in the success callback.
 */
using LTComm;
using AlnoLor;
using UnityEngine;

public class MarketParkUnlockPanel : MonoBehaviour
{
    private Park parkData;
    private ParkConf parkConf;

    public UILabel lblCondition;
    public UISprite iconCost;
    public UILabel lblCost;

    void Start()
    {
        MarketNotifications.ClickNewOperation += ClickNewOperationCallback;
    }

    private void ClickNewOperationCallback()
    {
        Object.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        MarketNotifications.ClickNewOperation -= ClickNewOperationCallback;
    }

    public void SetUp(Park park)
    {
        if (park != null)
        {
            parkData = park;
			// The cost and condition come from the config at the park's current level, read once
			// here.
			parkConf = MarketConfManager.instance.GetParkConf(park.id, park.level);
            updateMsg();
        }
    }

    private void updateMsg()
    {
        lblCondition.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockCondition"), parkConf.upgradeMarketLevel);
        lblCost.text = parkConf.upgradeCurrency.amount.ToString();
        iconCost.SetSprite(parkConf.upgradeCurrency.Icon, true, false, true, null);
    }

    private void OnUnlock()
    {
        if (!LTComm.Singleton<ParkSystemManager>.Instance.PrevParkUnlock(parkData.id))
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockTip_1"), 1.5f, false);
        }
        else if ((int)LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel < parkConf.upgradeMarketLevel)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockTip_2"), 1.5f, false);
        }
        else if(InventoryHelper.Currency.GetCount(parkConf.upgradeCurrency.key) >= parkConf.upgradeCurrency.amount)
        {
            FmRequest.SendWithReconnect(657753u, 657753, delegate(int p)
            {
                // The key is tested for "coin" before "key", so a key containing both is counted
                // as coin. A key containing neither only has the currency removed.
                if (parkConf.upgradeCurrency.key.Contains("coin"))
                {
                    LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeCoin += parkConf.upgradeCurrency.amount;
                }
                else if (parkConf.upgradeCurrency.key.Contains("key"))
                {
                    LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeKey += parkConf.upgradeCurrency.amount;
                }
                InventoryHelper.Currency.Remove(parkConf.upgradeCurrency.key, parkConf.upgradeCurrency.amount, "UnlockPark");
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockTip_3"), 1.5f, false);
                // Destroyed only after the server callback; if the request does not answer, the
                // panel stays open.
                Object.Destroy(gameObject);

            }, null, "i", new object[] { parkData.id });
        }
        else
        {
			SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, parkConf.upgradeCurrency.amount, null, false, parkConf.upgradeCurrency.key);
            // The HUD disperse tween is raised again only when a CharacterConfirm instance exists
            // at this point.
            if(CharacterConfirm.instance != null)
                MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }
    }
}
