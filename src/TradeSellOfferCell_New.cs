/*
 * Drives one slot in the player's sell list, and its look and tap action depend on the offer's
 * status code. Status 0 is an empty slot that opens the dialog in valutFlowPrefab, 2 is a locked
 * slot showing a rental price, 1 is a sold item whose payment can be collected, and 3 is an item
 * still on sale that only shows a tooltip. Setup stores the parent panel and the offer, then
 * finalizeOffer switches the panels. The countdown in Update and each server response change the
 * offer, pass it to SeafarerManager_New.Instance.UpdateOffers and call Setup again to redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CYRINO.Dravalin.ZLocalization;

public class TradeSellOfferCell_New : SVTouchGridCell
{
    public Transform itemPanel;
    public Transform addPanel;

    public SVDialog valutFlowPrefab;

    public UILabel label_itemAmount;
    public UISprite sprite_itemIcon;
    public UILabel label_itemPrice;

    public Transform lockPanel;
    public Transform timePanel;
    public Transform normalPanel;
    public Transform fullPanel;
    public Transform soldPanel;
    public UILabel label_time;
    public UILabel label_rentCost;
    public Transform selectPanel;

    public SVTooltip TooltipPrefab;
    public GameObject TooltipContainer;

    /// <summary>
    /// _rentalCost is read from settings only when Setup sees status 2, and it keeps that value
    /// afterward. alsoClick is true while a rent request is pending.
    /// </summary>
    TradeSellPanel _parent;
    SeafarerOffer _offer;
    SVTooltip _tooltip;
    int _rentalCost;
    bool alsoClick;

    public SeafarerOffer Offer
    {
        get { return _offer; }
    }

    void Start()
    {
    }
    
    void Update()
    {
        UpdateTimer();
    }

    void UpdateTimer(){
        // Offers without a positive autobuyTime have no countdown.
        if (_offer == null || _offer.autobuyTime<=0){
            return;
        }

        // Remaining time is measured against the manager's server clock and clamped at zero.
        int seconds_left = Math.Max(0, (int)(_offer.autobuyTime - SeafarerManager_New.Instance.ServerTime));

        // When an empty slot's time runs out, it becomes locked (2) and its timer is cleared.
        // Setup then redraws it, which also reads the rental price.
        if ( _offer.status == 0 && seconds_left <= 0)
        {
            _offer.status = 2;
            _offer.autobuyTime = 0;
            SeafarerManager_New.Instance.UpdateOffers(_offer);

            Setup(_parent, _offer);
            return;
        }

        // With 90061 seconds left (25 h 1 m 1 s), the 61 is dropped to give 90000. With 3725, the
        // 5 is dropped to give 3720. Anything up to 3600 is shown exactly.
        if (seconds_left > 24 * 3600)
            seconds_left -= seconds_left % 3600; // round to hours
        else if (seconds_left > 3600)
            seconds_left -= seconds_left % 60; // round to minutes

        if (label_time != null){
            label_time.text = SVTime.SecondsAsFormattedString(seconds_left);
            label_time.GetComponent<SVLabelFit>().refresh();
        }
    }

    void setSell()
    {
        itemPanel.gameObject.SetActive(true);
        addPanel.gameObject.SetActive(false);
        if (label_itemAmount != null){
            label_itemAmount.text = "×" + _offer.amount;
        }
        var _buyitem = ItemManager.Instance.GetItem(_offer.itemId);
        if (sprite_itemIcon != null){
            UIHelper.SetIcon(_buyitem.icon, sprite_itemIcon);
        }
        if (label_itemPrice != null){
            // The label shows the total, unit price times amount, so a price of 5 and an amount of
            // 3 give 15.
            label_itemPrice.text = LocaleFormatter.formatNumber(_offer.price * _offer.amount);
        }
    }

    void finalizeOffer()
    {
        // The countdown panel is shown only while the offer has a pending autobuy time.
        timePanel.gameObject.SetActive(_offer.autobuyTime > 0);
        switch (_offer.status)
        {
        case 0:
            itemPanel.gameObject.SetActive(false);
            addPanel.gameObject.SetActive(true);
            lockPanel.gameObject.SetActive(false);
            normalPanel.gameObject.SetActive(true);
            break;
        case 2:
            itemPanel.gameObject.SetActive(false);
            addPanel.gameObject.SetActive(true);
            lockPanel.gameObject.SetActive(true);
            normalPanel.gameObject.SetActive(false);
            if (label_rentCost != null){
                label_rentCost.text = _rentalCost.ToString();
                label_rentCost.GetComponent<SVLabelFit>().refresh();
            }
            break;
        // Sold (1) and listed (3) both use setSell, which shows the item and hides the add panel.
        // These two cases leave the lock and normal panels as they were.
        case 1:
            fullPanel.gameObject.SetActive(false);
            soldPanel.gameObject.SetActive(true);
            setSell();
            break;
        case 3:
            fullPanel.gameObject.SetActive(true);
            soldPanel.gameObject.SetActive(false);
            setSell();
            break;
        }   
    }

    public void Setup(TradeSellPanel parent, SeafarerOffer offer)
    {
        _parent = parent;
        _offer = offer;

        // Locked slots fetch the rental price. Sold offers raise a sale notification each time
        // Setup runs with status 1.
        if (_offer.status == 2)
        {
            _rentalCost = (int)SVProtoDatabase.GetSetting("SeafaringSlotRentalPrice");
        }else if (offer.status == 1)
        {
            //售卖完成通知
            SVGameNotifications.RaiseSeafarerBuy(offer.id);
        }

        finalizeOffer();
    }

    void Response_RentOffer(HTTP.Request req)
    {
        // The pending flag is cleared before the error check, so a failed request allows another
        // try.
        alsoClick = false;

        if (SocialNet.checkRequestForErrors(req, true))
        {
            return;
        }

        // Currency is taken off locally only after the server accepts, using the cost cached by
        // the last status-2 Setup.
        ProtoSetting rCost = SVProtoDatabase.GetSetting("HardCostCurrency");
        InventoryHelper.Currency.Remove(rCost, _rentalCost, "TradeRentOfferCell");

        // The response body carries the updated offer, which replaces the cell's current one.
        SeafarerOffer offer = SeafarerOffer.LoadFromJson(req.response.Text);
        SeafarerManager_New.Instance.UpdateOffers(offer);
        Setup(_parent, offer);

        SocialNet.log(SocialLog.Event.TradeRentOrder, string.Empty);
    }

    void Response_ReceiveSold(HTTP.Request req)
    {
        if (SocialNet.checkRequestForErrors(req, true))
            return;

        // Any reply other than the exact text success leaves the offer unchanged.
        if (req.response.Text != "success")
            return;

        // Payment is price times amount, and the reward animation starts at the price label.
        var price = _offer.price * _offer.amount;
        UIHelper.DooberReward(_offer.costItem, price, label_itemPrice.transform.position);

        StatManager.Instance.TrackEconomy(price, _offer.costItem, "inflow", "social_trading", _offer.itemId, _offer.amount.ToString(), "global");
        StatManager.Instance.TrackSocial("trading_sell", _offer.buyer, "global", _offer.itemId);

        InventoryHelper.Flags.Add("earnedFromSeatrading", price, "Achievements");
        InventoryHelper.Flags.Add("salesAtSeatrading", 1, "Achievements");
        InventoryHelper.Flags.Add("soldAtSeatrading", _offer.amount, "Achievements");
        SVGameManager.RequestSaveUserBlob();

        // If the slot's autobuy time has already passed, the collected slot becomes locked (2)
        // with its timer cleared. Otherwise it goes back to empty (0).
        if (_offer.autobuyTime > 0 && SVTime.SecondsUntil(_offer.autobuyTime) <= 0) {
            _offer.autobuyTime = 0;
            _offer.status = 2;
        } else {
            _offer.status = 0;
        }
        SeafarerManager_New.Instance.UpdateOffers(_offer);
        Setup(_parent, _offer);

        SVGameNotifications.RaiseTradingCollectSale(_offer.itemId, _offer.amount);
    }

    public override void OnClick()
    {
        // Selection moves to this cell before the status picks the action. Status 2 has no tap
        // action here.
        _parent.OnCellSelect(this);
        switch (_offer.status)
        {
        case 0:
            openValutFlowDialog();
            break;
        case 2:
            break;
        case 1:
            Request_ReceiveSold();
            break;
        case 3:
            showOfferInfo();
            break;
        }   
    }

    public override void OnHeld()
    {
    }

    public override void OnPress(bool pressed)
    {
        if (!pressed)
            return;
    }

    public void OnRentOffer()
    {
        Request_RentOffer();
    }

    void openValutFlowDialog()
    {
        if(valutFlowPrefab!=null)
        {
            // The buy dialog is closed before the picking dialog is queued or opened.
            SeafarerManager_New.Instance.CloseBuyDialog();
            SVUIManager.Instance.QueueOrOpenDialog(valutFlowPrefab, false, (GameObject obj) => {});
        }
    }

    void Request_RentOffer()
    {
        // A second rent request is refused while one is pending. The request also needs level 10
        // or higher and enough premium currency for _rentalCost, and a shortfall raises the
        // need-more-currency event.
        if(alsoClick)
        {
            ToasterHelper.ShowInfoToaster("等待服务器数据，请稍后！");
            return;
        }

        if(SVLevelManager.Instance.Level < 10)
        {
            ToasterHelper.ShowInfoToaster("10级开启租借功能！");
            return ;
        }

        ProtoSetting rCost = SVProtoDatabase.GetSetting("HardCostCurrency");
        int pCount = InventoryHelper.Currency.GetCount(rCost);
        if (pCount < _rentalCost){
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("Trade", "rent", _rentalCost, null);
            return;
        }
        // Request type 4 with the offer's slot index. The pending flag is set only after every
        // check has passed.
        SocialNet.sendWithCheck(Response_RentOffer, "logic=Shop&type={0}&index={1}", 4, _offer.index);
        alsoClick = true;
    }

    void Request_ReceiveSold()
    {
        // Request type 6 collects payment for the offer's slot index.
        SocialNet.sendWithCheck(Response_ReceiveSold, "logic=Shop&type={0}&index={1}", 6, _offer.index);
    }

    void showOfferInfo()
    {
        if (_offer != null && TooltipPrefab != null && TooltipContainer != null){
            var offerItem = ItemManager.Instance.GetItem(_offer.itemId);
            var infoStr = offerItem.GetItemName() + "无法取回，请等待卖出！";
            // The tooltip is kept so that HideTooltip, also run from OnDestroy, can remove it.
            _tooltip = SVTooltip.AddTooltip(TooltipContainer, TooltipPrefab.gameObject, infoStr);
        }
    }

    public void HideTooltip(){
        if (_tooltip != null){
            _tooltip.Hide();
            _tooltip = null;
        }
    }

    void OnDestroy()
    {
        HideTooltip();
    }

    public void Selected(bool select)
    {
        selectPanel.gameObject.SetActive(select);
    }
}
