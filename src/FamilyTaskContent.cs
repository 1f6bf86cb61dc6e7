/*
 * Builds the family task list from the server's task data, shows overall progress on a slider and
 * handles the once-a-day reward chest. Start subscribes SetUp to the task callback before
 * requesting the task list, so the reply lands in SetUp. Each reply updates existing rows in place
 * and adds rows only for new task types. The slider tracks unit totals while the chest tracks
 * finished tasks, and the claim day is stored through the save manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using System;
using RalmeBex;

public class FamilyTaskContent : MonoBehaviour
{
    public UIGrid grid;
    public FamilyTaskItem taskItemPrefab;
    public SVDialog OrderboardBonusRewardsDialogPrefab;
    public UISlider ProgressBar;
    private List<FamilyTask> _familyTaskList = new List<FamilyTask>();
    private float _minProgressValue = 0;
    public FamilyMainPanel parent;
    public GameObject fingerObj;
    public GameObject tipsObj;
    public GameObject btnBoxObj;
    public GameObject animDummyVFX;
    public SVHudResourceDisplay familyEnergyTarget;
    public TabSelect tabSelect;
    /// <summary>
    /// Raised after a daily chest claim goes through.
    /// </summary>
    public static Action openBoxCallback;

    void Start()
    {
        FamilyInfoMgr.Instance.openTaskCallback += SetUp;
        FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_TASK);
    }

    void OnEnable()
    {
        FamilyMainPanel.curPage = "家族任务界面";
    }

    void SetUp(List<FamilyTask> collection)
    {
        // Existing rows are matched by task type, so repeated replies reuse rows instead of
        // duplicating them.
        FamilyTaskItem[] items = grid.GetComponentsInChildren<FamilyTaskItem>();
        foreach (FamilyTask task in collection)
        {
            if (items != null && items.Length > 0)
            {
                IEnumerator enumer = items.GetEnumerator();
                bool flag = false;
                while (enumer.MoveNext())
                {
                    FamilyTaskItem item = (FamilyTaskItem)enumer.Current;
                    if (item._curtask.taskType == task.taskType)
                    {
                        item.SetUp(task, parent);
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    continue;
                }
            }
            FamilyTaskItem newtaskItem = NGUITools.AddChild(grid.gameObject, taskItemPrefab.gameObject).GetComponent<FamilyTaskItem>();
            newtaskItem.SetUp(task, parent);
        }
        _familyTaskList = collection;
        UpdateProgressBar();
        grid.Reposition();
    }

    void OnDestroy()
    {
        FamilyInfoMgr.Instance.openTaskCallback -= SetUp;
    }

    private void UpdateProgressBar()
    {
        int currentNum = GetSubmitedTaskCount(_familyTaskList);
        int sumNum = GetSumTaskCount(_familyTaskList);
        // When there are no tasks or zero required units, the bar is left untouched, which also
        // avoids dividing by zero.
        if (sumNum.Equals(0))
        {
            return;
        }
        // The slider target is submitted units over required units across all tasks, mapped from
        // the minimum value to 1. With 6 of 10 units and a minimum of 0, the bar tweens to 0.6
        // over one second.
        HOTween.To(ProgressBar, 1f, new TweenParms().Prop("sliderValue", Mathf.Lerp(_minProgressValue, 1f, (float)currentNum / (float)sumNum)));
        // The chest is highlighted only when every unit is submitted and today's reward has not
        // been claimed.
        if (sumNum.Equals(currentNum) && !TaskRewardSameDay())
        {
            fingerObj.SetActive(true);
            btnBoxObj.GetComponent<Animator>().enabled = true;
            animDummyVFX.SetActive(true);
        }
    }

    /// <summary>
    /// Counts tasks whose current count equals their required count; OpenBox uses this rather than
    /// unit totals.
    /// </summary>
    public int GetCompleteTaskCount(List<FamilyTask> collection)
    {
        int result = 0;
        foreach (FamilyTask t in collection)
        {
            if (t.currentNum == t.sumNum)
            {
                result += 1;
            }
        }
        return result;
    }

    public int GetSubmitedTaskCount(List<FamilyTask> collection)
    {
        int result = 0;
        foreach (FamilyTask t in collection)
        {
            result += t.currentNum;
        }
        return result;
    }

    public int GetSumTaskCount(List<FamilyTask> collection)
    {
        int result = 0;
        foreach (FamilyTask t in collection)
        {
            result += t.sumNum;
        }
        return result;
    }

    /// <summary>
    /// 当天是否领取任务奖励
    /// </summary>
    /// <returns></returns>
    bool TaskRewardSameDay()
    {
        // Compares the stored claim date with today's year, month and day joined as strings, the
        // same format OpenBox writes.
        string previousDate = FamilyDataSaveMgr.Instance.TaskRewardDate;
        string nowDate = System.DateTime.Now.Year.ToString() +
                         System.DateTime.Now.Month.ToString() +
                         System.DateTime.Now.Day.ToString();
        if (previousDate.Equals(nowDate))
        {
            return true;
        }
        return false;
    }

    public void OpenBox()
    {
        int iVal1 = GetCompleteTaskCount(_familyTaskList);
        int iVal2 = _familyTaskList.Count;
        // Every task must be finished; otherwise the tips object is shown and the chest stays
        // shut.
        if (iVal1 == iVal2)
        {
            if (TaskRewardSameDay() == false)
            {
                if (OrderboardBonusRewardsDialogPrefab != null)
                {
                    GameObject obj = SVUIManager.Instance.OpenDialog(OrderboardBonusRewardsDialogPrefab);
                }
                string nowDate = System.DateTime.Now.Year.ToString() +
                         System.DateTime.Now.Month.ToString() +
                         System.DateTime.Now.Day.ToString();
                // Recording today makes any further click today reach the once-per-day toast.
                FamilyDataSaveMgr.Instance.TaskRewardDate = nowDate;

                fingerObj.SetActive(false);
                btnBoxObj.GetComponent<Animator>().enabled = false;
                btnBoxObj.transform.localScale = Vector3.one;
                animDummyVFX.SetActive(false);

                openBoxCallback();
            }
            else
            {
                ToasterHelper.ShowInfoToaster("每日只可领取一次任务奖励");
            }
        }
        else if (tipsObj != null)
        {
            tipsObj.SetActive(true);
        }
    }

    public void OnTipsClick()
    {
        if (tipsObj != null)
        {
            tipsObj.SetActive(false);
        }
    }
}
