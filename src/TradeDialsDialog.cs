/*
 * Lets the player pick an amount and a price for one item and submit it as a trade offer. SetUp
 * binds the item from a ValutCard, clamps both scroll cells through delegates and wires the sale
 * button, which builds an offer for the selected cell's slot through SeafarerManager_New and calls
 * Request_Sale. Response_Sale removes the items from the inventory, sets the offer's status to 3
 * and updates the manager when the reply is a nonzero number, and it closes the parent dialog in
 * every case except a request error.
 */
using UnityEngine;
using CYRINO.Dravalin.ZMiniJSON;
using CYRINO.Dravalin.ZLocalization;

public class TradeDialsDialog : MonoBehaviour
{
	public UILabel label_itemName;
	public UISprite sprite_itemIcon;

	public SeafarerScrollCell amountScrollCell;
	public SeafarerScrollCell priceScrollCell;

	public SVButtonCallDelegate saleButton;

	public UISprite sprite_autoAdd;

	public Animation clickAni;

	public GameObject loadingObj;

	private ValutCard _card;
	public GameObject _parent;

	/// <summary>
	/// Replaced by the offer SetOffer returns when the sale button is pressed; Request_Sale sends
	/// it and Response_Sale updates it.
	/// </summary>
	public SeafarerOffer saleOffer;

	// Use this for initialization
	private void Start()
	{
		// Both scroll cells start with their buttons off, and SetUp turns them on.
		priceScrollCell.EnableUIButtons(false);
		amountScrollCell.EnableUIButtons(false);

		loadingObj.SetActive(false);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void SetUp(GameObject parent, ValutCard card)
	{
		_parent = parent;
		_card = card;
		priceScrollCell.EnableUIButtons(true);
		amountScrollCell.EnableUIButtons(true);
		if (sprite_autoAdd != null)
		{
			sprite_autoAdd.gameObject.SetActive(false);
		}
		ProtoInventoryItem item = card._item;
		if (label_itemName != null)
		{
			label_itemName.text = ZLoc.T2("Dialogs", "seafarer_sell_item", new object[]
			{
				"itemName", item.GetItemNameToken()
			});
			label_itemName.GetComponent<SVLabelFit>().refresh();
		}
		if (sprite_itemIcon != null)
		{
			UIHelper.SetIcon(item.icon, sprite_itemIcon);
		}
		
		int hasNum = FarmStorageManager.Instance.GetItemCount(item.id);
		var maxAmount = item.maxSeafaringAmount;
		var minAmount = item.minSeafaringAmount;
		// The amount is clamped to the item's seafaring range and then to between 1 and the count
		// held. With min 1, max 10 and 6 held, a request of 9 becomes 6.
		amountScrollCell.CheckValue = delegate(int oldValue, out int newValue)
		{
			int num = InventoryHelper.Currency.GetCount(item.id);
			newValue = Mathf.Clamp(oldValue, minAmount, maxAmount);
			newValue = Mathf.Clamp(newValue, 1, num);
		};
		amountScrollCell.CommitValue = delegate(int oldValue, int newValue)
			{
				// Shows the sell-limit toast when the requested amount went over maxAmount, the
				// player holds at least that amount minus one, and no toast is already showing.
				// The price cell is then scaled by the chosen amount.
				if (SVToaster.ActiveToaster == null && oldValue > maxAmount && oldValue - 1 <= InventoryHelper.Currency.GetCount(item.id))
				{
				ToasterHelper.ShowInfoToaster(ZLoc.T2("Dialogs", "Toaster_MaxSeafarerSellLimit", new object[]
					{
						"amount", maxAmount,
						"item", item.GetItemNameToken(maxAmount)
					}), 2f, item.icon, false);
				}
				label_itemName.text = ZLoc.T2("Dialogs", "seafarer_sell_item", new object[]
				{
					"itemName", item.GetItemNameToken(newValue)
				});
			    priceScrollCell.Scale = newValue;
			};
		var maxPrice = item.maxSeafaringPrice;
		var minPrice = item.minSeafaringPrice;
		priceScrollCell.CheckValue = delegate(int oldValue, out int newValue)
		{
			newValue = Mathf.Clamp(oldValue, minPrice, maxPrice);
		};
		amountScrollCell.Value = 1;
		priceScrollCell.Value = item.offerPrice;
		saleButton.OnActivateMethod = delegate
		{
			saleOffer = SeafarerManager_New.Instance.TradeBuyDialog.SelectCell.Offer;
			string itemId = item.id;
			int amount =  amountScrollCell.Value;
			int price = priceScrollCell.Value;
			int index = saleOffer.index;
			saleOffer = SeafarerManager_New.Instance.SetOffer(this.saleOffer, itemId, amount, price, index);

			Request_Sale();
		};
		if (clickAni != null)
		{
			clickAni.Stop();
			clickAni.Play();
		}
	}

	public void Request_Sale()
	{
		loadingObj.SetActive(true);
		SocialNet.sendWithCheck(Response_Sale, "logic=Shop&type={0}&json={1}",1, this.saleOffer.ToJson());
	}

	private void Response_Sale(HTTP.Request req)
	{
		loadingObj.SetActive(false);
		
		if (SocialNet.checkRequestForErrors(req, true))
		{
			return;
		}
		int num = 0;
		// A reply that is zero or cannot be parsed only closes the dialog, without touching the
		// inventory or the offer.
		int.TryParse(req.response.Text, out num);
		if (num == 0)
		{
			SVUIManager.Instance.CloseDialog(_parent, false, false);
			return;
		}
		InventoryHelper.Currency.Remove(this.saleOffer.itemId, this.saleOffer.amount, "TradeSell");
		this.saleOffer.status = 3;
		SeafarerManager_New.Instance.UpdateOffers(this.saleOffer);
		SVUIManager.Instance.CloseDialog(_parent, false, false);
		SocialNet.log(31, this.saleOffer.itemId);
	}
}
