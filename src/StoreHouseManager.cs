/*
 * Keeps the market storehouse state in static fields: running restock jobs in StoreHouseStockList,
 * stored goods in StoreHouseStorageList, the number of unlocked restock slots and the storage
 * level. RaiseStockGoods starts a timed StockProgress. UpdateStockState, polled from FixedUpdate,
 * finishes expired jobs by moving StockCount units into storage and firing events and mission
 * updates. Shelf clearing, adding and removing all change counts through StoreHouseGoods.AddCount,
 * which keeps storageTotalCount in step. The instance registered in Awake saves and restores this
 * state through the user blob callbacks, and static helpers open the related dialogs and the paid
 * slot-expansion prompt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreHouseManager : MonoBehaviour, IUserBlobCallbacks2
{
	private static string StockConfirmDialogPrefabPath = "uiprefabfolder/StockConfirmDialog";

    private static string StoreHousePanelPrefabPath = "uiprefabfolder/StoreHousePanel";

    private static string StoreHouseExpandPrefabPath = "uiprefabfolder/StoreHouseExpand";

    private static string StoreHouseStockPanelPrefabPath = "uiprefabfolder/StoreHouseStockPanel";

    private static string StoreHouseStockExpandPanelPrefabPath = "uiprefabfolder/StoreHouseStockSlotExpandPanel";

    public static StoreHouseManager instance = null;

    /// <summary>
    /// Number of restock jobs that may run at once. It starts at DefaultStockUnlockCount and grows
    /// by one with each AddStockSlot.
    /// </summary>
    public static int StockUnlockCount = DefaultStockUnlockCount;

    public const int DefaultStockUnlockCount = 1;

    /// <summary>
    /// Running restock jobs. Each entry accounts for StockCount units in stockTotalCount for as
    /// long as it stays in this list.
    /// </summary>
    public static List<StockProgress> StoreHouseStockList = new List<StockProgress>();

    /// <summary>
    /// Stored goods, one entry per GoodsId on every path that adds entries, except blob restore,
    /// which appends what was saved.
    /// </summary>
    public static List<StoreHouseGoods> StoreHouseStorageList = new List<StoreHouseGoods>();

    /// <summary>
    /// The maximum slot count equals the number of configured stock slot entries.
    /// </summary>
    public static int StockMaxCount
    {
        get
        {
            return MarketConfManager.instance.marketStockSlotConfig.Count;
        }
    }

    /// <summary>
    /// Units that one finished restock delivers to storage, taken from the global config.
    /// </summary>
    public static int StockCount
    {
        get
        {
            return GlobalConfigSingleton.config.StockItemAmount;
        }
    }

    /// <summary>
    /// Raised by RaiseStockGoods for each job it starts.
    /// </summary>
    public static event Action<StockProgress> OnStoreHouseStockGoods;

    /// <summary>
    /// Raised by UpdateStockState after a finished job's goods have been added to storage.
    /// </summary>
    public static event Action<StockProgress> OnStoreHouseStockEnds;

    public static event Action<int> OnStoreHouseStockSlotUnlock;

    /// <summary>
    /// Units still in transit, StockCount per running job. It must change together with
    /// StoreHouseStockList and is rebuilt on restore rather than saved.
    /// </summary>
    public static int stockTotalCount { get; private set; }

    /// <summary>
    /// Kept in PlayerPrefs rather than in the user blob, so the freeItem grant is tracked on the
    /// local device.
    /// </summary>
    private static bool isFreeItemGet
    {
        get
        {
            return PlayerPrefs.GetInt("isFreeItemGet", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("isFreeItemGet", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Fires the unlock event with the zero-based index of the new slot. For example, going from 1
    /// to 2 unlocked slots reports index 1.
    /// </summary>
    public static void AddStockSlot()
    {
        StockUnlockCount++;
        if (OnStoreHouseStockSlotUnlock != null)
        {
            OnStoreHouseStockSlotUnlock(StockUnlockCount - 1);
        }
        SVGameManager.Instance.SaveUserBlob(true);
    }

    public void Awake()
    {
        instance = this;
        registerUserBlob();
    }

    /// <summary>
    /// Polled every fixed step, so a job completes on the first fixed step after its end time.
    /// </summary>
    public void FixedUpdate()
    {
        UpdateStockState();
    }

    public static void ShowStoreHousePanel(MarketGoodConf cur_conf = null)
    {
        GameObject uiDialog = SVUIManager.Instance.OpenDialog((SVDialog)Resources.Load("uiprefabfolder/StoreHousePanel", typeof(SVDialog)));
        // The HUD camera is only switched when the restock panel is not open.
        if (MarketRestockPanel.Instance == null)
        {
            MarketHud.SetCurHudCamera(uiDialog.GetComponent<SVDialog>());
        }
        if (cur_conf != null)
        {
            // Passing a good preselects it in the panel that was just opened.
            StoreHousePanel.instance.SelectItem(cur_conf);
        }
    }

    public static void ShowStockConfirmDialog(MarketGoodConf good, Action conformCallback, int number)
    {
        GameObject uiDialog = SVUIManager.Instance.OpenDialog((SVDialog)Resources.Load(StockConfirmDialogPrefabPath, typeof(SVDialog)));
        StockConfirmDialog.instance.SetUp(good, number, conformCallback);
    }

    public static void ShowStoreHouseStockPanel()
    {
        SVUIManager.Instance.OpenDialog((SVDialog)Resources.Load("uiprefabfolder/StoreHouseStockPanel", typeof(SVDialog)));
    }

    /// <summary>
    /// One timed restock of a good. The end time is kept as a Unix timestamp so it can be saved and
    /// reloaded.
    /// </summary>
    public class StockProgress
    {
        public int GoodsId;

        /// <summary>
        /// Stays -1 unless a restored blob holds another value; nothing else shown here assigns it.
        /// </summary>
        public int slotIndex = -1;

        public long StockEndDateTime;

        public float StockCostTimeSec;

        private MarketGoodConf _GoodConfig;

        public float finishBySpeedUp = 1f;

        /// <summary>
        /// Seconds left until StockEndDateTime, negative once that time has passed. The setter
        /// turns a duration into an absolute end time counted from now, in whole seconds.
        /// </summary>
        public float StockEndLeftSec
        {
            get
            {
                return (long)StockEndDateTime - SVTime.CurrentUnix();
            }
            set
            {
                StockEndDateTime = SVTime.CurrentUnix() + (long)value;
            }
        }

        public StockProgress(MarketGoodConf item)
        {
            GoodsId = item.id;
            _GoodConfig = item;
            int rate = MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian);
            // The duration is shortened by the JinhuoShijian percentage, the same formula
            // StockConfirmDialog displays. For example, 300 s at rate 10 becomes 270 s.
            StockEndLeftSec = Convert.ToInt32((float)_GoodConfig.timeConsuming * (1f - (float)rate / 100f));
            // Reads the getter right after setting it, so it normally equals the duration just
            // computed.
            StockCostTimeSec = StockEndLeftSec;
        }

        /// <summary>
        /// Restores a job from the blob. StockCostTimeSec is not saved, so it stays 0 for restored
        /// jobs. _GoodConfig is null when no market good has the saved id.
        /// </summary>
        public StockProgress(Dictionary<string, object> item)
        {
            GoodsId = item.GetOrDefault("GoodsId", 0);
            slotIndex = item.GetOrDefault("slotIndex", -1);
            StockEndDateTime = item.GetOrDefault("StockEndDateTime", 0L);
            _GoodConfig = MarketConfManager.instance.markeGoods.Find((MarketGoodConf v) => v.id == GoodsId);
        }

        public BlobSaveDictionary SerializeUserBlob()
        {
            BlobSaveDictionary blobSaveDictionary = new BlobSaveDictionary();
            blobSaveDictionary.Add("GoodsId", GoodsId);
            blobSaveDictionary.Add("slotIndex", slotIndex);
            blobSaveDictionary.Add("StockEndDateTime", StockEndDateTime);
            return blobSaveDictionary;
        }

        public MarketGoodConf GetGoods()
        {
            return _GoodConfig;
        }

        public override string ToString()
        {
            return GoodsId + "_" + _GoodConfig.NameForCureentLanguage() + "_" + StockEndLeftSec;
        }
    }

    private void registerUserBlob()
    {
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    /// <summary>
    /// Saves StockUnlockCount, the running jobs, the stored goods and storageLevel. The two totals
    /// are not saved, because RestoreFromBlobData rebuilds them from the lists.
    /// </summary>
    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blobSaveDictionary = new BlobSaveDictionary();
        BlobSaveList blobSaveList = new BlobSaveList();
        blobSaveDictionary.Add("StockUnlockCount", StockUnlockCount);
        blobSaveDictionary.Add("StockItemList", blobSaveList);
        using (List<StockProgress>.Enumerator enumerator = StoreHouseStockList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StockProgress current = enumerator.Current;
                blobSaveList.Add(current.SerializeUserBlob());
            }
        }
        BlobSaveList blobSaveList2 = new BlobSaveList();
        blobSaveDictionary.Add("StoreHouseGoodsList", blobSaveList2);
        using (List<StoreHouseGoods>.Enumerator enumerator2 = StoreHouseStorageList.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                StoreHouseGoods current2 = enumerator2.Current;
                blobSaveList2.Add(current2.SerializeUserBlob());
            }
        }
        blobSaveDictionary.Add("storageLevel", storageLevel);
        return blobSaveDictionary;
    }

    /// <summary>
    /// Rebuilds the totals while restoring: stockTotalCount gains StockCount per job and
    /// storageTotalCount gains each entry's GoodsCount. Entries are appended to the existing lists
    /// and the totals are added to, so this expects to run on empty state.
    /// </summary>
    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        StockUnlockCount = membersAndValues.GetOrDefault("StockUnlockCount", DefaultStockUnlockCount);
        List<Dictionary<string, object>> list = membersAndValues.GetList("StockItemList");
        if (list != null)
        {
            foreach (Dictionary<string, object> item2 in list)
            {
                StoreHouseStockList.Add(new StockProgress(item2));
                stockTotalCount += StockCount;
            }
        }
        List<Dictionary<string, object>> list2 = membersAndValues.GetList("StoreHouseGoodsList");
        if (list2 != null)
        {
            foreach (Dictionary<string, object> item3 in list2)
            {
                StoreHouseGoods storeHouseGoods = new StoreHouseGoods(item3);
                StoreHouseStorageList.Add(storeHouseGoods);
                storageTotalCount += storeHouseGoods.GoodsCount;
            }
        }
        storageLevel = membersAndValues.GetOrDefault("storageLevel", 0);
    }

    /// <summary>
    /// One configured restock slot, read from the index, unlockItem and unlockCount attributes of
    /// an XML node.
    /// </summary>
    public class StockSlotConfig
    {
        public int index;

        public string unlockItem;

        public int unlockCount;

        public bool isFree
        {
            get
            {
                // A slot whose unlockCount is 0 or less costs nothing.
                return unlockCount <= 0;
            }
        }

        public bool isUnlocked
        {
            get
            {
                return unlockCount > index;
            }
        }

        internal static StockSlotConfig Load(XMLNode node)
        {
            StockSlotConfig stockSlotConfig = new StockSlotConfig();
            stockSlotConfig.index = Convert.ToInt32(node.GetValue("@index"));
            stockSlotConfig.unlockItem = node.GetValue("@unlockItem");
            stockSlotConfig.unlockCount = Convert.ToInt32(node.GetValue("@unlockCount"));
            return stockSlotConfig;
        }
    }

    /// <summary>
    /// A one-time grant. Each market good that does not need authorization and has no storage entry
    /// gets a new entry holding DefaultAuthGoodsCount units. The PlayerPrefs flag is set before the
    /// loop, and the blob is saved afterwards.
    /// </summary>
    public static void freeItem()
    {
        if (!isFreeItemGet)
        {
            isFreeItemGet = true;
            List<MarketGoodConf> markeGoods = MarketConfManager.instance.markeGoods;
            using (List<MarketGoodConf>.Enumerator enumerator = markeGoods.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MarketGoodConf current = enumerator.Current;
                    if (!current.needAuthorize && StoreHouseStorageList.Find((StoreHouseGoods p) => p.GoodsId == current.id) == null)
                    {
                        StoreHouseGoods storeHouseGoods = new StoreHouseGoods(current);
                        // The count is applied before the entry joins the list, so
                        // storageTotalCount and the change event already include it.
                        storeHouseGoods.AddCount(GlobalConfigSingleton.config.DefaultAuthGoodsCount);
                        StoreHouseStorageList.Add(storeHouseGoods);
                    }
                }
            }
            SVGameManager.Instance.SaveUserBlob(true);
        }
    }

    /// <summary>
    /// Completes every job whose end time has passed. i only advances when nothing was removed,
    /// because removing an entry shifts the next job into the same index. Each completion delivers
    /// goods to storage, fires OnStoreHouseStockEnds, shows a toast and saves.
    /// </summary>
    public void UpdateStockState()
    {
        int i = 0;
        while (i < StoreHouseStockList.Count)
        {
            StockProgress stockProgress = StoreHouseStockList[i];
            if (stockProgress.StockEndLeftSec <= 0f)
            {
                StoreHouseStockList.Remove(stockProgress);
                // Keeps the in-transit total in step with the job that was just removed.
                stockTotalCount -= StockCount;
                RaiseAddStoreGoods(stockProgress);
                if (OnStoreHouseStockEnds != null)
                {
                    OnStoreHouseStockEnds(stockProgress);
                }
                MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StoreHouseStockEndTip"), stockProgress.GetGoods().NameForCureentLanguage()), 1.5f);
                SVGameManager.Instance.SaveUserBlob(true);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Starts one restock job for the good. When FTUEManager.IsOnRails() is false, it returns
    /// without saving once the running jobs fill all unlocked slots. When it is true, the slot
    /// limit is not checked. The loop breaks after its first pass, so at most one job is added, and
    /// none when StockUnlockCount is 0.
    /// </summary>
    public static void RaiseStockGoods(MarketGoodConf m_item)
    {
        if (!FTUEManager.IsOnRails())
        {
            while (StoreHouseStockList.Count >= StockUnlockCount)
            {
                return;
            }
        }
        for (int i = 0; i < StockUnlockCount; i++)
        {
            StockProgress stockProgress = new StockProgress(m_item);
            StoreHouseStockList.Add(stockProgress);
            stockTotalCount += StockCount;
            if (OnStoreHouseStockGoods != null)
            {
                OnStoreHouseStockGoods(stockProgress);
            }
            break;
        }
        SVGameManager.Instance.SaveUserBlob(true);
    }

    /// <summary>
    /// The stored count of one good. Every count change goes through AddCount, so storageTotalCount
    /// and the change event stay consistent.
    /// </summary>
    public class StoreHouseGoods
    {
        public int GoodsId;

        private MarketGoodConf _GoodConfig;

        public int GoodsCount { get; private set; }

        public StoreHouseGoods(MarketGoodConf item)
        {
            GoodsId = item.id;
            _GoodConfig = item;
            GoodsCount = 0;
        }

        public StoreHouseGoods(Dictionary<string, object> item)
        {
            GoodsId = item.GetOrDefault("GoodsId", 0);
            GoodsCount = item.GetOrDefault("GoodsCount", 0);
            _GoodConfig = MarketConfManager.instance.markeGoods.Find((MarketGoodConf v) => v.id == GoodsId);
        }

        public void AddCount(int count)
        {
            // The delta is floored at -GoodsCount so the count cannot go below 0. The same clamped
            // delta is added to the global total and reported to listeners. For example, with 5
            // stored, AddCount(-8) applies -5 and leaves 0.
            int num = Mathf.Max(-GoodsCount, count);
            GoodsCount += num;
            GoodsCount = Mathf.Max(0, GoodsCount);
            storageTotalCount += num;
            storageTotalCount = Mathf.Max(0, storageTotalCount);
            RaiseStorageGoodsChanged(this, num);
        }

        public BlobSaveDictionary SerializeUserBlob()
        {
            BlobSaveDictionary blobSaveDictionary = new BlobSaveDictionary();
            blobSaveDictionary.Add("GoodsId", GoodsId);
            blobSaveDictionary.Add("GoodsCount", GoodsCount);
            return blobSaveDictionary;
        }

        public MarketGoodConf GetGoods()
        {
            return _GoodConfig;
        }

        public override string ToString()
        {
            return GoodsId + "_" + _GoodConfig.NameForCureentLanguage() + "_" + GoodsCount;
        }
    }

    /// <summary>
    /// The capacity of one storehouse level, plus the currency item and amount needed to unlock it.
    /// </summary>
    public class StorageConfig
    {
        public int level;

        public int storage;

        public string unlockItem;

        public int unlockCount;

        public bool isFree
        {
            get
            {
                return unlockCount <= 0;
            }
        }

        internal static StorageConfig Load(XMLNode node)
        {
            StorageConfig storageConfig = new StorageConfig();
            storageConfig.level = Convert.ToInt32(node.GetValue("@level"));
            storageConfig.unlockItem = node.GetValue("@unlockItem");
            storageConfig.storage = Convert.ToInt32(node.GetValue("@storage"));
            storageConfig.unlockCount = Convert.ToInt32(node.GetValue("@unlockCount"));
            return storageConfig;
        }
    }

    /// <summary>
    /// Offers to unlock the next slot: the config entry whose index equals the current
    /// StockUnlockCount. Returns without a dialog when no entry has that index.
    /// </summary>
    public static void ShowStoreHouseStockExpandPanel()
    {
        StockSlotConfig stockSlot = MarketConfManager.instance.marketStockSlotConfig.Find((StockSlotConfig f) => f.index == StockUnlockCount);
        if (stockSlot == null)
        {
            return;
        }
        string arg = string.Empty;
        SVGenericMultifunctionDialog dialog = null;
        // The currency is named Gold for coin and Diamond for any other unlock item.
        arg = ((stockSlot.unlockItem != "coin") ? LanguageConfManager.Instance.GetLanguageStrByKey("Diamond") : LanguageConfManager.Instance.GetLanguageStrByKey("Gold"));
        // Free slots get a different text, but they use the same OK callback with a cost of 0.
        if (stockSlot.unlockCount == 0)
        {
            dialog = SVGenericMultifunctionDialog.Open(LanguageConfManager.Instance.GetLanguageStrByKey("StoreHouseSlotExpand_Title"), string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StoreHouseSlotExpandFree"), stockSlot.unlockCount, arg), new string[2]
            {
                LanguageConfManager.Instance.GetLanguageStrByKey("Cancel"),
                LanguageConfManager.Instance.GetLanguageStrByKey("OK")
            });
        }
        else
        {
            dialog = SVGenericMultifunctionDialog.Open(LanguageConfManager.Instance.GetLanguageStrByKey("StoreHouseSlotExpand_Title"), string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("StoreHouseSlotExpand"), stockSlot.unlockCount, arg), new string[2]
            {
                LanguageConfManager.Instance.GetLanguageStrByKey("Cancel"),
                LanguageConfManager.Instance.GetLanguageStrByKey("OK")
            });
        }
        // OK closes the dialog first. It then either asks for more of the unlock currency, or
        // deducts the cost and calls AddStockSlot, which also saves.
        Action nOK = delegate
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
            if (InventoryHelper.Currency.GetCount(stockSlot.unlockItem) < stockSlot.unlockCount)
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("AddStockSlot", "AddStockSlot", stockSlot.unlockCount, null, false, stockSlot.unlockItem);
            }
            else
            {
                InventoryHelper.Currency.Remove(stockSlot.unlockItem, stockSlot.unlockCount);
                AddStockSlot();
            }
        };
        Action action = delegate
        {
            SVUIManager.Instance.CloseDialog(dialog.gameObject);
        };
        // Automatic dismissal is off, so the buttons and taps outside close the dialog only
        // through the callbacks set here. The callbacks are ordered Cancel then OK to match the
        // button labels.
        dialog.DismissOnAnyButton = false;
        dialog.DismissOnFocusOutside = false;
        Action[] callbacks = new Action[2] { action, nOK };
        dialog.SetButtonCallbacks(callbacks);
        if (action != null)
        {
            dialog.SetOutOfBoundsCallback(action);
        }
    }

    public static void ShowStoreHouseExpandPanel()
    {
        SVUIManager.Instance.OpenDialog((SVDialog)Resources.Load("uiprefabfolder/StoreHouseExpand", typeof(SVDialog)));
    }

    public static int storageTotalCount { get; private set; }

    public static int storageLevel { get; private set; }

    /// <summary>
    /// Raised by every AddCount with the clamped delta that was actually applied.
    /// </summary>
    public static event Action<StoreHouseGoods, int> OnStoreHouseStorageCountChange;

    public static event Action OnStoreHouseExpand;

    /// <summary>
    /// Raises the storehouse one level, notifies listeners and saves. Nothing here checks
    /// isMaxLevel; GetStorageConfigForLevel caps lookups at the last configured level.
    /// </summary>
    public static void StorageLevelAdd()
    {
        storageLevel++;
        if (OnStoreHouseExpand != null)
        {
            OnStoreHouseExpand();
        }
        SVGameManager.Instance.SaveUserBlob(true);
    }

    public static bool isMaxLevel
    {
        get
        {
            // Levels are zero-based indexes into the storage config. For example, with 4 entries
            // the maximum is level 3.
            return MarketConfManager.instance.marketStorageConfig.Count - 1 <= storageLevel;
        }
    }

    /// <summary>
    /// -1 means the current storageLevel. Levels past the last entry use the last one; for example,
    /// level 7 with 4 entries returns entry 3. Null comes back when the index is negative, as with
    /// no entries at all.
    /// </summary>
    public static StorageConfig GetStorageConfigForLevel(int level = -1)
    {
        if (level == -1)
        {
            level = storageLevel;
        }
        int index = Mathf.Min(MarketConfManager.instance.marketStorageConfig.Count - 1, level);
        return (index >= 0) ? MarketConfManager.instance.marketStorageConfig[index] : null;
    }

    /// <summary>
    /// Capacity for the level, or 0 when no config applies.
    /// </summary>
    public static int GetStorageCountForLevel(int level = -1)
    {
        StorageConfig storageConfigForLevel = GetStorageConfigForLevel(level);
        return (storageConfigForLevel != null) ? storageConfigForLevel.storage : 0;
    }

    /// <summary>
    /// Delivers a finished job. It finds or creates the storage entry and adds StockCount units. If
    /// StockCount is positive, it also advances mission type 6 and the kind-2 main task when that
    /// task's taskName parses to this good's id. It then adds StockCount to completeNum of the
    /// first daily mission whose type is 0.
    /// </summary>
    private void RaiseAddStoreGoods(StockProgress progress)
    {
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == progress.GoodsId);
        if (storeHouseGoods == null)
        {
            storeHouseGoods = new StoreHouseGoods(progress.GetGoods());
            StoreHouseStorageList.Add(storeHouseGoods);
        }
        storeHouseGoods.AddCount(StockCount);
        if (StockCount <= 0)
        {
            return;
        }
        MarketMissionManager.instance.OnMissionProcessChanged(6, StockCount);
        MainTask curMainTaskByKind = MainTaskManager.instance.GetCurMainTaskByKind(2);
        if (curMainTaskByKind != null && Convert.ToInt32(curMainTaskByKind.taskName) == storeHouseGoods.GoodsId)
        {
            MainTaskManager.instance.setTaskGoodsJinhuo(storeHouseGoods.GoodsId, 1);
        }
        RandomMission randomMission = RandomMissionManager.instance.dailyMissionDatas.Find((RandomMission v) => v.missionType == 0);
        if (randomMission != null)
        {
            randomMission.completeNum += StockCount;
        }
    }

    private static void RaiseStorageGoodsChanged(StoreHouseGoods item, int delta)
    {
        if (OnStoreHouseStorageCountChange != null)
        {
            OnStoreHouseStorageCountChange(item, delta);
        }
    }

    internal static bool IsHaveStorage(MarketGoodConf cur_conf)
    {
        // True only for an entry with a positive count. An entry left at 0 counts as none.
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == cur_conf.id);
        return storeHouseGoods != null && storeHouseGoods.GoodsCount > 0;
    }

    internal static int HaveStorageCount(MarketGoodConf cur_conf)
    {
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == cur_conf.id);
        return (storeHouseGoods != null) ? storeHouseGoods.GoodsCount : 0;
    }

    internal static bool HaveStorageCountByKind(int id)
    {
        // True when any stored good of the given kind has a positive count.
        List<StoreHouseGoods> list = StoreHouseStorageList.FindAll((StoreHouseGoods m) => m.GetGoods().kind == id);
        bool res = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GoodsCount > 0)
            {
                res = true;
            }
        }
        return list.Count > 0 && res;
    }

    /// <summary>
    /// Takes up to maxCount units and returns how many were taken. For example, asking for 10 with
    /// 4 stored returns 4. Expects the good to already have a storage entry.
    /// </summary>
    internal static int removeFromStorage(MarketGoodConf cur_conf, int maxCount)
    {
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == cur_conf.id);
        int num = Mathf.Min(maxCount, storeHouseGoods.GoodsCount);
        storeHouseGoods.AddCount(-num);
        return num;
    }

    /// <summary>
    /// Adds to the good's entry, creating it first if needed. No capacity check is made here.
    /// </summary>
    internal static void addToStorage(MarketGoodConf cur_conf, int addCount)
    {
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == cur_conf.id);
        if (storeHouseGoods != null)
        {
            storeHouseGoods.AddCount(addCount);
        }
        else
        {
            storeHouseGoods = new StoreHouseGoods(cur_conf);
            storeHouseGoods.AddCount(addCount);
            StoreHouseStorageList.Add(storeHouseGoods);
        }
    }

    /// <summary>
    /// Stored goods plus goods still arriving from running jobs. Capacity is checked against this
    /// sum.
    /// </summary>
    public static int TotalItemCount
    {
        get
        {
            return storageTotalCount + stockTotalCount;
        }
    }

    /// <summary>
    /// Moves a shelf's remaining goods into storage only if all of them fit. For example, with
    /// capacity 100, 80 stored or in transit and 25 remaining, 105 exceeds 100, so it returns false
    /// and changes nothing. The shelf data itself is not changed here.
    /// </summary>
    public static bool RaiseClearGoods(MarketShelf shelf, MarketGoodConf cur_GoodsConf, MarketShelfGoodData cur_GoodsOffer)
    {
        if (TotalItemCount + cur_GoodsOffer.remainNum > GetStorageCountForLevel(-1))
        {
            return false;
        }
        StoreHouseGoods storeHouseGoods = StoreHouseStorageList.Find((StoreHouseGoods m) => m.GoodsId == cur_GoodsConf.id);
        if (storeHouseGoods == null)
        {
            storeHouseGoods = new StoreHouseGoods(cur_GoodsConf);
            StoreHouseStorageList.Add(storeHouseGoods);
        }
        storeHouseGoods.AddCount(cur_GoodsOffer.remainNum);
        return true;
    }
}
