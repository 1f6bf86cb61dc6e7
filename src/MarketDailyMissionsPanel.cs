using UnityEngine;

// The daily tab of the market missions dialog: one DailyRandomMissin per mission of today.
public class MarketDailyMissionsPanel : MonoBehaviour
{
    public GameObject Grid;
    public GameObject MissionItemPrefab;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (Grid == null || MissionItemPrefab == null)
        {
            return;
        }
        RandomMissionManager.instance.InitDailyMissionsList();
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.transform.GetChild(i).gameObject);
        }
        foreach (RandomMission mission in RandomMissionManager.instance.dailyMissionDatas)
        {
            NGUITools.AddChild(Grid, MissionItemPrefab).GetComponent<DailyRandomMissin>().SetUp(mission);
        }
        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
