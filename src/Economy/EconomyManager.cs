using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Economy
{
    // Entry point of the economy SDK: set up for the game and user, syncs with the economy service, keeps the
    // local records and hands real-money purchases to the store front of the configured payment provider.
    public class EconomyManager
    {
        private const string LOG_TAG = "EconomyManager";

        private static readonly EconomyManager instance = new EconomyManager();

        public readonly object fetchingStartupDataLock = new object();
        public bool fetchingStartupData;

        private MobileEconomyListenerProxy primaryListener;
        private FetchStartupGenericRequestListener fetchStartupListener;
        private GameObject host;
        private bool initialized;
        private bool started;
        private bool offlineAccountCreation;
        private bool syncTimerStopped;

        public static EconomyManager GetInstance()
        {
            return instance;
        }

        public void Initialize(EconomyListener listener, string appVersion, int appId, int clientId, PurchaseProcessingMode purchaseMode, string receiptKey)
        {
            EconomyConfiguration config = EconomyConfiguration.GetInstance();
            config.GameVersion = appVersion;
            config.GameId = appId;
            config.GameSkuId = clientId;
            config.PurchaseProcessingMode = purchaseMode;
            config.ReceiptKey = receiptKey;
            if (host == null)
            {
                host = new GameObject("EconomyManager");
                UnityEngine.Object.DontDestroyOnLoad(host);
                primaryListener = host.AddComponent<MobileEconomyListenerProxy>();
                host.AddComponent<AppPauseListener>();
                host.AddComponent<StoreFrontListener>();
            }
            primaryListener.Listener = listener;
            LocalStorageFactory.GetInstance().Initialize();
            RemoteServiceFactory.GetInstance().Initialize();
            StoreFrontFactory.GetInstance().Initialize();
            initialized = true;
            EconomyLog.i(LOG_TAG, "Initialized for app " + appId + " with " + purchaseMode);
        }

        public void DisableLogging()
        {
            EconomyLog.Enabled = false;
        }

        // Opens local storage for the user, then fetches the startup data; the listener hears of the outcome.
        public void Startup(Snid snid, string userId, string sessionToken, string zid, string playerId, int catalogTtl, int inventoryTtl, StartupListener listener)
        {
            if (!initialized)
            {
                listener.OnError(EconomyErrorCode.DeveloperError, "Startup called before Initialize");
                return;
            }
            EconomyConfiguration config = EconomyConfiguration.GetInstance();
            config.Snid = snid;
            config.Snuid = userId;
            config.Token = sessionToken;
            config.Zid = zid;
            config.PlayerId = playerId;
            offlineAccountCreation = zid == null;
            syncTimerStopped = false;
            started = true;
            lock (fetchingStartupDataLock)
            {
                fetchingStartupData = true;
            }
            StoreFrontFactory.GetInstance().Startup();
            RunStartupGenericRequestListener runListener = host.GetComponent<RunStartupGenericRequestListener>() ?? host.AddComponent<RunStartupGenericRequestListener>();
            runListener.Listener = listener;
            LocalStorageFactory.GetInstance().Startup(playerId ?? zid, runListener);
        }

        public void Stop()
        {
            StopSyncTimer();
            started = false;
            LocalStorageFactory.GetInstance().SaveTransactionsToDisk();
        }

        public void StopSyncTimer()
        {
            syncTimerStopped = true;
        }

        public bool HasStarted()
        {
            return started;
        }

        public bool HasData()
        {
            return LocalStorageFactory.GetInstance().HasData();
        }

        public bool DidOfflineAccountCreation()
        {
            return offlineAccountCreation;
        }

        public void AccountSynced(bool fullSync)
        {
            EconomyListener listener = GetPrimaryListener();
            if (listener != null)
            {
                listener.OnSync(fullSync);
            }
            if (fullSync)
            {
                SyncRealMoneyPurchases();
            }
        }

        // With the service reached, the real-money purchases are synced: the failures recorded here are reported to it,
        // and the purchases it holds that this device never finished (made on another, or cut off) are handled now.
        public void SyncRealMoneyPurchases()
        {
            foreach (TransactionRecord record in LocalStorageFactory.GetInstance().GetFailedRealTransactions())
            {
                StoreFrontFactory.GetInstance().RecordFailedPurchase((RealMoneyPurchase)record.Purchase);
            }
            RemoteServiceFactory.GetInstance().FetchRealMoneyPurchases(new PurchaseHistoryListener(new RealMoneyPurchaseSyncer()));
        }

        public EconomyListener GetPrimaryListener()
        {
            return primaryListener;
        }

        public FetchStartupGenericRequestListener GetFetchStartupGenericRequestListener()
        {
            if (fetchStartupListener == null)
            {
                fetchStartupListener = new FetchStartupGenericRequestListener();
            }
            return fetchStartupListener;
        }

        // Asks the economy service for the user's startup data and stores what it answers.
        public void FetchStartupData(GenericRequestListener listener)
        {
            lock (fetchingStartupDataLock)
            {
                fetchingStartupData = true;
            }
            RemoteServiceFactory.GetInstance().FetchStartupData(new StartupDataListener(listener));
        }

        public Catalog GetCatalog()
        {
            return LocalStorageFactory.GetInstance().GetCatalog();
        }

        public Dictionary<string, long> GetVirtualBalances()
        {
            return LocalStorageFactory.GetInstance().GetBalances();
        }

        public Dictionary<string, long> GetFullInventory()
        {
            return LocalStorageFactory.GetInstance().GetInventory();
        }

        public List<PlayerMessage> GetPlayerMessages(bool acknowledged)
        {
            return LocalStorageFactory.GetInstance().GetPlayerMessages(acknowledged);
        }

        // A real-money purchase goes to the store front; with no billing service for it on this device
        // the purchase is recorded as failed and the listener hears BillingNotSupported.
        public void Purchase(Item item, Dictionary<string, object> additionalProperties)
        {
            EconomyListener listener = GetPrimaryListener();
            if (!started || item == null)
            {
                if (listener != null)
                {
                    listener.OnPurchaseError(item != null ? item.Sku : null, started ? EconomyErrorCode.InvalidItemSku : EconomyErrorCode.DeveloperError, started ? "No such item" : "Economy not started");
                }
                return;
            }
            StoreFront storeFront = StoreFrontFactory.GetInstance();
            if (!BillingAvailable(EconomyConfiguration.GetInstance().PurchaseProcessingMode))
            {
                storeFront.CreateFailedPurchase(CryptoUtils.GenerateGuid(), item.Sku, item.VariantCode, "BillingNotSupported");
                TrackHelper.LogRealMoneyPurchaseFailure("BillingNotSupported");
                listener.OnPurchaseError(item.Sku, EconomyErrorCode.BillingNotSupported, "No " + EconomyConfiguration.GetInstance().PurchaseProcessingMode + " billing on " + Application.platform);
                return;
            }
            storeFront.Purchase(item, additionalProperties ?? new Dictionary<string, object>());
        }

        public void FinishPurchase(RealMoneyPurchase purchase)
        {
            StoreFrontFactory.GetInstance().FinishPurchase(purchase);
        }

        public void OnAppBackground()
        {
            LocalStorageFactory.GetInstance().SaveTransactionsToDisk();
        }

        public void OnAppForeground()
        {
            if (!started || syncTimerStopped)
            {
                return;
            }
            lock (fetchingStartupDataLock)
            {
                if (fetchingStartupData)
                {
                    return;
                }
            }
            FetchStartupGenericRequestListener listener = GetFetchStartupGenericRequestListener();
            listener.CacheAvailable = true;
            listener.ForceFetch = false;
            FetchStartupData(listener);
        }

        public string GetPriceInStoreLocale(Price price)
        {
            if (price == null)
            {
                return string.Empty;
            }
            return !string.IsNullOrEmpty(price.DisplayPrice) ? price.DisplayPrice : GetPriceInStoreLocale(price.Value, price.CurrencyCode, true);
        }

        public string GetPriceInStoreLocale(decimal amount, string currencyCode, bool showDecimal)
        {
            string symbol;
            switch (currencyCode)
            {
                case "USD": symbol = "$"; break;
                case "CNY": case "JPY": symbol = "¥"; break;
                case "EUR": symbol = "€"; break;
                case "GBP": symbol = "£"; break;
                case "KRW": symbol = "₩"; break;
                default: symbol = (currencyCode ?? string.Empty) + " "; break;
            }
            return symbol + amount.ToString(showDecimal ? "#,0.00" : "#,0", CultureInfo.InvariantCulture);
        }

        // Store fronts of this SDK that run on any device answer for themselves; the Apple and Amazon ones need their device.
        private static bool BillingAvailable(PurchaseProcessingMode mode)
        {
            switch (mode)
            {
                case PurchaseProcessingMode.AppleAppStore:
                    return Application.platform == RuntimePlatform.IPhonePlayer;
                case PurchaseProcessingMode.AmazonAppStore:
                    return Application.platform == RuntimePlatform.Android;
                case PurchaseProcessingMode.None:
                    return false;
                default:
                    return true;
            }
        }

        // Turns the service's transaction history into the purchases it lists, each completed from the catalog item of its SKU.
        private class PurchaseHistoryListener : RemoteRequestListener
        {
            private readonly RealMoneyPurchaseHistoryListener listener;

            public PurchaseHistoryListener(RealMoneyPurchaseHistoryListener listener)
            {
                this.listener = listener;
            }

            public void OnError(int errorCode, string errorMessage, Dictionary<string, object> responseData)
            {
                listener.OnError(EconomyErrorCode.ServerCommunicationError, errorMessage);
            }

            public void OnSuccess(Dictionary<string, object> responseData)
            {
                List<RealMoneyPurchase> purchases = new List<RealMoneyPurchase>();
                foreach (object entry in DictionaryUtils.GetList(responseData, JsonFields.TRANSACTIONS) ?? new List<object>())
                {
                    RealMoneyPurchase purchase = RealMoneyPurchase.FromDictionary(entry as Dictionary<string, object>);
                    if (purchase != null)
                    {
                        purchase.PopulatePurchaseFromItem(GetInstance().GetCatalog().ItemBySkuAndVariantCode(purchase.ItemSku, purchase.ItemVariantCode));
                        purchases.Add(purchase);
                    }
                }
                listener.OnSuccess(purchases);
            }
        }

        // Turns the service's startup answer into stored player data for a GenericRequestListener.
        private class StartupDataListener : RemoteRequestListener
        {
            private readonly GenericRequestListener listener;

            public StartupDataListener(GenericRequestListener listener)
            {
                this.listener = listener;
            }

            public void OnError(int errorCode, string errorMessage, Dictionary<string, object> responseData)
            {
                EconomyLog.w(LOG_TAG, "Startup data fetch failed: " + errorCode + " " + errorMessage);
                listener.OnError(EconomyErrorCode.ServerCommunicationError, errorMessage);
            }

            public void OnSuccess(Dictionary<string, object> responseData)
            {
                LocalStorage storage = LocalStorageFactory.GetInstance();
                PlayerData playerData = Parser.ParsePlayerData(responseData, storage.GetCurrencies());
                if (playerData != null && Parser.CheckPlayerDataSignatures(playerData))
                {
                    EconomyTransactionManager.GetInstance().ApplyTransactionsLocally(playerData);
                    storage.StorePlayerData(playerData, false);
                    storage.SetCatalogTimestamp(DateTime.UtcNow);
                    storage.SetGoodsTimestamp(DateTime.UtcNow);
                    listener.OnSuccess();
                }
                else
                {
                    TrackHelper.LogSignatureError("startup");
                    listener.OnError(EconomyErrorCode.ParseError, "Startup data could not be read");
                }
            }
        }
    }
}
