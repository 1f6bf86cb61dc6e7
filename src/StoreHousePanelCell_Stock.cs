/*
 * Grid cell for one stock slot, parameterized by slot index. Setup binds the cell to the
 * StockProgress at that index when one exists. Update then refreshes the countdown, progress fill,
 * speed-up price and a randomly timed drop animation every frame until the cell unregisters. The
 * stock-goods event fills the cell whose index is the last in the stock list, and the stock-ends
 * event clears the matching cell and hands it to the parent StoreHouseStockSlotPanel for its
 * finish animation. A stock can be sped up with premium currency through a confirm dialog, or
 * shortened by watching a video.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class StoreHousePanelCell_Stock : GridItemCreatorCellBase<int>, IComparable<StoreHousePanelCell_Stock>
{
    /// <summary>
    /// The first delay is a random value minus min, so the first drop can come sooner; later delays
    /// use the full random range.
    /// </summary>
    public RangeFloat dropAniDelay;
    public Animation dropAnimation;
    public GameObject haveItem;
    //显示货物
    public GameObject emptyItem;
    //空货物

    public UILabel Text;

    public UILabel SpUpText;

    public UISprite Sp;

    /// <summary>
    /// Every sprite here gets the same good icon as Sp.
    /// </summary>
    public UISprite[] Sps;//出现时候播放的雷达

    public UISprite Progress;

    public UILabel stockCountText;

    public GameObject skillTipsContainer;

    /// <summary>
    /// Once true, Update stops refreshing and both handlers are gone; it is set by OnDestroy or
    /// ToDestroy and never cleared.
    /// </summary>
    private bool UnRegistered;

    /// <summary>
    /// Null means the slot is empty, and the empty-item object is shown instead.
    /// </summary>
    private StoreHouseManager.StockProgress stock;

    /// <summary>
    /// Computed on each Refresh and used as the price in OnClickUpgrade.
    /// </summary>
    private int upSpeedCost = 0;

    public GameObject videoObj;

    public override void GridItemCellSetUp(int slot)
    {
        base.GridItemCellSetUp(slot);
        // Slots past the end of the stock list keep stock null and show as empty.
        if (slot < StoreHouseManager.StoreHouseStockList.Count)
            stock = StoreHouseManager.StoreHouseStockList[slot];
        Refresh();
    }
    /// <summary>
    /// Update passes false, so only setup and the stock-goods event reassign the icon sprites.
    /// </summary>
    private void Refresh(bool init = true)
    {
        if (stockCountText != null)
        {
            stockCountText.text = StoreHouseManager.StockCount.ToString();
        }

        bool haveStock = stock != null;
        haveItem.SetActive(haveStock);
        emptyItem.SetActive(!haveStock);


        if (haveStock)
        {
            int timeLeft = (int)stock.StockEndLeftSec;
            if (Progress != null && stock.finishBySpeedUp == 1)
            {
                // The fill is elapsed time over total; with 600 total and 150 left it is 0.75. It
                // updates only while finishBySpeedUp equals 1.
                Progress.fillAmount = (stock.StockCostTimeSec - stock.StockEndLeftSec) / stock.StockCostTimeSec;
            }
            string timeString = SVTime.SecondsAsFormattedString(timeLeft, int.MaxValue, "dhms%");
            if (GameCenter.Instance.GameLanguage != SystemLanguage.Chinese)
            {
                // Non-Chinese languages get h/m/s units. The longer unit words are collapsed
                // first, so the later single-character replacements cover both forms.
                timeString = timeString.Replace("小时", "时").Replace("分钟", "分").Replace("时", "h").Replace("分", "m").Replace("秒", "s");
            }
            Text.text = timeString;
            // Up to an hour, the price is one per started 10 minutes: 59 s costs 1 and 3600 s
            // costs 7. Above an hour it is 7 plus one per full 30 minutes past the hour: 5400 s
            // costs 8.
            if (timeLeft <= 3600)
            {
                upSpeedCost = timeLeft / 600 + 1;
            }
            else
            {
                upSpeedCost = 7 + (timeLeft - 3600) / 1800;
            }
            if (SpUpText != null)
            {
                SpUpText.text = upSpeedCost.ToString();
            }
            UpdateDrop();
        }
        if (init && haveStock)
        {
            MarketGoodConf curMarketGoods = stock.GetGoods();
            Sp.spriteName = curMarketGoods.IconForCurrentLanguage();
            foreach (UISprite sm in Sps)
            {
                sm.spriteName = curMarketGoods.IconForCurrentLanguage();
            }


        }
    }

    private void UpdateDrop()
    {
        // -1 marks the first call; the clip is sampled at its end so the cell shows the final pose
        // before the first drop plays.
        if (dropTime == -1)
        {
            dropTime = dropAniDelay.getRandom() - dropAniDelay.min;
            if (dropAnimation != null)
            {
                dropAnimation.clip.SampleAnimation(dropAnimation.gameObject, dropAnimation.clip.length);
            }
        }
        // The delay counts down by frame time, because Refresh, and so this method, runs from
        // Update.
        dropTime -= Time.deltaTime;
        if (dropTime <= 0)
        {
            if (dropAnimation != null)
            {
                dropAnimation.Play();
            }
            dropTime = dropAniDelay.getRandom();
        }
    }

    public Animation RootAnimation;

    public string FinishAnimation;

    public string CreateAnimation;

    public AnimationCurve MoveCurve;
    public float MoveTime = 2;

    private float dropTime = -1;

    void StoreHouseManager_OnStoreHouseStockGoods(StoreHouseManager.StockProgress obj)
    {
        // Only the cell whose slot index is the last index of the stock list takes the new
        // progress; with three entries that is slot 2.
        if (StoreHouseManager.StoreHouseStockList.Count == m_param + 1)
        {
            stock = obj;
            Refresh();
            MarketHud.Instance.ShowSkillInfoTips(gameObject, SkillEffectType.JinhuoShijian);
        }
    }

    void StoreHouseManager_OnStoreHouseStockEnds(StoreHouseManager.StockProgress obj)
    {
        // The reference comparison picks out the one cell bound to the finished stock.
        if (obj == stock)
        {
            stock = null;
            // stock is cleared first, so the following Refresh calls show the slot as empty while
            // the parent plays the finish animation.
            transform.GetComponentInParent<StoreHouseStockSlotPanel>().DoFinishAni(this, obj.finishBySpeedUp);
            MarketHud.Instance.ShowSkillInfoTips(gameObject, SkillEffectType.JinhuoShuliang);
        }
    }
    public void Awake()
    {
        if (Progress != null)
        {
            Progress.fillAmount = 0;
        }
    }
    public void Start()
    {
        StoreHouseManager.OnStoreHouseStockGoods += StoreHouseManager_OnStoreHouseStockGoods;
        StoreHouseManager.OnStoreHouseStockEnds += StoreHouseManager_OnStoreHouseStockEnds;
        if (videoObj != null)
        {
            bool videoActive = true;

            // The video button is shown only when the ad layer reports a video for the shelf
            // speed-up position.
            videoActive = GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_ShelfUpgradeSpeedup);
            videoObj.SetActive(videoActive);
        }
    }

    public void OnDestroy()
    {
        UnRegister();
    }

    private void UnRegister()
    {
        if (!UnRegistered)
        {
            UnRegistered = true;
            StoreHouseManager.OnStoreHouseStockGoods -= StoreHouseManager_OnStoreHouseStockGoods;
            StoreHouseManager.OnStoreHouseStockEnds -= StoreHouseManager_OnStoreHouseStockEnds;
        }
    }

    public void Update()
    {
        if (!UnRegistered)
        {
            Refresh(false);
        }
    }

    /// <summary>
    /// 快速完成出货
    /// </summary>
    public void OnClickUpgrade()
    {
        // Nothing happens for an empty slot or one whose countdown is already zero.
        if (stock == null || stock.StockEndLeftSec == 0)
        {
            return;
        }

        // In the tutorial the stock finishes at once with no dialog and no charge.
        if (FTUEManager.IsOnRails())
        {
            stock.finishBySpeedUp = (stock.StockCostTimeSec - stock.StockEndLeftSec) / stock.StockCostTimeSec;
            stock.StockEndLeftSec = 0;
            StoreHouseManager.instance.UpdateStockState();
            return;
        }

        // The price is captured when the dialog opens, so a countdown that drops while it is open
        // does not change what is charged.
        string costType = "key";
        int cost = upSpeedCost;
        string content = string.Empty;
        SVGenericMultifunctionDialog dialog = null;

        // The buttons are Cancel then OK, matching the callback order CloseDelegate then
        // BuyBtnDelegate.
        dialog = SVGenericMultifunctionDialog.Open(
        string.Empty
        , string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZPurchaseFast"), cost,
        LanguageConfManager.Instance.GetLanguageStrByKey("ZCash"))
        , new string[] { LanguageConfManager.Instance.GetLanguageStrByKey("XCancel"),
            LanguageConfManager.Instance.GetLanguageStrByKey("OK")});

        Action BuyBtnDelegate = () =>
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
            // The stock may have ended while the dialog was open, because the stock-ends handler
            // nulls it.
            if (stock == null)
            {
                return;
            }
            if (InventoryHelper.Currency.GetCount(costType) < cost)
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("StoreHouse", "StoreHouseStockSpeedup", cost, null, false, costType);
                return;
            }
            InventoryHelper.Currency.Remove(costType, cost);
            GameCenter.Instance.SendPageTypeLog(2, 23.ToString(), "加速进货：花费" + cost + "现金");
            // Records the elapsed fraction before zeroing the time left, then lets the manager
            // process the finished state.
            stock.finishBySpeedUp = (stock.StockCostTimeSec - stock.StockEndLeftSec) / stock.StockCostTimeSec;
            stock.StockEndLeftSec = 0;
            StoreHouseManager.instance.UpdateStockState();
            // Adds the amount spent to the running total of cash spent on speed-ups.
            LTComm.Singleton<SuperMarketMgr>.Instance.SpeedupByCash += cost;

            // Hides the speed-up button under haveItem/anniu and its price label once the stock is
            // finished this way.
            this.transform.Find("haveItem/anniu").gameObject.SetActive(false);
            SpUpText.gameObject.SetActive(false);

            SVGameManager.Instance.SaveUserBlob(true);

        };

        Action CloseDelegate = () =>
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
        };

        // The dialog stays open until one of the delegates closes it, including a tap outside
        // through the out-of-bounds callback.
        dialog.DismissOnAnyButton = false;
        dialog.DismissOnFocusOutside = false;
        dialog.SetButtonCallbacks(new Action[] { CloseDelegate, BuyBtnDelegate });
        if (CloseDelegate != null)
        {
            dialog.SetOutOfBoundsCallback(CloseDelegate);
        }
    }

    /// <summary>
    /// 看视频
    /// </summary>
    public void OnVideo()
    {
        MarketVideo.PlayVideo(() =>
        {
            // Moves the end value back by 30 * 60 = 1800, then has the manager re-evaluate the
            // stock state.
            stock.StockEndDateTime -= 30 * 60;
            StoreHouseManager.instance.UpdateStockState();
        });
    }

    public void OnClickStock()
    {
    }


    public int CompareTo(StoreHousePanelCell_Stock other)
    {
        // Sorts cells by ascending slot index.
        return this.m_param - other.m_param;
    }

    /// <summary>
    /// Unsubscribes before destruction so that Update stops refreshing a cell the parent is
    /// removing.
    /// </summary>
    internal void ToDestroy()
    {
        UnRegister();
    }

    /// <summary>
    /// Returns the clip length so the caller can wait for it; 0 when there is no root animation.
    /// </summary>
    internal float PlayFinishAnimation()
    {
        if (RootAnimation != null)
        {
            RootAnimation.Play(FinishAnimation);
            return RootAnimation.GetClip(FinishAnimation).length;
        }
        return 0;
    }

    internal float ShowCreate()
    {
        if (RootAnimation != null)
        {
            RootAnimation.Play(CreateAnimation);
            return RootAnimation.GetClip(CreateAnimation).length;
        }
        return 0;
    }
}
