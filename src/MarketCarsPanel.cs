/*
 * Shows the player's cars in a two-tab market panel. One tab lists purchasable car configs from
 * MarketConfManager. The other lists owned cars from ParkSystemManager with a used/limit capacity
 * readout. Selecting a tab (from init or the UI) rebuilds the Grid children and schedules a
 * delayed grid reposition and scroll reset. Awake and OnDestroy pair up the HUD disperse tween
 * and, on Google builds, a banner ad. A SellCar notification refreshes the storage list.
 */
using System.Collections.Generic;
using LTComm;
using AlnoLor;
using UnityEngine;

public class MarketCarsPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awakened panel replaces any earlier one.
    /// </summary>
    public static MarketCarsPanel Instance;

    public GameObject Grid;

    public GameObject CarItem;

    public GameSettingsTab StorageTab;

    public GameSettingsTab StoreTab;

    public GameObject scrollHitZone;

    private CarsOrigin carsOrigin;

    public GameObject capacity;

    public GameObject ItemsObj;

    public UILabel lblCarNum;

    public SVDialog CarportExpandDialog;

    public GameObject btnCarportExpand;

    public GameObject emptyTip;

    /// <summary>
    /// When true, OnDestroy resets the HUD disperse tween raised in Awake.
    /// </summary>
    public bool tweenRest = true;

    private void Awake()
    {
        Instance = this;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);

        // Fills every child resource display with the current inventory count for its resource
        // name.
        SVHudResourceDisplay[] disp = GetComponentsInChildren<SVHudResourceDisplay>();
        foreach (SVHudResourceDisplay temp in disp)
            temp.SetDisplayAmount(temp.ResourceName, InventoryHelper.Currency.GetCount(temp.ResourceName), 0);

        if(GoogleSymble.isGoogle)
        {
            GMGSDK.ShowBanner(0, "0x00000000", true, _result => {
                if(_result)
                {
                    Debug.Log("Banner is Success");
                    // Only when the banner is shown, the panel's first child is shrunk to 85% and
                    // raised 55 units.
                    transform.GetChild(0).localScale = Vector3.one * 0.85f;
                    transform.GetChild(0).localPosition = new Vector3(0, 55, 0);
                }
                else
                {
                    Debug.Log("Banner is Failed");
                }
            });
        }
    }

	private void Start()
	{
		// Subscriptions are made before init so that the tab selection it triggers reaches these
		// handlers.
		StorageTab.Selected += this.OnStorageTabSelected;
		StoreTab.Selected += this.OnStoreTabSelected;
        MarketNotifications.SellCar += this.SellCarCallback;
		this.init();
	}

    private void OnStoreTabSelected(GameSettingsTab tab)
	{
		this.setLayout(CarsOrigin.Store);
        this.emptyTip.SetActive(false);
		var list = MarketConfManager.instance.marketCarsStore;
		if (list != null && list.Count > 0)
		{
			this.gridChildClear();
			for (int i = 0; i < list.Count; i++)
			{
				// Skips id 4 and ids 6 through 10; for example ids 1, 2, 3, 5 and 11 get items. If
				// the list is null or empty, the old grid contents stay in place.
				if (list[i].id != 4 && (list[i].id < 6 || list[i].id > 10))
				{
					GameObject carItem = NGUITools.AddChild(this.Grid, this.CarItem);
					carItem.GetComponent<MarketCarItem>().SetUp<CarConf>(this, CarsOrigin.Store, list[i]);
				}
			}
			this.gridReposition();
			this.draggablePanelReset();
		}
	}

    private void OnStorageTabSelected(GameSettingsTab tab)
	{
		this.setLayout(CarsOrigin.Storage);
		this.gridChildClear();
        // The second request refreshes the storage list from its callback; until it answers, the
        // grid stays empty.
        FmRequest.Send(657430u);
        FmRequest.SendWithReconnect(657746u, 657746, delegate(int p)
        {
            this.updateStorageCarsMsg();
        }, null, string.Empty, new object[0]);
	}

    private void OnDestroy()
    {
        StorageTab.Selected -= OnStorageTabSelected;
        StoreTab.Selected -= OnStoreTabSelected;
        // Unsubscribing from the static notification keeps a destroyed panel from being called on
        // the next sale.
        MarketNotifications.SellCar -= SellCarCallback;

        if(tweenRest)
            MarketHudTween.RaiseReset(HUDTweenType.disperse);

        if(GoogleSymble.isGoogle)
            GMGSDK.HideBanner();
    }

    private void SellCarCallback()
	{
		this.updateStorageCarsMsg();
	}

    /// <summary>
    /// Picks the tab from carsOrigin; if it matches neither Storage nor Store, no tab is selected
    /// and the grid stays as built.
    /// </summary>
    private void init()
    {
        if (this.emptyTip != null)
        {
            this.emptyTip.SetActive(false);
        }
        if (this.carsOrigin == CarsOrigin.Storage)
        {
            this.StorageTab.Select();
            return;
        }
        if (this.carsOrigin == CarsOrigin.Store)
        {
            this.StoreTab.Select();
        }
    }

    private void gridChildClear()
    {
        if (this.Grid.transform.childCount > 0)
        {
            // Object.Destroy is deferred to the end of the frame, so childCount and the indices
            // stay stable while this loop runs.
            for (int i = 0; i < this.Grid.transform.childCount; i++)
            {
                Object.Destroy(this.Grid.transform.GetChild(i).gameObject);
            }
        }
    }

    private void gridReposition()
    {
		// Repositioning a frame later lets UIGrid lay out only the new items, after the destroyed
		// children are gone.
		CoroutineHelper.StartYieldWaitFramesCallback(1f, delegate
        {
            this.Grid.GetComponent<UIGrid>().Reposition();
        });
    }

    private void draggablePanelReset()
    {
        // Uses a delay of 2 against gridReposition's 1, so the scroll position is reset after the
        // grid has been laid out.
        CoroutineHelper.StartYieldWaitFramesCallback(2f, delegate
        {
            UIDraggablePanel component = this.Grid.transform.parent.GetComponent<UIDraggablePanel>();
            if (component != null && component.enabled)
            {
                component.ResetPosition();
            }
        });
    }

    /// <summary>
    /// Rebuilds the storage grid from the shared SelfCars list, sorting that list in place by
    /// CarLevelComparer. If there are no cars, it only shows emptyTip.
    /// </summary>
    public void updateStorageCarsMsg()
    {
        gridChildClear();
        UpdateCapacityMsg();
        List<Car> carsList = LTComm.Singleton<ParkSystemManager>.Instance.SelfCars;
        if (carsList != null && carsList.Count > 0)
        {
            emptyTip.SetActive(false);
            carsList.Sort(new CarLevelComparer());
            for (int i = 0; i < carsList.Count; i++)
            {
                GameObject carItem = NGUITools.AddChild(Grid, CarItem);
                carItem.GetComponent<MarketCarItem>().SetUp(this, CarsOrigin.Storage, carsList[i]);
            }
            gridReposition();
            draggablePanelReset();
            return;
        }
        emptyTip.SetActive(true);
    }

    private void OnClose()
    {
        this.tweenRest = true;
        this.Close();
    }

    public void Close()
    {
        SVUIManager.Instance.CloseDialog(base.gameObject, false, false);
    }

    /// <summary>
    /// Storage uses unit scale and shows the capacity bar. Store hides the capacity bar, widens the
    /// grid to 1.1 on x, stretches ItemsObj to 1.1 on y and lifts it 20 units.
    /// </summary>
    private void setLayout(CarsOrigin origin)
    {
        if (origin == CarsOrigin.Storage)
        {
            this.capacity.SetActive(true);
            this.Grid.transform.localScale = Vector3.one;
            this.ItemsObj.transform.localScale = Vector3.one;
            this.ItemsObj.transform.localPosition = Vector3.zero;
            return;
        }
        this.capacity.SetActive(false);
        this.Grid.transform.localScale = new Vector3(1.1f, 1f, 1f);
        this.ItemsObj.transform.localScale = new Vector3(1f, 1.1f, 1f);
        this.ItemsObj.transform.localPosition = new Vector3(0f, 20f, 0f);
    }

    private void OnExpand()
    {
        int carCountLimit = LTComm.Singleton<ParkSystemManager>.Instance.CarCountLimit;
        // Expansion stops at a limit of 10. Below that, if no CarportExpand entry exists for the
        // current limit, nothing happens.
        if (carCountLimit < 10)
        {
            CarportExpand carportExpand = MarketConfManager.instance.GetCarportExpand(carCountLimit);
            if (carportExpand != null)
            {
                SVUIManager.Instance.OpenDialog(this.CarportExpandDialog).GetComponent<MarketCarportExpandPanel>().SetUp(carportExpand);
                return;
            }
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("CarportMaxNum"), 1.5f, false);
        }
    }

    public void UpdateCapacityMsg()
    {
        if (this.lblCarNum != null)
        {
            // Shows owned count over limit, for example 3 cars with a limit of 5 gives "3/5".
            this.lblCarNum.text = string.Format("{0}/{1}", LTComm.Singleton<ParkSystemManager>.Instance.SelfCars.Count, LTComm.Singleton<ParkSystemManager>.Instance.CarCountLimit);
        }
        // The expand button is shown only while the limit is below 10, matching OnExpand.
        this.btnCarportExpand.SetActive(LTComm.Singleton<ParkSystemManager>.Instance.CarCountLimit < 10);
    }
}
