/*
 * Menu grid cell for one good, built on MarketGoodItem. OnClick handles three states: locked goods
 * only show a toaster, unauthorized goods are bought with coin or premium currency and matching
 * shelf entries are marked authorized, and authorized goods are restocked after checks for storage
 * room and a free stock slot. During the guided tutorial good 3001 becomes authorized locally
 * without any charge. OnClickDelete opens the panel's count selector to remove a chosen amount
 * from storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreHousePanelCell_Menu : MarketGoodItem
{
    public GameObject SelectGuidEffect;

    protected override void Start()
    {
        // Set before base.Start runs so the base setup already sees storage display turned off.
        isShowStorage = false;
        base.Start();
    }

    public override void GridItemCellSetUp(MarketGoodConf item)
    {
        base.GridItemCellSetUp(item);
        SetUp(item);
    }

    public void OnClickStock()
    {
        StoreHouseManager.RaiseStockGoods(m_param);
    }

    protected override void OnClick()
    {

        //如果是引导。不能不授权就入库
        if (FTUEManager.IsOnRails() && cur_conf.id.Equals(3001))
        {
            //这里新手引导还未授权。显示解锁 新手引导内不扣款
            if (!isAuthorize)
            {
                // The toaster is shown only when no InfoToaster instance exists, so repeated
                // clicks don't stack them.
                if (InfoToaster.Instance == null)
                {
                    MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GoodsUnLocked"), 1.5f);
                }
                // Switches the cell to its authorized state in place, swapping the unlock and
                // authorize buttons for the restock one; nothing is saved here.
                isAuthorize = true;
                isLock = false;
                jiesuo.SetActive(false);
                shouquan.SetActive(false);
                jinhuo.SetActive(true);
                authorize.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZAuthorizeText");
                // Green text (41, 212, 0 out of 255) marks the good as authorized.
                authorize.color = new Color(41f / 255f, 212f / 255f, 0);
                StartCoroutine(playLiziEffect());
                return;
            }

        }
        if (isLock)
        {
            if (InfoToaster.Instance == null)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GoodsUnLockedLevelNeed"), 1.5f);
            }

            return;
        }
        //已授权则进行入库操作
        if (isAuthorize)
        {
            // Room check outside the tutorial: stored total plus the amount one restock adds must
            // not exceed capacity. With 45 stored, StockCount 10 and capacity 50, 55 > 50, so the
            // restock is refused and the expand panel opens.
            if (!FTUEManager.IsOnRails() && StoreHouseManager.TotalItemCount + StoreHouseManager.StockCount > StoreHouseManager.GetStorageCountForLevel(-1))
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("StockStorehouseFull"), 1.5f);
                StoreHouseManager.ShowStoreHouseExpandPanel();
                return;
            }
            // When running stocks already fill every unlocked slot, the click is refused.
            if (StoreHouseManager.StoreHouseStockList.Count >= StoreHouseManager.StockUnlockCount)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("StockStoreSlotUsingFull"), 1.5f);
                // The slot expand panel is offered only while more slots remain to unlock.
                if (StoreHouseManager.StockUnlockCount < StoreHouseManager.StockMaxCount)
                {
                    StoreHouseManager.ShowStoreHouseStockExpandPanel();
                }
                return;
            }
            // On success the callback records the good on the storehouse panel, raises the stock
            // event and closes the stock panel if it is open; StockCount is passed as the amount.
            MarketShelf.Restock(cur_conf, () =>
            {
                StoreHousePanel.instance.stockGoodConf = cur_conf;
                StoreHouseManager.RaiseStockGoods(cur_conf);
                if (StoreHouseStockPanel.instance != null)
                {
                    SVUIManager.Instance.CloseDialog(StoreHouseStockPanel.instance.gameObject);
                }
            }, StoreHouseManager.StockCount);
        }
        else
        {
            // authorizeByCoin selects both the currency and its price: "coin" with authorizeCoin,
            // otherwise "key" with authorizeDiamond.
            string currencyType = (cur_conf.authorizeByCoin ? "coin" : "key");
            int price = cur_conf.authorizeByCoin ? cur_conf.authorizeCoin : cur_conf.authorizeDiamond;
            if (InventoryHelper.Currency.GetCount(currencyType) < price)
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("GoodsPrise", "GoodsPrise", price, null, false, currencyType);
                return;
            }
            InventoryHelper.Currency.Remove(currencyType, price);
            if (currencyType.Equals("coin"))
            {
                // Both log calls use page type 2 and id "6"; they differ only in the currency word
                // of the message.
                GameCenter.Instance.SendPageTypeLog(2, 6.ToString(), "商品授权：" + cur_conf.name + ",花费" + price + "金币");
            }
            else
            {
                GameCenter.Instance.SendPageTypeLog(2, 6.ToString(), "商品授权：" + cur_conf.name + ",花费" + price + "现金");
            }
            var MarketCache = LTComm.Singleton<SuperMarketMgr>.Instance;
            // Every shelf entry with this good's id gets this cell as its authorize value.
            List<MarketShelfGoodData> findGoods = MarketCache.shelfGoodsDatas.FindAll(v => v.id == cur_conf.id);
            findGoods.ForEach(i => i.authorize = this);
            // The authorize event is raised before the user data is saved.
            RaiseAuthorize();
            SVGameManager.Instance.SaveUserBlob(true);
        }
    }
    public void OnClickDelete()
    {
        var selector = StoreHousePanel.instance.CountSelector as StoreHouseCountSelector;
        // The callback removes the chosen count from storage. The selector is placed at this
        // cell's position in the selector parent's local space, capped at the stored count and
        // labelled with the good's name.
        selector.ShowCountSelector(count =>
        {
            StoreHouseManager.removeFromStorage(m_param, count);
        }, selector.transform.parent.InverseTransformPoint(this.transform.position),
        StoreHouseManager.HaveStorageCount(m_param),
        m_param.NameForCureentLanguage());
    }

    internal void ShowSelectEffect()
    {
        if (SelectGuidEffect != null)
        {
            SelectGuidEffect.SetActive(true);
        }
    }
}
