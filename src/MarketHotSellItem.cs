/*
 * Shows one shelf's hot-sell panel. SetUp fills the goods name, icon and a remaining/total stock
 * bar from SuperMarketMgr shelf data, and Update refreshes that bar every frame until the shelf's
 * goods id becomes -1. A click may reject the hot sell with a toaster; otherwise it marks the
 * shelf HotSell, counts mission progress and fills a bar in a coroutine. When the bar is full,
 * SetRemai switches to the on-sale layout and the panel is destroyed. OnDestroy then restores the
 * shelf's bubble and effect if they are missing, and an unfreeze of the UI also closes the panel.
 */
using System;
using System.Collections;
using RalmeBex;
using UnityEngine;

public class MarketHotSellItem : MonoBehaviour
{
    public UILabel desc;
    public UISprite icon;
    public UILabel labelProgress;
    public UISprite progress;
    public UILabel lastTime;
    public MarketShelf cur_shelf;
    public GameObject time;
    public GameObject unHotsell;
    public GameObject remaiTipGo;
    public UILabel shezhiLabel;
    public GameObject jinduGo;
    public UISprite weiJindutiao;

    private void Start()
    {
        // OnDestroy removes this same handler, so each panel keeps exactly one UIFrozen
        // subscription for its lifetime.
        SVEngineNotifications.UIFrozen+=UIFrozenCallback;
    }

    /// <summary>
    /// A false argument means the UI was unfrozen, and the panel closes itself then.
    /// </summary>
    private void UIFrozenCallback(bool obj)//解冻
    {
        if (!obj)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (cur_shelf != null)
        {
            // Runs only when the shelf ended up in HotSell and has no bubble yet, so closing after
            // the bar finishes restores the on-sale bubble and effect without duplicating them.
            if (cur_shelf.shelfOffer.state == MarketShelfState.HotSell && cur_shelf.cur_HotsellQipao == null)
            {
                cur_shelf.ShowHotsellQipao();
                cur_shelf.ShowHotsellEffect();
            }
        }

        SVEngineNotifications.UIFrozen-=UIFrozenCallback;
        
    }
    public void SetUp(MarketShelf shelf, MarketGoodConf conf)
    {
        this.cur_shelf = shelf;
        var shelfData = SuperMarketMgr.GetGoodData2ShelfData(shelf.shelfOffer.cur_goodId,shelf.shelfId);
        // Example: remainNum 3 of totalNum 12 shows "3/12" and a quarter-filled bar; the float
        // cast keeps the division from truncating to 0.
        labelProgress.text = string.Format("{0}/{1}", shelfData.remainNum, shelfData.totalNum);
        progress.fillAmount = (float) shelfData.remainNum/shelfData.totalNum;
        desc.text = conf.NameForCureentLanguage();
        icon.spriteName = conf.IconForCurrentLanguage();
        UIAtlas.Sprite sp = icon.GetAtlasSprite();
        // Sizes the icon to 75% of the atlas sprite's outer pixel size, so a 100x80 sprite becomes
        // 75x60.
        icon.transform.localScale = new Vector3(sp.outer.width * 0.75f, sp.outer.height * 0.75f, 1.0f);
        // A shelf that is already on hot sell opens straight in the on-sale layout.
        if (cur_shelf.shelfOffer.state == MarketShelfState.HotSell)
        {
            SetRemai();
        }
    }

    void OnClick()
    {
        OnStartHotSell();
    }

    //打折
    void OnStartHotSell()
    {
        // An active progress group means this panel's hot-sell animation is already running.
        if (jinduGo.activeSelf)
        {
            // The toaster is shown only when no InfoToaster is on screen, so repeated clicks don't
            // stack messages.
            if (InfoToaster.Instance == null)
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZHotting"), 1.5f);
            return;
        }
        if (cur_shelf.ShelfState() == MarketShelfState.HotSell)
        {
            if (InfoToaster.Instance == null)
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZHotted"), 1.5f);
            return;
        }
        // Only one shelf in the market may be on hot sell at a time; finding one with another id
        // blocks this shelf.
        var curhotsellshelfdata = SuperMarketMgr.Instance.shelfDatas.Find((v) => v.state == MarketShelfState.HotSell);
        if(curhotsellshelfdata != null && curhotsellshelfdata.id != cur_shelf.shelfId)
        {
            if (InfoToaster.Instance == null)
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZHotTwo"), 1.5f);
            return;
        }
        // A goods id of -1 means the shelf is empty, and then nothing happens.
        if (cur_shelf.shelfOffer.cur_goodId != -1)
        {
            MarketMissionManager.instance.OnMissionProcessChanged(TitlesType.热卖, 1);
            var missionData = RandomMissionManager.instance.dailyMissionDatas.Find(v => v.missionType == (int)RandomMissionType.每日首次热卖);
            // The daily first-hot-sell mission counts only when its missionName equals this
            // shelf's goods id as a string.
            if (missionData != null && missionData.missionName == cur_shelf.shelfOffer.cur_goodId.ToString())
                missionData.completeNum += 1;
            // The state is set before the animation starts, so a second click while the bar fills
            // is caught by the checks above.
            cur_shelf.shelfOffer.state = MarketShelfState.HotSell;

            #region 播放打折动画

            jinduGo.SetActive(true);
            // Shrinks the header to 60% and raises it to y 5 while the bar fills; SetRemai later
            // restores scale one and y -7.
            Vector3 vec = unHotsell.transform.localScale;
            vec = vec * 0.6f;
            unHotsell.transform.localScale = vec;
            Vector3 vec1 = unHotsell.transform.localPosition;
            vec1.y = 5;
            unHotsell.transform.localPosition = vec1;
            StartCoroutine(PlayweiJindutiao());
            #endregion

            SuperMarket.NotiFyAllBuyerHotSell(cur_shelf);
        }
    }

    //谷歌设置服务器的开始时间
    void GotServerTime(long serverTime)
    {
        // The end time is the server's current Unix time plus the shelf's configured hot-sell
        // length; the handler unsubscribes itself so it fires only once.
        cur_shelf.shelfOffer.hotSellEndTime = SVTime.ServerTimeUnix() + cur_shelf.shelfConf.hotsellTime;
        SVGameNotifications.GetServerTime -= GotServerTime;
    }

    //设置国内的开始时间
    void GotCurrentTime()
    {
        // Computes the same end time, but from the local current Unix time instead of server time.
        cur_shelf.shelfOffer.hotSellEndTime = SVTime.CurrentUnix() + cur_shelf.shelfConf.hotsellTime;
    }

    void TryRestock(System.Action callBack)
    {
        // Opens the network tip first; with no reachability it shows the notice and returns
        // without calling callBack.
        FamilyNetTip.Open();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
            LtLog.Info("net", "连接服务器失败，请稍后重试");
            return;
        }

        // After 5 seconds, a socket state still at 1 is set back to 0.
        FamilyBackgroundMgr.WaitTime(5, () =>
        {
            if (SocketManager.socketState == 1)
                SocketManager.socketState = 0;
        });

        SocketManager.Instance.TrySend((string result) =>
        {
            // A result equal to string.Empty runs callBack; any other result is shown in the tip
            // and logged.
            if (result == string.Empty)
            {
                callBack();
            }
            else
            {
                FamilyNetTip.ShowTip(true, result);
                LtLog.Info("net", result);
            }
        });
    }

    IEnumerator PlayweiJindutiao()
    {
        // The bar fills at 1.2 per second during the on-rails tutorial and 1 per second otherwise,
        // so it takes about 0.83 s or 1 s from empty.
        while (weiJindutiao.fillAmount < 1.0f)
        {
            if (FTUEManager.IsOnRails())
            {
                weiJindutiao.fillAmount += Time.deltaTime * 1.2f;
            }
            else
            {
                weiJindutiao.fillAmount += Time.deltaTime / 1f;
            }
            yield return null;
        }
        // SetRemai runs before the destroy, and OnDestroy then restores the shelf's bubble.
        SetRemai();
        Destroy(gameObject);
    }

    void SetRemai()
    {
        jinduGo.SetActive(false);
        remaiTipGo.SetActive(false);
        unHotsell.transform.localScale = Vector3.one;
        Vector3 vec1 = unHotsell.transform.localPosition;
        vec1.y = -7;
        unHotsell.transform.localPosition = vec1;
        shezhiLabel.text = LanguageConfManager.Instance.GetLanguageStrByKey("OnHotSale");
        Vector3 rightPos = shezhiLabel.transform.localPosition;
        rightPos.x = 0;
        shezhiLabel.transform.localPosition = rightPos;

        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.设置热卖);
    }

    void Update()
    {
        // When the shelf empties (goods id -1) the panel closes; the return skips the data lookup
        // for the empty shelf.
        if (cur_shelf.shelfOffer.cur_goodId.Equals(-1))
        {
            Destroy(gameObject);
            return;
        }
        var shelfData = SuperMarketMgr.GetGoodData2ShelfData(cur_shelf.shelfOffer.cur_goodId, cur_shelf.shelfId);
        labelProgress.text = string.Format("{0}/{1}", shelfData.remainNum, shelfData.totalNum);
        progress.fillAmount = (float)shelfData.remainNum / shelfData.totalNum;
    }

    public void Clearance()
    {
        cur_shelf.Clearance();
    }
}
