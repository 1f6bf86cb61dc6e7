/*
 * Keeps family-related values in PlayerPrefs. It provides the key names used by the gift and news
 * code, two string properties that are cached and written through, and ClearAll, which deletes the
 * per-family contribution and news keys. Each property reads PlayerPrefs while its cache is the
 * empty string, and on assignment it writes the value and saves PlayerPrefs at once.
 */
using UnityEngine;

using LTComm;
using LTNet;

public class FamilyDataSaveMgr : Singleton<FamilyDataSaveMgr>
{
    public const string TASK_REWARD_DATE_PREV = "task_reward_date_prev";
    public const string GIFT_REMAIN_SECONDS = "Family_GiftRemainSeconds";
    public const string GIFT_QIANDAO = "Family_SigninGift";
    public const string GIFT_FULI = "Family_WelfareGift";
    public const string GIFT_PAIMING = "Family_RankingGift";
    public const string GIFT_GONGXIAN = "Family_ConGift";
    public const string GIFT_GONGXIANWEEK = "Family_ConGiftWeek";
    public const string NEWS_EVERYDAY = "Family_NEWSEVERYDAY";
    public const string NEWS_EVERYMONDAY = "Family_NEWSMONDAY";


    private string taskRewardDate = string.Empty;
    private string giftRemainSeconds = string.Empty;

    /// <summary>
    /// Deletes the contribution-exchange key, the weekly contribution claim flags for levels 1 to
    /// 5, and both news keys. The signin, welfare, ranking, remaining-seconds and task-reward keys
    /// are left in place.
    /// </summary>
    public void ClearAll()
    {
        PlayerPrefs.DeleteKey(GIFT_GONGXIAN); //“贡献值兑换”计时
        PlayerPrefs.DeleteKey("Family_ConWeekGift_Clear");    //每天需要自动登陆就自动领取 每周贡献上周）
        PlayerPrefs.DeleteKey("Family_ConGiftWeek1");    //每周贡献1领取
        PlayerPrefs.DeleteKey("Family_ConGiftWeek2");
        PlayerPrefs.DeleteKey("Family_ConGiftWeek3");
        PlayerPrefs.DeleteKey("Family_ConGiftWeek4");
        PlayerPrefs.DeleteKey("Family_ConGiftWeek5");
        PlayerPrefs.DeleteKey("Family_NEWSEVERYDAY");
        PlayerPrefs.DeleteKey("Family_NEWSMONDAY");
        PlayerPrefs.Save();
    }
    public string TaskRewardDate
    {
        get
        {
            // The empty string marks an unloaded cache. A missing pref yields "none", so this
            // property reads PlayerPrefs only once.
            if (taskRewardDate.Equals(string.Empty))
            {
                taskRewardDate = PlayerPrefs.GetString(TASK_REWARD_DATE_PREV, "none");    //保存的日期
            }

            return taskRewardDate;
        }
        set
        {
            taskRewardDate = value;
            PlayerPrefs.SetString(TASK_REWARD_DATE_PREV, taskRewardDate);
            PlayerPrefs.Save();
        }
    }


    //计时操作
    public string GiftRemainSeconds
    {
        get
        {
            // The default here is the empty string, so while the pref is missing every get reads
            // PlayerPrefs again.
            if (giftRemainSeconds.Equals(string.Empty))
            {
                giftRemainSeconds = PlayerPrefs.GetString(GIFT_REMAIN_SECONDS, string.Empty);
            }

            return giftRemainSeconds;
        }
        set
        {
            giftRemainSeconds = value;
            PlayerPrefs.SetString(GIFT_REMAIN_SECONDS, giftRemainSeconds);
            PlayerPrefs.Save();
        }
    }
}
