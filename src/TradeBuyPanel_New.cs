/*
 * Runs a trading buy panel that lists sellers and their offers in a streaming scroll panel, for a
 * global or a friends tab. Awake loads a daily allowance of paid refreshes from PlayerPrefs, and
 * Update watches the seafarer sync countdown, dropping cached sellers and calling RefreshOffers
 * when it reaches zero. PerformFetch returns cached sellers or asks the server for them, filters
 * their offers, caches them on SeafarerManager_New and passes them to the scroll panel, which
 * sizes rows with CellDim and fills them with PopulateCell. SetSold sends a purchase and applies
 * it locally on success, while OnSpeedUpClick spends premium currency to advance the next global
 * offer time and uses up one refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CYRINO.Dravalin.ZLocalization;
using CYRINO.Dravalin.ZMiniJSON;
using UnityEngine;

/// <summary>
/// The scroll panel calls CellDim, PerformFetch and PopulateCell through
/// ISVSimpleStreamingScrollPanel, and the static Instance lets other code reach the live panel.
/// </summary>
public class TradeBuyPanel_New : MonoBehaviour, ISVSimpleStreamingScrollPanel
{
	public enum TradingTab
	{
		Global,
		Friends
	}
	
	public GameObject BuyHeaderCellPrefab;
	public GameObject BuyCellPrefab;
	public GameObject FriendCardPrefab;
	public float CellHeightBase = 30;
	public float CellHeightPerRow = 200;
	public float CellPadding = 150;
	public GameObject LevelLockedContainer;
	public GameObject DescriptionGroup;
	public GameObject DragPanel;
	public UIGrid BuyGrid;
	public UIDraggablePanel DraggablePanel;
	public UILabel RefreshLabel;
	public UILabel UnlockDescription;
	public UIButton InviteButton;
	public UIButton RefreshButton;
	public UILabel NoOffersLabel;

	public GameObject SpeedUpButton = null;
	public UILabel SpeedUpButtonLabel = null;
	public GameObject SpeedUpButtonDisabled = null;
	public UILabel SpeedUpButtonLabelDisabled = null;
	/// <summary>
	/// Set after a paid speed-up; UpdateSkipButton keeps the button disabled while this is set and
	/// the countdown is still within 10 seconds of a full offer period, then clears it.
	/// </summary>
	private bool _didSpeedUp = false;

	public GameObject SpinnerPrefab;
	public GameObject SpinnerAnchor;
	
	/// <summary>
	/// Starts true so the first Update calls RefreshOffers again; RefreshOffers also clears it once
	/// the player meets the unlock level.
	/// </summary>
	private bool _isSocialLocked = true;
	public SVDialog nominatePrefab;
	public TradingTab TabType;

	public GameObject refreshBtn;
	public GameObject refreshCost;
	public UILabel label_refresh;
	public UILabel label_refreshDis;
	public GameObject refreshCostDis;

	private GameObject _spinner;
	private SeafarerManager_New _seafarer;
	/// <summary>
	/// While true, RefreshOffers returns at once and Update skips its automatic refresh;
	/// OnFinishFetch sets it back to false.
	/// </summary>
	private bool _refreshInProgress = false;
	private int _unlockLevel;

	/// <summary>
	/// SellerOffers from the last fetch, stored as objects for the scroll panel; CellDim and
	/// PopulateCell cast them back. Null means nothing is loaded.
	/// </summary>
	private List<object> _sellers;

	/// <summary>
	/// Day of the current refresh allowance and the number of speed-ups left in it; both are
	/// written to PlayerPrefs after each speed-up.
	/// </summary>
	private DateTime lastRefreshTime;
	private int refreshAmount;
	
	public void Awake()
	{
		TradeBuyPanel_New.Instance = this;
		_seafarer = SeafarerManager_New.Instance;
		_unlockLevel = (int) SVProtoDatabase.GetSetting ("TradingLevelLock");
		if (BuyGrid != null)
		{
			BuyGrid.enabled = false;
		}
		// Reads the stored day and falls back to a fixed past date when none is stored, so a first
		// run takes the new-day branch below.
		lastRefreshTime = DateTime.Parse(PlayerPrefs.GetString("TradeLastRefreshTime", "1949/10/01 0:00:00"));
		// An earlier stored day resets the allowance to 20 for today; otherwise the stored count
		// is reused, with 20 as its default. The new day is only saved once a speed-up is bought.
		if (DateTime.Now.Date > lastRefreshTime)
		{
			lastRefreshTime = DateTime.Now.Date;
			refreshAmount = 20;
		}
		else
		{
			refreshAmount = PlayerPrefs.GetInt("TradeRefreshAmount", 20);
		}
	}
	
	public void Start()
	{
		if (SpinnerPrefab != null)
		{
			// The spinner gets a FadeGroup because OnFinishFetch hides it by setting that group's
			// Alpha to 0.
			_spinner = NGUITools.AddChild(SpinnerAnchor, SpinnerPrefab);
			if (_spinner != null)
			{
				if (_spinner.GetComponent<FadeGroup>() == null)
				{
					_spinner.AddComponent<FadeGroup>();
				}
				_spinner.SetActive(false);
			}
		}
		
		RefreshOffers();

		if (TabType == TradingTab.Friends)
		{
			NotificationManager notificationManager = NotificationManager.Instance;
			if (notificationManager != null)
			{
				notificationManager.ShowPushNotifSoftPrompt(false);
			}
		}

		// Runs after Awake has set refreshAmount, so the refresh labels and the greyed-out state
		// match the stored allowance.
		FinalizeRefresh();
	}
	
	public void Update()
	{
		if (_isSocialLocked)
		{
			_isSocialLocked = false;
			RefreshOffers ();
		}

		if (RefreshLabel != null)
		{
			// At zero, with no fetch running, the cached sellers for this tab are dropped so a
			// later global PerformFetch has to query the server. The label update is then skipped
			// for this frame.
			int secondsUntilNextSync = this._seafarer.SecondsUntilNextSync();
			if (secondsUntilNextSync <= 0 && !_refreshInProgress)
			{
				if (TabType == TradingTab.Global || TabType != TradingTab.Friends)
				{
					SeafarerManager_New.Instance.GlobalSellers = null;
				}
				else
				{
					SeafarerManager_New.Instance.FriendSellers = null;
				}
				RefreshOffers ();
				return;
			}
			RefreshLabel.text = SVTime.SecondsAsFormattedString(secondsUntilNextSync, 2147483647, "dhms%");
		}

		// The skip button is only maintained once the panel is unlocked and the player has reached
		// the trading level.
		if (!this._isSocialLocked && SVLevelManager.Instance.Level >= _unlockLevel)
		{
			UpdateSkipButton();
		}
	}
	
	private void OnDestroy()
	{
		TradeBuyPanel_New.Instance = null;
		if (_seafarer != null)
		{
			_seafarer.ClearItems();
		}
	}
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; RefreshFriendOffers does nothing while it is null.
	/// </summary>
	public static TradeBuyPanel_New Instance;
	
	/// <summary>
	/// Height grows by one CellHeightPerRow for every four offers, with at least one row. Zero to
	/// four offers give one row and five give two. With the defaults, 6 offers give (6-1)/4+1 = 2
	/// rows and 150 + 30 + 200*2 = 580. A null entry counts as zero offers.
	/// </summary>
	public float CellDim(object data)
	{
		SellerOffers sellerOffers = (SellerOffers)data;
		int num = 0;
		if (sellerOffers != null)
		{
			num = sellerOffers.offers.Count;
		}
		int num2 = Mathf.Max(1, (num - 1) / 4 + 1);
		return this.CellPadding + this.CellHeightBase + this.CellHeightPerRow * num2;
	}
	
	public void PerformFetch(Action<List<object>> callback)
	{
		// Called for both tabs. The global tab then reuses SeafarerManager_New.GlobalSellers when
		// it is cached and otherwise requests type 2; the friends tab leaves list null, so it
		// always requests type 3.
		this._seafarer.FetchGlobalUsers();
		int type = 0;
		List<object> list = null;
		if (TabType == TradingTab.Global || TabType != TradingTab.Friends)
		{
            type = 2;
            list = SeafarerManager_New.Instance.GlobalSellers;
		}
		else
		{
			type = 3;
		}

		Request_GetSells ();

		void Request_GetSells()
		{
			if (list != null)
			{
				_sellers = list;
				OnFinishFetch(callback);
				return;
			}

			SocialNet.sendWithCheck (Response_GetSells,"logic=Shop&type={0}",type);
		}

		void Response_GetSells(HTTP.Request req)
		{
			// On a request error the method returns without calling the callback.
			if (SocialNet.checkRequestForErrors (req, true))
			{
				return;
			}

			// The callback receives the list before it is cached on the manager under this tab.
			_sellers = LoadListFromJson (req.response.Text);

			OnFinishFetch(callback);

			if (TabType == TradingTab.Global || TabType != TradingTab.Friends)
			{
				SeafarerManager_New.Instance.GlobalSellers = _sellers;
			}
			else
			{
				SeafarerManager_New.Instance.FriendSellers = _sellers;
			}
		}

		List<object> LoadListFromJson (string str)
		{
			// An empty body yields null, which OnFinishFetch shows through NoOffersLabel as no
			// offers.
			if (str == string.Empty)
			{
				return null;
			}

			List<object> one2n = (List<object>)Json.Deserialize (str);
			List<object> result = new List<object>();
			// Each element must be a JSON object. Each one becomes a SellerOffers that keeps only
			// offers with status 3, and the seller is added even when all of its offers were
			// removed.
			foreach (Dictionary<string, object> data in one2n)
			{
				SellerOffers seller = SellerOffers.LoadFromJson (string.Empty, data);
				for (int i = 0; i < seller.offers.Count; i++)
				{
					SeafarerOffer o = seller.offers [i];
					if (o.status != 3)
					{
						// i-- undoes the loop increment so the element that shifts into index i is
						// checked next; removing b from [a,b,c] checks c at index 1.
						seller.offers.RemoveAt (i--);
					}
				}
				result.Add (seller);
			}
			return result;
		}
	}
	
	/// <summary>
	/// Hides the spinner, clears the in-progress flag and shows NoOffersLabel for a null or empty
	/// list before handing _sellers to the callback.
	/// </summary>
	private void OnFinishFetch(Action<List<object>> callback)
	{
		if (_spinner != null)
		{
			_spinner.GetComponent<FadeGroup>().Alpha = 0f;
		}
		_refreshInProgress = false;
		if (NoOffersLabel != null)
		{
			NoOffersLabel.gameObject.SetActive(_sellers == null || _sellers.Count == 0);
		}
		DoFetchCallback(callback);
	}
	
	private void DoFetchCallback(Action<List<object>> callback)
	{
		if (callback != null)
		{
            callback (_sellers);
		}
	}
	
	public void PopulateCell(GameObject cell, object data)
	{
		// The header starts hidden, and TryShowContent raises its alpha to 1 once the friend card
		// is attached. The background is scaled to the cell height without the padding.
		FadeGroup headerFadeGroup = cell.AddComponent<FadeGroup>();
		
		float yscale = this.CellDim(data) - this.CellPadding;
		Transform cellBG = cell.transform.Find("bg-cell");
		if(cellBG != null)
		{
			Vector3 newScale = cellBG.localScale;
			newScale.y = yscale;
			cellBG.localScale = newScale;
		}
		
		SellerOffers offers = (SellerOffers)data;
		// The ShopName child must exist and carry a UILabel, because Find and GetComponent are
		// used without null checks. The seller's name fills the format.
		cell.transform.Find("ShopName").GetComponent<UILabel>().text = string.Format("{0}的摊位", offers.name);
		
		headerFadeGroup.Alpha = 0f;
		
		UIGrid grid = cell.GetComponentInChildren<UIGrid>();
		if(grid != null)
		{
			Dictionary<string, ProtoInventoryItem> itemData = SVProtoDatabase.GetDataByType<ProtoInventoryItem>(true);
			
			for (int i = 0; i < offers.offers.Count; i++)
			{
				SeafarerOffer item = offers.offers[i];

				ProtoInventoryItem itemData2;
				ProtoInventoryItem itemData3;
				// An offer whose item or cost item is missing from the inventory prototypes gets
				// no cell.
				if (!itemData.TryGetValue (item.itemId, out itemData2) || !itemData.TryGetValue (item.costItem, out itemData3))
				{
					continue;
				}
				
				GameObject itemGO = NGUITools.AddChild(grid.gameObject, BuyCellPrefab);
				TradeBuyOfferCell_New itemCell = itemGO.GetComponent<TradeBuyOfferCell_New>();
				itemCell.Setup(this, item);
				
				// Forwarding lets drags that start on a cell still scroll DragPanel.
				addUIForward(itemGO);
			}

			// Empty cells pad the grid to 4 when there are at most 4 offers and to 8 otherwise; 6
			// offers add 2 empty cells, and more than 8 add none. The padding counts every offer,
			// including ones skipped above.
			int fillCount = offers.offers.Count <= 4 ? 4 : 8;
			for (int i = 0; i < (fillCount - offers.offers.Count); ++i)
			{
				GameObject itemGO = NGUITools.AddChild(grid.gameObject, BuyCellPrefab);
				TradeBuyOfferCell_New itemCell = itemGO.GetComponent<TradeBuyOfferCell_New>();
				itemCell.Setup(this, null);

				addUIForward(itemGO);
			}

			TryShowContent();
			// The grid is repositioned after all children are added so it lays out the new cells.
			UIHelper.ForceRepositionGrid(base.gameObject,grid);
		}

		void TryShowContent()
		{
			if (cell != null)
			{
				GameObject gameObject = NGUITools.AddChild(cell.transform.Find("FriendCardAnchor").gameObject, FriendCardPrefab);
				FriendCell_New component = gameObject.GetComponent<FriendCell_New>();
				component.Setup(offers);
				component.SetupForwardEvents(DragPanel);
				if (headerFadeGroup != null)
				{
					headerFadeGroup.Alpha = 1f;
				}
			}
		}
	}
	
	/// <summary>
	/// Both refresh labels show the remaining count, and nothing else changes while it is above
	/// zero. At zero the button's collider is disabled, and its sprites, its label and both cost
	/// displays turn gray.
	/// </summary>
	private void FinalizeRefresh()
	{
		label_refresh.text = string.Format("刷新({0})",refreshAmount);
		label_refreshDis.text = string.Format("刷新({0})",refreshAmount);
		if (refreshAmount > 0)
		{
			return;
		}

		BoxCollider boxCollider = refreshBtn.gameObject.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.enabled = false;
		}

		UISprite[] spris = refreshBtn.GetComponentsInChildren<UISprite>();
		foreach (UISprite spr in spris)
		{
			spr.color = Color.gray;
		}
		label_refresh.color = Color.gray;

		spris = refreshCost.GetComponentsInChildren<UISprite>();
		foreach (UISprite spr in spris)
		{
			spr.color = Color.gray;
		}
		UILabel[] labels = refreshCost.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			label.color = Color.gray;
		}

		spris = refreshCostDis.GetComponentsInChildren<UISprite>();
		foreach (UISprite spr in spris)
		{
			spr.color = Color.gray;
		}
		labels = refreshCostDis.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			label.color = Color.gray;
        } 
	}

    /// <summary>
    /// Sends drag, press, click and scroll from the cell to DragPanel. Nothing happens when
    /// DragPanel is unset.
    /// </summary>
    private void addUIForward(GameObject cell)
    {
        if (DragPanel != null)
        {
            UIForwardEvents uIForwardEvents = cell.AddComponent<UIForwardEvents>();
            uIForwardEvents.onDrag = true;
            uIForwardEvents.onPress = true;
            uIForwardEvents.onClick = true;
            uIForwardEvents.onScroll = true;
            uIForwardEvents.target = DragPanel;
        }
    }

    public static void RefreshFriendOffers()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.RefreshOffers();
    }
    
    /// <summary>
    /// Does nothing while a fetch is running. It clears _sellers and hides NoOffersLabel. Below the
    /// unlock level it shows the lock container and stops; otherwise it unlocks, clears the scroll
    /// panel's rows and shows the invite, description and refresh controls along with the speed-up
    /// cost. The level check only runs when LevelLockedContainer is assigned.
    /// </summary>
    public void RefreshOffers()
	{
        if (this._refreshInProgress)
		{
            return;
        }
		this._sellers = null;
		if (NoOffersLabel != null)
		{
			NoOffersLabel.gameObject.SetActive(false);
        }
		if (LevelLockedContainer != null)
		{
			if (SVLevelManager.Instance.Level < this._unlockLevel)
			{
				LevelLockedContainer.SetActive(true);
                return;
			}
            else
			{
				this._isSocialLocked = false;
				LevelLockedContainer.SetActive(false);
				if (UnlockDescription != null)
				{
					UnlockDescription.gameObject.SetActive(false);
				}
                SVSimpleStreamingScrollPanel panel = base.gameObject.GetComponent<SVSimpleStreamingScrollPanel>();
                if (panel != null)
				{
					panel.Clear();
                }
			}
		}
		if (this.InviteButton != null)
		{
			this.InviteButton.gameObject.SetActive(true);
		}
		if (this.DescriptionGroup != null)
		{
			this.DescriptionGroup.SetActive(true);
		}
		if (this.RefreshButton != null)
		{
			this.RefreshButton.gameObject.SetActive(true);
		}	
		if (SpeedUpButton != null && SpeedUpButtonLabel != null && SpeedUpButtonLabelDisabled != null)
		{
			int speedUpCost = (int) SVProtoDatabase.GetSetting ("SeafaringGlobalOffersRefreshCost");
			SpeedUpButtonLabel.text = speedUpCost.ToString();
			SpeedUpButtonLabelDisabled.text = speedUpCost.ToString();
		}
	}
	
	/// <summary>
	/// An offer without an itemId is ignored. When the manager's CanBuy fails, the dialog holding
	/// this panel is closed and nothing is bought.
	/// </summary>
	public void SetSold(TradeBuyOfferCell_New cell, SeafarerOffer offer)
	{
		if (offer.itemId == null)
		{
			return;
		}

		if (!this._seafarer.CanBuy())
		{
			SVUIManager.Instance.CloseDialog(base.gameObject, false, false);
			return;
		}

		Request_BuyItem(offer);

		void Request_BuyItem(SeafarerOffer _offer)
		{
			// Type 5 buys the offer identified by its seller and index.
			SocialNet.sendWithCheck(Response_BuyItem, "logic=Shop&type={0}&seller={1}&index={2}", 5, _offer.seller, _offer.index);
		}

		void Response_BuyItem(HTTP.Request req)
		{
			if (SocialNet.checkRequestForErrors(req, true))
			{
				return;
			}

			Dictionary<string, object> jsonObject = (Dictionary<string, object>)Json.Deserialize(req.response.Text);
			object obj = null;
			// A reply with an error key shows that text in a toast and changes nothing locally.
			if (jsonObject != null && jsonObject.TryGetValue("error", out obj))
			{
				ToasterHelper.ShowInfoToaster(obj as string);
			}
			else
			{
				EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.摊位大亨);

				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				// The cost is price times amount in costItem; price 3 for 4 items deducts 12.
				dictionary[offer.costItem] = offer.price * offer.amount;
				InventoryHelper.DeductRequirements(dictionary, InventoryHelper.Currency, "TradePurchase");
				UIHelper.DooberReward(offer.itemId, offer.amount, cell.ItemIcon.transform.position, true);
				
				// The local state is updated only after the server accepted the purchase: the
				// items are granted and the manager's copy of the offer is marked sold.
				_seafarer.BuyItems(offer.itemId, offer.amount);
				_seafarer.SetSold(offer);
				SVGameNotifications.RaiseTradingBuyItem(this.OfferTab, offer.itemId);
				StatManager instance = StatManager.Instance;

				if (offer.costItem != null)
				{
					// The spend is tracked as a negative amount of the cost item.
					instance.TrackEconomy(-offer.price * offer.amount, offer.costItem,"outflow", "social_trading", offer.itemId, offer.amount.ToString(), OfferTab);
				}
				if (offer.seller != null)
				{
				    instance.TrackSocial("trading_buy", offer.seller, this.OfferTab, offer.itemId,null, null, null);
				}
			}
		}	
	}

    #region SkipButton

    /// <summary>
    /// Returns early unless both buttons exist, the speed-up cost is positive and the experiment
    /// variant is above 1. The disabled button shows when 10 seconds or less remain, or right after
    /// a speed-up while the countdown is within 10 seconds of SeafaringRandomOfferTime. With that
    /// setting at 600, a countdown of 595 after a speed-up stays disabled and 580 enables the
    /// button.
    /// </summary>
    private void UpdateSkipButton()
	{
		if (SpeedUpButton == null || SpeedUpButtonDisabled == null)
		{
			return;
		}

		int buyThroughAmount =(int)SVProtoDatabase.GetSetting("SeafaringGlobalOffersRefreshCost");
		int experiment = ExperimentManager.GetExperimentVariant("fv2m_trading_timer_speedup");
		if (buyThroughAmount <= 0 || experiment <= 1)
		{
			return;
		}

		int num = (int)SVProtoDatabase.GetSetting("SeafaringRandomOfferTime");
		int num2 = _seafarer.SecondsUntilNextSync();
		
		if (num2 <= 10)
		{
			this.SpeedUpButton.SetActive(false);
			this.SpeedUpButtonDisabled.SetActive(true);
			return;
		}
		
		if (num - num2 <= 10 && _didSpeedUp)
		{
			this.SpeedUpButton.SetActive(false);
			this.SpeedUpButtonDisabled.SetActive(true);
			return;
		}
		
		this.SpeedUpButton.SetActive(true);
		this.SpeedUpButtonDisabled.SetActive(false);
		
		_didSpeedUp = false;
	}
	
	private void OnInviteClick(GameObject target)
	{
        SVUIManager.Instance.QueueOrOpenDialog(this.nominatePrefab, false, delegate (GameObject obj)
        {
            return;
        });
    }

    /// <summary>
    /// Only the friends tab refreshes here. The button is hidden until EnableRefresh shows it again
    /// after a delay.
    /// </summary>
    private void OnRefreshClick()
	{
		if (this.TabType == TradingTab.Friends)
		{
			RefreshOffers();
			this.RefreshButton.gameObject.SetActive(false);
			base.StartCoroutine(EnableRefresh());
		}
	}

	IEnumerator EnableRefresh()
	{
		// The delay is read from TradingBuyRefreshSeconds, with 10 passed as the default.
		int seconds = LTUtil.GetOrDefault(SVZRuntime.Current, "TradingBuyRefreshSeconds", 10);
		yield return new WaitForSeconds(seconds);
		this.RefreshButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Needs at least one refresh left. If the player holds less hard currency than the cost, the
	/// need-more-currency flow is raised; otherwise the confirmation dialog runs onConfirmed.
	/// </summary>
	private void OnSpeedUpClick(GameObject target)
	{
		if (refreshAmount <= 0)
		{
			return;
		}
		SVToaster.DismissAllToasters();
		int buyThroughAmount = (int)SVProtoDatabase.GetSetting ("SeafaringGlobalOffersRefreshCost");
		if (buyThroughAmount > 0)
		{
			string currency = (string)SVProtoDatabase.GetSetting ("HardCostCurrency");
			SVInventory inventory = SVPlayer.Instance.GetInventory ("currency");
			if (inventory.GetCount(currency) < buyThroughAmount)
			{
				SVEngineNotifications.RaiseNeedMorePremiumCurrency ("global_trading_timer_speedup", string.Empty, buyThroughAmount, null, true, "key");
				return;
			}
			// Removes the currency, advances the next global offer time, marks _didSpeedUp and
			// spends one refresh. It saves the day and count so Awake can restore them, then
			// refreshes the labels.
			Action onConfirmed =
				delegate
				{
					StatManager.Instance.TrackEconomy(-buyThroughAmount, "key", "outflow",  "speedup", "global_trading", string.Empty, _seafarer.SecondsUntilNextSync().ToString());
					StatManager.Instance.TrackCount("game_actions","social_trading","view_buy","skip","global",1);
					inventory.Remove(currency, buyThroughAmount, "global_trading_timer_speedup");
					_seafarer.SpeedUpNextGlobalOfferTime ();
					_didSpeedUp = true;
					refreshAmount--;
					PlayerPrefs.SetString("TradeLastRefreshTime", lastRefreshTime.ToString());
					PlayerPrefs.SetInt("TradeRefreshAmount",refreshAmount);
					PlayerPrefs.Save();
					FinalizeRefresh();
				};
			InventoryHelper.ConfirmCurrencyDeduction (currency, buyThroughAmount, inventory, "Trading_Speedup", onConfirmed, null, false);
		}
	}

	private void OnGoBuyContent()
	{
		SeafarerManager_New.Instance.SetBuyDialogTab(2);
    }

	/// <summary>
	/// Tab name used in stats and notifications; returns null for any other tab value.
	/// </summary>
	string OfferTab
	{
		get
		{
			switch (TabType)
			{
				case TradingTab.Global:
					return "global";
				case TradingTab.Friends:
					return "friends";
			}

			return null;
		}
	}
	#endregion
}
