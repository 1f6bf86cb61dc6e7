/*
 * Runs the dialog for a time-limited market gift. OnEnable loads the gift config for CurType and
 * fills the price and button labels, Start enlarges the background on wide screens, and Update
 * counts down to the market's limit end time and closes the dialog at zero. OnConfirm starts a
 * charge for the gift's pay id. Its callback hides the timer, raises the bought notification,
 * shows the gift's items as rewards, sends a request and saves the user blob.
 */
using System;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;
using System.Collections.Generic;


public class GiftTimeLimit : MonoBehaviour
{
    public GameObject btnBuy;

    public UILabel lblTitle;        // 标题
    public UILabel lblTimeLeft;     // 时间
    public UILabel lblPrevPrice;    // 原价
    public UILabel lblCurPrece;     // 现价
    public UILabel lblBtnBuy;       // 购买

    public LimitType CurType;
    private MarketGift m_Gift = null;
    public Transform bgSprite;

    /// <summary>
    /// True when height over width is at most 0.5; for example, 1080 by 2160 gives exactly 0.5.
    /// </summary>
    private bool wideSreen
    {
        get
        {
            float ratio = Screen.height * 1f / Screen.width;
            return ratio <= 0.5f;
        }
    }

    private bool is9v19
    {
        get
        {
            float ratio = Screen.height * 1f / Screen.width;

            return ratio <= 0.475f;
        }
    }
    void OnEnable()
    {
        init();
    }

    void Start()
    {
        // The two cases exclude each other. 1080 by 2340 gives about 0.46, so only the 1.20 scale
        // applies, and a ratio above 0.475 up to 0.5 gets 1.15. Each scale multiplies the current
        // localScale.
        if (wideSreen && !is9v19)
        {
            bgSprite.localScale = Vector3.Scale(bgSprite.localScale, new Vector3(1.15f, 1.15f, 1f));
        }
        if (is9v19)
        {
            bgSprite.localScale = Vector3.Scale(bgSprite.localScale, new Vector3(1.20f, 1.20f, 1f));
        }
    }
    void Update()
    {
        // Remaining seconds, truncated to int. At 0 or below, the label is hidden, the change for
        // CurType is raised and the dialog is closed.
        int leftTime = (int)(LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime - SVTime.CurrentUnix());
        lblTimeLeft.text = SVTime.SecondsAsFormattedNormal(leftTime);
        if (leftTime <= 0)
        {
            lblTimeLeft.gameObject.SetActive(false);
            MarketNotifications.RaiseLimitChange(CurType);
            OnClose();
        }
    }

    void OnDestroy()
    { }

    void init()
    {
        // The config is reloaded each time the dialog is enabled, so the labels follow CurType as
        // it is at that moment.
        m_Gift = MarketGiftManager.Instance.GetMarketGiftConf((int)CurType);

        updateMsg();
    }

    void updateMsg()
    {
        // On Android or in the Windows editor with the Google flag set, prices come from the UK
        // fields in yen, won or dollars by game language, with a localized Buy label. Otherwise
        // Chinese shows prices in 元 and any other language shows the US price in dollars.
        if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android) && GoogleSymble.isGoogle)
        {
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
            {
                lblPrevPrice.text = "¥ " + m_Gift.prev_price_UK;          // 原价
                lblCurPrece.text = "¥ " + m_Gift.price_UK;               // 现价
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
            {
                lblPrevPrice.text = "¥ " + m_Gift.prev_price_UK_JPN;
                lblCurPrece.text = "¥ " + m_Gift.price_UK_JPN;
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
            {
                lblPrevPrice.text = "₩ " + m_Gift.prev_price_UK_KOR;
                lblCurPrece.text = "₩ " + m_Gift.price_UK_KOR;
            }
            else
            {
                lblPrevPrice.text = "$ " + m_Gift.prev_price_UK_US;
                lblCurPrece.text = "$ " + m_Gift.price_UK_US;
            }

            lblBtnBuy.text = LanguageConfManager.Instance.GetLanguageStrByKey("Buy");
        }
        else if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
            lblPrevPrice.text = m_Gift.prev_price + "元";          // 原价
            lblCurPrece.text = m_Gift.price + " 元";               // 现价
            lblBtnBuy.text = string.Format("仅需{0}元", m_Gift.price);
        }
        else
        {
            lblPrevPrice.text = "$ " + m_Gift.prev_price_US;          // 原价
            lblCurPrece.text = "$ " + m_Gift.price_US;               // 现价

            lblBtnBuy.text = "Buy";
        }

    }

    void OnConfirm()
    {
        // The callback is set before the charge starts. It is a static slot, so the last dialog to
        // start a charge is the one called back.
        PaymentUnityManager.PaymentCallback = OnPayMentGiftCallBack;
        PaymentSDK.getInstance.doCharge(m_Gift.payId, 1);
    }

    void OnPayMentGiftCallBack()
    {
        lblTimeLeft.gameObject.SetActive(false);
        MarketNotifications.RaiseLimitBuyed(CurType);
        giftRewards();

        // Sends the pay id, price and channel id with a fixed event number, then calls
        // SaveUserBlob with true.
        AlnoLor.FmRequest.Send(723351, "sfs", m_Gift.payId.ToString(), m_Gift.price, GameCenter.ChannelId);

        SVGameManager.Instance.SaveUserBlob(true);
    }

    //执行限时礼包的奖励逻辑
    void giftRewards()
    {
        List<Currency.Item> items = m_Gift.buyingItems;

        if (items.Count > 0)
        {
            // Only a non-empty item list clears MarketHudReset and opens the rewards view; an
            // empty list goes straight to refreshing the labels and closing.
            TimeLimitMgr.Instance.MarketHudReset = false;
            MarketRewardsManager.Instance.ShowRewards(items);
        }

        updateMsg();
        OnClose();
    }

    void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject obj = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index);
        MyDoober myobj = obj.GetComponent<MyDoober>();
        myobj.transform.position = loc;
        myobj.pauseTime = 1.0f;
        myobj.enableDooberSize = true;
        myobj.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        ProtoInventoryItem protoItem = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item);
        if (protoItem == null)
        {
            myobj.addInventory = false;  // 商店的商品没有inventory

            // Without an inventory prototype, the item id is read as a market good id, and
            // Convert.ToInt32 throws FormatException if it is not numeric. A known good gets its
            // localized icon and name, and its amount goes to storage. An unknown id still shows
            // the doober without these.
            MarketGoodConf conf = MarketConfManager.instance.GetGoodDataById(Convert.ToInt32(item));
            if (conf != null)
            {
                myobj.spriteName = conf.IconForCurrentLanguage();
                myobj.customDesc = conf.NameForCureentLanguage();
                StoreHouseManager.addToStorage(conf, amount);
            }
        }
    }


    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(TimeLimitMgr.Instance.gameObject, false);
    }

    /// <summary>
    /// 将秒转为时，分，秒 format;
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public string ProgressStr(int time)
    {
        string progressStr = LocaleFormatter.formatDuration(time, true);
        return progressStr;
    }
}
