/*
 * Shows one market good as a grid cell (name, icons, authorization label, restock time and
 * per-restock totals) and turns clicks into restocking, storehouse or authorization actions. SetUp
 * must run before Start, because Start reads cur_conf. SetUp fills the labels and takes the
 * authorized flag from SuperMarketMgr's shelf goods data. Start then chooses which of jinhuo,
 * tihuo, shouquan and jiesuo to show. Paying for authorization raises a static event that every
 * live cell receives, and cells with the same good id run OnAuthorize. Update advances the restock
 * progress, and RefreshCount switches between storage and lock widgets whenever StoreHouseManager
 * reports a count change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MarketGoodItem : GridItemCreatorCellBase<MarketGoodConf>
{

    public UILabel desc;
    public UISprite icon;
    public UISprite[] icons;
    public UILabel authorize;
    public UILabel retockTime;
    public UILabel lblRewardPrise;
    public UILabel retockNum;
    public UILabel sellTotalPrice;
    public UILabel retockTotalPrice;

    public MarketShelf shelf;
    public MarketGoodConf cur_conf;
    /// <summary>
    /// Shelf record handed to SetUp; stays null when none is passed, and Start then skips writing
    /// lock and authorize state into it.
    /// </summary>
    private MarketShelfGoodData cur_offer;

    //控件
    public GameObject jiesuo;
    public GameObject shouquan;
    public GameObject jinhuo;

    public GameObject tihuo;

    public GameObject jinhuoProgress;
    public UISprite jinhuoProcess;
    public GameObject hotsellGo;
    public GameObject lizi;

    /// <summary>
    /// Starts true and is cleared in Start only when the good can be used or can be authorized now;
    /// RefreshCount uses it to decide whether an empty cell shows LockItem.
    /// </summary>
    protected bool isLock = true;

    public UILabel StorageCountText;
    public GameObject DeleteEnableBtn;
    public GameObject DeleteDisableBtn;

	public GameObject btn_JinHuo;//进货到货架btn

    /// <summary>
    /// When false, stored goods are ignored both for showing tihuo and for letting a click move
    /// storage onto the shelf.
    /// </summary>
    protected bool isShowStorage = true;
    protected bool isAuthorize = false;

    public GameObject StorageItem;
    public GameObject LockItem;

    /// <summary>
    /// Color0 colors the authorized label text and Color1 the unauthorized text.
    /// </summary>
    public Color Color0 = new Color(41f/255f, 212f/255f, 0);
    public Color Color1 = new Color(169f/255f, 169f/255f, 169f/255f);

    protected virtual void Start()
    {
        // Both subscriptions are undone in OnDestroy; OnAuthorizeEvt is static, so a destroyed
        // cell left subscribed would stay in its invocation list.
        StoreHouseManager.OnStoreHouseStorageCountChange += StoreHouseManager_OnStoreHouseStorageCountChange;
        OnAuthorizeEvt += MarketGoodItem_OnAuthorizeEvt;

        // While the FTUE is on rails, press and drag forwarding are turned off for this cell.
        if (FTUEManager.IsOnRails() && GetComponent<UIForwardEvents>() != null)
        {
            GetComponent<UIForwardEvents>().onPress = false;
            GetComponent<UIForwardEvents>().onDrag = false;
        }

        // Storage only counts for cells that belong to a shelf.
        bool isHaveStorage = shelf != null && StoreHouseManager.IsHaveStorage(cur_conf);

        // && binds tighter than ||, so this reads (storage && isShowStorage) || isAuthorize ||
        // !needAuthorize.
        if (isHaveStorage && isShowStorage || isAuthorize || !cur_conf.needAuthorize)
        {
            if (isHaveStorage)
            {
                if (tihuo != null)
                {
                    tihuo.SetActive(true);
                }
                jinhuo.SetActive(false);
            }
            else
            {
                jinhuo.SetActive(true);
                if (tihuo != null)
                {
                    tihuo.SetActive(false);
                }
            }
			
            jiesuo.SetActive(false);
            shouquan.SetActive(false);

            // If the shelf is currently restocking this same good, the progress bar replaces the
            // jinhuo button.
            if (cur_offer != null)
            {
                if (cur_offer.id == shelf.shelfOffer.cur_goodId && shelf.shelfOffer.state == MarketShelfState.Restock)
                {
                    jinhuo.SetActive(false);
                    jinhuoProgress.SetActive(true);
                }

                // Writes the unlocked, authorized state back into the shared shelf record so other
                // readers see it.
                if (isAuthorize || !cur_conf.needAuthorize)
                {
                    cur_offer.isLock = false;
                    cur_offer.authorize = true;
                }
            }

            if (isAuthorize || !cur_conf.needAuthorize)
            {
                isLock = false;
            }
        }
        else if (cur_conf.unlockPrise <= LTComm.Singleton<SuperMarketMgr>.Instance.mPrise && !isAuthorize && cur_conf.needAuthorize)
        {
            jiesuo.SetActive(false);
            shouquan.SetActive(true);
            UILabel _lable = shouquan.transform.Find("Label_number").GetComponent<UILabel>();
            UISprite _icon = shouquan.transform.Find("Icon_number").GetComponent<UISprite>();
            _lable.text = cur_conf.authorizeByCoin ? cur_conf.authorizeCoin.ToString() : cur_conf.authorizeDiamond.ToString();
            _icon.spriteName = cur_conf.authorizeByCoin ? "coin" : "key";
            jinhuo.SetActive(false);
            if (tihuo != null)
            {
                tihuo.SetActive(false);
            }
            if (cur_offer != null)
            {
                cur_offer.isLock = false;
            }
            isLock = false;
        }
        else
        {
            jiesuo.SetActive(true);
            shouquan.SetActive(false);
            jinhuo.SetActive(false);
            if (tihuo != null)
            {
                tihuo.SetActive(false);
            }
            UILabel _lable = jiesuo.transform.Find("Label_mul").GetComponent<UILabel>();
            UISprite _icon = jiesuo.transform.Find("icon").GetComponent<UISprite>();
            // The prise level maps to tiers of five levels, each with its own sprite, and the
            // label shows the level within its tier. For example, level 7 gives "X2" with the
            // second tier's sprite. Levels above 25 leave the label and icon as they are.
            int _praseLevel = MarketConfManager.instance.GetPriseLevel(cur_conf.unlockPrise);
            if (_praseLevel <= 5)
            {
                _lable.text = "X" + _praseLevel.ToString();
                _icon.spriteName = "hongxin";
            }
            else if (_praseLevel <= 10)
            {
                _lable.text = "X" + (_praseLevel - 5).ToString();
                _icon.spriteName = "zuanshi";
            }
            else if (_praseLevel <= 15)
            {
                _lable.text = "X" + (_praseLevel - 10).ToString();
                _icon.spriteName = "yinguang";
            }
            else if (_praseLevel <= 20)
            {
                _lable.text = "X" + (_praseLevel - 15).ToString();
                _icon.spriteName = "huangguan";
            }
            else if (_praseLevel <= 25)
            {
                _lable.text = "X" + (_praseLevel - 20).ToString();
                _icon.spriteName = "ziguan";
            }
        }

        // Called last because RefreshCount reads the isLock and isAuthorize values set above.
        RefreshCount();
    }

    /// <summary>
    /// Receives every cell's authorization broadcast; the id check lets every cell of the paid-for
    /// good update, not only the clicked one.
    /// </summary>
    private void MarketGoodItem_OnAuthorizeEvt(MarketGoodConf obj)
    {
        if (obj.id == cur_conf.id)
        {
            OnAuthorize();
        }
    }

    protected virtual void OnDestroy()
    {
        StoreHouseManager.OnStoreHouseStorageCountChange -= StoreHouseManager_OnStoreHouseStorageCountChange;
        OnAuthorizeEvt -= MarketGoodItem_OnAuthorizeEvt;
    }

    public void SetUp(MarketGoodConf conf, MarketShelfGoodData _offer = null)
    {
        // The good counts as authorized if any shelf goods record with the same id already has
        // authorize set.
        MarketShelfGoodData offer = LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Find((MarketShelfGoodData v) =>
        {
            bool status = true;
            return v.id == conf.id && v.authorize == status;
        });

        if (offer != null)
        {
            if (_offer != null)
            {
                _offer.authorize = true;
            }
            isAuthorize = true;
        }

        cur_conf = conf;
        desc.text = cur_conf.NameForCureentLanguage();
        // Appends the icon name to the object name; the FTUE name comparison further down depends
        // on this suffix.
        gameObject.name = gameObject.name + cur_conf.icon;
        jinhuo.name = "btn_JinHuo_" + cur_conf.icon;//进货到货架
        if (tihuo != null)
            tihuo.name = "btn_TiHuo_" + cur_conf.icon;//提货
        shouquan.name = "btn_ShouQuan_" + cur_conf.icon;//授权
        // During the on-rails guide, btn_JinHuo is renamed for the cell that was last clicked in
        // MarketRestockPanel.
        if (FTUEManager.IsOnRails() && btn_JinHuo != null && MarketRestockPanel.Instance != null && MarketRestockPanel.Instance.CurClickRestoreGood != null)
            if (cur_conf == MarketRestockPanel.Instance.CurClickRestoreGood.cur_conf)
                btn_JinHuo.name = "btn_JinHuo_Guide";

        icon.spriteName = cur_conf.IconForCurrentLanguage();
        foreach (var item in icons)
        {
            item.spriteName = cur_conf.IconForCurrentLanguage();
        }

        try
        {
            // Scales the icon to its atlas sprite's outer size; any exception is only logged, so
            // the rest of SetUp still runs.
            icon.transform.localScale = new Vector3(icon.GetAtlasSprite().outer.width,icon.GetAtlasSprite().outer.height,1);
        }
        catch (Exception e)
        {
            LtLog.Info(e.Message);
        }
        if (_offer != null)
        {
            cur_offer = _offer;
            List<goodsData> goodsList = MarketConfManager.instance.GetShelfLevelDataByIdLevel(shelf.shelfOffer.id, (int)(shelf.shelfOffer.level)).goodData;
            // Needs shelf to be set whenever _offer is passed, since the restock amount comes from
            // the shelf configuration.
            cur_offer.totalNum = shelf.shelfConf.restockNum;
        }
        // Until that FTUE quest is completed, the cell with this exact name is forced back to
        // unauthorized, overriding saved data.
        if (!MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_04"))
        {
            if (gameObject.name.Equals("shangping(Clone)binggan"))
            {
                if (cur_offer != null)
                {
                    cur_offer.authorize = false;
                }
                isAuthorize = false;
            }
        }

        // Same storage rule as Start, but the label only tracks authorization and ignores the
        // prise threshold.
        bool isHaveStorage = shelf != null && StoreHouseManager.IsHaveStorage(cur_conf);
        isHaveStorage = isHaveStorage && isShowStorage;

        if (isHaveStorage || isAuthorize || !cur_conf.needAuthorize)
        {
            authorize.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZAuthorizeText");
            authorize.color = Color0;
        }
        else
        {
            authorize.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZUnAuthorizeText");
            authorize.color = Color1;
        }

        int rate = MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian);
        string _timestr = SVTime.SecondsAsFormattedStringNew(Convert.ToInt32(cur_conf.timeConsuming), GameCenter.Instance.GameLanguage);
        retockTime.text = _timestr;

        // Shelf cells use the shelf's restock amount and other cells use
        // StoreHouseManager.StockCount. The totals multiply it: with _num 10 and sellPrice 8,
        // sellTotalPrice shows "80".
        int _num = 0;
        if (shelf != null)
        {
            _num = shelf.shelfConf.restockNum;
            hotsellGo.SetActive((shelf.ShelfState() == MarketShelfState.HotSell && shelf.shelfOffer.cur_goodId == cur_conf.id));
        }
        else
        {
            _num = StoreHouseManager.StockCount;
            hotsellGo.SetActive(false);
        }

        retockNum.text = _num.ToString();
        retockTotalPrice.text = Convert.ToInt32((_num * cur_conf.restockPrice)).ToString();

        if (cur_offer != null)
        {
            // The shelf record's selling price is reset to the configured price each time SetUp
            // runs.
            cur_offer.sellingPrice = cur_conf.sellPrice;
            sellTotalPrice.text = (_num * cur_offer.sellingPrice).ToString();
        }
        else
        {
            sellTotalPrice.text = (_num * cur_conf.sellPrice).ToString();
        }
        lblRewardPrise.text = (_num * conf.rewardPrise).ToString();
    }

    /// <summary>
    /// 按钮响应
    /// </summary>
    private void OnClickBtn()
    {
        OnClick();
    }

    /// <summary>
    /// Static, so one raise reaches every subscribed MarketGoodItem.
    /// </summary>
    static event Action<MarketGoodConf> OnAuthorizeEvt;
    protected void RaiseAuthorize()
    {
        if (OnAuthorizeEvt != null)
        {
            OnAuthorizeEvt(cur_conf);
        }
    }

    /// <summary>
    /// Tries, in order: the guided free authorization, the locked message, restocking or opening
    /// the storehouse, and finally paying for authorization.
    /// </summary>
    protected virtual void OnClick()
    {
        // isHaveStorage is read before any storage is added below, so the guided branch picks
        // tihuo or jinhuo from the count before its grant.
        bool isHaveStorage = shelf != null && StoreHouseManager.IsHaveStorage(cur_conf);
        bool isCanShop = isHaveStorage && isShowStorage;
        MarketRestockPanel.Instance.CurClickRestoreGood = this;
        // On-rails guide case for good 3001: authorizes for free, adds 20 to storage, plays the
        // effect and returns before any other branch.
        if (FTUEManager.IsOnRails() && cur_conf.id.Equals(3001) && !cur_offer.authorize)
        {
            if (InfoToaster.Instance == null)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GoodsUnLocked"), 1.5f);
            }

            //直接授权
            cur_offer.authorize = true;
            cur_offer.isLock = false;
            jiesuo.SetActive(false);
            shouquan.SetActive(false);

            jinhuo.SetActive(true);

            authorize.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZAuthorizeText");
            isAuthorize = true;
            authorize.color = Color0;

            StartCoroutine(playLiziEffect());

            StoreHouseManager.addToStorage(cur_conf, 20);


            if (isHaveStorage)
            {
                if (tihuo != null)
                {
                    tihuo.SetActive(true);
                }
                jinhuo.SetActive(false);
            }
            else
            {
                jinhuo.SetActive(true);
                if (tihuo != null)
                {
                    tihuo.SetActive(false);
                }
            }
            RefreshCount();

            return;
        }

        // A locked good with no storage to use only shows a toast.
        if (cur_offer.isLock && !isCanShop)
        {
            if (InfoToaster.Instance == null)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GoodsUnLockedLevelNeed"), 1.5f);
            }
            return;
        }

        // Authorized, or storage is available: a restocking or selling shelf only shows a toast;
        // any other state lets the good be put on the shelf.
        if (cur_offer.authorize || isCanShop)
        {
            if (shelf.shelfOffer.state == MarketShelfState.Restock)
            {
                if (InfoToaster.Instance == null)
                {
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZRestocking"), shelf.cur_GoodsConf.NameForCureentLanguage()), 1.5f);
                }
            }
            else if (shelf.shelfOffer.state == MarketShelfState.Restock)
            {
                if (InfoToaster.Instance == null)
                {
                    MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZRestock"), 1.5f);
                }
            }
            else if (shelf.shelfOffer.state == MarketShelfState.OnSell)
            {
                if (InfoToaster.Instance == null)
                {
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZSelling"), shelf.cur_GoodsConf.NameForCureentLanguage()), 1.5f);
                }
            }
            else
            {
                if (isHaveStorage)
                {
                    // Removes up to totalNum from storage and passes the count actually removed to
                    // the shelf.
                    int _counts = StoreHouseManager.removeFromStorage(cur_conf, cur_offer.totalNum);
                    shelf.RestockFromStorage(cur_conf, cur_offer, _counts);
                    MarketRestockPanel.Instance.Close();
                    // A kind-3 main task whose taskName parses to this good's id is credited with
                    // putting the good on the shelf.
                    MainTask _currentTask = MainTaskManager.instance.GetCurMainTaskByKind(3);
                    if (_currentTask != null && Convert.ToInt32(_currentTask.taskName) == cur_conf.id)
                    {
                        MainTaskManager.instance.setTaskGoodsShangjia(cur_conf.id, 1);
                    }

                    SVGameManager.Instance.SaveUserBlob(true, false);
                }
                else
                {
                    // With no storage, the storehouse guide starts only if neither guide quest is
                    // complete, and then the storehouse panel opens for this good.
                    ProtoQuest t1 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_1");
                    ProtoQuest t2 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_2");

                    if (!MarketGuideManager.IsQuestCompleted(t1) && !MarketGuideManager.IsQuestCompleted(t2))
                    {
                        SuperMarket.Instance._quest = t1;
                        LocalMonitor.cur_quest = t1;
                        MarketGuideManager.StartQuest(t1);
                        tihuo.name = "btn_tihuo_Guide";
                    }

                    StoreHouseManager.ShowStoreHousePanel(cur_conf);
                }
            }
        }
        else
        {
            // Authorization is paid in coin or key depending on the configuration; without enough
            // of it, the notification is raised and nothing changes.
            string _currency = cur_conf.authorizeByCoin ? "coin" : "key";
            int _num = cur_conf.authorizeByCoin ? cur_conf.authorizeCoin : cur_conf.authorizeDiamond;
            if (InventoryHelper.Currency.GetCount(_currency) < _num)
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("GoodsPrise", "GoodsPrise", _num, null, false,_currency);
                return;
            }
            InventoryHelper.Currency.Remove(_currency, _num, string.Empty);
            LTComm.Singleton<SuperMarketMgr>.Instance.SaveConsumeLog(ConsumeType.Authorize, _num, 1, _currency);
            if (_currency.Equals("coin"))
            {
                GameCenter.Instance.SendPageTypeLog(SVPageID.HAMMER_TIME_SUPER_MARKET, ((int)ePageTypeAction.SUPER_MARKET_OPERATION_RECORD).ToString(), "商品授权：" + cur_conf.name + ",花费" + _num + "金币");
            }
            else
            {
                GameCenter.Instance.SendPageTypeLog(SVPageID.HAMMER_TIME_SUPER_MARKET, ((int)ePageTypeAction.SUPER_MARKET_OPERATION_RECORD).ToString(), "商品授权：" + cur_conf.name + ",花费" + _num + "现金");
            }

            // Marks every shelf record with this good id as authorized before broadcasting.
            List<MarketShelfGoodData> shelfGoodData = LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.FindAll(v => v.id == cur_conf.id);
            shelfGoodData.ForEach(i =>
           {
               i.authorize = this;
           });
            // Every cell of this good, including this one, runs OnAuthorize; the user blob is
            // saved afterwards.
            RaiseAuthorize();
            SVGameManager.Instance.SaveUserBlob(true, false);
        }
    }

    /// <summary>
    /// 授权操作
    /// </summary>
    void OnAuthorize()
    {
        isAuthorize = true;

        StoreHouseManager.addToStorage(cur_conf, GlobalConfigSingleton.config.FistAuthGoodsCount);
        if (StoreHousePanel.instance != null)
        {
            StoreHousePanel.instance.RefreshStorageCount();
        }

        authorize.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZAuthorizeText");
        authorize.color = Color0;
        jiesuo.SetActive(false);
        shouquan.SetActive(false);
        jinhuo.SetActive(true);
        StartCoroutine(playLiziEffect());

        MarketHud.Instance.LevelUpShow.SetActive(true);
        MarketHud.Instance.LevelUpShow.GetComponent<MarketLevelUpShow>().SetUp(TrucksEffectType.ShouQuan, string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZlicenseSuccess"), cur_conf.NameForCureentLanguage()));
        RefreshCount();
    }

    /// <summary>
    /// Runs only for an authorized shelf cell whose restock-time label is visible while the shelf
    /// restocks. Once progress reaches 1, it completes the restock and brings back jinhuo.
    /// </summary>
    void Update()
    {
        if (shelf != null && isAuthorize && retockTime.gameObject.activeSelf && shelf.ShelfState() == MarketShelfState.Restock)
        {
            float _process = 0f;
            string _time = shelf.GetRestockRemainTime(out _process);
            if (_process < 1f)
            {
                jinhuoProcess.fillAmount = _process;
                retockTime.text = _time;
            }
            else
            {
                retockTime.text = "进货结束";
                shelf.RestockComplete();
                jinhuoProgress.SetActive(false);
                jinhuo.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays lizi's particle system including its children, then after 2 seconds calls Play again
    /// for the root system only.
    /// </summary>
    protected IEnumerator playLiziEffect()
    {
        lizi.GetComponent<ParticleSystem>().Play(true);
        yield return new WaitForSeconds(2f);
        lizi.GetComponent<ParticleSystem>().Play(false);
    }

    /// <summary>
    /// Ignores count changes for other goods.
    /// </summary>
    void StoreHouseManager_OnStoreHouseStorageCountChange(StoreHouseManager.StoreHouseGoods arg1, int arg2)
    {
        if (arg1.GoodsId == cur_conf.id)
        {
            RefreshCount();
        }
    }

    /// <summary>
    /// An empty cell that is still locked or unauthorized shows LockItem and stops. Otherwise the
    /// storage count is shown and the delete button is enabled only for a positive count. For
    /// example, an authorized, unlocked cell with 0 stored shows "0" with the disabled delete
    /// button.
    /// </summary>
    protected void RefreshCount()
    {
        int _count = StoreHouseManager.HaveStorageCount(cur_conf);
        if (_count <= 0 && isShowStorage)
        {
            if (isLock || !isAuthorize)
            {
                if (StorageItem != null)
                {
                    StorageItem.SetActive(false);
                }
                if (LockItem != null)
                {
                    LockItem.SetActive(true);
                }
                return;
            }
        }

        if (StorageItem != null)
        {
            StorageItem.SetActive(true);
        }
        if (LockItem != null)
        {
            LockItem.SetActive(false);
        }

        if (StorageCountText != null)
        {
            StorageCountText.text = _count.ToString();
        }

        if (_count > 0)
        {
            if (DeleteEnableBtn != null && DeleteDisableBtn != null)
            {
                DeleteEnableBtn.SetActive(true);
                DeleteDisableBtn.SetActive(false);
            }
        }
        else
        {
            if (DeleteEnableBtn != null && DeleteDisableBtn != null)
            {
                DeleteEnableBtn.SetActive(false);
                DeleteDisableBtn.SetActive(true);
            }
        }
    }
}
