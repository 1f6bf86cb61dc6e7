/*
 * Shows one day of the monthly reward calendar. setUp looks up that date's reward, fills the icon,
 * count and day labels, and picks markers by comparing the date with today. Today comes from
 * server or device time, following the dialog's localTime flag. Clicking can claim only today's
 * unclaimed reward: the claim is recorded, the reward is granted, and the cell refreshes through
 * setUp. DooberReward spawns a flying reward and files market goods into storage.
 */
using UnityEngine;
using System;
using LTComm;
using AlnoLor;

public class MonthCardRewardItemCell : MonoBehaviour {

    public UISprite ItemIcon;
    public UILabel curDayText;
    public UILabel ItemCountText;
    public GameObject GetUIObj;
    public GameObject UnGetUIObj;
    public GameObject FingerTip;
    public GameObject otherMonthBlock;
    public GameObject doubleTip;
    public GameObject tripleTip;
    /// <summary>
    /// Enables weekend bonuses: Saturday shows the double tip and Sunday the triple tip. It
    /// defaults to false, which hides both tips and keeps the multiplier at 1.
    /// </summary>
    bool multiple = false;

    public void Awake()
    {
        // Forwards the cell's input to the dialog's DragHitZone. This needs
        // MonthCardRrwardDialog.instance set, which happens in the dialog's Awake before it
        // creates cells.
        gameObject.GetComponent<UIForwardEvents>().target = MonthCardRrwardDialog.instance.DragHitZone;
    }

    /// <summary>
    /// Uses server time when the dialog's localTime flag is false and device time otherwise, so
    /// cells and dialog agree on today.
    /// </summary>
    DateTime curTime
    {
        get
        {
            if(MonthCardRrwardDialog.instance.localTime == false)
            {
                return SVTime.getServerTime();
            }
            return SVTime.getLocalTime();
        }
    }

    DateTime _date;
    MonthCardRewardItem reward;
    /// <summary>
    /// Fills the cell for one calendar date and is called again after a claim to refresh it.
    /// </summary>
    public void setUp(DateTime date)
    {
        reward = MonthCardRewardManager.getRewradItem(date);
        _date = date;

        var protoItem = ItemManager.Instance.GetItem(reward.rewardItemKey);
        if(protoItem != null)
        {
            var atlas = SVUIManager.Instance.GetAtlasForSpriteName(protoItem.icon, null);
            ItemIcon.atlas = atlas;
            ItemIcon.spriteName = protoItem.icon;
            // Box items get a fixed 95x92 icon scale.
            if(protoItem.id.Equals("box"))
            {
                ItemIcon.transform.localScale = new Vector3(95, 92, 1);
            }
        }
        else
        {
            // A missing item only logs an error; the count and day labels are still filled.
            Debug.LogError("ItemManager.GetItem Error:" + reward.rewardItemKey);
        }

        ItemCountText.text = "x"+reward.rewardItemCount.ToString();
        // The ZThDay language string is formatted with the day of the month, for example 5 on the
        // fifth.
        curDayText.text = string.Format( LanguageConfManager.Instance.GetLanguageStrByKey("ZThDay") , date.Day);
        bool isInCurrentMonth  = date.Month  == curTime.Month;
        if (date.Date > curTime.Date)
        {
            // Future days show none of the claimed, unclaimed or finger markers.
            GetUIObj.SetActive(false);
            UnGetUIObj.SetActive(false);
            FingerTip.SetActive(false);
        }
        else
        {
            var isGet = MonthCardRewardManager.isGetRewardItem(date);

            if(date.Date == curTime.Date) // = cur
            {
                // Today shows the finger hint until it is claimed, then the claimed mark;
                // UnGetUIObj is not changed here.
                FingerTip.SetActive(!isGet);
                GetUIObj.SetActive(isGet);
            }
            else
            {
                // Past days from another month show no markers, while past days in this month show
                // either claimed or unclaimed.
                if(isInCurrentMonth == false)
                {
                    UnGetUIObj.SetActive(false);
                    GetUIObj.SetActive(false);
                }
                else
                {
                    UnGetUIObj.SetActive(!isGet);
                    GetUIObj.SetActive(isGet);
                }
            }
        }
        // Covers cells whose month differs from the current one, such as previous-month days that
        // fill the first row.
        otherMonthBlock.SetActive(!isInCurrentMonth);
        if(multiple)
        {
            doubleTip.SetActive( date.DayOfWeek == DayOfWeek.Saturday );
            tripleTip.SetActive( date.DayOfWeek == DayOfWeek.Sunday );
        }
        else
        {
            doubleTip.SetActive(false);
            tripleTip.SetActive(false);
        }
    }

    public void OnRewardItemClicked()
    {
        // Only today's unclaimed cell grants anything. Future days show the GNotice13 toast, an
        // already claimed today shows GNotice14, and past days do nothing.
        if (_date.Date > curTime.Date) // 今天之后
        {
            ToasterHelper.ShowInfoToaster( LanguageConfManager.Instance.GetLanguageStrByKey("GNotice13") );
            return;
        }

        var isGetYet = MonthCardRewardManager.isGetRewardItem(_date);
        if (_date.Date == curTime.Date)
        {
            if(isGetYet)
            {
                ToasterHelper.ShowInfoToaster( LanguageConfManager.Instance.GetLanguageStrByKey("GNotice14") );
                return;
            }
            else
            {
                // Records the claim before granting, so the setUp refresh below shows the claimed
                // mark and a second click takes the already-claimed branch.
                MonthCardRewardManager.setGetRewardItem(_date);

                var weekDay = _date.DayOfWeek;

                int multipleNum = 1;
                if (multiple)
                {
                    // Saturday gives 2, Sunday 3 and other days 1, but only when multiple is true.
                    multipleNum = (weekDay == DayOfWeek.Saturday) ? 2 : ((weekDay == DayOfWeek.Sunday) ? 3 : 1);
                }

                var itemKey = "coin";
                int itemCount = 100;
                for (int i=0; i<multipleNum; i++)
                {
                    // Box rewards draw a random item from BoxRandomRewardManager on each pass, and
                    // a null draw grants nothing for that pass. Other rewards use the configured
                    // key and count.
                    if(reward.rewardItemKey.Equals("box"))
                    {
                        var data = BoxRandomRewardManager.Instance.GetReward();
                        if (data != null)
                        {
                            MarketRewardsManager.Instance.ShowRewards(data.id, data.count * multipleNum);
                        }
                    }
                    else
                    {
                        itemKey = reward.rewardItemKey;
                        itemCount = reward.rewardItemCount;
                        MarketRewardsManager.Instance.ShowRewards(itemKey, itemCount * multipleNum);
                    }
                }

                setUp(_date);

                // Raises the alert-manager update once the claim has been made.
                SVEngineNotifications.RaiseAlertManagerUpdate();
            }
        }
    }

    /// <summary>
    /// Spawns a flying reward at loc that pauses for 1 second, targets a fixed HUD position and has
    /// action as its ReachOutCallback.
    /// </summary>
    protected void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0, System.Action action = null)
    {
        var doober = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index, true);
        MyDoober tdoober = doober.GetComponent<MyDoober>();
        tdoober.transform.position = loc;
        tdoober.pauseTime = 1;
        tdoober.enableDooberSize = false;
        tdoober.ReachOutCallback = action;

        tdoober.flyPos = new Vector3(0.6f, -0.1f, -1);
        tdoober.inMarketHud = true;
        tdoober.sysLanguage = GameCenter.Instance.GameLanguage;
        var protoInventoryItem = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item);
        // An id missing from the inventory database is treated as a market goods id. It is not
        // added to inventory; its icon and name come from the market config, and the amount goes
        // to storage. Convert.ToInt32 requires the id to be numeric.
        if (protoInventoryItem == null)
        {
            // 是商场的物品
            tdoober.addInventory = false;
            var marketGoodData = MarketConfManager.instance.GetGoodDataById(Convert.ToInt32(item));
            if (marketGoodData != null)
            {
                tdoober.spriteName = marketGoodData.IconForCurrentLanguage();
                tdoober.customDesc = marketGoodData.NameForCureentLanguage();
                StoreHouseManager.addToStorage(marketGoodData, amount);
            }
        }
    }
}
