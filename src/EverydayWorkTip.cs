/*
 * Toggles an alert badge that is shown while any entry in the manager's tasksRwdGet map has the
 * value 0. The badge is recomputed once in Start and again on each task-done or reward-got event.
 * Both handlers are removed in OnDestroy. When _alertBadge is unassigned, nothing changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EverydayWorkTip : MonoBehaviour 
{
    public GameObject _alertBadge;

	void AutoUpdate () 
    {
        bool anyLight = false;
        if (_alertBadge != null)
        {
            // Stops at the first 0; an empty map leaves the badge hidden.
            foreach (KeyValuePair<int, int> pair in EverydayWorkManager.instance.taskData.tasksRwdGet)
            {
                if (pair.Value == 0)
                {
                    anyLight = true;
                    break;
                }
            }

            _alertBadge.SetActive(anyLight);
        }
	}

    void OnDestroy()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent -= OnTaskDone;
		EverydayWorkManager.instance.OnWorkRewardGetEvent -= OnRwdGet;
    }

    void Start()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent += OnTaskDone;
		EverydayWorkManager.instance.OnWorkRewardGetEvent += OnRwdGet;
        AutoUpdate();
    }

    private void OnRwdGet(int obj)
    {
        AutoUpdate();
    }

    private void OnTaskDone(EverydayWorkManager.EverydayWorkType obj)
    {
        AutoUpdate();
    }
}
