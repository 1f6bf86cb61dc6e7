/*
 * Handles the robot purchase panel, which shows either a duration checklist with the selected
 * option's price or, once the robot is bought, the time remaining. Start begins the robot tutorial
 * quest if it is unfinished, selects the seven-day option, renders the panel and subscribes to the
 * buy and expiry notifications, each of which re-renders it through updateMsg. The checkbox
 * handlers swap the selected BuyRobotDetail and refresh the price. OnBuy charges currency, sets
 * the end time on SuperMarketMgr and raises the buy notification that refreshes this panel.
 */
using LTComm;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RobotPayUI : MonoBehaviour
{
    /// <summary>
    /// Looked up by kind with Find; a kind with no entry selects null, and priceUpdate then leaves
    /// the old price on screen.
    /// </summary>
    public List<BuyRobotDetail> BuyDetails = new List<BuyRobotDetail>();

    public UICheckbox SixHours;

    public UICheckbox OneDay;

    public UICheckbox ThreeDay;

    public UICheckbox SevenDay;

    public UISprite iconCash;

    public UISprite iconCoin;

    public UILabel lblPrice;

    public UILabel lblTimeRemain;

    public UILabel lblBtnBuy;

    public GameObject buyButton;

    public GameObject alreadyBuyButton;

    public GameObject checklist;

    public GameObject timeRemain;

    public GameObject price;
    
    /// <summary>
    /// The currently selected duration option, shared by priceUpdate and OnBuy.
    /// </summary>
    BuyRobotDetail buyRobotDetail;

    void Start()
    {
        checkFtueQuest();
        init();
        updateMsg();
        MarketNotifications.BuyRobot += BuyRobotCallback;
        MarketNotifications.RobotExpire += RobotExpireCallback;
    }
    
    void BuyRobotCallback()
    {
        updateMsg();
    }

    void RobotExpireCallback()
    {
        updateMsg();
    }

    void OnDestroy()
    {
        MarketNotifications.BuyRobot -= BuyRobotCallback;
        MarketNotifications.RobotExpire -= RobotExpireCallback;
    }

    void init()
    {
        buyRobotDetail = BuyDetails.Find(v => v.kind == BuyRobotKind.SevenDay);
    }

    void Update()
    {
        // Refreshes the countdown every frame while a robot is active.
        if (AlreadyBuy)
            timeUpdate();
    }
    
    void updateMsg()
    {
        // During the robot tutorial the checklist and price are hidden and the button is labelled
        // as free.
        if (FTUEManager.IsOnRails() && !MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_Robot"))
        {
            checklist.SetActive(false);
            price.SetActive(false);
            lblBtnBuy.text = LanguageConfManager.Instance.GetLanguageStrByKey("ZRobotFree");
            if (AlreadyBuy)
            {
                buyButton.SetActive(false);
                alreadyBuyButton.SetActive(true);
                timeRemain.SetActive(true);
            }
            else
            {
                buyButton.SetActive(true);
                alreadyBuyButton.SetActive(false);
                timeRemain.SetActive(false);
            }
            return;
        }
        if (AlreadyBuy)
        {
            buyButton.SetActive(false);
            alreadyBuyButton.SetActive(true);
            checklist.SetActive(false);
            timeRemain.SetActive(true);
            price.SetActive(false);
            timeUpdate();
        }
        else
        {
            buyButton.SetActive(true);
            alreadyBuyButton.SetActive(false);
            checklist.SetActive(true);
            timeRemain.SetActive(false);
            price.SetActive(true);
            priceUpdate();
        }
    }

    void priceUpdate()
    {
        if (buyRobotDetail != null)
        {
            if (buyRobotDetail.costKind == RobotCostKind.coin)
            {
                iconCoin.gameObject.SetActive(true);
                iconCash.gameObject.SetActive(false);
            }
            else
            {
                iconCoin.gameObject.SetActive(false);
                iconCash.gameObject.SetActive(true);
            }
            lblPrice.text = buyRobotDetail.cost.ToString();
        }
    }

    void timeUpdate()
    {
        if (SVTime.CurrentUnix() < SuperMarketMgr.Instance.RobotEndTime)
        {
            // The remaining time is the end time minus now, minus one: end 1000 and now 400 show
            // 599 seconds. Once now reaches the end time the label is no longer updated.
            long remainTime = SuperMarketMgr.Instance.RobotEndTime - SVTime.CurrentUnix() - 1;
            string strRemainTime = SVTime.SecondsAsFormattedNormal((int)remainTime);
            lblTimeRemain.text = strRemainTime;

        }
    }

    void OnBuy()
    {
        if (FTUEManager.IsOnRails())
        {
            // During the tutorial the robot is granted for 600 seconds without charge.
            SuperMarketMgr.Instance.RobotEndTime = SVTime.CurrentUnix() + 600;
            MarketNotifications.RaiseBuyRobot();
            return;
        }
        // Only cash-priced options are bought here; with a coin-priced option or no selection the
        // press has no effect.
        if (buyRobotDetail != null && buyRobotDetail.costKind.Equals(RobotCostKind.cash))
        {
            if (InventoryHelper.Currency.GetCount("key") >= buyRobotDetail.cost)
            {
                InventoryHelper.Currency.Remove("key", buyRobotDetail.cost, "buyRobot");
                // The end time is set from now rather than added to an existing one; 6 hours gives
                // now plus 21600 seconds.
                SuperMarketMgr.Instance.RobotEndTime = SVTime.CurrentUnix() + buyRobotDetail.hours * 3600;
                MarketNotifications.RaiseBuyRobot();
                GameCenter.Instance.SendPageTypeLog(2, 20.ToString(), string.Format("rob购买:{0}小时", buyRobotDetail.hours), string.Empty);
                SVGameManager.Instance.SaveUserBlob();
            }
            else
                SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, buyRobotDetail.cost);
        }
    }

    public void SixHoursCheck(bool check)
    {
        // Only the box being checked changes the selection; unchecks are ignored.
        if (check)
        {
            buyRobotDetail = BuyDetails.Find(v => v.kind == BuyRobotKind.SixHours);
            priceUpdate();
        }
    }

    public void OneDayCheck(bool check)
    {
        if (check)
        {
            buyRobotDetail = BuyDetails.Find(v => v.kind == BuyRobotKind.OneDay);
            priceUpdate();
        }
    }

    public void ThreeDayCheck(bool check)
    {
        if (check)
        {
            buyRobotDetail = BuyDetails.Find(v => v.kind == BuyRobotKind.ThreeDay);
            priceUpdate();
        }
    }

    public void SevenDayCheck(bool check)
    {
        if (check)
        {
            buyRobotDetail = BuyDetails.Find(v => v.kind == BuyRobotKind.SevenDay);
            priceUpdate();
        }
    }

    public bool AlreadyBuy
    {
        get
        {
            return SuperMarketMgr.Instance.RobotAlreadyBuy;
        }
    }

    void checkFtueQuest()
    {
        // The tutorial quest is started only when it is not already completed.
        ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_Robot");
        if (!MarketGuideManager.IsQuestCompleted(quest))
        {
            SuperMarket.Instance._quest = quest;
            LocalMonitor.cur_quest = quest;
            MarketGuideManager.StartQuest(quest);
        }
    }
}

[Serializable]
public class BuyRobotDetail
{
    public BuyRobotKind kind;

    public RobotCostKind costKind;

    public int cost;

    public int hours;
}
