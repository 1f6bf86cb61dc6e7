/*
 * One gift slot in the family welfare panel, whose behaviour is chosen by giftType. Signin and
 * welfare gifts store the server date of the last claim and compare it by day on Start to choose
 * which button shows. The ranking gift shows a weekly countdown from a Unix end time kept in
 * FamilyDataSaveMgr. Weekly contribution gifts use a PlayerPrefs flag per level, and contribution
 * exchange opens a purchase dialog. Signin, welfare, ranking and ADConGift claims send a heartbeat
 * first and act in GetServerDate. Collect then spawns doobers for each bonus item and may schedule
 * extra rewards one second later.
 */
using System;
using LTComm;
using RalmeBex;
using UnityEngine;
using System.Collections;

namespace RalmeBex
{

    /// <summary>
    /// The integer values, not the declaration order, are what gets passed to FamilyConfManager as
    /// gift type ids.
    /// </summary>
    public enum FamilyGiftType
    {
        [EnumRec(EnumRecType.Lang, "FWGNotice5")]
        WelfareGift = 1,
        ADConGift=3,
       
        [EnumRec(EnumRecType.Lang, "FWTContent1")]
        SigninGift = 2,

        [EnumRec(EnumRecType.Lang, "jiazu34")]
        RankingGift = 4,
        [EnumRec(EnumRecType.Lang, "FWGNotice5")]
        ConGift=5,//贡献值兑换
        ConWeekGift=6//每周贡献礼包
    }
}

//一般一周一次的领取的礼包
public class FamilyGift : MonoBehaviour
{
    public FamilyGiftType giftType;//是每日领取 还是一周一次
    public UILabel timeLabel;
    public UISprite normalIcon;
    public UISprite cpOperatorIcon;
    public GameObject positveBtn;
    public GameObject negtiveBtn;
    public GameObject TooltipPrefab;
    private long _endTime;
    public string utiTime = "00:00:00 AM";
    public int testSetRank = 1;

    void Start()
    {
        // ConWeekGift skips this setup; it only hooks the press tooltip below.
        if (giftType != FamilyGiftType.ConWeekGift)
        {
            string lastReceiveDate = string.Empty;

            switch (giftType)
            {
                case FamilyGiftType.SigninGift:
                    lastReceiveDate = PlayerPrefs.GetString(FamilyDataSaveMgr.GIFT_QIANDAO);
                    break;
                case FamilyGiftType.WelfareGift:
                    lastReceiveDate = PlayerPrefs.GetString(FamilyDataSaveMgr.GIFT_FULI);
                    break;
                case FamilyGiftType.RankingGift:
                    lastReceiveDate = PlayerPrefs.GetString(FamilyDataSaveMgr.GIFT_PAIMING);
                    break;
                case FamilyGiftType.ConGift:
                    if (PaymentSDK.getInstance.IsCP() || GameCenter.isClear)
                    {
                        this.normalIcon.gameObject.SetActive(false);
                        this.cpOperatorIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.normalIcon.gameObject.SetActive(true);
                        this.cpOperatorIcon.gameObject.SetActive(false);
                    }
                    break;
            }
            // ConGift and ADConGift never set lastReceiveDate, so they take the else branch and
            // show the positive button. RankingGift's buttons are set in OnEnable instead.
            if (giftType != FamilyGiftType.RankingGift)
            {
                if (!string.IsNullOrEmpty(lastReceiveDate))
                {
                    // Compares only the yyyy-MM-dd parts, so a claim earlier on the same server
                    // day shows the negative button whatever the times are.
                    bool receiveToday = FamilyWelfarerContent.instance.mServerDate.ToString("yyyy-MM-dd").
                        Equals(Convert.ToDateTime(lastReceiveDate).ToString("yyyy-MM-dd"));
                    if (!receiveToday)
                    {
                        positveBtn.SetActive(true);
                        negtiveBtn.SetActive(false);
                    }
                    else
                    {
                        positveBtn.SetActive(false);
                        negtiveBtn.SetActive(true);
                    }
                }
                else
                {
                    positveBtn.SetActive(true);
                    negtiveBtn.SetActive(false);
                }
            }
        }
        if (negtiveBtn != null && giftType.Equals(FamilyGiftType.ConWeekGift))
        {
            // Hooked only for ConWeekGift; OnDestroy removes it under the same condition.
            negtiveBtn.GetComponent<UIEventListener>().onPress += OnShowTipsHover;
        }
    }
    void OnEnable()
    {
        // Runs each time the slot is enabled. A pending FAMILYLEVEL rank message means the reward
        // can be claimed; otherwise the countdown end time is recomputed.
        if (giftType == FamilyGiftType.RankingGift)
        {
            FmMessage msg = NotifyManager.Instance.GetRankMessageByType(RankType.FAMILYLEVEL);

            if (msg != null)
            {
                this.positveBtn.SetActive(true);
                this.negtiveBtn.SetActive(false);
                this.timeLabel.gameObject.SetActive(false);
            }
            else
            {
                this.positveBtn.SetActive(false);
                this.negtiveBtn.SetActive(true);
                this.timeLabel.gameObject.SetActive(true);
                remainSeconds();
            }
        }
    }
    void Update()
    {
        //发送时间获取时间
        long endTime = -1;
        // TryParse fails on the empty string, so nothing happens until remainSeconds has stored an
        // end time, and also while the label is hidden.
        if (giftType == FamilyGiftType.RankingGift && long.TryParse(FamilyDataSaveMgr.Instance.GiftRemainSeconds, out endTime) && this.timeLabel.gameObject.activeSelf)
        {
            long currentUnix = SVTime.CurrentUnix();
            // The label counts down until one second before the end time. For example, with an end
            // time of 1000, it still counts at 998 and switches to the claimable buttons at 999.
            if (currentUnix <  (endTime- 1))
            {
                if (timeLabel != null)
                    timeLabel.text = SVTime.SecondsAsFormattedString((int)SVTime.SecondsUntil(endTime), 3, "dhms%");
            }else
            {
                this.positveBtn.SetActive(true);
                this.negtiveBtn.SetActive(false);
            }
        }
    }


    //领取
    void OnCollect(GameObject go)
    {
        RalmeBex.FamilyGiftConf conf = null;
        // ConWeekGift is handled locally without a server round trip; every other type goes
        // through this branch.
        if (giftType != FamilyGiftType.ConWeekGift)
        {
            if (giftType == FamilyGiftType.ConGift)  //贡献值兑换
            {
                if(PaymentSDK.getInstance.IsCP() || GameCenter.isClear)
                {
                    ToasterHelper.ShowInfoToaster("神秘礼包，敬请期待");
                }else
                {
                    GiftPackageDialog script = IAPManager_New.Instance.OpenGiftDialog((int)ShopType.Cash, 68, false, false, true, true).GetComponent<GiftPackageDialog>();
                    GiftPackageDialog.PayGiftCallBack += payGiftCallback;
                    script.DuanxinTab.gameObject.SetActive(false);
                    script.YouhuiTab.gameObject.SetActive(false);
                    script.WeixinTab.gameObject.SetActive(true);
                    script.ZhifubaoTab.gameObject.SetActive(true);
                    script.WeixinTab.Select ();
                }
                return;
            }
            // The daily gifts and the family rank's reward go by the server's date: asked for, then given in GetServerDate.
            RalmeBex.FamilyHelper.SendMsg(CmdType.Cmd_HeartBeat, GetServerDate, null);
        }
        else
        {
            int welfareLevel = gameObject.GetComponent<FamilyConWeek>().level;
            // Each level's flag is set to 1 on claim and cleared for levels 1 to 5 by
            // FamilyDataSaveMgr.ClearAll.
            if (PlayerPrefs.GetInt("Family_ConGiftWeek" + welfareLevel.ToString(), 0) == 1)
            {
                ToasterHelper.ShowInfoToaster("已领过，周一刷新");
                return;
            }
            conf = FamilyConfManager.instance.getConWeekGiftConf((int)giftType, welfareLevel);
            // Both child objects must exist under go; Find returns null otherwise, and SetActive
            // then throws NullReferenceException.
            go.transform.Find("yinzhang").gameObject.SetActive(true);
            go.transform.Find("Doober_Sparkle_02").gameObject.SetActive(false);
            PlayerPrefs.SetInt("Family_ConGiftWeek" + welfareLevel.ToString(), 1);
            Collect(conf);
            positveBtn.GetComponent<Animator>().enabled = false;
            positveBtn.transform.localScale = Vector3.one;
        }
    }

    private void payGiftCallback(Currency obj)
    {
        
    }

    void GetServerDate(int _id)
    {
        // Only response id 751 is handled; any other id leaves the slot unchanged.
        if (_id != 751)
            return;

        RalmeBex.FamilyNetTip.Close();
        RalmeBex.FamilyGiftConf conf = null;
        if (giftType == FamilyGiftType.RankingGift)
        {
            FmMessage msg = NotifyManager.Instance.GetRankMessageByType(RankType.FAMILYLEVEL);
            if (msg != null)
            {
                // Deferred until the rank dialog's OK. It records the claim date, shows the
                // countdown, swaps the buttons, restarts the end time and removes the rank
                // message.
                System.Action call = () =>
                {
                    PlayerPrefs.SetString(FamilyDataSaveMgr.GIFT_PAIMING, FamilyWelfarerContent.instance.mServerDate.ToString());
                    timeLabel.gameObject.SetActive(true);
                    gameObject.GetComponent<FamilyGift>().negtiveBtn.SetActive(true);
                    gameObject.GetComponent<FamilyGift>().positveBtn.SetActive(false);
                    remainSeconds();
                    NotifyManager.Instance.RemoveRankMessageByType(RankType.FAMILYLEVEL);
                };
                CollecFamilyRank(msg, call);
            }
            else
            {
                ToasterHelper.ShowInfoToaster("当前没有家族奖励");
            }
            return;
        }
        // Signin and welfare store the server date before Collect runs. ADConGift stores nothing
        // and, below, keeps its buttons unchanged.
        if (giftType == FamilyGiftType.SigninGift)
        {
            conf = FamilyConfManager.instance.getSigninGiftConf((int)giftType);
            PlayerPrefs.SetString(FamilyDataSaveMgr.GIFT_QIANDAO, FamilyWelfarerContent.instance.mServerDate.ToString());
        }
        if (giftType == FamilyGiftType.ADConGift)
        {
            conf = FamilyConfManager.instance.getADConGiftConf((int)giftType);
        }
        if (giftType == FamilyGiftType.WelfareGift)
        {
            // The welfare reward config depends on the player's family job as well as on the gift
            // type.
            conf = FamilyConfManager.instance.getWelfareGiftConf((int)giftType, (RalmeBex.FamilyJob)RalmeBex.FamilyInfoMgr.Instance.mSelf.job);
            PlayerPrefs.SetString(FamilyDataSaveMgr.GIFT_FULI, FamilyWelfarerContent.instance.mServerDate.ToString());
        }


        if (conf != null)
        {
            Collect(conf);
        }

        // Buttons swap only when a config was found and the type is not ADConGift.
        if (conf != null)
        {
            if (giftType != FamilyGiftType.ADConGift)
            {
                gameObject.GetComponent<FamilyGift>().negtiveBtn.SetActive(true);
                gameObject.GetComponent<FamilyGift>().positveBtn.SetActive(false);
            }
        }
    }

    void Collect(RalmeBex.FamilyGiftConf conf)
    {
        if (conf != null)
        {
            int index = 0;
            foreach (Currency.Item item in conf.bonus)
            {
                Vector3 loc = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                DooberReward(new Vector3(loc.x, loc.y, -1), item.key, item.amount, conf.bonus.Count, index);
                index++;
            }



            // Only configs of type 2 can grant extra rewards.
            if (!conf.type.Equals(2))
            {
                return;
            }

            // Random.Range with ints excludes 100, so the roll is 0 to 99, and a roll below odds
            // grants no extras. With odds 30, rolls 0 to 29 skip and 30 to 99 grant, a 70% chance.
            if (UnityEngine.Random.Range(0, 100) < conf.odds)
            {
                return;
            }

            System.Action call = () =>
            {
                // Extras are numbered from 0 again, and the count passed is conf.bonus.Count.
                index = 0;
                foreach (Currency.Item item in conf.extra)
                {
                    // A null entry stops the remaining extras.
                    if (item == null)
                    {
                        return;
                    }
                    Vector3 loc = UICamera.mainCamera.ViewportToWorldPoint(
                        new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                    DooberReward(new Vector3(loc.x, loc.y, -1), item.key, item.amount, conf.bonus.Count, index);
                    index++;
                }
            };
            // The coroutine runs on FamilyBackgroundMgr, so the delay is not tied to this slot's
            // GameObject staying active.
            RalmeBex.FamilyBackgroundMgr.Instance.StartCoroutine(collectExtraRewards(call));
        }
    }


    private void CollecFamilyRank(FmMessage msg, System.Action callback)
    {
        {
            int welfareLevel = 0;
            // The rank is the second '|' field of the message content. A missing field or a
            // non-number throws, and the welfare level passed is 0.
            int rank = int.Parse(msg.content.Split('|')[1]);

            RalmeBex.RankBonusConf rankingGiftConf = FamilyConfManager.instance.getRankingGiftConf(welfareLevel, rank);


            GameObject dialog = SVUIManager.Instance.OpenDialog(FamilyWelfarerContent.instance.jz_RankBonusDialog);
            RankAwardPanle panel = dialog.GetComponent<RankAwardPanle>();
            panel.conf = rankingGiftConf;
            panel.numlabel.text = string.Format("你的家族上周榜单排名为第{0}名", rank.ToString());
            // Ranks above 30 show the off-list text but still use the config looked up for that
            // rank.
            if (rank > 30)
            {
                panel.numlabel.text = string.Format("你的家族上周榜单排名在榜外");
            }

            panel.onOk = () =>
            {
                NotifyManager.Instance.Remove(msg);
                callback.Invoke();
            };

            SVDialog d = dialog.GetComponent<SVDialog>();
            // Clicking the dialog's scrim also triggers panel.OnCollect.
            d.dialogScrim.AddComponent<UIEventListener>().onClick += panel.OnCollect;

            RankAwardItem[] items = null;
            // The bonus count must be 8, 5 or 2 to choose a layout; with any other count items
            // stays null and the loop below throws.
            if (rankingGiftConf.bonus.Count == 8)
            {
                panel.tip1.SetActive(true);
                panel.tip2.SetActive(false);
                panel.tip3.SetActive(false);
                items = panel.tip1.GetComponentsInChildren<RankAwardItem>();
            }
            else if (rankingGiftConf.bonus.Count == 5)
            {
                panel.tip1.SetActive(false);
                panel.tip2.SetActive(false);
                panel.tip3.SetActive(true);
                items = panel.tip3.GetComponentsInChildren<RankAwardItem>();
            }
            else if (rankingGiftConf.bonus.Count == 2)
            {
                panel.tip1.SetActive(false);
                panel.tip2.SetActive(true);
                panel.tip3.SetActive(false);
                items = panel.tip2.GetComponentsInChildren<RankAwardItem>();
            }
            for (int i = 0, j = items.Length; i < j; i++)
            {
                // Each item's amount is found by matching its sprite name to a bonus key; Find
                // must succeed for every item shown.
                items[i].numlabel.text = string.Format("X{0}",
                                                rankingGiftConf.bonus.Find(
                                                    v => v.key == items[i].icon.spriteName).amount.ToString());
            }
        }
    }


    void UnCollect()
    {
        ToasterHelper.ShowInfoToaster("贡献值不足无法领取");
    }


    /// <summary>
    /// Spawns one doober at loc, pauses it for 1 second, makes its text fully transparent and turns
    /// off its size setting.
    /// </summary>
    protected void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject oneDoober = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0.0f, false, doorAmount, index, false);
        MyDoober myDoob = oneDoober.GetComponent<MyDoober>();
        myDoob.transform.position = loc;
        myDoob.pauseTime = 1f;
        myDoob.textColor = new Color(1, 1, 1, 0);
        myDoob.enableDooberSize = false;
    }

    void OnDestroy()
    {
        if (negtiveBtn != null && giftType.Equals(FamilyGiftType.ConWeekGift))
        {
            negtiveBtn.GetComponent<UIEventListener>().onPress -= OnShowTipsHover;
        }
    }

    private IEnumerator collectExtraRewards(System.Action callback)
    {
        yield return new WaitForSeconds(1.0f);
        callback();
    }
    void OnShowTipsHover(GameObject go, bool value)//弹出提示
    {
        int coinNum = 0;
        int keyNum = 0;
        // The tooltip shows the coin and key amounts from this level's config, with 0 for either
        // one that is missing. It fires on both press and release because value is not checked.
        int welfareLevel = GetComponent<FamilyConWeek>().level;
        RalmeBex.FamilyGiftConf conf = FamilyConfManager.instance.getConWeekGiftConf((int)giftType, welfareLevel);
        foreach (Currency.Item item in conf.bonus)
        {
            if (item.key.Equals("coin"))
            {
                coinNum = item.amount;
            }
            else if (item.key.Equals("key"))
            {
                keyNum = item.amount;
            }
        }

       string _tooltipText = string.Format("{0}金币 {1}现金", coinNum.ToString(), keyNum.ToString());

        ShowTooltip(_tooltipText, go);
    }

    void ShowTooltip(string _tooltipText, GameObject attachGo)
    {
        if (TooltipPrefab != null)
        {
            SVTooltip tooltip = SVTooltip.AddTooltip(attachGo, TooltipPrefab, _tooltipText);
            if (tooltip != null)
            {
                // UIForwardEvents is added only once, so presses, clicks and drags on the tooltip
                // reach the control beneath it.
                if (tooltip.gameObject.GetComponent<UIForwardEvents>() == null)//控制Tooltip遮挡住Button而不能广告按钮点击
                {
                    UIForwardEvents forwardEvents = tooltip.gameObject.AddComponent<UIForwardEvents>();
                    forwardEvents.onDrag = true;
                    forwardEvents.onPress = true;
                    forwardEvents.onClick = true;
                }
            }
        }
    }
    /// <summary>
    /// Stores the Unix time at which the current server week ends. Seconds left today are added to
    /// the whole days left until the end of Sunday, then added to the current Unix time.
    /// </summary>
    public void remainSeconds()
    {
        string serverTime = FamilyWelfarerContent.instance.mServerDate.ToShortDateString();
        // Seconds left in the server day: 86400 minus the seconds since server midnight. At 18:00
        // that is 86400 - 64800 = 21600.
        int secondofTime = 86400 - (int)(FamilyWelfarerContent.instance.mServerDate - Convert.ToDateTime(serverTime + " 00:00:00 AM").Date).TotalSeconds;//还剩下的秒数 == 倒计时
        int DayOBWeek = (int)FamilyWelfarerContent.instance.mServerDate.DayOfWeek;
        // Sunday (0) counts only the rest of today. Wednesday (3) at 18:00 gives (7 - 3) * 86400 +
        // 21600 = 367200 seconds.
        int remindays = DayOBWeek.Equals(0) ? secondofTime : (7 - DayOBWeek) * 86400 + secondofTime;
        long needTimeseconds = remindays + SVTime.CurrentUnix();
        FamilyDataSaveMgr.Instance.GiftRemainSeconds = needTimeseconds.ToString();
    }
}
