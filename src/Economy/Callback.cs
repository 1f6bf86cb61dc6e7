/*
 * Declares the shared vocabulary of the Economy namespace: timing constants and timer names, enums
 * for adjustment kinds, error codes, purchase and network modes and player message kinds, storage
 * interfaces for currencies, goods, catalog and player messages, and the callback interfaces that
 * economy operations report results through. Four of the listeners pair an OnError, taking an
 * EconomyErrorCode and a message, with an OnSuccess that carries the result. RemoteRequestListener
 * differs in passing a raw int code together with the response dictionary. IZSRCallback receives
 * the status code, headers and body together with the request that produced them.
 */
namespace Economy
{
    public static class EconomyTimerConstants
    {
        /// <summary>
        /// Multiplier from seconds to milliseconds, so 5 seconds becomes 5 × 1000 = 5000 ms.
        /// </summary>
        public const int MILLISECONDS_IN_SECOND = 1000;
        /// <summary>
        /// Number of 100-nanosecond units in one millisecond, the unit of .NET DateTime and
        /// TimeSpan ticks, so 250 ms equals 250 × 10000 = 2,500,000 ticks.
        /// </summary>
        public const int HUNDRED_NANO_IN_MILLI  = 10000;
        /// <summary>
        /// The four timer names are distinct strings, so they can serve as keys for separate timers
        /// without colliding.
        /// </summary>
        public const string SYNC_TIMER = "SyncTimer";
        public const string TRANSACTION_SENDER_TIMER = "TransactionSenderTimer";
        public const string COUNTER_SENDER_TIMER = "CounterSenderTimer";
        public const string TRANSACTION_SAVE_TIMER = "TransactionSaveTimer";
    }

    /**
     * Account adjustment record describes an individual part of a transaction record that adds or subtracts from the player's
     * inventory or balances.
     */
    public enum AccountAdjustmentRecordType
    {
        GrantGood,
        RemoveGood,
        GrantCurrency,
        ReduceCurrency
    }

    /// <summary>
    /// Values are grouped in tens: the 10s cover purchase and balance failures, the 20s local
    /// storage, and the 30s parsing and server communication. The 40s cover restore, SKU, billing,
    /// incentive and coupon problems, 50 is unknown, and the 60s cover custom attributes. None is
    /// 0, which is also the default of an unset field.
    /// </summary>
    public enum EconomyErrorCode
    {
        None = 0,
        PurchaseRejected = 10,
        InsufficientCurrency = 11,
        InsufficientGoods = 12,
        InvalidRevertCheckpointError = 13,
        LocalStorageStartupError = 20,
        LocalStorageAccessError = 21,
        ParseError = 30,
        ServerCommunicationError = 31,
        ServerRejectedRequest = 32,
        ServerScriptLoadingError = 33,
        /// <summary>
        /// Because values are explicit, declaration order does not match numeric order here:
        /// FailedToRestore is 41 while InvalidItemSku, declared next, is 40, so compare or sort by
        /// value rather than position.
        /// </summary>
        FailedToRestore = 41,
        InvalidItemSku = 40,
        BillingNotSupported = 42,
        DeveloperError = 43,
        PrepareIncentiveError = 44,
        ApplyIncentiveError = 45,
        InvalidCouponCodeError = 46,
        AlreadyUsedCouponCodeError = 47,
        UnknownError = 50,

        FetchCustomAttributesError = 60,
        StoreCustomAttributesError = 61,
    }

    /// <summary>
    /// Members number implicitly from 0 in declaration order, so None is the default of an unset
    /// field, and inserting a member would shift the integer value of every member after it.
    /// </summary>
    public enum PurchaseProcessingMode
    {
        None,
        GooglePlayStore,
        AmazonAppStore,
        AppleAppStore,
        WebPayments,
        Cn360,
        Simulated
    }

    public enum NetworkMode
    {
        Http,
        Dapi
    }

    public enum PlayerMessageType
    {
        None,
        GlobalGrant,
        PlayerTransfer,
        PlayerGift,
        ManualAdustment,
        SendMessage
    }

    public interface ConfigurationDataAccessObject
    {
        System.Collections.Generic.List<Currency> GetCurrencies ();
        bool SetCurrencies (System.Collections.Generic.List<Currency> currencies);
        void WipeAll ();
    }

    public interface GoodsDataAccessObject
    {
        bool AddGoods(System.Collections.Generic.List<Good> goods);
        System.Collections.Generic.List<Good> GetGoods();
        bool SetGoods(System.Collections.Generic.List<Good> goods);
        void WipeAll();
    }

    /// <summary>
    /// Besides replacing the whole catalog, single items keyed by SKU can take a localized name,
    /// description or price reported by the payment source, each reporting its outcome as a bool.
    /// </summary>
    public interface CatalogDataAccessObject
    {
        Catalog GetCatalog ();
        bool SetCatalog (Catalog catalog);
        bool UpdateLocalizedDescriptionFromPaymentSource (string itemSku, string localizedDescription);
        bool UpdateLocalizedNameFromPaymentSource (string itemSku, string localizedName);
        bool UpdateLocalizedPriceFromPaymentSource (string itemSku, Price localizedPrice);
        void WipeAll ();
    }

    //---------------------------------------- Callback interfaces  ---------------------------------------

    public interface GenericRequestListener
    {
        void OnError (EconomyErrorCode errorCode, string errorMessage);
        void OnSuccess ();
    }

    /// <summary>
    /// Errors arrive here as a raw int code rather than an EconomyErrorCode, and both callbacks
    /// receive the response dictionary, so an error handler can still read server data.
    /// </summary>
    public interface RemoteRequestListener
    {
        void OnError (int errorCode, string errorMessage, System.Collections.Generic.Dictionary<string, object> responseData);
        void OnSuccess (System.Collections.Generic.Dictionary<string, object> responseData);
    }

    /// <summary>
    /// Covers the purchase, restore, sync and transaction lifecycle; HandlePurchase is the only
    /// member that returns a value, a bool computed from the purchase and the economy digest.
    /// </summary>
    public interface EconomyListener
    {
        bool HandlePurchase (RealMoneyPurchase purchase, string economyDigest);
        void OnPurchaseCancel (string itemSku);
        void OnPurchaseError (string itemSku, EconomyErrorCode errorCode, string message);
        void OnPurchaseFinished (RealMoneyPurchase purchase);
        void OnPurchaseSuccessPendingGrant (string itemSku);
        void OnPurchaseWarning (string itemSku);
        void OnRestoreNonConsumablePurchasesError (EconomyErrorCode errorCode, string message);
        void OnRestoreNonConsumablePurchasesInitiated ();
        void OnSync (bool fullSync);
        void OnSyncFailed (EconomyErrorCode errorCode, string message);
        void OnTransactionFailed (TransactionRecord transactionRecord, EconomyErrorCode errorCode, string message);
        void OnTransactionFinished (TransactionRecord transactionRecord);
        void OnTransactionWarning (TransactionRecord transactionRecord);
    }


    public interface PlayerMessageDataAccessObject
    {
        bool AcknowledgePlayerMessage (string code);
        System.Collections.Generic.List<PlayerMessage> GetPlayerMessages ();
        bool SetPlayerMessages (System.Collections.Generic.List<PlayerMessage> playerMessages);
        void WipeAll ();
    }

    public interface CustomAttributesListener
    {
        void OnError (EconomyErrorCode errorCode, string errorMessage);
        /// <summary>
        /// On success, blobs arrive as a two-level map from an outer string key to an inner
        /// string-to-string dictionary.
        /// </summary>
        void OnSuccess (System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> blobs);
    }

    public interface RealMoneyPurchaseHistoryListener
    {
        void OnError (EconomyErrorCode errorCode, string errorMessage);
        void OnSuccess (System.Collections.Generic.List<RealMoneyPurchase> purchases);
    }

    public interface ApplyCouponListener
    {
        void OnError (EconomyErrorCode errorCode, string errorMessage);
        void OnSuccess (TransactionRecord transactionRecord);
    }

    /// <summary>
    /// The request is passed in with the raw result so the handler can hand the outcome back to
    /// that same request.
    /// </summary>
    public interface IZSRCallback
    {
        void Handle (int statusCode, HTTP.LTEconomyHeaders headers, string responseBody, ZSRRequest request);
    }
}
