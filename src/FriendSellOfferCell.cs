/*
 * Renders one slot of a friend's stall and starts buying its offer. Setup stores the parent dialog
 * and the offer, then finalizeOffer picks one of five looks: empty, locked, available, bought by
 * this user, or sold to someone else. The look depends on the offer status and the item's lock
 * state, and only the available look lets a tap buy. A tap checks that the player holds enough of
 * the cost item and has room in storage, and offers a premium-currency top-up when short. It then
 * hands FriendSellDialog.SetSold a callback that deducts the cost and marks the cell sold once the
 * purchase goes through.
 */
using UnityEngine;
using System.Collections.Generic;
using CYRINO.Dravalin.ZLocalization;

public class FriendSellOfferCell : MonoBehaviour
{
	public UISprite sprite_Icon;
	public GameObject fullPanel;
	public GameObject soldPanel;
	public UILabel label_ribbon;
	public UILabel label_count;
	public UILabel label_price;
	
	
	private FriendSellDialog _parent;
	private SeafarerOffer _offer;
	/// <summary>
	/// Set true only by SetAvailable; OnClick reads it to decide between buying and just completing
	/// the guided step.
	/// </summary>
	private bool available;

    void Start()
    {
    }

    void Update()
    {
    }
    public void Setup(FriendSellDialog parent, SeafarerOffer offer)
    {
        // set up data fields 
        _parent = parent;
        _offer = offer;
        // Reset before finalizeOffer, so a cell set up again with a sold or null offer does not
        // stay buyable.
        available = false;

        SVGameNotifications.SeafarerBuy -= OnSeafarerOfferChange;
        SVGameNotifications.SeafarerDelete -= OnSeafarerOfferChange;

        finalizeOffer();
    }

    void OnDestroy()
    {
        SVGameNotifications.SeafarerBuy -= OnSeafarerOfferChange;
        SVGameNotifications.SeafarerDelete -= OnSeafarerOfferChange;
    }
    
    private void finalizeOffer()
    {
        // "none" case
        if (_offer == null) {
            // Null offer: both panels are hidden, so the slot looks empty and available stays
            // false.
            fullPanel.SetActive(false);
            soldPanel.SetActive(false);
            return;
        }

        // else, setup the structure
        ProtoInventoryItem itemProto = ItemManager.Instance.GetItem(_offer.itemId);
        ProtoInventoryItem coinProto = ItemManager.Instance.GetItem(_offer.costItem);
        
        // If either proto lookup fails, icon, labels and panels are left untouched.
        if (itemProto != null && coinProto != null) {
            UIHelper.SetIcon(itemProto.icon, sprite_Icon);
            // Shows the total cost, e.g. price 5 × amount 4 shows 20, formatted for the locale.
            label_price.text = LocaleFormatter.formatNumber(_offer.price * _offer.amount, "number");
            label_count.text = "×" + _offer.amount;
            // Statuses other than ACTIVE and SOLD leave the panels as they were.
            if (_offer.status == OfferStatus.ACTIVE) {
                //是否解锁
                if (InventoryExtensions.locked(itemProto)) {
                    this.SetLocked();
                } else {
                    SetAvailable();
                }
            } else if (_offer.status == OfferStatus.SOLD) {
                // The buyer id is compared as a string with the local user's id to choose between
                // the "bought" and "sold out" ribbons.
                if (_offer.buyer == SocialNet.UserID.ToString()) {
                    SetSold();
                } else {
                    SetSoldOut();
                }
            }
        }
    }

    /// <summary>
    /// Looks like a sold slot (both panels on) but has a hard-coded "not unlocked" ribbon instead
    /// of a localized one.
    /// </summary>
    private void SetLocked()
    {
        available = false;
        fullPanel.SetActive(true);
        soldPanel.SetActive(true);
        label_ribbon.text = "未解锁";
    }
    
    private void SetAvailable()
    {
        available = true;
        fullPanel.SetActive(true);
        soldPanel.SetActive(false);
    }
    
    private void SetSold()
    {
        available = false;
        fullPanel.SetActive(true);
        soldPanel.SetActive(true);
        label_ribbon.text = ZLoc.T("Dialogs", "seafarer_slot_bought");
    }
    
    private void SetSoldOut()
    {
        available = false;
        fullPanel.SetActive(true);
        soldPanel.SetActive(true);
        label_ribbon.text = ZLoc.T("Dialogs", "seafarer_slot_soldout");
    }
    
    /// <summary>
    /// Refreshes only when the changed offer id matches this cell's offer.
    /// </summary>
    private void OnSeafarerOfferChange(string id)
    {
        if (_offer != null && _offer.id == id) {
            finalizeOffer();
        }
    }
    
    /// <summary>
    /// A tap on an empty, locked or sold cell still ends the guided step through CompleteQuest.
    /// </summary>
    private void OnClick()
    {
        if (available) {
            OnBuy();
        } else {
            _parent.CompleteQuest();
        }
    }
    
    private void OnBuy()
    {
        //_offer.itemId === which item on the table 
        if (_offer != null) {
            // The lock is checked again at tap time, not taken from the look chosen in
            // finalizeOffer.
            ProtoInventoryItem itemProto = _offer.itemId == null ? null : ItemManager.Instance.GetItem(_offer.itemId);
            if (itemProto != null && !itemProto.locked()) {
                SVInventory inventory = InventoryHelper.Currency;
                if (inventory != null && _parent != null) {
                    Dictionary<string, int> ingredients = new Dictionary<string, int>{};
                    // Offers without a costItem do nothing on tap.
                    if (_offer.costItem != null) {
                        // The cost is keyed by the cost item and totals price × amount, the same
                        // figure the price label shows.
                        ingredients [_offer.costItem] = _offer.price * _offer.amount;
                        // for storage overflow judgement
                        var itemsToAdd = new Dictionary<string, int>();
                        itemsToAdd.Add(_offer.itemId, _offer.amount);
                        
                        // Buys only when both currency and storage suffice; a storage failure also
                        // completes the guided step, but only while ForcedFlow is set.
                        bool success = InventoryHelper.CheckItems(ingredients, inventory);
                        if (success) {
                            if (this.CheckStorage(itemsToAdd)) {
                                this.PurchaseOffer(ingredients, inventory);
                            } else if (FriendSellDialog.ForcedFlow) {
                                _parent.CompleteQuest();
                            }
                        } else {
                            // Computed now and captured by the toast action below, where it is
                            // checked against the currency named by the HardCostCurrency setting.
                            int cost = InventoryHelper.GetRemainingItemsCost(ingredients, inventory);
                            //触发高级货币面板
                            string hint = string.Empty;
                            ProtoInventoryItem item = ItemManager.Instance.GetItem(_offer.costItem);
                            string messageToDisplay = ZLoc.T2("Dialogs", "NeedMoreItems", "itemNum", MillStage.GetRemainingItems(ingredients, inventory), "itemName", item.GetItemNameToken(2)) + "\n" + item.GetHintText();
                            // The toast's action: if the player holds cost units of that currency
                            // and storage fits, GetRemainingItems is called and the offer is
                            // bought; otherwise the need-more-premium-currency event is raised
                            // with the shortfall.
                            ToasterHelper.ShowRequirementsToaster(item.id, _offer.price * _offer.amount, messageToDisplay, hint, () => {
                                // this != null uses Unity's destroyed-object check, so a cell
                                // destroyed while the toast is open does nothing.
                                if (inventory != null && this != null) {
                                    ProtoSetting setting = SVProtoDatabase.GetSetting("HardCostCurrency");  
                                    var test = new Dictionary<string, int>();
                                    // The setting is cast to string to get the currency item id
                                    // used as the key.
                                    test[(string)setting] = cost;
                                    if (InventoryHelper.CheckItems(test, inventory)) {
                                        if (this.CheckStorage(itemsToAdd)) {
                                            InventoryHelper.GetRemainingItems(ingredients, inventory);
                                            this.PurchaseOffer(ingredients, inventory);
                                        }
                                    } else {
                                        int remainingCost = InventoryHelper.GetRemainingItemsCost(test, inventory);
                                        SVEngineNotifications.RaiseNeedMorePremiumCurrency("seafarer", "buy_offer", remainingCost, null, true, "key");
                                    }
                                }
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deduction is deferred into the callback, so the cost is taken only when the dialog's buyItem
    /// runs, not after a failed request or a false CanBuy.
    /// </summary>
    private void PurchaseOffer(Dictionary<string, int> ingredients, SVInventory inventory)
    {
        System.Action callback = () => {
            InventoryHelper.DeductRequirements(ingredients, inventory, "TradePurchase");
            this.SetSold();
            // The cell's Animation is optional and plays only if present.
            if (this.GetComponent<Animation>() != null) {
                this.GetComponent<Animation>().Play();
            }
        };
        _parent.SetSold(this, _offer, callback);
    }

    /// <summary>
    /// Returns FarmStorageManager's overflow result and shows a "storage full" toast when it fails.
    /// </summary>
    private bool CheckStorage(Dictionary<string, int> itemsToAdd)
    {
        StorageCheckResult result = FarmStorageManager.Instance.CheckForOverflow(itemsToAdd);
        if (!result.success) {
            ToasterHelper.ShowInfoToaster("仓库已满!");
        }
        return result.success;
    }

    /// <summary>
    /// Read by FriendSellDialog.populateSell to find the first active offer for the guided arrow.
    /// </summary>
    public SeafarerOffer Offer {
        get{ return _offer;}
    }

}
