/*
 * Shows a leaderboard dialog with one tab per rank type: the grid holds one RankTitle row per
 * ranking entry, offRank holds the player's own row, and some tabs carry a marker for an unclaimed
 * rank reward. Start opens on the market ranking in the market state and on the farm ranking
 * otherwise. Data is requested through FamilyHelper.Send, where a reply code is checked, or, when
 * UseNewRank is set, through GameCenter, in which case rows are built when GotRankCallback is
 * called. Each tab handler clears the grid before requesting, and rows are laid out again at the
 * end of the frame. Rank notifications from NotifyManager drive the markers and the reward dialog
 * in ShowAward, and a closed ranking shows a countdown that Update ticks down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GMGSDK30.Entities;
using LTComm;
using DorroLio;
using RalmeBex;

public class RanklistPanel : MonoBehaviour
{
	/// <summary>
	/// Set in Start; read by the reply callbacks in Send and SendWithCallback, and checked by
	/// GotRankCallback, which returns early while it is null.
	/// </summary>
	public static RanklistPanel instance;
    public UIGrid grid;
	public UILabel closeLabel;
	public UILabel tipLable;
    /// <summary>
    /// Prefab cloned under grid once per ranking entry by Setup and SetupForNew.
    /// </summary>
    public RankTitle ditlePrefab;
	public SVDialog familyListprefab;
	public SVDialog awardPrefab;
	public GameObject TooltipPrefab;
	/// <summary>
	/// Row for the player's own ranking; every tab handler sets its rantype before clearing the
	/// grid, and Setup or SetupForNew fill its tiles.
	/// </summary>
	public RankTitle offRank;
	/// <summary>
	/// Last rank type requested or rendered; written by the reply callbacks,
	/// SendWithCallbackFromGamecenter and GotRankCallback.
	/// </summary>
	public RankType cur_type;
	/// <summary>
	/// Tab widgets; ShowBonusWarning toggles the sprite child of six of them as the reward marker,
	/// and Farm and SuperMarket also carry the TabSelect used to highlight a tab from code.
	/// </summary>
	public RankBonusTip Farm;
	public RankBonusTip Family;
	public RankBonusTip Persengongxian;
	public RankBonusTip PersonHongbao;
	public RankBonusTip Taoniu;
	public RankBonusTip Cointree;
	public RankBonusTip SuperMarket;
	public RankBonusTip SuperMarketSell;
	public static System.Action OnTabSelectCallback;

	/// <summary>
	/// Target given to each row's forwardEvents, so input on a row is passed on to this object.
	/// </summary>
	public GameObject hitZone;

	/// <summary>
	/// Pairs a rank type with a rank number.
	/// </summary>
	public class RankFromServer
	{
		public RankType rtype;
		public int rank;
	}
		
    /// <summary>
    /// Seconds left in the countdown shown by closeLabel; taken from RankMgr when a ranking is
    /// reported invalid, counted down in Update and formatted by GetShowTime.
    /// </summary>
    float lastTime = 0;

    void Awake()
    {
        // With the banner enabled, the first child is scaled to 0.85 and moved to y 51 only when
        // the SDK reports success; a failure is only logged.
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.ShowBanner(default(DefaultPosition), "0x00000000", true, delegate (bool _result)
            {
                if (_result)
                {
                    Debug.Log("Banner is Success");
                    transform.GetChild(0).localScale = (Vector3.one * 0.85f);
                    transform.GetChild(0).localPosition = new Vector3(0, 51, 0);
                }
                else
                {
                    Debug.Log("Banner is Failed");
                }
            });
        }
    }

    void Start()
    {
        // The HUD is dispersed first; in the market state the market HUD is dispersed too, and
        // RankSort is given the two market rank types.
        HUDTween.RaiseTween(HUDTweenType.disperse, null);
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse, null);
            RankType[] ranks = new RankType[]{RankType.MARKETLEVEL,RankType.MARKETSELL};
            GetComponent<RankSort>().Sort(ranks);
        }
        // This is the only place instance is assigned. It happens before any request is sent whose
        // callback dereferences it.
        instance = this;
        // The market state opens on the market-level ranking with tip key 4. Any other state opens
        // on the farm ranking with tip key 1, after the socket check in TryGetFarmRank.
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
        {
            TryGetFarmRank(RankType.MARKETLEVEL);
            ShowAward(RankType.MARKETLEVEL);
            tipLable.gameObject.GetComponent<LanguageLocalization>().key = FamilyConfManager.instance.GetRankTipLocalizationKey(4);
        }
        else
        {
            TryGetFarmRank();
            ShowAward(RankType.FARMLEVEL);
            tipLable.gameObject.GetComponent<LanguageLocalization>().key = FamilyConfManager.instance.GetRankTipLocalizationKey(1);
        }
        
        // Subscribed here and removed in OnDestroy, so the handler stops receiving rank messages
        // once the panel is gone.
        NotifyManager.Instance.addMsgCall += AcceptBonusNotify;
        // Every marker is hidden first, then those with a pending rank message are turned back on.
        initBobusWarning();
        SetBonusWarning();
        // Opening the panel clears the unread rank count and raises an alert update.
        RankMgr.Instance.unreadNum = 0;
        SVEngineNotifications.RaiseAlertManagerUpdate();
        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.排行榜);
    }

    /// <summary>
    /// Hides the reward marker on six tabs; Taoniu and Cointree are not touched.
    /// </summary>
    private void initBobusWarning()
    {
        Farm.sprite.gameObject.SetActive(false);
        Family.sprite.gameObject.SetActive(false);
        Persengongxian.sprite.gameObject.SetActive(false);
        PersonHongbao.sprite.gameObject.SetActive(false);
        this.SuperMarket.sprite.gameObject.SetActive(false);
        this.SuperMarketSell.sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each pending rank message whose type NotifyManager can resolve turns on the marker for that
    /// type; messages it cannot resolve are skipped.
    /// </summary>
    private void SetBonusWarning()
    {
        var msgs = NotifyManager.Instance.GetAllRankMessages();
        foreach (FmMessage msg in msgs)
        {
            int type = 0;
            if (NotifyManager.Instance.GetRankType(msg, out type))
            {
                ShowBonusWarning((RankType)type, true);
            }
        }
    }

    /// <summary>
    /// Handles live notifications. System and non-rank messages are ignored, and the content must
    /// start with two pipe-separated integers before the marker is shown, e.g. "3|12" gives rank
    /// type 3 and rank 12; a non-integer field ends the handler.
    /// </summary>
    private void AcceptBonusNotify(FmMessage fmsg, bool last)
    {
        if (fmsg.type == FmMessage.MSG_SYSTEM)
            return;
        string[] args = fmsg.content.Split("|".ToCharArray());

        if (fmsg.type != FmMessage.MSG_TYPE_RANK)
            return;

        int arg = 0;
        int ranktype;
        if (!int.TryParse(args[arg++], out ranktype))
            return;
        int rank;
        if (!int.TryParse(args[arg++], out rank))
            return;

        RankType ntype = (RankType)ranktype;
        ShowBonusWarning(ntype, true);
    }

    /// <summary>
    /// Maps a rank type to its tab marker; a type with no branch here, such as TAONIU or COINTREE,
    /// changes nothing.
    /// </summary>
    private void ShowBonusWarning(RankType type, bool view)
    {
        if (type == RankType.FARMLEVEL)
        {
            Farm.sprite.gameObject.SetActive(view);
        }
        if (type == RankType.FAMILYLEVEL)
        {
            Family.sprite.gameObject.SetActive(false);
        }
        if (type == RankType.FAMILYPERSONCONTRIBUTTION)
        {
            Persengongxian.sprite.gameObject.SetActive(view);
        }
        if (type == RankType.FAMILYREDPACK)
        {
            PersonHongbao.sprite.gameObject.SetActive(view);
        }
        if (type == RankType.MARKETLEVEL)
        {
            this.SuperMarket.sprite.gameObject.SetActive(view);
        }
        if (type == RankType.MARKETSELL)
        {
            this.SuperMarketSell.sprite.gameObject.SetActive(view);
        }
    }

    /// <summary>
    /// The market HUD is reset only when DialogManager exists and has no queued dialog. The
    /// notification handler is removed, and the banner is hidden when enabled.
    /// </summary>
    void OnDestroy()
    {
        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
        }
        NotifyManager.Instance.addMsgCall -= AcceptBonusNotify;
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.HideBanner();
        }
    }

    void SetRank(RankType obj)
    {
    }

    /// <summary>
    /// Family rankings need level 5. At level 4 or below, the own row is hidden and a toast is
    /// shown in place of a request.
    /// </summary>
    void OnTabFamilySelect()
    {
        offRank.rantype = RankType.FAMILYLEVEL;
        Clear();
        tipLable.gameObject.GetComponent<LanguageLocalization>().key = FamilyConfManager.instance.GetRankTipByType(0);
        if (SVLevelManager.Instance.Level <= 4)
        {
            offRank.gameObject.SetActive(false);
            ToasterHelper.ShowInfoToaster("您当前等级未达到5级，5级开启家族功能", 1.5f);
        }
        else
        {
            Send(RankType.FAMILYLEVEL);
        }
    }


    /// <summary>
    /// The farm tab has no level gate, so it shows the own row, sends the request and checks for a
    /// reward dialog.
    /// </summary>
    void OnTabFarmSelect()
    {
        offRank.rantype = RankType.FARMLEVEL;
        offRank.gameObject.SetActive(true);
        Clear();
        tipLable.text = FamilyConfManager.instance.GetRankTipByType(1);
        Send(RankType.FARMLEVEL);
        ShowAward(RankType.FARMLEVEL);
    }


    /// <summary>
    /// Below level 5 this returns before ShowAward, so the reward dialog for this type is only
    /// opened for players who can see the ranking.
    /// </summary>
    void OnPersonContri()
    {
        offRank.rantype = RankType.FAMILYPERSONCONTRIBUTTION;
        Clear();
        tipLable.text = FamilyConfManager.instance.GetRankTipByType(2);
        if (SVLevelManager.Instance.Level <= 4)
        {
            offRank.gameObject.SetActive(false);
            ToasterHelper.ShowInfoToaster("您当前等级未达到5级，5级开启家族功能", 1.5f);
            return;
        }
        else
        {
            offRank.gameObject.SetActive(true);
            Send(RankType.FAMILYPERSONCONTRIBUTTION);
        }
        ShowAward(RankType.FAMILYPERSONCONTRIBUTTION);
    }

    void OnFamilyRedpack()
    {
        offRank.rantype = RankType.FAMILYREDPACK;
        Clear();
        tipLable.text = FamilyConfManager.instance.GetRankTipByType(3);
        if (SVLevelManager.Instance.Level <= 4)
        {
            offRank.gameObject.SetActive(false);
            ToasterHelper.ShowInfoToaster("您当前等级未达到5级，5级开启家族功能", 1.5f);
            return;
        }
        else
        {
            offRank.gameObject.SetActive(true);
            Send(RankType.FAMILYREDPACK);
        }
        ShowAward(RankType.FAMILYREDPACK);
    }


    /// <summary>
    /// Tab with no ranking to fetch: the own row and countdown label are hidden, the grid is
    /// cleared and a toast is shown, with no request.
    /// </summary>
    void OnTaoniu()
    {
        offRank.rantype = RankType.TAONIU;
        offRank.gameObject.SetActive(false);
        closeLabel.gameObject.SetActive(false);
        Clear();
        ToasterHelper.ShowInfoToaster("敬请期待", 1.5f);
    }

    /// <summary>
    /// Same handling as OnTaoniu for COINTREE.
    /// </summary>
    void OnCornTree()
    {
        offRank.rantype = RankType.COINTREE;
        offRank.gameObject.SetActive(false);
        offRank.rantype = RankType.COINTREE;
        closeLabel.gameObject.SetActive(false);
        Clear();
        ToasterHelper.ShowInfoToaster("敬请期待", 1.5f);
    }

    /// <summary>
    /// Logs the page view, then asks GameCenter when UseNewRank is set and uses the FamilyHelper
    /// request otherwise. The reward dialog check runs either way.
    /// </summary>
    public void OnTabMarketLevelSelect()
    {

        GameCenter.Instance.SendPageTypeLog(2, ((int)RankType.MARKETLEVEL).ToString(), "超市等级排行", string.Empty);

        offRank.rantype = RankType.MARKETLEVEL;
        offRank.gameObject.SetActive(true);
        Clear();
        tipLable.gameObject.GetComponent<LanguageLocalization>().key = FamilyConfManager.instance.GetRankTipLocalizationKey(4);
        if (GlobalConfigSingleton.config.UseNewRank)
        {
            SendWithCallbackFromGamecenter(RankType.MARKETLEVEL, null);
        }
        else
        {
            Send(RankType.MARKETLEVEL);
        }
        ShowAward(RankType.MARKETLEVEL);
    }

    /// <summary>
    /// Same flow as OnTabMarketLevelSelect, for MARKETSELL with tip key 5.
    /// </summary>
    public void OnTabMarketSellSelect()
    {
        GameCenter.Instance.SendPageTypeLog(2, ((int)RankType.MARKETSELL).ToString(), "日营业额排行", string.Empty);

        offRank.rantype = RankType.MARKETSELL;
        offRank.gameObject.SetActive(true);
        Clear();
        tipLable.gameObject.GetComponent<LanguageLocalization>().key = FamilyConfManager.instance.GetRankTipLocalizationKey(5);
        if (GlobalConfigSingleton.config.UseNewRank)
        {
            SendWithCallbackFromGamecenter(RankType.MARKETSELL, null);
        }
        else
        {
            Send(RankType.MARKETSELL);
        }
        ShowAward(RankType.MARKETSELL);
    }

    /// <summary>
    /// Copies the rows found under grid into a list and destroys each one. Unity delays destruction
    /// until after the current Update loop, so the rows still exist for the rest of this call.
    /// </summary>
    void Clear()
    {
        RankTitle[] items = this.grid.transform.GetComponentsInChildren<RankTitle>();
        List<RankTitle> list = new List<RankTitle>(items);
        while (list.Count > 0)
        {
            RankTitle v = list[0];
            list.Remove(v);
            Destroy(v.gameObject);
        }
        list = null;
    }

    /// <summary>
    /// Sends request 0xA080A with format "b" and the rank type as an integer. Only a reply id of
    /// 805 is acted on.
    /// </summary>
    void Send(RankType type)
    {
        int rankint = (int)type;
        FamilyHelper.Send(0xA080A, param =>
		{
			int id = (int)param;
			if (id == 805)
			{
				// A ranking RankMgr marks invalid shows the countdown label, using RankMgr's time
				// for that type, and sets the own row to rank ? and value 0. A valid one hides the
				// label and builds the rows.
				if (!RankMgr.Instance.mRankValid[type].valid)
				{
					instance.closeLabel.gameObject.SetActive(true);
		            lastTime = RankMgr.Instance.mRankValid[type].time;
		            instance.closeLabel.text = "上周打榜活动已结束，谢谢各位参与！\n\r下一次打榜活动将于 " + GetShowTime() + " 后开启，敬请期待！";
					offRank.tilePaiming.text = "?";
					offRank.tileFanrongdu.text = "0";
				}
				else
				{
					instance.closeLabel.gameObject.SetActive(false);
		            grid.Reposition();
		            cur_type = type;
					Setup(type);
					// The grid.Reposition above runs before Setup adds rows; this deferred call
					// lays out the new rows after the frame ends.
					StartCoroutine(Reposition());
				}
			}
		}, null, "b", rankint);
    }

    /// <summary>
    /// Same reply handling as Send, with action also passed to FamilyHelper.Send.
    /// </summary>
    void SendWithCallback(RankType type, System.Action action)
    {
        int rankint = (int)type;
        FamilyHelper.Send(0xA080A, param =>
        {
            int id = (int)param;
            if (id == 805)
            {
                if (!RankMgr.Instance.mRankValid[type].valid)
                {
                    instance.closeLabel.gameObject.SetActive(true);
                    lastTime = RankMgr.Instance.mRankValid[type].time;
                    instance.closeLabel.text = "上周打榜活动已结束，谢谢各位参与！\n\r下一次打榜活动将于 " + GetShowTime() + " 后开启，敬请期待！";
                    offRank.tilePaiming.text = "?";
                    offRank.tileFanrongdu.text = "0";
                }
                else
                {
                    instance.closeLabel.gameObject.SetActive(false);
                    grid.Reposition();
                    cur_type = type;
                    Setup(type);
                    StartCoroutine(Reposition());
                }
            }
        }, action, "b", rankint);


        // The farm or market-level tab is highlighted right after the request is sent, without
        // waiting for a reply.
        if (type == RankType.FARMLEVEL)
        {
            this.Farm.GetComponent<TabSelect>().Select();
        }
        else if (type == RankType.MARKETLEVEL)
        {
            this.SuperMarket.GetComponent<TabSelect>().Select();
        }
        
    }

    void SendWithCallbackFromGamecenter(RankType type, System.Action action)
    {
        // cur_type is recorded first, so it changes even when the device is offline and the method
        // returns after showing the tip.
        cur_type = type;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FamilyNetTip.ShowTip(true,LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
            LtLog.Info("net", "连接服务器失败，请稍后重试");
            return;
        }

        // A wait tip opens and is closed by FamilyBackgroundMgr after the wait of 5.
        FamilyNetTip.Open();
        FamilyBackgroundMgr.WaitTime(5, () =>
        {
            FamilyNetTip.Close();
        });
        // Asks GameCenter for 30 entries of this type. No rows are built here; rendering a
        // CommonRankData happens in GotRankCallback.
        GameCenter.Instance.GetRanksT(type, 30, string.Empty);
    }

    /// <summary>
    /// Renders a GameCenter result and does nothing once instance is null. Rows and the own row are
    /// built only when both data and data.myRank are present. The market-level tab is highlighted
    /// whether or not data arrived.
    /// </summary>
    public void GotRankCallback(RankType type, CommonRankData data)
    {
        if(instance == null)
            return;

        FamilyNetTip.Close();
        grid.Reposition();
		cur_type = type;
        if (data != null)
        {
            if(data.myRank!= null)
            {
                SetupForNew(type, data);
                StartCoroutine(Reposition());
            }
        }

        if (type == RankType.MARKETLEVEL)
        {
            this.SuperMarket.GetComponent<TabSelect>().Select();
        }
    }

    /// <summary>
    /// Counts lastTime down by frame time while it is positive. The countdown text is rebuilt every
    /// frame while closeLabel is visible, so the shown time keeps moving.
    /// </summary>
    void Update()
    {
        if (lastTime > 0)
        {
            lastTime -= Time.deltaTime;
        }
        if (closeLabel.gameObject.activeSelf)
        {
            closeLabel.text = "上周打榜活动已结束，谢谢各位参与！\n\r下一次打榜活动将于 " + GetShowTime() + " 后开启，敬请期待！";
        }
    }

    /// <summary>
    /// Splits the truncated seconds into days, hours and minutes, each only when the remainder is
    /// strictly above its unit, and seconds when at least 1 is left. For 90061: 1 day leaves 3661,
    /// 1 hour leaves 61, and 1 minute leaves 1, giving 1天1小时1分钟1秒. Exactly 3600 gives 60分钟, exactly
    /// 60 gives 60秒, and 0 or less gives an empty string.
    /// </summary>
    string GetShowTime()
    {

        int timeSurplus = (int)lastTime;
        string showStr = string.Empty;
        if (timeSurplus > 24 * 3600)
        {
            int day = timeSurplus / (24 * 3600);
            showStr = showStr + string.Format("{0}天", day);
            timeSurplus = timeSurplus - 24 * 3600 * day;
        }

        if (timeSurplus > 3600)
        {
            int h = timeSurplus / (3600);
            showStr = showStr + string.Format("{0}小时", h);
            timeSurplus = timeSurplus - 3600 * h;
        }

        if (timeSurplus > 60)
        {
            int min = timeSurplus / 60;
            showStr = showStr + string.Format("{0}分钟", min);
            timeSurplus = timeSurplus - 60 * min;
        }

        if (timeSurplus >= 1)
        {
            showStr = showStr + string.Format("{0}秒", timeSurplus);
        }
        return showStr;
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject, false, false);
    }

    /// <summary>
    /// Fills the own row and the grid from a GameCenter result. Only MARKETLEVEL and MARKETSELL set
    /// the own row, and the third tile shows GameCenter.realUid where Setup uses SocialNet.UserID.
    /// </summary>
    void SetupForNew(RankType type, CommonRankData data)
    {
        if (type == RankType.MARKETLEVEL)
        {
            // A player flagged by isCheatPlayer sees ? in every tile, with the value tile shown in
            // place of the level sprites.
            if (PlayerManager.isCheatPlayer())
            {
                offRank.market_level_obj.SetActive(false);
                offRank.tileFanrongdu.gameObject.SetActive(true);
                offRank.tilePaiming.text = "?";
                offRank.tileJiazuming.text = "?";
                offRank.tileJiazudengji.text = "?";
                offRank.tileFanrongdu.text = "?";
            }
            else
            {
                // A rank number of -1 is shown as ?.
                offRank.tilePaiming.text = data.myRank.rankNum.Equals(-1) ? "?" : data.myRank.rankNum.ToString();
                offRank.tileJiazuming.text = GameRegister.getPlayerName();
                offRank.tileJiazudengji.text = GameCenter.Instance.realUid.ToString();
                offRank.tileFanrongdu.text = data.myRank.score.ToString();

                offRank.market_level_obj.SetActive(true);
                offRank.tileFanrongdu.gameObject.SetActive(false);
                // The score is cast to int and mapped to a price level. Its config gives the icon
                // for every level sprite and how many to show: smallLevel 3 activates indices 0 to
                // 2 and hides the rest. With no config, the sprites are left as they were.
                int level = MarketConfManager.instance.GetPriseLevel((int)data.myRank.score);
                MarketPriseLevelConf ProgressConf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(level);

                if (ProgressConf != null)
                {
                    for (int i = 0; i < offRank.market_level.Length; i++)
                    {
                        offRank.market_level[i].GetComponent<UISprite>().spriteName = ProgressConf.icon;
                        offRank.market_level[i].SetActive(i < ProgressConf.smallLevel ? true : false);
                    }
                }

            }
        }


        if (type == RankType.MARKETSELL)
        {
            if (PlayerManager.isCheatPlayer())
            {
                offRank.tilePaiming.text = "?";
                offRank.tileJiazuming.text = "?";
                offRank.tileJiazudengji.text = "?";
                offRank.tileFanrongdu.text = "?";
            }
            else
            {
                offRank.tilePaiming.text = data.myRank.rankNum.Equals(-1) ? "?" : data.myRank.rankNum.ToString();
                offRank.tileJiazuming.text = GameRegister.getPlayerName();
                offRank.tileJiazudengji.text = GameCenter.Instance.realUid.ToString();
                offRank.tileFanrongdu.text = data.myRank.score.ToString();
            }
            // The sales ranking shows the numeric value tile in place of the level sprites, for
            // cheat-flagged players too.
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }




        // One row per item in list order, with titleId counting from 0. A null or empty list adds
        // nothing, leaving only the own row.
        var ranks = data.ranks;

        if(ranks!= null)
        {
            if (ranks.Count > 0)
            {
                int j = 0;
                foreach (CommonRankItem rank in ranks)
                {
                    RankTitle title = NGUITools.AddChild(this.grid.gameObject, this.ditlePrefab.gameObject).GetComponent<RankTitle>();
                    title.titleId = j++;
                    title.SetupNew(type,rank);
                    title.forwardEvents.target = hitZone;
                }
            }
        }
    }


    /// <summary>
    /// Fills the own row from RankMgr's cached self ranks and the grid from RankMgr.GetrankById.
    /// The three family types stop before any row is built when the player is below level 5.
    /// </summary>
    void Setup(RankType type)
    {
        if (type == RankType.FAMILYLEVEL ||
            type == RankType.FAMILYPERSONCONTRIBUTTION ||
            type == RankType.FAMILYREDPACK)
        {
            if (SVLevelManager.Instance.Level < 5)
            {
				this.offRank.tilePaiming.text = "?";
				this.offRank.tileJiazuming.text = "?";
				this.offRank.tileJiazudengji.text = "?";
                this.offRank.tileFanrongdu.text = "?";
                ToasterHelper.ShowInfoToaster("5级解锁家族系统后开启此功能", 1.5f);
                return;
            }
        }
        if (type == RankType.FAMILYLEVEL)
        {
            FamilyRank rank = RankMgr.Instance.mSelfFamilyRank;
            // A family rank of -1 shows ? in every tile. Otherwise the fourth tile holds the
            // family leader's name instead of a number.
            if (rank.familyRank == -1)
            {
                this.offRank.tilePaiming.text = "?";
                this.offRank.tileJiazuming.text = "?";
                this.offRank.tileJiazudengji.text = "?";
                this.offRank.tileFanrongdu.text = "?";
            }
            else
            {
                this.offRank.tilePaiming.text = rank.familyRank.ToString();
                this.offRank.tileJiazuming.text = rank.familyName;
                this.offRank.tileJiazudengji.text = rank.familyLevel.ToString();
                this.offRank.tileFanrongdu.text = rank.familyLeaderName;
            }
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }

        if (type == RankType.FARMLEVEL)
        {
            FarmRank rank = RankMgr.Instance.mSelfFarmRank;
            // A negative rank shows ?. The player's name, SocialNet.UserID and current level fill
            // the other tiles.
            if (rank.playerRank < 0)
            {
                this.offRank.tilePaiming.text = "?";
            }
            else
            {
                this.offRank.tilePaiming.text = rank.playerRank.ToString();
            }
            this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
            this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
            this.offRank.tileFanrongdu.text = SVLevelManager.Instance.Level.ToString();
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }

        if (type == RankType.FAMILYPERSONCONTRIBUTTION)
        {
            FamilyPersonGongxianRank rank = RankMgr.Instance.mSelfFamilygongxianRank;
            // With no personal rank, every tile shows ? if the family rank is also -1. Otherwise
            // the row shows ? as rank, the player's name and id, and 0 as the value.
            if (rank.playerRank == -1)
            {
                if (RankMgr.Instance.mSelfFamilyRank.familyRank == -1)
                {
					this.offRank.tilePaiming.text = "?";
					this.offRank.tileJiazuming.text = "?";
					this.offRank.tileJiazudengji.text = "?";
                    this.offRank.tileFanrongdu.text = "?";
                }
                else
                {
					this.offRank.tilePaiming.text = "?";
					this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
					this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                    this.offRank.tileFanrongdu.text = "0";
                }
            }
            else
            {
                this.offRank.tilePaiming.text = rank.playerRank.ToString();
                this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
                this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                this.offRank.tileFanrongdu.text = rank.playerGongxian.ToString();
            }
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }

        if (type == RankType.FAMILYREDPACK)
        {
            FamilyPersonRedPackRank rank = RankMgr.Instance.mSelfFamilyRedPackRank;
            // Same rules as the contribution branch, with playerRedPack as the value.
            if (rank.playerRank == -1)
            {
                if (RankMgr.Instance.mSelfFamilyRank.familyRank == -1)
                {
					this.offRank.tilePaiming.text = "?";
					this.offRank.tileJiazuming.text = "?";
					this.offRank.tileJiazudengji.text = "?";
                    this.offRank.tileFanrongdu.text = "?";
                }
                else
                {
					this.offRank.tilePaiming.text = "?";
					this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
					this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                    this.offRank.tileFanrongdu.text = "0";
                }
            }
            else
            {
                this.offRank.tilePaiming.text = rank.playerRank.ToString();
                this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
                this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                this.offRank.tileFanrongdu.text = rank.playerRedPack.ToString();
            }
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }

        if (type == RankType.MARKETLEVEL)
        {
            // Mirrors the MARKETLEVEL branch of SetupForNew, reading mSelfMarketRank.marketPrise
            // as the score that picks the level sprites.
            if (PlayerManager.isCheatPlayer())
            {
                offRank.market_level_obj.SetActive(false);
                offRank.tileFanrongdu.gameObject.SetActive(true);
                offRank.tilePaiming.text = "?";
                offRank.tileJiazuming.text = "?";
                offRank.tileJiazudengji.text = "?";
                offRank.tileFanrongdu.text = "?";
            }
            else
            {
                MarketRank rank = RankMgr.Instance.mSelfMarketRank;
                this.offRank.tilePaiming.text = rank.playerRank.Equals(-1) ? "?" : rank.playerRank.ToString();
                this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
                this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                this.offRank.tileFanrongdu.text = rank.marketPrise.ToString();


                offRank.market_level_obj.SetActive(true);
                offRank.tileFanrongdu.gameObject.SetActive(false);
                int level = MarketConfManager.instance.GetPriseLevel(rank.marketPrise);
                MarketPriseLevelConf ProgressConf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(level);

                if (ProgressConf != null)
                {
                    for (int i = 0; i < offRank.market_level.Length; i++)
                    {
                        offRank.market_level[i].GetComponent<UISprite>().spriteName = ProgressConf.icon;
                        offRank.market_level[i].SetActive(i < ProgressConf.smallLevel ? true : false);
                    }
                }
            }
        }

        if (type == RankType.MARKETSELL)
        {
            MarketSellRank rank = RankMgr.Instance.mSelfMarketSellRank;
            if (PlayerManager.isCheatPlayer())
            {
                this.offRank.tilePaiming.text = "?";
                this.offRank.tileJiazuming.text = "?";
                this.offRank.tileJiazudengji.text = "?";
                this.offRank.tileFanrongdu.text = "?";
            }
            else
            {
                MarketSellRank marketsellRank = RankMgr.Instance.mSelfMarketSellRank;
                this.offRank.tilePaiming.text = marketsellRank.playerRank.Equals(-1) ? "?" : marketsellRank.playerRank.ToString();
                this.offRank.tileJiazuming.text = GameRegister.getPlayerName();
                this.offRank.tileJiazudengji.text = SocialNet.UserID.ToString();
                this.offRank.tileFanrongdu.text = marketsellRank.marketSell.ToString();
            }
            offRank.market_level_obj.SetActive(false);
            offRank.tileFanrongdu.gameObject.SetActive(true);
        }


        // Rows come from RankMgr's cached list for the type; a null or empty list leaves the grid
        // empty.
        List<IRank> ranks = RankMgr.Instance.GetrankById(type);
        if (ranks != null)
        {
            if (ranks.Count > 0)
            {
                int j = 0;
                foreach (IRank rank in ranks)
                {
                    RankTitle title = NGUITools.AddChild(this.grid.gameObject, this.ditlePrefab.gameObject).GetComponent<RankTitle>();
                    title.titleId = j++;
                    title.Setup(rank);
                    title.forwardEvents.target = hitZone;
                }
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame, when the rows from Clear have been destroyed and the new
    /// rows exist, then lays out the grid.
    /// </summary>
    IEnumerator Reposition()
    {
        yield return new WaitForEndOfFrame();
        this.grid.Reposition();
    }

    /// <summary>
    /// Does nothing without TooltipPrefab or when AddTooltip returns null. A UIForwardEvents that
    /// passes on drag, press and click is added only if the tooltip has none yet.
    /// </summary>
    public void ShowTooltip(string _tooltipText, GameObject attachGo)
    {
        if (TooltipPrefab != null)
        {
            SVTooltip tooltip = SVTooltip.AddTooltip(attachGo, TooltipPrefab, _tooltipText);

            if (tooltip != null)
            {
                if (tooltip.gameObject.GetComponent<UIForwardEvents>() == null)
                {
                    UIForwardEvents forwardEvent = tooltip.gameObject.AddComponent<UIForwardEvents>();
                    forwardEvent.onDrag = true;
                    forwardEvent.onPress = true;
                    forwardEvent.onClick = true;
                }
            }
        }
    }

	/// <summary>
	/// Removes msg from the collection that GetAllRankMessages returns.
	/// </summary>
	public void RemoveRankBonus(FmMessage msg)
	{
        var msgs = NotifyManager.Instance.GetAllRankMessages();
		msgs.Remove(msg);
	}
    /// <summary>
    /// Opens the reward dialog for the pending rank message of this type, reading its content as
    /// type|rank. With no message or a non-integer field, nothing opens.
    /// </summary>
    private void ShowAward(RankType type)
    {
        FmMessage msg = NotifyManager.Instance.GetRankMessageByType(type);
        if (msg != null)
        {
            string[] args = msg.content.Split("|".ToCharArray());
            int arg = 0;
            int t;
            if (!int.TryParse(args[arg++], out t))
                return;

            int rank;
            if (!int.TryParse(args[arg++], out rank))
                return;

            // The reward config is looked up from the parsed type and rank, not from the type
            // argument.
            RankBonusConf conf = FamilyConfManager.instance.getRankingGiftConf(t, rank);

            GameObject gobj = SVUIManager.Instance.OpenDialog(awardPrefab);
            RankAwardPanle panel = gobj.GetComponent<RankAwardPanle>();
            panel.conf = conf;
            if (t.Equals(5))
            {
                panel.numlabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("RankPlace"), rank);
            }
            else
            {
                panel.numlabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("RankPlace"), rank);
            }
            // A rank above 30, e.g. 31, replaces the place text with the NotRanking text.
            if (rank > 30)
            {
                panel.numlabel.text = LanguageConfManager.Instance.GetLanguageStrByKey("NotRanking");
            }
            // Confirming removes the message from NotifyManager and hides the tab marker for
            // conf.type.
            panel.onOk = (() =>
            {
                NotifyManager.Instance.Remove(msg);
                ShowBonusWarning((RankType)conf.type, false);
            });
            SVDialog dialog = gobj.GetComponent<SVDialog>();
            // Clicking the scrim behind the dialog also calls OnCollect.
            dialog.dialogScrim.AddComponent<UIEventListener>().onClick += panel.OnCollect;

            // The bonus count picks one of four layouts, hiding the other three: 8 uses tip1, 5
            // uses tip3, 2 uses tip2 and 1 uses tip4.
            RankAwardItem[] items = null;
            if (conf.bonus.Count == 8)
            {
                panel.tip1.SetActive(true);
                panel.tip2.SetActive(false);
                panel.tip3.SetActive(false);
                panel.tip4.SetActive(false);
                items = panel.tip1.GetComponentsInChildren<RankAwardItem>();
            }
            else if (conf.bonus.Count == 5)
            {
                panel.tip1.SetActive(false);
                panel.tip2.SetActive(false);
                panel.tip3.SetActive(true);
                panel.tip4.SetActive(false);
                items = panel.tip3.GetComponentsInChildren<RankAwardItem>();
            }
            else if (conf.bonus.Count == 2)
            {
                panel.tip1.SetActive(false);
                panel.tip2.SetActive(true);
                panel.tip3.SetActive(false);
                panel.tip4.SetActive(false);
                items = panel.tip2.GetComponentsInChildren<RankAwardItem>();
            }
            else if (conf.bonus.Count == 1)
            {
                panel.tip1.SetActive(false);
                panel.tip2.SetActive(false);
                panel.tip3.SetActive(false);
                panel.tip4.SetActive(true);
                items = panel.tip4.GetComponentsInChildren<RankAwardItem>();
            }

            // Each award item's amount comes from the bonus whose key matches the item's icon
            // sprite name and is shown as X plus the amount, e.g. X20.
            for (int j = 0; j < items.Length; j++)
            {
                items[j].numlabel.text = string.Format("X{0}", conf.bonus.Find(v => { return v.key == items[j].icon.spriteName; }).amount.ToString());
            }
        }
    }

    /// <summary>
    /// Farm-rank path with a connectivity check. When offline, a tip is shown and nothing is sent.
    /// Otherwise a wait tip opens, socketState 1 is reset to 0 after the wait of 5, and TrySend
    /// reports back a result string.
    /// </summary>
    void TryGetFarmRank()
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
            LtLog.Info("net", "连接服务器失败，请稍后重试");
            return;
        }

        FamilyNetTip.Open();
        FamilyBackgroundMgr.WaitTime(5, () =>
        {
            if (SocketManager.socketState == 1)
            {
                SocketManager.socketState = 0;
            }
        });
        SocketManager.Instance.TrySend((result) =>
        {
            // An empty result closes the tip and requests the farm ranking. Any other text is
            // shown in the tip and logged.
            if (result == string.Empty)
            {
                FamilyNetTip.Close();
                SendWithCallback(RankType.FARMLEVEL, new Action(ConnectFailed));
            }
            else
            {
                FamilyNetTip.ShowTip(true, result);
                LtLog.Info("net", result);
            }
        });
    }

    void ConnectFailed()
    {
    }

    /// <summary>
    /// Used in the market state: with UseNewRank it goes to GameCenter; otherwise it calls
    /// SendWithCallback directly, without the TrySend step.
    /// </summary>
    void TryGetFarmRank(RankType _type)
    {
        if (GlobalConfigSingleton.config.UseNewRank)
        {
            SendWithCallbackFromGamecenter(_type, null);
            return;
        }

        SendWithCallback(_type,new Action(ConnectFailed));
    }
    /// <summary>
    /// Waits 0.3 seconds, then moves this panel to local position (0, 0, -100).
    /// </summary>
    IEnumerator UpdatePos()
    {
        yield return new WaitForSeconds(0.3f);
        gameObject.transform.localPosition = new Vector3(0, 0, -100);
    }
}
