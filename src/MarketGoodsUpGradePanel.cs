using UnityEngine;

// The goods upgrade dialog: lists the goods of one kind, each with its upgrade details.
public class MarketGoodsUpGradePanel : MonoBehaviour
{
    public static MarketGoodsUpGradePanel Instance;

    public GameObject Grid;
    public GameObject GoodsItemPrefab;

    private MarketGoodsKind curKind = MarketGoodsKind.Juice;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ShowKind(curKind);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetDefaultTab(MarketGoodsKind kind)
    {
        curKind = kind;
        ShowKind(kind);
    }

    void ShowKind(MarketGoodsKind kind)
    {
        if (Grid == null || GoodsItemPrefab == null || MarketConfManager.instance == null)
        {
            return;
        }
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.transform.GetChild(i).gameObject);
        }
        foreach (MarketGoodConf conf in MarketConfManager.instance.markeGoods)
        {
            if (conf.kind == (int)kind && conf.categoryRate > 0)   // goods that shelves sell, not treasure chests
            {
                MarketGoodsUpGradeDetails details = NGUITools.AddChild(Grid, GoodsItemPrefab).GetComponent<MarketGoodsUpGradeDetails>();
                if (details != null)
                {
                    details.SetUp(conf, () =>
                    {
                        // Paid: the good is one level up (its price and its next cost by the level).
                        conf.level++;
                        MarketNotifications.RaiseGoodsUpGrade(conf);
                        ShowKind(curKind);
                    });
                }
            }
        }
        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
