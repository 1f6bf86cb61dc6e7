/*
 * Singleton dialog that tracks which chest opening round comes next and shows that round's key
 * cost. It refreshes the label whenever a chest raises its static open event.
 */
using UnityEngine;
using System.Collections.Generic;
using RalmeBex;

public class FamilyTaskBonusRewardsDialog : MonoBehaviour
{
    public static FamilyTaskBonusRewardsDialog Instance;
    public UILabel labelOpenDesc;
    /// <summary>
    /// 当前是第几次开启宝箱
    /// </summary>
    public int curOpenTime = 1;
    /// <summary>
    /// Rounds above this count hide the cost label instead of showing a price.
    /// </summary>
    private int boxNum = 9;
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // This subscribes to a static event; OnDestroy removes it so a destroyed dialog is not
        // called back.
        FamilyTaskBonusReward.finishOpenBoxCallback += UpdateData;
    }

    /// <summary>
    /// Returns every config entry whose times equals the round, or an empty list if none match, or
    /// null when no config is loaded.
    /// </summary>
    public List<FamilyTaskRewardConf> GetTaskRewardsListByOpenTime(int time) 
    {
        List<FamilyTaskRewardConf> allList = FamilyConfManager.instance.taskRewardConf;
        List<FamilyTaskRewardConf> boxRewards = new List<FamilyTaskRewardConf>(1);
        if (allList != null)
        {
            foreach (FamilyTaskRewardConf info in allList)
            {
                if (info.times.Equals(time))
                {
                    boxRewards.Add(info);
                }
            }
            return boxRewards;
        }
        return null;
    }
    
    public void UpdateData()
    {
        if (curOpenTime <= boxNum)
        {
            List<FamilyTaskRewardConf> boxList = GetTaskRewardsListByOpenTime(curOpenTime);
            if (boxList != null)
            {
                this.labelOpenDesc.text = "消耗" + boxList[0].cost + "现金开启宝箱";
            }
        }
        else 
        {
            labelOpenDesc.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        FamilyTaskBonusReward.finishOpenBoxCallback -= UpdateData;
    }
}
