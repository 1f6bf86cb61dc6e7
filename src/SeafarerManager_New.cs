/*
 * Manages the player's trading stall. OpenBuyDialog opens the community dialog and asks the server
 * for the player's own cells, and Response_GetMine fills the sell tab with them. A local
 * ServerTime is advanced once per second by a coroutine. Purchases are counted against a daily
 * limit and held in limboItems until GameDidLoad credits them to currency inventory. Counters, the
 * buy queue, held items and seller lists go through the user blob: Awake registers the component,
 * and Start subscribes to the load event. Friend stalls come from the server, or from the
 * npcSellOffers asset for id "0", filtered to offers still selling.
 */
using CYRINO.Dravalin.ZMiniJSON;

using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SeafarerManager_New : MonoBehaviour, IUserBlobCallbacks2 {
    public delegate void HandleNewUsers( HashSet<string> newUsers );

    public enum MessageCode
    {
        TYPE_GET_MINE,      //获取自己的摊位
        TYPE_SELL,          //重建摊位
        TYPE_GET_WORLD,     //获取世界摊位
        TYPE_GET_FRIEND,    //获取好友摊位
        TYPE_GET_RENT,      //获取独家租赁
        TYPE_BUYITEM,       //购买商品
        TYPE_RECEIVE_SOLD,  //清除已出售物品
        TYPE_CHECKSOLD,     //上线时的提示
        TYPE_FRIEND,        //网络点击摊位头像时，获取摊位信息
        TYPE_FRISELLING,   // 确认盘出
    }


    /// <summary>
    /// Assigned in the constructor, so it points at the most recently constructed instance.
    /// </summary>
    public static SeafarerManager_New Instance ;

    public SVDialog sellingFlowPrefab;
    public SVDialog friendsellFlowPrefab;
    public SVDialog friendsellFlowPrefab_Auto;
	public TextAsset npcSellOffers;
    /// <summary>
    /// Counter mixed into offer ids. It is saved in the user blob so it keeps advancing across
    /// sessions, and CreateOfferID masks it to 30 bits.
    /// </summary>
    private int _offerCount = 0;
    /// <summary>
    /// The player's own stall cells from the last GetMine response. UpdateOffers indexes it by
    /// offer.index. It is null until that response arrives.
    /// </summary>
    private List<SeafarerOffer> _allOffers = null;

    /// <summary>
    /// Unix time before which FetchGlobalUsers does nothing. It is saved in the blob.
    /// </summary>
    private long nextGlobalOfferSync = 0;
    private CommunityDialog buyDialog;
    private GameObject friendsellDialog;
    public TradeSellPanel TradeBuyDialog { get; set; }
    /// <summary>
    /// Bought amounts per item id, held until GameDidLoad credits them. They are saved in the blob,
    /// so they survive a restart that happens before load.
    /// </summary>
    private Dictionary<string, int> limboItems = new Dictionary<string, int>();
    /// <summary>
    /// Unix times of purchases, oldest first, because SetSold only appends the current time. CanBuy
    /// trims entries older than a day from the front.
    /// </summary>
    private List<long> buyQueue = new List<long>();
    /// <summary>
    /// Local copy of the server clock. It is -1 while a GetMine request is pending, and timer
    /// advances it only while it is positive.
    /// </summary>
    public long ServerTime { get; set; }
    public List<object> GlobalSellers { get; set; }
    public List<object> FriendSellers { get; set; }

    public SeafarerManager_New()
    {
        Instance = this;
    }

    private void Start()
    {
        SVEngineNotifications.GameDidLoad += OnGameDidLoad;
        StartCoroutine(timer());
    }
    
    private void Update()
    {
    }

    private void OnDestroy()
    {
        SVEngineNotifications.GameDidLoad -= OnGameDidLoad;
    }

    /// <summary>
    /// Runs for the life of the component and adds one second per real second, so the panel can
    /// show time without asking the server again. A value of 0 or below, including the -1 pending
    /// marker, is left unchanged.
    /// </summary>
    private IEnumerator timer()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            if (ServerTime > 0)
                ServerTime++;
        }
    }

    //====================================================

    public void OpenBuyDialog(bool openSell = false)
    {
        // Does nothing while the store panel is open.
        if (StorePanel.Instance != null)
            return;

		// The dialog opens before the request goes out. The response fills its sell tab through
		// popSellPanel, or closes it if the request fails.
		buyDialog = SVUIManager.Instance.OpenCustomDialog<CommunityDialog>();
		if(openSell)
			buyDialog.SetDefaultTab(buyDialog.TradeSellTab);
		Request_GetMine();
    }

    public void CloseBuyDialog()
    {
        SVUIManager.Instance.CloseDialog(buyDialog.gameObject);
    }

    public void Request_GetMine()
    {
        // Marks the clock as unknown until Response_GetMine sets it, which also stops timer from
        // advancing a stale value.
        ServerTime = -1;
        SocialNet.sendWithCheck(Response_GetMine, "logic=Shop&type={0}", (int)MessageCode.TYPE_GET_MINE);
    }

    private void Response_GetMine(HTTP.Request req)
    {
        // On error, shows a no-network message and closes the dialog opened by OpenBuyDialog.
        // _allOffers and ServerTime are left as they were.
        if (SocialNet.checkRequestForErrors(req))
        {
            SVGenericDialog.Open(string.Empty, "没有网络连接，无法使用摊位功能!", "确定", null, null);

            if (buyDialog != null)
                buyDialog.GetComponent<SVDialog>().CloseDialog(true, true);
            return;
        }
        var ret = (Dictionary<string, object>)(Json.Deserialize(req.response.Text));

        // The server time and the stall cells come from the "time" and "cells" fields of the JSON
        // object.
        ServerTime = ret.GetOrDefault("time", System.DateTime.Now.Second);
        _allOffers = SeafarerOffer.LoadListFromList(ret.GetList("cells"));

        popSellPanel();
    }

    private void popSellPanel()
    {
        // Skipped when no dialog is open, for example when Request_GetMine is called on its own.
        // The offers stay cached for checks such as HasSoldOffersToCollect.
        if (buyDialog != null)
        {
            TradeBuyDialog = buyDialog.TradeSellTab.target.GetComponent<TradeSellPanel>();
            TradeBuyDialog.Setup(_allOffers);
        }
    }

    public void SetBuyDialogTab(int index)
    {
        buyDialog.OpenTab(index);
    }

    public void UpdateOffers(SeafarerOffer offer)
    {
        // Replaces the cell at the offer's own index, so that index must lie within the list
        // loaded by Response_GetMine.
        _allOffers[offer.index] = offer;
    }

    /// <summary>
    /// Fills the given offer as a new coin-priced listing by the current user with no buyer, and
    /// returns the same object. Each call uses up a new id and requests a blob save.
    /// </summary>
    public SeafarerOffer SetOffer(SeafarerOffer offer, string itemId, int amount, int price, int index)
    {
        offer.id = CreateOfferID();
        offer.itemId = itemId;
        offer.amount = amount;
        offer.price = price;
        offer.costItem = "coin";
        offer.seller = SocialNet.UserID.ToString();
        offer.buyer = string.Empty;
        offer.autoBuy = false;
        offer.createdAt = SVTime.CurrentUnix();
        offer.index = index;
        return offer;
    }

    private string CreateOfferID()
    {
        // Keeps the counter within 30 bits: 0x3fffffff (1073741823) plus one wraps to 0. The hash
        // also mixes in the current Unix time and the device id. The save request persists the new
        // count.
        _offerCount = (_offerCount + 1) & 0x3fffffff;
        SVGameManager.RequestSaveUserBlob();
        return MobileStorageManager.Md5Sum(_offerCount.ToString() + SVTime.CurrentUnix() + SystemInfo.deviceUniqueIdentifier);
    }

    // used for global listing
    //====================================================
    public int SecondsUntilNextSync()
    {
        // Clamped at zero. For example, a sync time of 1000 with now at 1200 gives 0 rather than
        // -200.
        return Mathf.Max(0, (int)(nextGlobalOfferSync - SVTime.CurrentUnix()));
    }

    public void SpeedUpNextGlobalOfferTime()
    {
        // Setting the sync time to now makes SecondsUntilNextSync return 0, so the next
        // FetchGlobalUsers call goes ahead.
        nextGlobalOfferSync = SVTime.CurrentUnix();
    }
    //====================================================
    public void FetchGlobalUsers()
    {
        // Moves the next sync time forward only after the previous wait has passed. The
        // SeafaringRandomOfferTime setting is added to now: a setting of 600 at now 5000 gives
        // 5600.
        if (SecondsUntilNextSync() <= 0)
        {
            int time = (int)SVProtoDatabase.GetSetting("SeafaringRandomOfferTime");
            nextGlobalOfferSync = SVTime.CurrentUnix() + time;
            SVGameManager.RequestSaveUserBlob();
        }
    }

    private void OnGameDidLoad()
    {
        // Credits every held purchase to currency inventory once the game has loaded, then empties
        // the map so nothing is credited twice.
        foreach(KeyValuePair<string, int> kvp in limboItems)
        {
            InventoryHelper.Currency.Add(kvp.Key, kvp.Value, "LimboItem");
        }
        limboItems.Clear();
    }

    public void BuyItems(string item, int amount)
    {
        InventoryHelper.Flags.Add("boughtAtSeaTrading", amount, "Achievements"); // total bought for achievement purposes
        InventoryHelper.Flags.Add("boughtAtSeaTrading" + item, amount, "Achievements"); // total individual item bought for memory games
        int limboValue = 0;
        // Adds to any amount already held for the item: buying 3 while 2 are held stores 5. For a
        // new item, TryGetValue leaves limboValue at 0.
        limboItems.TryGetValue(item, out limboValue);
        amount += limboValue;
        limboItems[item] = amount;
    }

    public void SetSold(SeafarerOffer offer)
    {
        // Records only the time; the offer argument is not read. Each entry counts against the
        // daily limit in CanBuy.
        buyQueue.Add(SVTime.CurrentUnix());
    }

    public void ClearItems()
    {
        limboItems.Clear();
    }

    public bool CanBuy()
    {
        if (buyQueue.Count <= 0)
        {
            return true;
        }

        // Drops timestamps older than 24 hours from the front, which relies on the queue being in
        // ascending order. With a limit of 3 and entries at now-90000, now-100 and now-50, the
        // first entry is removed and 2 < 3 allows the buy.
        long twentyfourHoursAgo = SVTime.CurrentUnix() - 24 * 3600;
        while (buyQueue.Count > 0 && buyQueue[0] < twentyfourHoursAgo)
        {
            buyQueue.RemoveAt(0);
        }

        int limit = (int)SVProtoDatabase.GetSetting("SeafaringBuyLimit");
        return buyQueue.Count < limit;
    }

    public bool HasSoldOffersToCollect()
    {
        // Returns false before any GetMine response has loaded offers.
        if (_allOffers == null)
            return false;

        foreach (SeafarerOffer offer in _allOffers)
        {
            if (offer != null && offer.status == (int)SeafarerOffer.OfferStatus.Sold)
            {
                return true;
            }
        }

        return false;
    }

    public void Awake()
    {
        // Registers for blob save and restore. Doing this in Awake puts it ahead of Start.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    /// <summary>
    /// Writes the sync time, the counter, the buy queue, held items as a sub-dictionary and, when
    /// set, both seller lists. RestoreFromBlobData reads back the same keys.
    /// </summary>
    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary dict = new BlobSaveDictionary();
        dict.Add("nextGlobalOfferSync", nextGlobalOfferSync);
        dict.Add("offerCount", _offerCount);
        dict.Add("buyQueue", new BlobSaveList(buyQueue.GetEnumerator()));
        BlobSaveDictionary subDict = new BlobSaveDictionary();
        foreach (KeyValuePair<string, int> kvp in limboItems)
        {
            subDict.Add(kvp.Key, kvp.Value);
        }
        dict.Add("limboItems", subDict);

        if (this.GlobalSellers != null)
            dict.Add("globalSellers", SellerOffers.SaveList(this.GlobalSellers));
        if (this.FriendSellers != null)
            dict.Add("friendSellers", SellerOffers.SaveList(this.FriendSellers));

        return dict;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dict)
    {
        // Resets to defaults first, so missing keys or a thrown exception leave known values.
        // limboItems is cleared only inside the try, so a failure before that point keeps its old
        // contents. Any exception is swallowed, and fields read up to that point are kept.
        nextGlobalOfferSync = 0;
        _offerCount = 0;
        buyQueue = new List<long>();

        try // this handles crazy cases where blob field doesn't match data
        {
            nextGlobalOfferSync = dict.GetOrDefault("nextGlobalOfferSync", nextGlobalOfferSync);
            _offerCount = dict.GetOrDefault("offerCount", _offerCount);
            buyQueue = dict.GetList<long>("buyQueue") ?? buyQueue;
            Dictionary<string, object> subdict = dict.GetDictionary("limboItems");
            if (subdict == null)
                subdict = new Dictionary<string, object>();
            limboItems.Clear();
            foreach (KeyValuePair<string, object> kvp in subdict)
            {
                // Convert.ToInt32 accepts whichever numeric type the blob parser produced.
                limboItems[kvp.Key] = Convert.ToInt32(kvp.Value);
            }

            if (dict.ContainsKey("globalSellers"))
                this.GlobalSellers = SellerOffers.LoadList(dict["globalSellers"]);
            if (dict.ContainsKey("friendSellers"))
                this.FriendSellers = SellerOffers.LoadList(dict["friendSellers"]);
        }
        catch (Exception)
        {
        }
    }

    #region 网络
    /// <summary>
    /// Has an empty body, so calling it has no effect.
    /// </summary>
    public void Request_GetExactID(string id, string Name)
    {
    }

    public void Request_GetFriend(bool auto = false)
    {
        // Needs a current friend. A friend id of "0" is served from the npcSellOffers text asset
        // instead of the server.
        if (NeighborVisitManager.curFriendInfo == null)
            return;
        if (NeighborVisitManager.curFriendInfo.id.Equals("0"))
        {
            openNPCSellDialog();
            return;
        }
        //自动点击头像弹出买/卖界面
        SocialNet.sendWithCheck(Response_GetFriend, "logic=Shop&type={0}&fId={1}",
            (int)MessageCode.TYPE_FRIEND, NeighborVisitManager.curFriendInfo.id);

        // The dialog opens immediately, before the response arrives. Response_GetFriend then fills
        // it, or closes it on error.
        SVDialog prefab = friendsellFlowPrefab_Auto;
        if (prefab != null)
        {
            friendsellDialog = SVUIManager.Instance.OpenDialog(prefab);
        }
    }

    private void Response_GetFriend(HTTP.Request req)
    {
        // On error, ends the dialog's quest flow, shows the no-network message, then closes the
        // dialog.
        if (SocialNet.checkRequestForErrors(req, true))
        {
            if (friendsellDialog != null)
                friendsellDialog.GetComponent<FriendSellDialog>().CompleteQuest();//结束任务流程
            SVGenericDialog.Open(string.Empty, "没有网络连接，无法使用摊位功能!", "确定", null, null);
            if (friendsellDialog != null)
                friendsellDialog.GetComponent<SVDialog>().CloseDialog(true, true);
            return;
        }

        List<SeafarerOffer> offerlist = SeafarerOffer.LoadListFromJson(req.response.Text);
        if (offerlist != null)
        {
            // Keeps only Selling offers. The i-- after RemoveAt re-checks the element that shifted
            // into the removed slot: removing at 2 moves the old element 3 into slot 2.
            for (int i = 0; i < offerlist.Count; i++)
            {
                SeafarerOffer item = offerlist[i];
                if(item.status != (int)SeafarerOffer.OfferStatus.Selling)
                {
                    offerlist.RemoveAt(i--);
                }
            }
        }

        if (friendsellDialog != null)
        {
            // Setup receives null if parsing returned null.
            var script_Auto = friendsellDialog.GetComponent<FriendSellDialog>();
            script_Auto.Setup(offerlist);
        }
    }
    
    private void openNPCSellDialog()
    {
        // Applies the same filtering as Response_GetFriend, but reads offers from the bundled text
        // asset, so no network call is made.
        friendsellDialog = SVUIManager.Instance.OpenDialog(friendsellFlowPrefab_Auto);
            List<SeafarerOffer> offerlist = SeafarerOffer.LoadListFromJson(npcSellOffers.text);
            if (offerlist != null)
            {
                for (int i = 0; i < offerlist.Count; i++)
                {
                    SeafarerOffer item = offerlist[i];
                    if (item.status != (int)SeafarerOffer.OfferStatus.Selling)
                    {
                        offerlist.RemoveAt(i--);
                    }
                }
            }
            if (friendsellDialog != null)
            {
                var script_Auto = friendsellDialog.GetComponent<FriendSellDialog>();
                script_Auto.Setup(offerlist);
            }
        }
    #endregion
}
