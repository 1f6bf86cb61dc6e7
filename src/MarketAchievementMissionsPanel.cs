using UnityEngine;

// The achievements tab of the market missions dialog: one missionItem per achievement mission,
// those ready to collect first.
public class MarketAchievementMissionsPanel : MonoBehaviour
{
    public static MarketAchievementMissionsPanel Instance;

    public GameObject Grid;
    public GameObject MissionItemPrefab;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Init()
    {
        if (Grid == null || MissionItemPrefab == null || MarketConfManager.instance == null)
        {
            return;
        }
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.transform.GetChild(i).gameObject);
        }
        System.Collections.Generic.List<MarketMission> missions = new System.Collections.Generic.List<MarketMission>(MarketConfManager.instance.marketMisssionList);
        missions.Sort((a, b) => (b.AbleEarn ? 1 : 0) - (a.AbleEarn ? 1 : 0));
        foreach (MarketMission mission in missions)
        {
            NGUITools.AddChild(Grid, MissionItemPrefab).GetComponent<missionItem>().SetUp(mission);
        }
        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
