/*
 * Shows a friend's stall of up to eight sale offers and carries out buying one of them. Setup
 * stores the offers, sets the title from the visited friend's name and calls populateSell, which
 * builds exactly eight cells and pads with null offers so empty slots still appear. A cell's
 * purchase comes back through SetSold, which checks SeafarerManager_New.CanBuy and then lets a
 * nested BuyItemStorey send the shop request. On success, BuyItemStorey runs the cell's callback
 * and grants, records and tracks the item. While the static ForcedFlow flag is set, the first
 * active offer gets an arrow and every other collider is disabled until CompleteQuest clears the
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CYRINO.Dravalin.ZLocalization;


public class FriendSellDialog : MonoBehaviour
{
     public UILabel label_Title;
     public GameObject Spinner;
     public UIGrid sellGrid;
     public GameObject sellCellPrefab;
     public GameObject[] LockbgList;
     /// <summary>
     /// When true, Start disables the scrim's tap-to-dismiss handler, so tapping outside the dialog
     /// does not close it.
     /// </summary>
     public bool isAutoOpen = false;
    
     /// <summary>
     /// Offers as passed to Setup; only the first eight are shown, and a null list is replaced by
     /// an empty one in populateSell.
     /// </summary>
     private List<SeafarerOffer> offerList;
     private List<FriendSellOfferCell> cellList;
    
     /// <summary>
     /// Static hook invoked from OnDialogClosing after the HUD reset, if anything has set it.
     /// </summary>
     public static Action CheckFriSelling = null;
    
     public static bool ForcedFlow = false;   //强制引导标记    
     public static FriendSellDialog instance;
     public static bool openbyMessageDialog = false;
    void Start()
    {
        if (isAutoOpen) {
            // The scrim may carry no SVDismissDialogOnTap, hence the null check before disabling
            // it.
            SVDismissDialogOnTap tap = gameObject.GetComponent<SVDialog>().dialogScrim.GetComponent<SVDismissDialogOnTap>();
            if (tap != null) {
                tap.enabled = false;
            }
        }
    }
    void Update()
    {
        
    }

    void OnDestroy()
    {
    }
    
    /// <summary>
    /// Undoes the disperse tween raised in Setup, so the raise and the reset stay paired over the
    /// dialog's life.
    /// </summary>
    void OnDialogClosing()
    {
        HUDTween.RaiseReset(HUDTweenType.disperse);
        if (CheckFriSelling != null) {
            CheckFriSelling();
        }
    }
    
    public void Setup(List<SeafarerOffer> list)
    {
        HUDTween.RaiseTween(HUDTweenType.disperse);
        this.offerList = list;
        this.Spinner.SetActive(false);
        // Every lock backdrop is switched on, whatever the number of offers.
        foreach (GameObject item in LockbgList) {
            item.SetActive(true);
        }
        // NeighborVisitManager.curFriendInfo must already be set; the title reads as "{name}'s
        // stall".
        label_Title.text = string.Format("{0}的摊位", NeighborVisitManager.curFriendInfo.name);
        populateSell();
    }
    
    private void populateSell()
    {
        // A null list yields eight empty slots rather than an exception on Count.
        if (offerList == null) {
            offerList = new List<SeafarerOffer>();
        }
        cellList = new List<FriendSellOfferCell>();
        // Always eight slots: with three offers, i = 0..2 get offers and i = 3..7 get null, which
        // the cell shows with both panels hidden; offers past index 7 are dropped.
        for (var i = 0; i < 8; i++) {
            SeafarerOffer offer = null;
            if (i < offerList.Count) {
                offer = offerList[i];
            }
            var cell_go = NGUITools.AddChild(sellGrid.gameObject, sellCellPrefab);
            FriendSellOfferCell cell = cell_go.GetComponent<FriendSellOfferCell>();
            cell.Setup(this, offer);
            //移除切换下一个按钮
            UnityEngine.Object.Destroy(cell_go.GetComponent<TradeSellOfferCell_New>());
            cellList.Add(cell);
        }
        
        // Repositioned only after all eight children are added, so the layout includes every cell.
        UIHelper.ForceRepositionGrid(gameObject, sellGrid);
        
        // Runs after every cell.Setup, because item.Offer is filled there; the break gives the
        // arrow only to the first active offer.
        foreach (FriendSellOfferCell item in cellList) {
            SeafarerOffer offer = item.Offer;
            if ((offer != null) && (offer.status == OfferStatus.ACTIVE) && ForcedFlow) {
                BouncyArrow.AttachArrow(item.gameObject, BouncyArrow.ArrowDirection.Down, 0.1f, 0f);
                // Turns off every BoxCollider under the dialog, then turns this cell's collider
                // back on, so only the guided offer can be tapped.
                EnabledOtherBox(this.gameObject, item.gameObject, false);
                break;
            }
        }
    }

    /// <summary>
    /// Sets each BoxCollider under root to enabled, then gives obj's Collider the opposite value;
    /// GetComponentsInChildren without includeInactive skips inactive children.
    /// </summary>
    public void EnabledOtherBox(GameObject root, GameObject obj, bool enabled) {
        BoxCollider[] colls = root.GetComponentsInChildren<BoxCollider>();
        foreach (var coll in colls) {
            coll.enabled = enabled;
        }
        if ((obj != null) && (obj.GetComponent<Collider>() != null)) {
            obj.GetComponent<Collider>().enabled = !enabled;
        }
    }

    /// <summary>
    /// A cell's purchase enters here; an offer with a null itemId does nothing, and when CanBuy is
    /// false the dialog closes and callback never runs.
    /// </summary>
    public void SetSold(FriendSellOfferCell cell, SeafarerOffer offer, Action callback)
    {
        if (offer.itemId != null) {
            if (!SeafarerManager_New.Instance.CanBuy()) {
                SVUIManager.Instance.CloseDialog(this.gameObject, false);
                return;
            }
            
            BuyItemStorey storey = new BuyItemStorey(this, cell, offer, callback);
            storey.Request_BuyItem();

        }
    }

    /// <summary>
    /// Keeps the dialog, cell, offer and callback together across the asynchronous shop request, so
    /// Response_BuyItem can finish the purchase.
    /// </summary>
    private class BuyItemStorey {
        private FriendSellDialog parent;
        private FriendSellOfferCell cell;
        private SeafarerOffer offer;
        private System.Action callback;
        public BuyItemStorey(FriendSellDialog parent, FriendSellOfferCell cell, SeafarerOffer offer, System.Action callback) {
            this.parent = parent;
            this.cell = cell;
            this.offer = offer;
            this.callback = callback;
        }
        public void Request_BuyItem()
        {
            // A current friend id of "0" skips the server request and completes the purchase
            // locally.
            if (NeighborVisitManager.curFriendInfo.id.Equals("0")) {
                this.buyItem();
                return;
            }
            // Sends type 5 with the offer's seller and index; the reply comes back to
            // Response_BuyItem.
            SocialNet.sendWithCheck(this.Response_BuyItem, "logic=Shop&type={0}&seller={1}&index={2}", new object[]{5, this.offer.seller, this.offer.index});
        }
        private void Response_BuyItem(HTTP.Request req)
        {
            // On a request error nothing is bought, but the guided step is still completed.
            if (SocialNet.checkRequestForErrors(req, true)) {
                this.parent.CompleteQuest();
            } else {
                // A null result, or a dictionary without an "error" key, counts as success; an
                // error value is shown as a toast and nothing is bought.
                Dictionary<string, object> data = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(req.response.Text);
                object value;
                string info;
                if (data != null && data.TryGetValue("error", out value)) {
                    info = value as string;
                    ToasterHelper.ShowInfoToaster(info);
                } else {
                    this.buyItem();
                }
            }
        }

        /// <summary>
        /// Order: the cell callback runs first (deducting cost and marking the cell sold), then the
        /// reward fly-out from the cell icon, the inventory grant, marking the offer sold, the
        /// notification, tracking, and CompleteQuest last.
        /// </summary>
        private void buyItem()
        {
            if (this.callback != null) {
                this.callback();
            }
            UIHelper.DooberReward(offer.itemId, offer.amount, cell.sprite_Icon.transform.position);
            SeafarerManager_New.Instance.BuyItems(offer.itemId, offer.amount);
            SeafarerManager_New.Instance.SetSold(offer);
            SVGameNotifications.RaiseTradingBuyItem("friends", offer.itemId);
            // Tracking
            StatManager stat = StatManager.Instance;
            if (offer.costItem != null) {
                // Records the outflow as negative price × amount; for example, price 10 and amount
                // 3 record -30 of costItem.
                stat.TrackEconomy(-offer.price * offer.amount, offer.costItem, "outflow", "social_trading", offer.itemId, offer.amount.ToString(), "friends");
            }
            if (offer.seller != null) {
                stat.TrackSocial("trading_buy", offer.seller, "friends", offer.itemId);
            }
            // Tracking
            this.parent.CompleteQuest();
        }
    }
    //完成任务:新手引导中系统强制把建造菜单的箭头绑定在商品清单中
    public void CompleteQuest() {
        // Acts only while the guided step is open; passing null for obj re-enables every
        // BoxCollider under the dialog and touches nothing else.
        if (ForcedFlow) {
            BouncyArrow.RemoveArrow();
            EnabledOtherBox(this.gameObject, null, true);
            ForcedFlow = false;
        }
    }
}
