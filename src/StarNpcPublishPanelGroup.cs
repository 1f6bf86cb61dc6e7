/*
 * Builds and maintains a column of task rows under a grid object, one row for each qualifying
 * unlocked task in a task collection. CreateTaskList makes a row for every unlocked task before
 * PreRuning. OnUnlockNpc does the same for unlocked tasks below Done that have no row yet. A
 * task-reset notification only raises a flag. Update polls that flag and rebuilds once taskList is
 * empty, which happens as rows remove themselves when their completion animation ends. Both build
 * paths reposition the grid afterward.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarNpcPublishPanelGroup : MonoBehaviour {

	//子任务
	public GameObject taskGroup;

    public GameObject childTaskPrefab;
    public List<StarNpcTaskPanelItem> taskList;

    /// <summary>
    /// Task collection that both build loops iterate.
    /// </summary>
    private MarketStarNpcTask tasks;
    /// <summary>
    /// Set by the reset handler and cleared just before the rebuild runs, so one reset causes at
    /// most one rebuild.
    /// </summary>
    private bool needRecreate = false;

	public void Start () {
	}

    void OnUnlockNpc()
    {
        int createTaskCount = 0;
        foreach (var item in tasks.taskList)
        {
            if (item.isUnlocked)
            {
                if (item.TaskState < StarNpcTaskState.Done)
                {
                    // Tasks that already have a bound row are skipped, so repeated unlock
                    // notifications do not add duplicate rows.
                    if (item.BindUIItem == null)
                    {
                        createTaskCount++;
                        GameObject go = GameObject.Instantiate(childTaskPrefab) as GameObject;
                        item.BindUIItem = go.GetComponent<StarNpcTaskPanelItem>();
                        item.BindUIItem.transform.parent = taskGroup.transform;
                        item.BindUIItem.transform.localScale = Vector3.one;

                        taskList.Add(item.BindUIItem);
                        // The index counts rows created in this call, starting at 1. The row waits
                        // that many seconds before its entry animation, so rows appear one after
                        // another.
                        item.BindUIItem.Init(this, item, createTaskCount);

                    }
                }
            }
        }
        taskGroup.GetComponent<UIGrid>().Reposition();
    }

    public void OnDestroy()
    {
        MarketStarNpcManager.OnNpcUnlockedEvent -= OnUnlockNpc;
        MarketStarNpcManager.instance.OnStarNpcTaskReset -= instance_OnStarNpcTaskReset;
    }

    void instance_OnStarNpcTaskReset()
    {
        needRecreate = true;
    }

    void waitCompleteAndRecreate()
    {
        // The rebuild waits until every old row has removed itself from taskList, so new rows
        // never mix with rows still animating out.
        if (!needRecreate || taskList.Count > 0)
            return;
        needRecreate = false;
        CreateTaskList();
    }

    void CreateTaskList()
    {
        int createTaskCount = 0;
        foreach (var item in tasks.taskList)
        {
            if (item.isUnlocked)
            {
                // These checks depend on the enum's declared order. This path keeps only states
                // before PreRuning, while OnUnlockNpc keeps everything before Done.
                if (item.TaskState < StarNpcTaskState.PreRuning)
                {
                    createTaskCount++;

                    GameObject go = GameObject.Instantiate(childTaskPrefab) as GameObject;
                    item.BindUIItem = go.GetComponent<StarNpcTaskPanelItem>();
                    item.BindUIItem.transform.parent = taskGroup.transform;
                    item.BindUIItem.transform.localScale = Vector3.one;

                    taskList.Add(item.BindUIItem);
                    item.BindUIItem.Init(this, item, createTaskCount);
                }
            }
        }

        taskGroup.GetComponent<UIGrid>().Reposition();
    }

	// Update is called once per frame
	public void Update () {
        // The pending rebuild is checked every frame, so it starts on the first frame the list is
        // empty.
        waitCompleteAndRecreate();
			
	}
    public void ChildTaskEffect()
    {

    }

    public void OnHelp(ProtoQuestTask task , int taskIndex)
    {
    }

    
}
