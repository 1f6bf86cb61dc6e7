/*
 * Plain data for one daily reward: its week position, item key and count.
 */
using UnityEngine;

// 月卡
public class MonthCardRewardItem
{
    public int weekCount;
    public int weekDay;
    public string rewardItemKey;
    public int rewardItemCount;
}
