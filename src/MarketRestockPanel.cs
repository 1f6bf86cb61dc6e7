/*
 * Builds the restock dialog for one shelf and keeps its currency and shelf labels current. Start
 * lists the shelf's goods as cards in the grid, shows the decoration matching the shelf kind, and
 * fills the labels. ResourceChangedCallback is subscribed in Start and removed in OnDestroy, so
 * the coin and key labels refresh while the panel is alive. The static Instance is set in Awake
 * and cleared in OnDestroy. Callers toggle card input with OnConfirmRestockOrUnlockPrise and then
 * OnConfirmRestockOrUnlockPriseEnd, and Close shuts the dialog and shows restock progress when the
 * shelf is restocking.
 */
using System;
using System.Collections.Generic;

using Holoville.HOTween;

using LTComm;

using UnityEngine;


public class MarketRestockPanel : MonoBehaviour
{
    public UILabel desc;
    public GameObject dragPanel;
    public UIGrid grid;
    public SVSnappedPanel snappedPanel;
    public GameObject scrollHitZone;
    private bool draging;
    public GameObject goodPrefab;
    public GameObject biggui;
    public GameObject lenggui;
    public GameObject lingshi;
    public GameObject riyongpin;
    public GameObject shuiguo;
    public UILabel dimond;
    public UILabel coin;
    public MarketShelf shelf;
    public static MarketRestockPanel Instance;
    public MarketGoodItem CurClickRestoreGood;
    public UILabel restockNumLabel;
    public UILabel levelLabel;
    /// <summary>
    /// Holds every card created in Start. OnDestroy sets it to null, which the toggle methods check
    /// for.
    /// </summary>
    private List<MarketGoodItem> goodItems = new List<MarketGoodItem>();
    /// <summary>
    /// Grid slot a selected card is tweened into. A card at this index needs no grid offset.
    /// </summary>
    [HideInInspector]
    public int targetPosIndex = 3;
    /// <summary>
    /// Horizontal distance in local units between neighbouring cards, used to convert an index
    /// difference into a grid shift.
    /// </summary>
    float gridOffsetX = 225f;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SVEngineNotifications.ResourceChanged += ResourceChangedCallback;

        // During the rails tutorial the dialog scrim and every child collider are disabled, so the
        // panel cannot be dismissed or tapped.
        if (FTUEManager.IsOnRails())
        {
            base.GetComponent<SVDialog>().dialogScrim.GetComponent<BoxCollider>().enabled = false;
            Collider[] collider = this.GetComponentsInChildren<Collider>();
            foreach (Collider c in collider)
            {
                c.enabled = false;
            }
        }

        desc.text = shelf.shelfConf.name;

        MarketHudTween.RaiseTween(HUDTweenType.disperse);

        // 显示广告
        GMGSDKAssist.ShowCommonDomobVideo(4, null, string.Empty);


        // Cards with storage come first, then the rest unless the config hides them. Each group
        // keeps the order of shelf.goods.
        if (shelf.goods.Count > 0)
        {
            List<MarketGoodConf> in_store_house = new List<MarketGoodConf>();
            List<MarketGoodConf> in_sale_gooods = new List<MarketGoodConf>();
            foreach (MarketGoodConf item in shelf.goods)
            {
                if (StoreHouseManager.IsHaveStorage(item))
                {
                    in_store_house.Add(item);
                }
                else
                {
                    in_sale_gooods.Add(item);
                }
            }

            List<MarketGoodConf> to_show_goods = new List<MarketGoodConf>();
            foreach (MarketGoodConf item in in_store_house)
            {
                to_show_goods.Add(item);
            }
            if (!GlobalConfigSingleton.config.IsHideShelfStock)
            {
                foreach (MarketGoodConf item in in_sale_gooods)
                {
                    to_show_goods.Add(item);
                }
            }
            foreach (MarketGoodConf item in to_show_goods)
            {
                GameObject go = NGUITools.AddChild(grid.gameObject, goodPrefab);
                MarketGoodItem good = go.GetComponent<MarketGoodItem>();
                goodItems.Add(good);

                good.shelf = shelf;
                good.SetUp(item, SuperMarketMgr.GetGoodData2ShelfData(item.id, shelf.shelfConf.id));

                // 为滑动静止松开手导致选中商品的触摸被舍弃添加模拟触摸事件
                UIForwardEvents forward = good.GetComponent<UIForwardEvents>();
                if (forward != null)
                {
                    forward.target = scrollHitZone;
                }
            }

            // Reposition lays the new children out in the grid. Without it the added cards would
            // sit unarranged.
            grid.Reposition();
        }

        

        // Each shelf kind activates one decoration: 1 lenggui, 2 biggui, 3 lingshi, 4 riyongpin, 5
        // shuiguo. Any other kind shows none.
        if (shelf.shelfOffer.kind == 1)
        {
            lenggui.SetActive(true);
        }

        if (shelf.shelfOffer.kind == 2)
        {
            biggui.SetActive(true);
        }

        if (shelf.shelfOffer.kind == 4)
        {
            riyongpin.SetActive(true);
        }

        if (shelf.shelfOffer.kind == 3)
        {
            lingshi.SetActive(true);
        }

        if (shelf.shelfOffer.kind == 5)
        {
            shuiguo.SetActive(true);
        }

        updateMsg();
        RefreshShelfState();
    }

    void ResourceChangedCallback(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow)
    {
        // Only coin and key changes matter, because those are the only two counts this panel
        // shows.
        if (itemName.Equals("coin") || itemName.Equals("key"))
        {
            updateMsg();
        }
    }

    void updateMsg()
    {
        dimond.text = InventoryHelper.Currency.GetCount("key").ToString();
        coin.text = InventoryHelper.Currency.GetCount("coin").ToString();
    }

    void OnOpenStoreCoin()
    {
        MarketHud.Instance.OnShopCoinButtonClick();
    }

    void OnOpenStoreKey()
    {
        MarketHud.Instance.OnShopKeyButtonClick();
    }

    public void Close()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);

        // Only a shelf in the Restock state gets the follow-up: a new-operation notification, the
        // progress display and a skill tip offset by (-13, 45, 0).
        if (shelf.shelfOffer.state == MarketShelfState.Restock)
        {
            MarketNotifications.RaiseClickNewOperation();
            //显示进货时间
            shelf.ShowRestockProgress();
            MarketHud.Instance.ShowSkillInfoTips(shelf.shanXingPos.gameObject,SkillEffectType.JinhuoShijian, new Vector3(-13, 45, 0));
        }
    }

    void OnDestroy()
    {
        SVEngineNotifications.ResourceChanged -= ResourceChangedCallback;
        Instance = null;

        // The dispersed HUD is restored only when no store-house panel is open, so that panel
        // keeps the HUD as it needs it.
        if (StoreHousePanel.instance == null)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        goodItems.Clear();
        goodItems = null;
    }

    /// <summary>
    /// Looks for the first good at index 3 or higher whose unlock prise is above the current prise,
    /// falling back to targetPosIndex. It then tweens the grid left over one second. For example, a
    /// match at index 5 with targetPosIndex 3 moves x by 225 × 2 = 450 units. With no match the
    /// offset is zero.
    /// </summary>
    private void adjustGoodsCardPosition()
    {
        int targetSelectIndex = targetPosIndex;
        for (int i = 0; i < shelf.goods.Count; i++)
        {
            if (i >= 3 && isCanAuthorize(shelf.goods[i]))
            {
                targetSelectIndex = i;
                break;
            }
        }
        Vector3 origin = grid.transform.localPosition;
        Vector3 target = new Vector3(grid.transform.localPosition.x - gridOffsetX * (targetSelectIndex - targetPosIndex), grid.transform.localPosition.y, grid.transform.localPosition.z);
        HOTween.To(grid.transform, 1.0f, "localPosition", target);
    }

    bool isCanAuthorize(MarketGoodConf goodsConf)
    {
        MarketShelfGoodData geiudata = SuperMarketMgr.GetGoodData2ShelfData(goodsConf.id, shelf.shelfId);
        // True when the good's unlock prise is above the player's current prise. For example,
        // unlockPrise 50 against mPrise 30 gives true.
        return goodsConf.unlockPrise > SuperMarketMgr.Instance.mPrise;
    }

    public void OnConfirmRestockOrUnlockPrise()
    {
        // After OnDestroy goodItems is null, so a late confirm callback returns here instead of
        // throwing.
        if (goodItems == null) { return; }

        for (int i = 0; i < goodItems.Count; i++)
        {
            goodItems[i].GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void OnConfirmRestockOrUnlockPriseEnd()
    {
        if (goodItems == null) { return; }

        for (int i = 0; i < goodItems.Count; i++)
        {
            goodItems[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Shows the shelf level formatted through the localized "ZLevel" string, plus the shelf's
    /// restock count. Each label is optional and skipped when unassigned.
    /// </summary>
    public void RefreshShelfState()
    {
        if (levelLabel != null)
        {
            levelLabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), (int)shelf.shelfOffer.level);
        }

        if (restockNumLabel != null)
        {
            restockNumLabel.text = shelf.shelfConf.restockNum.ToString();
        }
    }
}
