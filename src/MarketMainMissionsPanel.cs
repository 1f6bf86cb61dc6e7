using UnityEngine;

// The main-task tab of the market missions dialog: shows the current main task of the chosen kind.
public class MarketMainMissionsPanel : MonoBehaviour
{
    public MainTaskItem taskItem;
    // the kind button chosen, -1 for none
    public int curBtnIndex = -1;

    void Start()
    {
        if (MarketConfManager.instance != null && MarketConfManager.instance.mainTaskList.Count > 0)
        {
            UpdateMainMissionItem(MarketMissionManager.instance.GetMainMissionToshow(MarketConfManager.instance.mainTaskList[0].TaskKind));
        }
    }

    public void UpdateMainMissionItem(int kind)
    {
        curBtnIndex = kind;
        if (taskItem == null || MainTaskManager.instance == null)
        {
            return;
        }
        MainTask task = MainTaskManager.instance.GetMissionById(kind, MainTaskManager.instance.GetCurMainMissionIdByKind(kind));
        if (task != null)
        {
            taskItem.gameObject.SetActive(true);
            taskItem.SetUp(task, this);
        }
    }
}
