/*
 * Runs a daily prize-wheel bonus as a per-frame state machine in Update, and persists spin
 * counters and per-gift purchase counts through the user blob. Awake registers the component for
 * blob saving, subscribes to gift-purchase and friends-data events, and sets the status to
 * Available. Update then steps through Available, Startable and Started: it opens the dialog,
 * fills numbered wheel slots from coin, key and goods reward lists, and enters InProgress. There
 * it resets the round once per calendar day and watches the wheel for a stop. The stop leads to
 * ChoosePrize (called from outside), then StartPrizeCollection, the award, and a Done state that
 * books a reminder notification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public sealed class SocialDailyBonusManager_New : MonoBehaviour, IUserBlobCallbacks2
{
    /// <summary>
    /// Set by the constructor and cleared in OnDestroy, so it is null before construction and after
    /// destruction.
    /// </summary>
    public static SocialDailyBonusManager_New Instance;
    private SocialDailyBonusStatus _sdbStatus;
    /// <summary>
    /// True while the wheel was spinning on an earlier InProgress frame; Update uses it to detect
    /// the frame where spinning stops.
    /// </summary>
    private bool _wasSpinning;
    private bool _firstSpinSet;
    private bool _bringUpDialogRiverMaid;
    public  bool   tempRun;
    public  bool   perventGamecenter;
    private bool _bringUpDialogGrotto;
    private SocialDailyBonusDialog _dialog;
    private bool _collectPrizeShown;
    private bool _prizeAwarded;

    /// <summary>
    /// Not read by any method in this class.
    /// </summary>
    private int[] giftRate = new int[]{ 35, 70, 100 };
    private const int  TOTALROUND = 3;
    private DateTime  lastPlayedDateTime;
    /// <summary>
    /// Spins used today; ChoosePrize increments it, and Update's null-prize branch takes it back by
    /// one.
    /// </summary>
    private int       numSpinsCurRound;
    /// <summary>
    /// Spins allowed per day; Update sets it to TOTALROUND on the daily reset, so it is 0 until the
    /// first reset runs.
    /// </summary>
    private int       numSpinsTotalRound;
    private int       numGiftFreeCurRound;
    /// <summary>
    /// Once filled by AssignPrizesToWheel it is reused on every later wheel setup while this object
    /// lives, because it is refilled only when empty.
    /// </summary>
    public  List<PrizeWheelReward> ListPrizeWheelReward = new List<PrizeWheelReward>();
    /// <summary>
    /// Maps a type "3" gift id to how many purchases remain for it; saved under GIFT_BUY_LIST_KEY
    /// with string keys.
    /// </summary>
    public  Dictionary<int,int> NumGiftBuyList;
    
    /// <summary>
    /// Wheel slot number (starting at 1) to reward; ChoosePrize and SetPrizeIconsOnWheel both
    /// depend on this numbering.
    /// </summary>
    private Dictionary<int, PrizeWheelReward> _rewardSlot;
    private PrizeWheelReward _prize;
    /// <summary>
    /// Raised after resetGiftBuyNum and after any negative count change in setGiftBuyOffset.
    /// </summary>
    public  static Action GiftBuyNumChanged;
    
    
    #region Pref Keys

    private const string DATE_TIME_KEY = "lastPlayedDateTime";
    private const string SPINS_CUR_ROUND_KEY = "numSpinsCurRound";
    private const string SPINS_TOTAL_ROUND_KEY = "numSpinsTotalRound";
    private const string GIFT_FREE_CUR_ROUND_KEY = "numGiftFreeCurRound";
    private const string GIFT_BUY_LIST_KEY = "numGiftBuyList";
    
    /// <summary>
    /// Counts of coin, key and goods rewards drawn for the wheel: 2 + 2 + 8 gives 12 slots.
    /// </summary>
    int coinAmount = 2;
    int keyAmount = 2;
    int goodsAmount = 8;
    #endregion Pref Keys

    #region Delegates

    public static Action WheelStopEvt;
    #endregion Delegates

    #region Properties

    private int BUY_SPIN_COST_CROWNS
    {
        // Read from the settings database on every access and cast to int; the same holds for the
        // other setting-backed properties.
        get { return (int)SVProtoDatabase.GetSetting("SocialDailyBonusBuySpinCost"); }
    }

    private int BUY_TIMER_COST_CROWNS
    {
        get { return (int)SVProtoDatabase.GetSetting("SocialDailyBonusTimerBuyThroughCost"); }
    }

    public bool CollectPrizeShown
    {
        get { return _collectPrizeShown; }
    }

    public SocialDailyBonusDialog Dialog
    {
        get { return _dialog; }
    }
    public int NumSpinsCurRound
    {
        get { return numSpinsCurRound; }
        set { numSpinsCurRound = value; }
    }
    private int RIVERMAID_LEVEL_LOCK
    {
        get { return 1; } // level.
    }

    public SocialDailyBonusStatus SDBStatus
    {
        get { return _sdbStatus; }
    }

    private int SPIN_LEVEL_2
    {
        get { return (int)SVProtoDatabase.GetSetting("SocialDailyBonusNumFriendsLevel2"); }
    }

    private int SPIN_LEVEL_3
    {
        get { return (int)SVProtoDatabase.GetSetting("SocialDailyBonusNumFriendsLevel3"); }
    }

    private int SPIN_LEVEL_4
    {
        get { return (int)SVProtoDatabase.GetSetting("SocialDailyBonusNumFriendsLevel4"); }
    }

    #endregion Properties

    public SocialDailyBonusManager_New()
    {
        // Only an object of exactly this class registers itself as Instance; a subclass instance
        // leaves Instance untouched.
        if (this.GetType() == typeof(SocialDailyBonusManager_New))
        {
            Instance = this;
        }
    }

    #region Unity callbacks

    public void Awake()
    {
        // The static event subscriptions below are removed in OnDestroy; without that, the static
        // delegates would keep calling a destroyed component.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
        _sdbStatus = SocialDailyBonusStatus.Available;
        _wasSpinning = false;
        _firstSpinSet = false;
        _bringUpDialogRiverMaid = false;
        _bringUpDialogGrotto = false;
        _collectPrizeShown = false;
        _prizeAwarded = false;
        _rewardSlot =  new Dictionary<int, PrizeWheelReward>();
        // RestoreFromBlobData adds entries to this dictionary, so it only works after Awake has
        // run.
        NumGiftBuyList =  new Dictionary<int, int>();
        GiftPackageDialog.PayGiftCallBack += payGiftSuccess;
        SVEngineNotifications.FriendsDataUpdated += SetPicsFriendCells;
    }

    #endregion Unity callbacks

    private void AssignPrizesToWheel()
    {
        // When ListPrizeWheelReward is empty, 2 coin, 2 key and 8 goods rewards are taken from the
        // front of freshly randomized copies of the source lists, and the 12 are randomized once
        // more. Each source list needs at least that many entries, or the indexing throws.
        if (ListPrizeWheelReward.Count == 0)
        {
            var temp = new  List<PrizeWheelReward>();
            var prizeWheelRewardListRandomCoin  = MarketAssistants.RandomSortList(IAPManager_New.Instance.PrizeWheelRewardListCoin);
            var prizeWheelRewardListRandomKey   = MarketAssistants.RandomSortList(IAPManager_New.Instance.PrizeWheelRewardListKey);
            var prizeWheelRewardListRandomGoods = MarketAssistants.RandomSortList(IAPManager_New.Instance.PrizeWheelRewardListGoods);
            for(var i = 0 ; i < coinAmount ; i++)
                temp.Add(prizeWheelRewardListRandomCoin[i]);
            for(var i = 0 ; i < keyAmount ; i++)
                temp.Add(prizeWheelRewardListRandomKey[i]);
            for(var i = 0 ; i < goodsAmount ; i++)
                temp.Add(prizeWheelRewardListRandomGoods[i]);
            ListPrizeWheelReward = MarketAssistants.RandomSortList(temp);
        }
        
        // Slots are numbered from 1, so 12 rewards fill keys 1 to 12. Dictionary.Add throws on an
        // existing key, which is why Update clears _rewardSlot just before this call.
        for(var i = 0 ; i < ListPrizeWheelReward.Count ; i++)
        {
            int      slotIndex = i + 1;
            var rewardItem = ListPrizeWheelReward[i];
            _rewardSlot.Add(slotIndex, rewardItem);
        }
    }

    private void shuffle()
    {
        // 洗牌
        int numWords = _rewardSlot.Count;
        while (numWords > 1)
        {
            // 取 1 與 numWords 之間的一個號碼
            numWords--;
            int shuffleIndex = UnityEngine.Random.Range(1, numWords + 1); // Next 為不含最大值, 所以要+1 
            // 把第 numWords 的號碼, 與第 shuffleIndex 的號碼交換
            PrizeWheelReward tempInt = _rewardSlot[shuffleIndex];
            _rewardSlot[shuffleIndex] = _rewardSlot[numWords];
            _rewardSlot[numWords] = tempInt;
        }
    }

    #region Public methods

    public void BringUpDialog(bool isRiverMaid)
    {
         // Only the RiverMaid flag is read by Update's Startable case, and both flags are cleared
         // at the end of every Update, so a request lasts one frame.
         if (isRiverMaid)
        {
            _bringUpDialogRiverMaid = true;
        }
        else
        {
            _bringUpDialogGrotto = true;
        }
    }

    public void BuySpin()
    {
    }

    public bool BuyThroughTimer()
    {
        SVInventory _inventory = InventoryHelper.Currency;
        int cost = BUY_TIMER_COST_CROWNS;
        int buyThroughWaitCost = cost;
        // Compares the balance of the hard currency against the setting-based cost. The actual
        // removal happens inside the confirmation callback, so a true return means the
        // confirmation was offered, not that currency was spent.
        if (_inventory.GetCount((string)SVProtoDatabase.GetSetting("HardCostCurrency")) >= buyThroughWaitCost)
        {
            InventoryHelper.ConfirmCurrencyDeduction(
                GameProtoDatabase.GetHardCostCurrencyName(),
                cost, _inventory, "PrizeWheel_BuyThroughWait", delegate
                {
                    string currency = (string)SVProtoDatabase.GetSetting("HardCostCurrency");
                    // The callback then logs the outflow, asks for a save and cancels the pending
                    // "rivermaid_returned" reminder booked by Update's Done case.
                    _inventory.Remove(currency, buyThroughWaitCost, "PrizeWheel_BuyThroughWait");
                    StatManager.Instance.TrackEconomy(-cost, currency, "outflow", "social_dailybonus",
                                                      "speedup", string.Empty,
                                                      string.Empty);
                    SVGameManager.RequestSaveUserBlob();

                    NotificationManager.Instance.RemoveLocalNotification(NotificationSubtype.Others, "rivermaid_returned");
                });
            return true;
        }
        // With too little currency, the need-more-currency event is raised instead and nothing is
        // deducted.
        SVEngineNotifications.RaiseNeedMorePremiumCurrency("social_dailybonus", "speedup", buyThroughWaitCost, null, true, "key");

        return false;
    }

    private void CalculateSuccessfulInvites(bool setUpFriendCells)
    {
        
    }

    /// <summary>
    /// 搖輪結束時呼叫 安排獎項
    /// </summary>
    /// <returns> 回傳中獎號碼 Slot INDEX </returns>
    public int ChoosePrize()
    {
        // Counts the spin before a prize is chosen; when no slot is chosen, Update later gives
        // this spin back through its null-prize branch.
        numSpinsCurRound++;

        int prizeSlot = 0;
        _prize = null;

        if (_rewardSlot != null && _rewardSlot.Count > 0)
        {
            // Random.Range with int arguments excludes the maximum, so 12 slots give a number from
            // 1 to 12 that matches the keys set in AssignPrizesToWheel. An empty or null slot map
            // leaves prizeSlot 0 and _prize null.
            prizeSlot = UnityEngine.Random.Range(1, _rewardSlot.Count + 1);
            _prize = _rewardSlot[prizeSlot];
        }

        // 當中獎號碼出現後鎖住 dialog
        SVDialog svDialog = _dialog.GetComponent<SVDialog>();
        if (svDialog != null)
        {
            GameObject dialogScrim = svDialog.dialogScrim;
            if (dialogScrim != null)
            {
                SVDismissDialogOnTap diag = dialogScrim.GetComponent<SVDismissDialogOnTap>();
                if (diag != null)
                {
                    diag.enabled = false;
                }
            }
        }

        return prizeSlot;
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary dict = new BlobSaveDictionary();
        // The date is stored as text and read back with DateTime.Parse in RestoreFromBlobData;
        // both use the current culture's format.
        dict.Add(DATE_TIME_KEY, lastPlayedDateTime.ToString() );
        dict.Add(SPINS_CUR_ROUND_KEY, numSpinsCurRound );
        dict.Add(SPINS_TOTAL_ROUND_KEY, numSpinsTotalRound );
        dict.Add(GIFT_FREE_CUR_ROUND_KEY, numGiftFreeCurRound );
        BlobSaveDictionary bsd = new BlobSaveDictionary();
        foreach( KeyValuePair<int,int> entry in NumGiftBuyList )
        {
            // The nested gift map is written with string keys, and restore converts them back with
            // Convert.ToInt32.
            bsd.Add( entry.Key.ToString(), entry.Value );
        }
        dict.Add(GIFT_BUY_LIST_KEY, bsd );
        return dict;
    }

    private void OnDestroy()
    {
        GiftPackageDialog.PayGiftCallBack -= payGiftSuccess;
        SVEngineNotifications.FriendsDataUpdated -= SetPicsFriendCells;
        Instance = null;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dict)
    {
        // With no saved date, a fixed early fallback date is parsed. That makes today's date later
        // than it, so the first InProgress frame runs the daily reset.
        lastPlayedDateTime = DateTime.Parse(LTUtil.GetOrDefault(dict, DATE_TIME_KEY, "1949/10/01 0:00:00"));
        numSpinsCurRound = LTUtil.GetOrDefault(dict,SPINS_CUR_ROUND_KEY,0);
        numSpinsTotalRound = LTUtil.GetOrDefault(dict, SPINS_TOTAL_ROUND_KEY,0);
        numGiftFreeCurRound = LTUtil.GetOrDefault(dict, GIFT_FREE_CUR_ROUND_KEY,0);
        if( dict.ContainsKey( GIFT_BUY_LIST_KEY ) )
        {
            Dictionary<string, object> dictBuyList =LTUtil.GetDictionary(dict, GIFT_BUY_LIST_KEY);
            foreach( KeyValuePair<string, object> entry in dictBuyList )
            {
                NumGiftBuyList.Add( Convert.ToInt32(entry.Key), Convert.ToInt32(entry.Value) );
            }
        }
        else
        {
            // With no saved list, every type "3" gift starts with one purchase available.
            Dictionary<int, Currency> GiftList = IAPManager_New.Instance.GetGiftListByType( "3" ); 
                        
            foreach( int zId in GiftList.Keys )
            {
                NumGiftBuyList.Add( zId, 1);
            }
        }
        
        SetSpinLevel();
    }

    private void payGiftSuccess( Currency gift )
    {
        // Only gifts of type "3" are counted; a purchase lowers that gift's remaining count by
        // one.
        if( gift.type.Equals( "3" ) )
        {
            setGiftBuyOffset( Convert.ToInt32(gift.id) , -1 );
        }
    }

    private void resetGiftBuyNum()
    {
        Dictionary<int, Currency> GiftList = IAPManager_New.Instance.GetGiftListByType( "3" ); 
                        
        // Counts below 1 are raised to 1 and missing gift ids are added at 1, while counts above 1
        // stay as they are. For example, {5:0, 7:2} becomes {5:1, 7:2} plus any new ids at 1.
        foreach( int zId in GiftList.Keys )
        {
            if( NumGiftBuyList.ContainsKey( zId ) )
            {
                if( NumGiftBuyList[ zId ] < 1 )
                {
                    NumGiftBuyList[ zId ] = 1;
                }
            }
            else
            {
                NumGiftBuyList.Add( zId, 1);
            }
        }
        if( GiftBuyNumChanged != null )
            GiftBuyNumChanged();
    }

    private void setGiftBuyOffset( int giftId, int offset )
    {
        // Ids not already in the map are ignored; e.g. a count of 1 with offset -1 becomes 0.
        if(NumGiftBuyList.ContainsKey( giftId ))
        {
            NumGiftBuyList[giftId] += offset;
        }
        // The change event fires for negative offsets even when the id was not found.
        if( offset < 0 && GiftBuyNumChanged != null )
            GiftBuyNumChanged();
    }

    private void SetAddFriendsDialog()
    {
        _dialog.SetAddFriends(SPIN_LEVEL_2);
    }

    private void SetPicsFriendCells(bool error)
    {
    }

    private void SetPrizeIconsOnWheel()
    {
        ItemManager itemManager = ItemManager.Instance;
        foreach (var keyValuePair in _rewardSlot)
        {
            // Slot key k draws its icon on Wheel.Slots[k - 1], so the wheel needs at least as many
            // slot objects as there are rewards.
            _dialog.Wheel.Slots[keyValuePair.Key - 1].GetComponent<SocialDailyBonusWheelSlot>().SetItemIcon(keyValuePair.Value);
        }
    }

    /// <summary>
    /// Sets the spin cost.
    /// </summary>
    private void SetSpinCost()
    {
        if ( _dialog != null )
        {
            int count = BUY_SPIN_COST_CROWNS;
            _dialog.SetSpinCost( count );
        }
    }

    private void SetSpinLevel()
    {
    }

    /// <summary>
    /// Sets the spins left dialog.
    /// </summary>
    private void SetSpinsLeftDialog()
    {
        // For example, 3 total spins with 1 used shows 2 left.
        int spinsLeft = numSpinsTotalRound - numSpinsCurRound;
        _dialog.SetSpinsLeft(spinsLeft);
    }

    /// <summary>
    /// 當搖輪轉完後 呼叫此函式
    /// </summary>
    public void StartPrizeCollection()
    {
        // Setting this flag makes Update's collect branch wait for _dialog.PrizeCollected and then
        // award _prize.
        _collectPrizeShown = true;
        _dialog.PrizeCollected = false;
        _dialog.StartPrizeCollection(_prize);
    }

    public void checkTime() {
    }

    #region Update and it's subroutines.

    private void Update()
    {
        // Locked and Available each last one frame and lead into Startable. Startable waits for a
        // RiverMaid request or an enabled dialog collider. Paused and Done both lead back toward
        // Startable, so after each prize the wheel is rebuilt at the next Started step.
        switch (_sdbStatus)
        {
            // Waiting for RiverMaid.
            case SocialDailyBonusStatus.Locked:
                _sdbStatus = SocialDailyBonusStatus.Available;
                break;
            // Waiting for dialog status.
            case SocialDailyBonusStatus.Available:
                _sdbStatus = SocialDailyBonusStatus.Startable;
                break;
            // Waiting for dialog update.
            case SocialDailyBonusStatus.Startable:
                // Waiting for startup.
                if (_bringUpDialogRiverMaid || (_dialog != null && _dialog.GetComponent<Collider>().enabled))
                {
                    _bringUpDialogRiverMaid = false;
                    _sdbStatus = SocialDailyBonusStatus.Started;
                }
                break;
            case SocialDailyBonusStatus.Started:
                // Started runs in two frames when no dialog exists: the first opens the dialog and
                // stays in Started, and the next sets up the slots, icons and flags.
                if (_dialog != null)
                {
                    // Assign prizes.
                    _rewardSlot.Clear();                // 清除懸賞輪盤的獎項
                    AssignPrizesToWheel(); // 分配懸賞輪盤的獎項

                    // Update dialog text.
                    UpdateDialogText();
                    SetPrizeIconsOnWheel();

                    // Variable setup.
                    _wasSpinning = false;
                    _collectPrizeShown = false;
                    _dialog.PrizeCollected = false;
                    _prizeAwarded = false;
                    _prize = null;
                    CalculateSuccessfulInvites(false);

                    _dialog.SetOutOfSpinsActive(false);
                    _dialog.SetTimeRemainingActive(false);
                    _dialog.SetInProgressDialogActive(true);
                    _dialog.Wheel.CanSpin = true;           // 可用摇奖轮
                    UpdateDialogText();

                    _sdbStatus = SocialDailyBonusStatus.InProgress;
                }
                else
                {
                    // 開啟一個疊加對話窗
                    _dialog = SVUIManager.Instance.OpenCustomDialog<SocialDailyBonusDialog>();
                    StatManager.Instance.TrackCount("game_actions", "social_dailybonus", string.Empty, "view_dialog", "on", 1);
                }
                break;
            // Dialog pop.
            case SocialDailyBonusStatus.InProgress:
                // A closed dialog moves to Paused, which saves and returns to Startable.
                if (_dialog == null)
                {
                    _sdbStatus = SocialDailyBonusStatus.Paused;
                }
                else
                {
                    // lastPlayedDateTime is set to today's midnight, so this fires at most once
                    // per calendar day. For example, a saved 10:00 yesterday is earlier than
                    // today's date, so the round resets to 0 of 3 spins and gift counts go back up
                    // to at least 1.
                    if (DateTime.Now.Date > lastPlayedDateTime)
                    {
                        //一天过去了，重置状态
                        numSpinsCurRound    = 0;
                        numSpinsTotalRound  = TOTALROUND;
                        lastPlayedDateTime = DateTime.Now.Date; // in case the player doesn't reopen the dialog to capture the time
                        resetGiftBuyNum();
                    }

                    // With 3 of 3 spins used, the spin panel is hidden and the countdown panel is
                    // shown instead.
                    if (numSpinsCurRound >= numSpinsTotalRound)
                    {
                        _dialog.leftPanel.gameObject.SetActive(false);
                        _dialog.timeCountPanel.gameObject.SetActive(true);
                    }
                    else
                    {
                        _dialog.leftPanel.gameObject.SetActive(true);
                        _dialog.timeCountPanel.gameObject.SetActive(false);
                    }
                    // A disabled dialog collider means another dialog is covering this one, which
                    // sends the machine to Paused.
                    if (_dialog.GetComponent<Collider>().enabled)
                    {
                        UpdateDialogText();

                        // First spin is set up here.
                        if (!_firstSpinSet)
                        {
                            _dialog.Wheel.CanSpin = true;
                            _firstSpinSet = true;
                        }

                        // Collect prize 
                        if ((!_dialog.Wheel.Spinning && _wasSpinning) || (_collectPrizeShown && !_prizeAwarded))
                        {
                            // Collection not shown, show it.
                            if (!_collectPrizeShown)
                            {
                                // all collider should be disabled
                                if (_dialog.Wheel.GetComponent<Collider>() != null)
                                {
                                    _dialog.Wheel.GetComponent<Collider>().enabled = false;
                                }
                                // Called by name through Invoke, so renaming StartPrizeCollection
                                // breaks this call without a compile error.
                                Invoke("StartPrizeCollection", 0.5f); // 停輪結束,進行界面連鎖動畫

                                // Save user data here in case the user removes the app while
                                // the prize popup is being shown.
                                SVGameManager.RequestSaveUserBlob();
                            }
                            // Collection shown, must refresh wheel.
                            else if (_dialog.PrizeCollected && !_prizeAwarded)
                            {
                                // With no prize, the spin taken in ChoosePrize is given back and
                                // all three flags are set, so the next check moves the state to
                                // Done.
                                if (_prize == null)
                                {
                                    // 當_prize為null時，扣惠念次數
                                    numSpinsCurRound--;
                                    _collectPrizeShown  = true;     // "收集奖品界面"为显示状态
                                    _prizeAwarded       = true;     // "获得到懸賞奖品"为显示状态
                                    _dialog.PrizeCollected  = true; // "收集懸賞奖品"为显示状态
                                }
                                else
                                {
                                    _prizeAwarded = true;
                                    // Award prize to player.
                                    if( _prize.type == 1 )
                                    {
                                        SVGameNotifications.RaiseRiverMaidAwardPrize( _prize.itemId, _prize.amount );
                                    }
                                }

                                string item_id  = _prize!=null ? _prize.itemId : "spin_again";

                                _dialog.SetInProgressButtonsEnabled(true);
                                if (_dialog.Wheel.GetComponent<Collider>() != null)
                                {
                                    _dialog.Wheel.GetComponent<Collider>().enabled = true;
                                }

                                // Save user data here in case the user removes the app while
                                // the prize popup is being shown.
                                SVGameManager.RequestSaveUserBlob();
                            }
                            UpdateDialogText();
                        }
                        // Collect prize is shown and prize is awraded, do spin again or end.
                        if (_collectPrizeShown && _prizeAwarded)
                        {
                            _sdbStatus = SocialDailyBonusStatus.Done;
                        }
                        // Not showing collect prize, manage wheel state.
                        else if (_dialog.Wheel.Spinning)
                        {
                            // This was not the case before, save user data here.
                            if (!_wasSpinning)
                            {
                                SVGameManager.RequestSaveUserBlob();
                            }
                            _wasSpinning = true;
                            _dialog.Wheel.CanSpin = false;
                            // We lock out the Send Request button when the user spins
                            // so that they can't do any funny business with external UI.
					
                            if (_dialog.AddFriendsBtn.GetComponent<Collider>().enabled)
                            {
                                _dialog.SetInProgressButtonsEnabled(false);
                            }

                        }
                        // Wheel is not spinning
                        else
                        {
                            _wasSpinning = false;
                        }

                    }
                    // 當大廳的遮罩( SVDialog )啟動時, 進入...
                    else
                    {
                        _sdbStatus = SocialDailyBonusStatus.Paused; 
                        break;
                    }
                }
                break;
            case SocialDailyBonusStatus.Paused:
                _sdbStatus = SocialDailyBonusStatus.Startable;
                SVGameManager.RequestSaveUserBlob();
                break;
            // Restart.
            case SocialDailyBonusStatus.Done:
                _sdbStatus = SocialDailyBonusStatus.Available;  // 回到可操作的狀態
                SVGameManager.RequestSaveUserBlob();

                // Add notification
                NotificationManager notificationManager = NotificationManager.Instance;
                if (notificationManager != null)
                {
                    // The reminder is scheduled 24 × 60 × 60 = 86400 seconds after the current
                    // Unix time; BuyThroughTimer removes it by the same "rivermaid_returned" tag.
                    notificationManager.AddLocalNotification( NotificationSubtype.Others, 2, "rivermaid_returned", ZLoc.T("App", "rivermaid_returned"), SVTime.CurrentUnix() + 24L * 60L * 60L, NotificationAggregation.None, string.Empty, string.Empty );
                }
                break;
        }

        // Clearing these every frame means BringUpDialog only affects the Update right after it.
        _bringUpDialogGrotto = false;
        _bringUpDialogRiverMaid = false;
    }

    private void UpdateDialogText()
    {
        // The three setters all dereference _dialog, so this guard covers all three.
        if ( _dialog != null )
        {
            SetSpinsLeftDialog();
            SetAddFriendsDialog();
            SetSpinCost();
        }
    }
    #endregion Update subroutines.

    #endregion Unity callbacks
}
