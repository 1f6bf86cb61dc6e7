/*
 * Shows in the HUD the head icon and countdown of the unlocked, not-yet-started NPC task with the
 * fewest seconds left. Start records the sprite's default atlas and name, then subscribes one
 * handler to the reset, trigger and unlock notifications; each notification recomputes the chosen
 * task. Update changes the icon and shows or hides the timer panel only when the chosen task
 * changes. While a task is shown, it rewrites the countdown every frame. OnDestroy removes the
 * same three subscriptions.
 */
using UnityEngine;

/// <summary>
/// 显示在HUD 右上角的任务tip
/// </summary>
public class StarNpcTaskHUDTip : MonoBehaviour {

    /// <summary>
    /// The task GetItemForShow selected. itemShow is the task the widgets currently display, and
    /// Update compares the two to detect a change.
    /// </summary>
    private MarketStarNpcTaskItem itemForShow;


    public UISprite StarIcon;
    public UILabel TimeText;

    private UIAtlas DefaultIconAtlas;
    private string DefaultIconString;
    private MarketStarNpcTaskItem itemShow;
    void  Start () {
        TimeText.transform.parent.gameObject.SetActive(false);

        MarketStarNpcManager.instance.OnStarNpcTaskReset += instance_OnStarNpcTaskReset; 

        MarketStarNpcManager.instance.OnStarNpcTaskTrigger += instance_OnStarNpcTaskReset;
        MarketStarNpcManager.OnNpcUnlockedEvent += instance_OnStarNpcTaskReset;

        // The prefab's own icon is captured before anything changes it, so it can be restored when
        // no task qualifies.
        DefaultIconAtlas = StarIcon.atlas;
        DefaultIconString = StarIcon.spriteName;
        GetItemForShow();
    }

    void instance_OnStarNpcTaskReset()
    {
        GetItemForShow();
    }
	
	public void Update () {
        // This is a reference comparison, so the icon and panel are only touched on the frame the
        // selection changes.
        if (itemShow != itemForShow)
        {
            itemShow = itemForShow;
            if (itemShow != null)
            {
                StarIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(itemShow.npcConfig.headIcon);
                StarIcon.spriteName = itemShow.npcConfig.headIcon;

                TimeText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                StarIcon.atlas = DefaultIconAtlas;
                StarIcon.spriteName = DefaultIconString;

                TimeText.transform.parent.gameObject.SetActive(false);
            }
        }

        if (itemShow != null)
            TimeText.text = SVTime.SecondsAsFormattedNormal((int)itemShow.leftSeconds).ToString();
    }

    // 最近要到达的任务NPC
    void GetItemForShow()
    {
        MarketStarNpcTask currtasks = MarketStarNpcManager.instance.getTaskList();

        // No task is shown when the manager reports index -1 or is cooling down.
        if (currtasks.index == -1 || MarketStarNpcManager.isCoolingDown)
        {
            itemForShow = null;
            return;
        }

        MarketStarNpcTaskItem curr = null;
        foreach (var item in currtasks.taskList)
        {
            if (item.isUnlocked)
            {
                if (item.TaskState < StarNpcTaskState.PreRuning)
                {
                    if (curr == null)
                        curr = item;
                    else
                    {
                        // The strict less-than keeps the earlier task in list order on a tie.
                        if (item.leftSeconds < curr.leftSeconds)
                            curr = item;
                    }
                }
            }
        }

        itemForShow = curr;
    }
	public void OnDestroy()
    {
        MarketStarNpcManager.instance.OnStarNpcTaskReset -= instance_OnStarNpcTaskReset;
        MarketStarNpcManager.OnNpcUnlockedEvent -= instance_OnStarNpcTaskReset;
        MarketStarNpcManager.instance.OnStarNpcTaskTrigger -= instance_OnStarNpcTaskReset;
    }
}
