using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Economy
{
    // The economy's local storage, kept as one JSON document in PlayerPrefs: transactions, the purchase queue,
    // balances, inventory, the catalog (first seeded from the shipped Resources/EconomyCatalog list) and sync state.
    // Server-side records of other kinds (currencies, goods, cohorts, counters, messages, player data) are kept for the session.
    public class PrefsLocalStorage : LocalStorage
    {
        private const string PrefsKey = "EconomyLocalStorage";

        private readonly List<TransactionRecord> transactions = new List<TransactionRecord>();
        private Dictionary<string, object> queue = new Dictionary<string, object>();
        private Dictionary<string, long> balances = new Dictionary<string, long>();
        private Dictionary<string, long> inventory = new Dictionary<string, long>();
        private Dictionary<string, DateTime> expiries = new Dictionary<string, DateTime>();
        private Catalog catalog = new Catalog();
        private DateTime catalogTimestamp = DateTime.MinValue;
        private DateTime goodsTimestamp = DateTime.MinValue;
        private string loginIdentification;
        private TimeSpan serverTimeOffset = TimeSpan.Zero;
        private int track = -1;
        private readonly HashSet<string> acknowledged = new HashSet<string>();

        private List<Currency> currencies = new List<Currency>();
        private List<Good> goods = new List<Good>();
        private List<Cohort> cohorts = new List<Cohort>();
        private readonly List<Counter> counters = new List<Counter>();
        private CountersCollection collatedCounters = new CountersCollection();
        private List<PlayerMessage> playerMessages = new List<PlayerMessage>();
        private GameConfigData gameConfig;
        private bool initialized;

        public void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Load();
            if (catalog.Items.Count == 0)
            {
                TextAsset shipped = Resources.Load<TextAsset>("EconomyCatalog");
                if (shipped != null)
                {
                    catalog = Catalog.FromList(MiniJSON.Json.Deserialize(shipped.text) as List<object>);
                }
            }
        }

        public bool HasData()
        {
            return catalog.Items.Count > 0 || balances.Count > 0 || transactions.Count > 0;
        }

        // ---- transactions

        private List<TransactionRecord> Find(bool isVirtual, params TransactionStatus[] states)
        {
            return transactions.FindAll(t => t.IsVirtual == isVirtual && Array.IndexOf(states, t.Status) >= 0);
        }

        public List<TransactionRecord> GetIncurredVirtualTransactions() { return Find(true, TransactionStatus.Incurred); }
        public List<TransactionRecord> GetProcessedRealTransactions() { return Find(false, TransactionStatus.Processed); }
        public List<TransactionRecord> GetPendingOrIncurredVirtualTransactions() { return Find(true, TransactionStatus.Pending, TransactionStatus.Incurred); }
        public List<TransactionRecord> GetPendingOrProcessedVirtualTransactions() { return Find(true, TransactionStatus.Pending, TransactionStatus.Processed); }
        public List<TransactionRecord> GetPendingVirtualTransactions() { return Find(true, TransactionStatus.Pending); }
        public List<TransactionRecord> GetPendingRealTransactions() { return Find(false, TransactionStatus.Pending); }
        public List<TransactionRecord> GetFinishedRealTransactions() { return Find(false, TransactionStatus.Finished); }
        public List<TransactionRecord> GetFailedRealTransactions() { return Find(false, TransactionStatus.Failed); }

        public TransactionRecord GetTransactionRecord(string transactionIdentifier)
        {
            return transactions.Find(t => t.TransactionIdentifier == transactionIdentifier);
        }

        public bool AddAdjustmentToTransaction(string transactionIdentifier, AccountAdjustmentRecord adjustment)
        {
            TransactionRecord record = GetTransactionRecord(transactionIdentifier);
            if (record == null || adjustment == null)
            {
                return false;
            }
            record.Adjustments.Add(adjustment);
            Save();
            return true;
        }

        public bool AddTransactionRecord(TransactionRecord transactionRecord, bool updateBalances)
        {
            if (transactionRecord == null || GetTransactionRecord(transactionRecord.TransactionIdentifier) != null)
            {
                return false;
            }
            transactions.Add(transactionRecord);
            if (updateBalances)
            {
                foreach (AccountAdjustmentRecord a in transactionRecord.Adjustments)
                {
                    Dictionary<string, long> target = a.IsCurrencyAdjustment() ? balances : inventory;
                    long current;
                    target.TryGetValue(a.Code, out current);
                    target[a.Code] = current + a.GetAmountPlusOrMinus();
                }
            }
            Save();
            return true;
        }

        public bool UpdateTransactionStatus(string transactionIdentifier, TransactionStatus status, bool virtualTransaction)
        {
            TransactionRecord record = GetTransactionRecord(transactionIdentifier);
            if (record == null)
            {
                return false;
            }
            record.Status = status;
            Save();
            return true;
        }

        public bool UpdateTransactionDigestAndStatus(string transactionIdentifier, string digest, TransactionStatus status, bool virtualTransaction)
        {
            TransactionRecord record = GetTransactionRecord(transactionIdentifier);
            if (record == null)
            {
                return false;
            }
            record.EconomyDigest = digest;
            record.Status = status;
            Save();
            return true;
        }

        public bool UpdateTransactionTrack(string transactionIdentifier, int newTrack)
        {
            TransactionRecord record = GetTransactionRecord(transactionIdentifier);
            if (record == null)
            {
                return false;
            }
            record.Track = newTrack;
            Save();
            return true;
        }

        public void SaveTransactionsToDisk()
        {
            Save();
        }

        public bool DeleteTransactionRecord(string transactionIdentifier)
        {
            bool removed = transactions.RemoveAll(t => t.TransactionIdentifier == transactionIdentifier) > 0;
            Save();
            return removed;
        }

        public bool AddItemPurchaseToQueue(string id, string jsonData)
        {
            queue[id] = jsonData;
            Save();
            return true;
        }

        public bool DeleteItemPurchaseFromQueue(string id)
        {
            bool removed = id != null && queue.Remove(id);
            Save();
            return removed;
        }

        public void WipeAll()
        {
            transactions.Clear();
            queue.Clear();
            balances.Clear();
            inventory.Clear();
            expiries.Clear();
            catalog = new Catalog();
            catalogTimestamp = goodsTimestamp = DateTime.MinValue;
            loginIdentification = null;
            track = -1;
            acknowledged.Clear();
            currencies.Clear();
            goods.Clear();
            cohorts.Clear();
            counters.Clear();
            collatedCounters = new CountersCollection();
            playerMessages.Clear();
            Save();
        }

        public void WipeTransactionHistory()
        {
            transactions.Clear();
            Save();
        }

        // ---- balances and inventory

        public bool SetBalances(Dictionary<string, long> newBalances)
        {
            balances = new Dictionary<string, long>(newBalances ?? new Dictionary<string, long>());
            Save();
            return true;
        }

        public long GetBalanceAmount(string currencyCode)
        {
            long amount;
            return currencyCode != null && balances.TryGetValue(currencyCode, out amount) ? amount : 0;
        }

        public Dictionary<string, long> GetBalances()
        {
            return new Dictionary<string, long>(balances);
        }

        public bool SetInventory(Dictionary<string, long> newInventory)
        {
            inventory = new Dictionary<string, long>(newInventory ?? new Dictionary<string, long>());
            Save();
            return true;
        }

        public long GetInventoryQuantity(string goodCode)
        {
            long amount;
            return goodCode != null && inventory.TryGetValue(goodCode, out amount) ? amount : 0;
        }

        public Dictionary<string, long> GetInventory()
        {
            return new Dictionary<string, long>(inventory);
        }

        public bool SetInventoryExpiries(Dictionary<string, DateTime> inventoryExpiries)
        {
            expiries = new Dictionary<string, DateTime>(inventoryExpiries ?? new Dictionary<string, DateTime>());
            Save();
            return true;
        }

        public DateTime GetInventoryExpiry(string goodCode)
        {
            DateTime when;
            return goodCode != null && expiries.TryGetValue(goodCode, out when) ? when : DateTime.MaxValue;
        }

        public Dictionary<string, DateTime> GetInventoryExpiries()
        {
            return new Dictionary<string, DateTime>(expiries);
        }

        // ---- catalog

        public bool AddCatalog(Catalog added)
        {
            if (added == null)
            {
                return false;
            }
            foreach (Item item in added.Items)
            {
                catalog.Items.RemoveAll(i => i.Code == item.Code);
                catalog.Items.Add(item);
            }
            Save();
            return true;
        }

        public bool SetCatalog(Catalog newCatalog)
        {
            catalog = newCatalog ?? new Catalog();
            Save();
            return true;
        }

        public Catalog GetCatalog()
        {
            return catalog;
        }

        public void SetCatalogTimestamp(DateTime dateTime)
        {
            catalogTimestamp = dateTime;
            Save();
        }

        public DateTime GetCatalogTimestamp()
        {
            return catalogTimestamp;
        }

        public void UpdateItemsFromPaymentProvider(Dictionary<string, string> localizedNames, Dictionary<string, string> localizedDescriptions, Dictionary<string, Price> localizedPrices)
        {
            foreach (Item item in catalog.Items)
            {
                string text;
                Price price;
                if (localizedNames != null && localizedNames.TryGetValue(item.Sku, out text)) item.Name = text;
                if (localizedDescriptions != null && localizedDescriptions.TryGetValue(item.Sku, out text)) item.Description = text;
                if (localizedPrices != null && localizedPrices.TryGetValue(item.Sku, out price)) item.LocalizedPrice = price;
            }
            Save();
        }

        // Prices come as display strings such as " $2.99"; the amount and currency stay those of the catalog price.
        public void UpdateItemsFromPaymentProvider(Dictionary<string, string> localizedNames, Dictionary<string, string> localizedDescriptions, Dictionary<string, string> localizedPrices)
        {
            Dictionary<string, Price> prices = new Dictionary<string, Price>();
            if (localizedPrices != null)
            {
                foreach (Item item in catalog.Items)
                {
                    string display;
                    if (item.Price != null && localizedPrices.TryGetValue(item.Sku, out display))
                    {
                        Price price = new Price(item.Price.Value, item.Price.CurrencyCode, true);
                        price.DisplayPrice = display.Trim();
                        prices[item.Sku] = price;
                    }
                }
            }
            UpdateItemsFromPaymentProvider(localizedNames, localizedDescriptions, prices);
        }

        // ---- currencies (their codes are those of the balances)

        public bool SetCurrencies(List<Currency> newCurrencies)
        {
            currencies = newCurrencies ?? new List<Currency>();
            return true;
        }

        public List<Currency> GetCurrencies()
        {
            return currencies;
        }

        public int GetNumberOfCurrencies()
        {
            return GetCurrencyCodes().Count;
        }

        public string GetCurrencyCode(int ordinal)
        {
            List<string> codes = GetCurrencyCodes();
            return ordinal >= 0 && ordinal < codes.Count ? codes[ordinal] : null;
        }

        public int GetCurrencyOrdinal(string currencyCode)
        {
            return GetCurrencyCodes().IndexOf(currencyCode);
        }

        public List<string> GetCurrencyCodes()
        {
            List<string> codes = new List<string>(balances.Keys);
            codes.Sort(StringComparer.Ordinal);
            return codes;
        }

        public Currency GetCurrency(int ordinal)
        {
            return ordinal >= 0 && ordinal < currencies.Count ? currencies[ordinal] : null;
        }

        public Currency GetCurrency(string currencyCode)
        {
            return GetCurrency(GetCurrencyOrdinal(currencyCode));
        }

        // ---- game config, goods, cohorts, counters

        public bool SetGameConfig(GameConfigData gameConfigData)
        {
            gameConfig = gameConfigData;
            return true;
        }

        public GameConfigData GetGameConfig()
        {
            if (gameConfig == null)
            {
                gameConfig = new GameConfigData();
            }
            return gameConfig;
        }

        public bool AddGoods(List<Good> added)
        {
            if (added != null)
            {
                goods.AddRange(added);
            }
            return added != null;
        }

        public bool SetGoods(List<Good> newGoods)
        {
            goods = newGoods ?? new List<Good>();
            return true;
        }

        public List<Good> GetGoods()
        {
            return goods;
        }

        public Good GetGood(string goodCode)
        {
            return goods.Find(g => g.Code == goodCode);
        }

        public void SetGoodsTimestamp(DateTime dateTime)
        {
            goodsTimestamp = dateTime;
            Save();
        }

        public DateTime GetGoodsTimestamp()
        {
            return goodsTimestamp;
        }

        public bool SetCohorts(List<Cohort> newCohorts)
        {
            cohorts = newCohorts ?? new List<Cohort>();
            return true;
        }

        public List<Cohort> GetCohorts()
        {
            return cohorts;
        }

        public void AddCounter(Counter counter)
        {
            if (counter != null)
            {
                counters.Add(counter);
            }
        }

        public bool ActiveCountersExist()
        {
            return counters.Count > 0;
        }

        public void WipeCountersCollection()
        {
            counters.Clear();
            collatedCounters = new CountersCollection();
            Save();
        }

        // The active counters are added into the collated totals, which are saved.
        public void PersistCountersCollection()
        {
            foreach (Counter counter in counters)
            {
                collatedCounters.Add(counter);
            }
            counters.Clear();
            Save();
        }

        public CountersCollection GetCountersCollection()
        {
            return collatedCounters;
        }

        public bool IsCountersCollectionEmpty()
        {
            return collatedCounters.Totals.Count == 0;
        }

        public CountersCollection PrepareCountersForSync()
        {
            PersistCountersCollection();
            return collatedCounters;
        }

        // ---- player messages

        public List<PlayerMessage> GetAllPlayerMessages()
        {
            return new List<PlayerMessage>(playerMessages);
        }

        public List<PlayerMessage> GetPlayerMessages(bool isAcknowledged)
        {
            return playerMessages.FindAll(m => acknowledged.Contains(m.Code) == isAcknowledged);
        }

        public bool HasUnacknowledgedPlayerMessages()
        {
            return GetPlayerMessages(false).Count > 0;
        }

        public PlayerMessage GetPlayerMessage(string code)
        {
            return playerMessages.Find(m => m.Code == code);
        }

        public bool AcknowledgePlayerMessage(string playerMessageCode)
        {
            if (GetPlayerMessage(playerMessageCode) == null)
            {
                return false;
            }
            acknowledged.Add(playerMessageCode);
            Save();
            return true;
        }

        public bool SetPlayerMessages(List<PlayerMessage> playerMessagesData)
        {
            playerMessages = playerMessagesData ?? new List<PlayerMessage>();
            return true;
        }

        // ---- player, time, track

        public string GetLoginIdentification()
        {
            return loginIdentification;
        }

        public void SetLoginIdentification(string value)
        {
            loginIdentification = value;
            Save();
        }

        public bool SetServerTimeOffset(TimeSpan offset)
        {
            serverTimeOffset = offset;
            Save();
            return true;
        }

        public TimeSpan GetServerTimeOffset()
        {
            return serverTimeOffset;
        }

        public void SyncServerTime(DateTime serverTime)
        {
            SetServerTimeOffset(serverTime.ToUniversalTime() - DateTime.UtcNow);
        }

        public void UpdateIncurredTransactionsTrack(int newTrack, int checkpoint)
        {
            foreach (TransactionRecord t in GetIncurredVirtualTransactions())
            {
                if (t.Checkpoint <= checkpoint)
                {
                    t.Track = newTrack;
                }
            }
            Save();
        }

        // The server has taken these incurred transactions: they are processed now.
        public void UpdateIncurredTransactionsStatus(List<string> transactionIds)
        {
            foreach (TransactionRecord t in GetIncurredVirtualTransactions())
            {
                if (transactionIds != null && transactionIds.Contains(t.TransactionIdentifier))
                {
                    t.Status = TransactionStatus.Processed;
                }
            }
            Save();
        }

        public int GetTrack()
        {
            return track;
        }

        public bool SetTrack(int value)
        {
            track = value;
            Save();
            return true;
        }

        public int GetHighestIncurredCheckpoint()
        {
            int highest = -1;
            foreach (TransactionRecord t in GetIncurredVirtualTransactions())
            {
                highest = Math.Max(highest, t.Checkpoint);
            }
            return highest;
        }

        // ---- queued purchases: {"variantCode": .., "additionalProperties": {..}}

        public string GetPurchaseVariantCode(string id)
        {
            return DictionaryUtils.GetString(QueuedPurchase(id), "variantCode");
        }

        public Dictionary<string, object> GetPurchaseAdditionalProperties(string id)
        {
            return LTUtil.GetDictionary(QueuedPurchase(id), "additionalProperties");
        }

        private Dictionary<string, object> QueuedPurchase(string id)
        {
            object json;
            return id != null && queue.TryGetValue(id, out json) ? MiniJSON.Json.Deserialize(json as string) as Dictionary<string, object> : null;
        }

        public void OnDestroy()
        {
            Save();
        }

        // A new login on this device starts from a clean storage.
        public void Startup(string login, GenericRequestListener listener)
        {
            Initialize();
            if (loginIdentification != null && login != null && loginIdentification != login)
            {
                Catalog kept = catalog;
                WipeAll();
                catalog = kept;
            }
            SetLoginIdentification(login);
            if (listener != null)
            {
                listener.OnSuccess();
            }
        }

        // The player data (server state with the unsent local transactions applied) becomes the local balances and inventory.
        public bool StorePlayerData(PlayerData data, bool ignoreConfigs)
        {
            if (data == null)
            {
                return false;
            }
            balances = new Dictionary<string, long>(data.Balances);
            inventory = new Dictionary<string, long>(data.Goods);
            Save();
            return true;
        }

        // ---- persistence

        private void Save()
        {
            List<object> records = new List<object>();
            foreach (TransactionRecord t in transactions)
            {
                records.Add(t.ToDictionary());
            }
            Dictionary<string, object> exp = new Dictionary<string, object>();
            foreach (KeyValuePair<string, DateTime> e in expiries)
            {
                exp[e.Key] = DateUtils.DateToISO8601(e.Value);
            }
            Dictionary<string, object> doc = new Dictionary<string, object>
            {
                { "transactions", records },
                { "queue", queue },
                { "balances", ToObjects(balances) },
                { "inventory", ToObjects(inventory) },
                { "expiries", exp },
                { "catalog", catalog.ToList() },
                { "catalogTimestamp", catalogTimestamp.Ticks },
                { "goodsTimestamp", goodsTimestamp.Ticks },
                { "login", loginIdentification },
                { "serverTimeOffset", serverTimeOffset.Ticks },
                { "track", track },
                { "acknowledged", new List<object>(acknowledged) },
                { "counters", ToObjects(collatedCounters.Totals) },
            };
            PlayerPrefs.SetString(PrefsKey, MiniJSON.Json.Serialize(doc));
            PlayerPrefs.Save();
        }

        private void Load()
        {
            Dictionary<string, object> doc = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(PrefsKey, string.Empty)) as Dictionary<string, object>;
            if (doc == null)
            {
                return;
            }
            foreach (Dictionary<string, object> t in LTUtil.GetList(doc, "transactions"))
            {
                transactions.Add(TransactionRecord.FromDictionary(t));
            }
            queue = LTUtil.GetDictionary(doc, "queue") ?? new Dictionary<string, object>();
            balances = ToLongs(LTUtil.GetDictionary(doc, "balances"));
            inventory = ToLongs(LTUtil.GetDictionary(doc, "inventory"));
            Dictionary<string, object> exp = LTUtil.GetDictionary(doc, "expiries");
            if (exp != null)
            {
                foreach (KeyValuePair<string, object> e in exp)
                {
                    expiries[e.Key] = DateUtils.DateFromISO8601(Convert.ToString(e.Value, CultureInfo.InvariantCulture));
                }
            }
            catalog = Catalog.FromList(LTUtil.GetList<object>(doc, "catalog"));
            catalogTimestamp = new DateTime(LTUtil.GetOrDefault(doc, "catalogTimestamp", DateTime.MinValue.Ticks));
            goodsTimestamp = new DateTime(LTUtil.GetOrDefault(doc, "goodsTimestamp", DateTime.MinValue.Ticks));
            loginIdentification = LTUtil.GetOrDefault<string>(doc, "login", null);
            serverTimeOffset = new TimeSpan(LTUtil.GetOrDefault(doc, "serverTimeOffset", 0L));
            track = LTUtil.GetOrDefault(doc, "track", -1);
            foreach (string code in LTUtil.GetList<string>(doc, "acknowledged"))
            {
                acknowledged.Add(code);
            }
            foreach (KeyValuePair<string, long> total in ToLongs(LTUtil.GetDictionary(doc, "counters")))
            {
                collatedCounters.Totals[total.Key] = total.Value;
            }
        }

        private static Dictionary<string, object> ToObjects(Dictionary<string, long> values)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (KeyValuePair<string, long> pair in values)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        private static Dictionary<string, long> ToLongs(Dictionary<string, object> values)
        {
            Dictionary<string, long> result = new Dictionary<string, long>();
            if (values != null)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    result[pair.Key] = Convert.ToInt64(pair.Value, CultureInfo.InvariantCulture);
                }
            }
            return result;
        }
    }
}
