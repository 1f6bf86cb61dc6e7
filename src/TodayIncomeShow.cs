/*
 * Shows today's income on a label with a counting tween. It first zeroes the stored income when
 * the last saved timestamp is missing or falls on a different day, then follows later income
 * changes.
 */
using System;
using LTComm;
using UnityEngine;

public class TodayIncomeShow : MonoBehaviour
{
    public UILabel incomeLabel;

    private void Start()
	{
	    string dateStr = SVGameManager.lastTimeStamp;
	    DateTime lastTime = SVTime.Epoch;
        // A timestamp that fails to parse leaves income untouched here; only a different
        // yyyy-MM-dd date clears it.
        if (DateTime.TryParse(dateStr,out lastTime))
	    {
	        string date2 = lastTime.ToString("yyyy-MM-dd");
	        // Today's date is taken at UTC plus eight hours before it is compared with the saved
	        // date.
	        string now = DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd");
	        if (!date2.Equals(now))
	        {
                LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome = 0;
	        }
	    }
        // A null or empty timestamp also resets the income.
        if(string.IsNullOrEmpty(dateStr))
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome = 0;
        }
        OnTodayIncomeChange(LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome);
        MarketNotifications.MarketTodayIncomeChange += OnTodayIncomeChange;
    }

    private void OnTodayIncomeChange(int value)
    {
        // Counts from the label's current number up or down to value over one second.
        TweenText.Begin(incomeLabel, 1, value);
    }

    private void OnDestroy()
    {
        MarketNotifications.MarketTodayIncomeChange -= OnTodayIncomeChange;
    }
}
