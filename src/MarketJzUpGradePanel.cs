/*
 * A dialog listing upgrade entries for shops or houses under two tabs. Awake publishes Instance,
 * fills the resource counters and, when GoogleSymble.isGoogle is set, asks for a banner. SetUp
 * must run before Start, because init uses JzCategory to choose which tab to select. Selecting a
 * tab rebuilds the grid from the matching manager's list. Choosing the house tab may also start
 * the house tutorial quest. Closing hides the banner and, when no other dialog is queued, resets
 * the disperse HUD tween.
 */
using UnityEngine;

public class MarketJzUpGradePanel : MonoBehaviour {

    public static MarketJzUpGradePanel Instance;
    public GameObject Grid;
    public GameObject ShopUpGradeItem, HouseUpGradeItem;
    public GameSettingsTab ShopTab, HouseTab;
    public GameObject scrollHitZone;

    private MarketJzCategory JzCategory;//0===shop 1===house 

    void Awake()
    {
        Instance = this;
        // Updating resource displays
        var resourceDisplays = GetComponentsInChildren<SVHudResourceDisplay>();
        foreach (SVHudResourceDisplay display in resourceDisplays)
        {
            // Each display starts at the player's current count of its resource.
            display.SetDisplayAmount(display.ResourceName, InventoryHelper.Currency.GetCount(display.ResourceName), 0);
        }

        if (GoogleSymble.isGoogle)
        {
            GMGSDK.ShowBanner(0, "0x00000000", true,
                delegate(bool _result)
            {
                // The banner shrinks the first child to 95 percent and moves it to the origin, but
                // only when the banner call reports success.
                if (_result)
                {
                    Debug.Log("Banner is Success");
                    this.transform.GetChild(0).localScale = Vector3.one * 0.95f;
                    this.transform.GetChild(0).localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    Debug.Log("Banner is Failed");
                }
            });
        }
      
    }
    void Start()
    {
        ShopTab.Selected += OnShopTabSelected;
        HouseTab.Selected += OnHouseTabSelected;
        init();
    }

    public void SetUp(MarketJzCategory category)
    {
        // Without this call before Start, JzCategory keeps the enum's default value.
        JzCategory = category;
    }
    void OnDestroy()
    {
        ShopTab.Selected -= OnShopTabSelected;
        HouseTab.Selected -= OnHouseTabSelected;
        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }

        if (GoogleSymble.isGoogle)
        {
            GMGSDK.HideBanner();
        }
    }
    private void init()
    {
        // Selecting the tab fires its Selected event, which fills the grid through updateJzMsg.
        if (JzCategory == MarketJzCategory.Shop)
        {
            ShopTab.Select();
        }
        else if (JzCategory == MarketJzCategory.House)
        {
            HouseTab.Select();
        }
    }

    public void SetUp<T>(MarketJzCategory category, T data)
    {
        JzCategory = category;
         
        if (JzCategory == MarketJzCategory.Shop)
        {
            MarketShopData item = data as MarketShopData;
        }
        else
        if (JzCategory == MarketJzCategory.House)
        {
            MarketHouseData item = data as MarketHouseData;
        }

    }

    private void OnShopTabSelected(GameSettingsTab tab)
    {
        updateJzMsg(MarketJzCategory.Shop);
    }

    private void OnHouseTabSelected(GameSettingsTab tab)
    {
        updateJzMsg(MarketJzCategory.House);
    }

    private void updateJzMsg(MarketJzCategory category)
    {

        if (category == MarketJzCategory.Shop)
        {
            var allShops = MarketShopsManager.Instance.GetMarketShops();
            // The old items are cleared only when there are new ones to add.
            if (allShops != null && allShops.Count > 0)
            {
                gridChildClear();
                for (int i = 0; i < allShops.Count; i++)
                {
                    GameObject go = NGUITools.AddChild(Grid, ShopUpGradeItem);
                    MarketShopUpGradeItem item = go.GetComponent<MarketShopUpGradeItem>();
                    if (item != null)
                    {
                        item.SetUp(allShops[i].ShopData, this);
                    }

                    UIForwardEvents event1 = go.GetComponent<UIForwardEvents>();
                    if (event1 != null)
                    {
                        event1.target = scrollHitZone;
                    }

                }

                // The grid is repositioned after a wait of 1 and the scroll reset after a wait of
                // 2, so items are laid out before the panel resets.
                gridReposition();
                draggablePanelReset();
            }
        }
        else if (category == MarketJzCategory.House)
        {
            var allHouses = MarketHousesManager.Instance.GetMarketHouses();
            if (allHouses != null && allHouses.Count > 0)
            {
                gridChildClear();
                for (int i = 0; i < allHouses.Count; i++)
                {
                    GameObject go = NGUITools.AddChild(Grid, HouseUpGradeItem);
                    MarketHouseUpGradeItem item = go.GetComponent<MarketHouseUpGradeItem>();
                    if (item != null)
                    {
                        item.SetUp(allHouses[i].HouseData, this);
                    }

                    UIForwardEvents event1 = go.GetComponent<UIForwardEvents>();
                    if (event1 != null)
                    {
                        event1.target = scrollHitZone;
                    }

                }

                gridReposition();
                draggablePanelReset();
            }

            // On the house tab an unfinished house tutorial quest is made current on SuperMarket
            // and LocalMonitor, then started.
            ProtoQuest houseQuest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_House");
            if (!MarketGuideManager.IsQuestCompleted(houseQuest))
            {
                SuperMarket.Instance._quest = houseQuest;
                LocalMonitor.cur_quest = houseQuest;
                MarketGuideManager.StartQuest(houseQuest);            
            }
        }


    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount stays the same while
    /// this loop runs.
    /// </summary>
    private void gridChildClear()
    {
        if (Grid.transform.childCount > 0)
        {
            for (int i = 0; i < Grid.transform.childCount; i++)
            {
                Destroy(Grid.transform.GetChild(i).gameObject);
            }
        }
    }
    private void gridReposition()
    {
        CoroutineHelper.StartYieldWaitFramesCallback(1f, () =>
        {
            Grid.GetComponent<UIGrid>().Reposition();
        });
    }

    private void draggablePanelReset()
    {
        CoroutineHelper.StartYieldWaitFramesCallback(2f, () =>
        {
            
            // The draggable panel is looked for on the grid's parent and reset only when it exists
            // and is enabled.
            UIDraggablePanel draggable = Grid.transform.parent.GetComponent<UIDraggablePanel>();
            if (draggable != null && draggable.enabled)
            {
                draggable.ResetPosition();
            }
        });
    }

    private void OnClose()
    {
        Close();
    }

    public void Close()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject, false, false);
    }
}
