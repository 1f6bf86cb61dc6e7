/*
 * Shows or hides the reward-ready tip on the daily task button and refreshes it when a task is
 * done or a reward is claimed. Clicking the button opens the daily task dialog.
 */
using UnityEngine;
public class EverydayWorkDialogEnter : MonoBehaviour
{
    public GameObject Tip;

    void Start()
    {
        EverydayWorkManager.instance.OnWorkItemDoneEvent += instance_OnWorkItemDoneEvent;
        EverydayWorkManager.instance.OnWorkRewardGetEvent += instance_OnWorkRewardGetEvent;
        UpdateTip();
    }

    void instance_OnWorkRewardGetEvent(int obj)
    {
        UpdateTip();
    }

    void instance_OnWorkItemDoneEvent(EverydayWorkManager.EverydayWorkType obj)
    {
        UpdateTip();
    }

    void UpdateTip() {
        if (Tip != null)
        {
            // The tip is visible while any reward has state 0, meaning reached but not claimed.
            Tip.SetActive(EverydayWorkManager.instance.isCanRewardGet());
        }

    }

    public void OnDestroy() {
        EverydayWorkManager.instance.OnWorkItemDoneEvent -= instance_OnWorkItemDoneEvent;
        EverydayWorkManager.instance.OnWorkRewardGetEvent -= instance_OnWorkRewardGetEvent;
    }

    public void OnEverydayWork()
    {
        EverydayWorkManager.ShowDialog();
    }

}
