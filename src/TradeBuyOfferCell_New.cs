/*
 * Shows one SeafarerOffer in the trade buy panel and handles buying it. Setup stores the panel and
 * the offer, subscribes to the SeafarerBuy and SeafarerDelete notifications, and routes button
 * drags to the panel's DragPanel. FinalizeOffer then picks the visual state. FinalizeOffer runs
 * again whenever a notification names this offer's id. OnBuy checks currency and storage before
 * PurchaseOffer marks the slot sold through the panel. When currency is short, a requirements
 * toaster offers to pay the shortfall in hard currency instead. OnDestroy removes the
 * subscriptions and any tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class TradeBuyOfferCell_New : MonoBehaviour
{
    public UILabel ItemName;
    public UISprite ItemIcon;
    public UILabel Count;
    public UILabel Price;

    public UIButton BuyButton;

    public UISprite Lock;

    /// <summary>
    /// What is shown when there is no offer at this position
    /// </summary>
    public GameObject    EmptyState;
    public GameObject    CellBackground;
    public SVLabelFit    RibbonText;
    public UISprite    RibbonSold;
    public UISprite    RibbonLocked;
    public UISprite    RibbonBought;

    public SVTooltip LeftTooltipPrefab;
    public SVTooltip RightTooltipPrefab;

    public GameObject tooltipContainer;

    /// <summary>
    /// A null offer means the slot is empty.
    /// </summary>
    SeafarerOffer _offer;
    TradeBuyPanel_New _panel;

    SVTooltip _tooltip;
    
    /// <summary>
    /// Returns whether the items fit in storage. On failure it shows the upgrade dialog itself, so
    /// callers only need to stop.
    /// </summary>
    bool CheckStorage(Dictionary<string, int> itemsToAdd)
    {
        var result = FarmStorageManager.Instance.CheckForOverflow(itemsToAdd);
        if (!result.success)
        {
            FarmStorageManager.ShowUpgradeDialog(result);
        }

        return result.success;
    }

    /// <summary>
    /// Status 3 shows the offer as available, or as locked when the sold item is locked. Status 1
    /// shows it as bought when the current user is the buyer, and as sold out otherwise. Any other
    /// status, or a failed item lookup, leaves the current display unchanged.
    /// </summary>
    void FinalizeOffer()
    {
        if (_offer == null)
        {
            SetEmpty();
            return;
        }
       
        var sale_item = ItemManager.Instance.GetItem(_offer.itemId);
        var currency_item = ItemManager.Instance.GetItem(_offer.costItem);

        if (sale_item != null && currency_item != null)
        {
            ItemName.text = sale_item.GetItemName();
            // The label shows the total cost: a unit price of 5 and an amount of 10 display 50.
            Price.text = LocaleFormatter.formatNumber(_offer.price * _offer.amount, "number", false);
            Count.text = "x" + _offer.amount;

            UIHelper.SetIcon(sale_item.icon, ItemIcon);

            if (_offer.status == 3)
            {
                if (sale_item.locked())
                {
                    SetLocked();
                }
                else
                {
                    SetAvailable();
                }
            }
            else if (_offer.status == 1)
            {
                if (_offer.buyer == SocialNet.UserID.ToString())
                {
                    SetSold();
                }
                else
                {
                    SetSoldOut();
                }
            }

        }
    }

    /// <summary>
    /// Resets every ribbon, the button and the empty state. Passing false also hides the item
    /// details, which is how SetEmpty clears the cell.
    /// </summary>
    void HideAll(bool showItemInfo = true)
    {
        RibbonText.label.text = string.Empty;
        RibbonBought.gameObject.SetActive(false);
        RibbonSold.gameObject.SetActive(false);
        RibbonLocked.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        // Lock is optional on the prefab, hence the null check.
        if (Lock != null)
        {
            Lock.gameObject.SetActive(false);
        }
        EmptyState.SetActive(false);

        ItemName.gameObject.SetActive(showItemInfo);
        Price.gameObject.SetActive(showItemInfo);
        Count.gameObject.SetActive(showItemInfo);
        ItemIcon.gameObject.SetActive(showItemInfo);
        CellBackground.gameObject.SetActive(showItemInfo);
    }

    /// <summary>
    /// Does nothing for a null offer, a missing or locked item, a missing inventory or panel, or a
    /// null cost item.
    /// </summary>
    void OnBuy()
    {
        if (_offer == null)
        {
            return;
        }
        var sale_item = this._offer.itemId == null ? null : ItemManager.Instance.GetItem(_offer.itemId);
        if (sale_item != null && !sale_item.locked())
        {
            SVInventory _inventory = InventoryHelper.Currency;
            if (_inventory == null || _panel == null)
            {
                return;
            }

            var _ingredients = new Dictionary<string, int>();

            if (_offer.costItem != null)
            {
                _ingredients[_offer.costItem] = _offer.price * _offer.amount;

                var itemsToAdd = new Dictionary<string, int>();
                itemsToAdd.Add(_offer.itemId, _offer.amount);

                // After a successful currency check this returns whether or not the storage check
                // passed. A storage failure has already shown its own dialog.
                if (InventoryHelper.CheckItems(_ingredients, _inventory))
                {
                    if (CheckStorage(itemsToAdd))
                    {
                        PurchaseOffer(_ingredients, _inventory);
                    }
                    return;
                }
                else
                {
                    // cost is the shortfall as an amount of the HardCostCurrency setting item,
                    // because onConfirm charges it under that key.
                    var cost = InventoryHelper.GetRemainingItemsCost(_ingredients, _inventory);
                    string cancelReason = string.Empty;
                    var sale_item2= ItemManager.Instance.GetItem(_offer.costItem);
                    // Runs later, when the toaster is confirmed. `this == null` uses Unity's
                    // equality, so it is true once the cell has been destroyed. The hard-currency
                    // balance and storage are checked again at confirm time.
                    Action onConfirm = () =>
                    {
                        if (this == null)
                        {
                            ToasterHelper.ShowInfoToaster("购买失败！");
                            return;
                        }
                        if (_inventory != null && this != null)
                        {
                            var hardCostItem = SVProtoDatabase.GetSetting("HardCostCurrency");
                            var _ingre = new Dictionary<string, int>();
                            _ingre[hardCostItem] = cost;
                            if (InventoryHelper.CheckItems(_ingre, _inventory))
                            {
                                if (CheckStorage(itemsToAdd))
                                {
                                    var _recipe = InventoryHelper.GetRemainingItems(_ingredients, _inventory);
                                    PurchaseOffer(_ingredients, _inventory);
                                }
                            }
                            else
                            {
                                // Without enough hard currency, the need-more-premium-currency
                                // notification is raised with the shortfall amount.
                                SVEngineNotifications.RaiseNeedMorePremiumCurrency("seafarer", "buy_offer", cost, null, true, "key");
                            }
                        }
                    };
                    var need_str = MillStage.GetRemainingItems(_ingredients, _inventory);
                    var item_str = sale_item2.GetItemNameToken();
                    var hintText = ProtoExtensions.GetHintText(sale_item2);
                    // The message combines the remaining item count, the cost item's name token
                    // and its hint text.
                    var needstring = CYRINO.Dravalin.ZLocalization.ZLoc.T2("Dialogs", "NeedMoreItems",new object[] { "itemNum", need_str, "itemName", item_str }) +"\n"+ hintText;
                    ToasterHelper.ShowRequirementsToaster(sale_item2.id, _offer.price*_offer.amount, needstring, cancelReason, onConfirm);
                }
            }
        }
    }

    /// <summary>
    /// Clicks only do something on a locked item, where they show a tooltip saying it cannot be
    /// bought yet.
    /// </summary>
    void OnClick()
    {
        if (_offer == null)
        {
            return;
        }
        var sale_item = this._offer.itemId == null ? null : ItemManager.Instance.GetItem(_offer.itemId);
        if (sale_item != null && sale_item.locked())
        {
            String itemInfo = "等级不足，无法购买！";

            // the left and right items differ, so we want two different tooltips

            SVTooltip tooltip_prefab = (_offer.index % 4 < 2) ? LeftTooltipPrefab : RightTooltipPrefab;

            _tooltip = SVTooltip.AddTooltip(tooltipContainer, tooltip_prefab.gameObject, itemInfo);
        }
    }

    void HideTooltip()
    {
        if (_tooltip != null)
        {
            _tooltip.Hide();
            _tooltip = null;
        }
    }

    void OnDestroy()
    {
        HideTooltip();

        // Removing a new delegate instance works because delegates compare equal by target and
        // method.
        SVGameNotifications.SeafarerBuy -= new SVGameNotifications.SeafarerBuyHandler(OnSeafarerOfferChange);
        SVGameNotifications.SeafarerDelete -= new SVGameNotifications.SeafarerDeleteHandler(OnSeafarerOfferChange);
    }

    
    /// <summary>
    /// Notifications for other offers are ignored.
    /// </summary>
    void OnSeafarerOfferChange(string id)
    {
        if (this._offer != null && this._offer.id == id)
            FinalizeOffer();
    }

    /// <summary>
    /// Tells the panel first, then switches this cell to the bought ribbon and plays its Animation
    /// if one exists.
    /// </summary>
    void PurchaseOffer(Dictionary<string, int> ingredients, SVInventory inventory)
    {
        _panel.SetSold(this, _offer);

        this.SetSold();
        if (this.GetComponent<Animation>() != null)
        {
            this.GetComponent<Animation>().Play();
        }
    }

    void SetAvailable()
    {
        HideAll();
        BuyButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the item details and shows only the empty-state object.
    /// </summary>
    void SetEmpty()
    {
        HideAll(false);
        EmptyState.SetActive(true);
    }

    void SetLocked()
    {
        HideAll();
        RibbonText.label.text = "未解锁";
        RibbonLocked.gameObject.SetActive(true);

        if (Lock != null)
        {
            Lock.gameObject.SetActive(true);
        }

        // don't show this
        Count.gameObject.SetActive(false);
    }

    void SetSold()
    {
        HideAll();
        RibbonText.label.text = ZLoc.T("Dialogs", "seafarer_slot_bought", null);
        RibbonBought.gameObject.SetActive(true);
    }

    void SetSoldOut()
    {
        HideAll();
        RibbonText.label.text = ZLoc.T("Dialogs", "seafarer_slot_soldout", null);
        RibbonSold.gameObject.SetActive(true);
    }

    /// <summary>
    /// Setup must run before buying can work, since OnBuy returns early without _panel.
    /// </summary>
    public void Setup(TradeBuyPanel_New panel, SeafarerOffer offer)
    {
        _panel = panel;
        _offer = offer;

        SVGameNotifications.SeafarerBuy += new SVGameNotifications.SeafarerBuyHandler(OnSeafarerOfferChange);
        SVGameNotifications.SeafarerDelete += new SVGameNotifications.SeafarerDeleteHandler(OnSeafarerOfferChange);

        // make sure mouse drags cause the panel to scroll
        var forward = BuyButton.gameObject.AddComponent<UIForwardEvents>();
        // Press and drag events on the button go to the scroll panel, so a drag started on the
        // button still scrolls the list.
        forward.onDrag = forward.onPress = true;
        forward.target = panel.DragPanel;

        // The offer is stored before this call, so the display reflects it at once.
        FinalizeOffer();
    }

    void Start()
    {

    }
}
