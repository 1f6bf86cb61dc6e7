using System;
using System.Collections.Generic;

namespace Economy
{

/**
 * Interface for local data persistence.
 *
 * This interface takes care of persisting all predefined concepts as well as all concepts controlled by requests data.
 *
 * This can also serve as a wrapper for the local data persistence implementation. Alternatively, one can provide another storage
 * mechanism by implementing this interface, assigning it to LocalStorageFactory.LocalStorage, and calling its Startup method prior
 * to initializing the economy related managers.
 */
public interface LocalStorage
{
    /**
     * Initialize the local storage component. This initialization must take place before any attempts to call keep playerdata in
     * local storage. It's safe, however, to call this method multiple times, although it's unnecessary to do so.
     */
    void Initialize ();


    //---------------------- Generic --------------------------

    /**
     * Tell whether any data exists in local storage. All method calls to this object will fail until
     * local storage is initialized or before data is added to local storage for the first time.
     */
    bool HasData ();


    //---------------------- Client Data --------------------------

    /**
     * Returns a list of TransactionRecords that have been incurred against the server and by simulated purchases.
     */
    List<TransactionRecord> GetIncurredVirtualTransactions ();

    /**
     * Returns a list of TransactionRecord that have been processed by the server.
     */
    List<TransactionRecord> GetProcessedRealTransactions ();

    /**
     * Returns a list of VirtualTransactionRecord with either pending or incurred status.
     */
    List<TransactionRecord> GetPendingOrIncurredVirtualTransactions ();

    /**
     * Returns a list of VirtualTransactionRecord with either pending or processed status.
     */
    List<TransactionRecord> GetPendingOrProcessedVirtualTransactions ();

    /**
     * Returns a list of TransactionRecord with pending status.
     */
    List<TransactionRecord> GetPendingVirtualTransactions ();

    /**
     * Returns a TransactionRecord that matches the supplied transaction identifier.
     *
     * <param name="transactionIdentifier">The identifier generated for a given transaction</param>
     */
    TransactionRecord GetTransactionRecord (string transactionIdentifier);

    /**
     * Returns a List of TransactionRecord that have been pending with the payment provider for real purchases.
     */
    List<TransactionRecord> GetPendingRealTransactions();

    /**
     * Returns a List of TransactionRecord that have been finished with the payment provider for real purchases.
     */
    List<TransactionRecord> GetFinishedRealTransactions();

    /**
     * Returns a List of TransactionRecord that have been finished by either having been processed or failed.
     */
    List<TransactionRecord> GetFailedRealTransactions();

    /**
     * Adds an AccountAdjustmentRecord to the child list of an existing TransactionRecord. This method should be used in the
     * case that transaction record has already been saved to local storage and the adjustment happens afterwards.
     *
     * <param name="transactionIdentifier">The id of the transaction record to add this adjustment to</param>
     * <param name="adjustment">To be added to the existing transactionRecord</param>
     *
     * returns bool whether or not the adjustment was successfully added to the existing transaction
     */
    bool AddAdjustmentToTransaction (string transactionIdentifier, AccountAdjustmentRecord adjustment);

    /**
     * Adds the supplied TransactionRecord to local storage.  This method also updates the local balances.
     *
     * <param name="transactionRecord">The transaction record object to be added to local storage</param>
     * <param name="updateBalances">Will adjust balances immediately if this value is set to true.</param>
     *
     * returns bool whether or not save to storage was successful.  Will return false if the transaction record
     * does not exist in local storage.
     */
    bool AddTransactionRecord (TransactionRecord transactionRecord, bool updateBalances);

    /**
	 * Updates the TransactionStatus matching the supplied identifier found in local storage.
	 *
	 * <param name="transactionIdentifier">The id of the transaction record to replace in local storage</param>
	 * <param name="status">The new status to upsert in local storage</param>
	 * <param name="virtualTransaction">Will update the transaction in the virtual transactions list if true,
     *                                  otherwise will update in the 'real' transactions lists/param>
	 *
	 * returns bool whether or not the transaction was saved in local storage
	 */
    bool UpdateTransactionStatus (string transactionIdentifier, TransactionStatus status, bool virtualTransaction);

    /**
     * Updates the transactions digest and status of the transaction matching the transaction identifier supplied.
     *
     * <param name="transactionIdentifier">The id of the transaction record to replace in local storage</param>
     * <param name="digest">The new digest value returned when the transaction was updated by the server/param>
     * <param name="status">The new status to upsert in local storage</param>
	 * <param name="virtualTransaction">Will update the transaction in the virtual transactions list if true,
     *                                  otherwise will update in the 'real' transactions lists/param>
     *
     * returns bool whether or not the transaction was updated
     */
    bool UpdateTransactionDigestAndStatus(string transactionIdentifier, string digest, TransactionStatus status, bool virtualTransaction);

    /**
	 * Updates the track of the transaction matching the supplied transaction identifier. This method clears the checkpoint of the
	 * transaction and is used in track switches.
	 *
	 * <param name="transactionIdentifier">The id of the transaction record to replace in local storage> </param>
	 * <param name="track">the new track to update the transaction with.</param>
	 *
	 * returns bool whether or not the transaction was saved in local storage
	 */
    bool UpdateTransactionTrack (string transactionIdentifier, int track);

    // it's important that the transaction history list in local storage is persisted to the file system before shutting down
    /**
     * Ensures the latest version of the transaction history is saved to disk.
     */
    void SaveTransactionsToDisk ();

    /// <summary>
    /// Removes the transaction record with this identifier and reports whether that succeeded.
    /// Balance changes from AddTransactionRecord are a separate update, and nothing in this
    /// signature says they are undone.
    /// </summary>
    bool DeleteTransactionRecord(string transactionIdentifier);

    /**
     * Adds an item purchase, serialized as JSON, to the queue under the supplied id.
     */
    bool AddItemPurchaseToQueue(string id, string jsonData);

    /**
     * Removes the item purchase with the supplied id from the queue.
     */
    bool DeleteItemPurchaseFromQueue(string id);

    /**
	 * Removes all data for any user from local storage.
	 */
    void WipeAll ();

    /**
	 * Removes saved offline server transactions.
     */
    void WipeTransactionHistory();

    //---------------------- Balances --------------------------

    /**
     * Update the currency balances with the balance values provided.
     *
     * <param name="balances">The new balances</param>
     *
     * returns bool whether or not the save was successful
     */
    bool SetBalances (Dictionary<string, long> balances);

    /**
     * Get the balance for a given currency code.
     *
     * <param name="currencyCode">Defined from the developer portal.</param>
     *
     * returns Base units amount of that currency owned
     */
    long GetBalanceAmount (string currencyCode);

    /**
     * Returns the map of balance data.
     */
    Dictionary<string, long> GetBalances ();

    //---------------------- Inventory --------------------------

    /**
     * Update the local inventory with inventory map provided.
     *
     * <param name="inventory">The new inventory data</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetInventory(Dictionary<string, long> inventory);

    /**
     * Get the quantity of the good with the specified code in inventory.
     *
     * <param name="goodCode">Defined from the developer portal.</param>
     *
     * returns integer number of the good held in client inventory
     */
    long GetInventoryQuantity (string goodCode);

    /**
     * Returns the entire client inventory map.
     */
    Dictionary<string, long> GetInventory();

    /**
     * Update the local inventory expiry times map with the data provided
     *
     * <param name="inventoryExpiries">The new inventory expiries data</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetInventoryExpiries(Dictionary<string, DateTime> inventoryExpiries);

    /**
     * Get the expiry time for the good with the specified code in inventory.
     *
     * <param name="goodCode">Defined from the developer portal.</param>
     *
     * returns integer number of the good held in client inventory
     */
    DateTime GetInventoryExpiry(string goodCode);

    /**
     * Returns the map of good codes to expiry time in the local inventory.
     */
    Dictionary<string, DateTime> GetInventoryExpiries();

    //---------------------- Catalog --------------------------

    /**
     * Add a new catalog to local storage.
     *
     * <param name="catalog">The new catalog</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool AddCatalog (Catalog catalog);

    /**
     * Update the catalog in local storage.
     *
     * <param name="catalog">The new catalog</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetCatalog (Catalog catalog);

    /**
     * Returns the current catalog.
     */
    Catalog GetCatalog ();

    /**
     * Set the last catalog Sync time.
     *
     * <param name="dateTime">The new modified time to be stored</param>
     */
    void SetCatalogTimestamp(DateTime dateTime);

    /**
     * Get the last catalog Sync time.
     */
    DateTime GetCatalogTimestamp();

    //---------------------- Configuration -------------------------

    /**
     * Sets the list of currencies in configuration.
     *
     * <param name="currencies">The new currencies to persist</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetCurrencies(List<Currency> currencies);

    /**
     * Gets the list of currencies.
     */
    List<Currency> GetCurrencies();

    /**
     * Return the numnber of currencies this game supports.
     */
    int GetNumberOfCurrencies ();

    /**
     * Get the currency code associated with this ordinal. This ordinal number will map to
     * the index in the balance array.
     *
     * <param name="ordinal">The ordinal index of the currency in the current balance list.</param>
     *
     * returns string the currency code
     */
    string GetCurrencyCode (int ordinal);

    /**
     * Returns the ordinal value for the supplied currency code.
     *
     * <param name="currencyCode">Defined from the developer portal.</param>
     *
     * returns int the ordinal of the matching currency
     */
    int GetCurrencyOrdinal (string currencyCode);

    /**
     * Return a list of currency codes ordered by SortOrder.
     */
    List<string> GetCurrencyCodes ();

    /**
     * Return a Currency from the DAO, this method may return a Currency object with null attribute fields.
     *
     * <param name="ordinal">The ordinal index of the currency in the current balance array.</param>
     *
     * returns Currency the Currency object from the DataAccessObject
     */
    Currency GetCurrency (int ordinal);

    /**
     * Return a Currency from the DAO based on code specified, this method may return a Currency with null attribute fields.
     *
     * <param name="currencyCode">Defined from the developer portal.</param>
     *
     * returns Currency the Currency object from the DataAccessObject
     */
    Currency GetCurrency (string currencyCode);

    /**
     * Set the GameConfigData.
     *
     * <param name="gameConfigData">The new GameConfigData</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetGameConfig(GameConfigData gameConfigData);

    /**
     * Returns the GameConfigData.
     */
    GameConfigData GetGameConfig();

    /**
     * Add a Good to local storage.
     *
     * <param name="goods">The new Goods</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool AddGoods(List<Good> goods);

    /**
     * Update Goods in local storage.
     *
     * <param name="goods">The new Goods</param>
     *
     * returns Boolean whether or not the save was successful
     */
    bool SetGoods(List<Good> goods);

    /**
     * Returns the list of Goods.
     */
    List<Good> GetGoods();

    /**
     * Get the currency code associated with this ordinal. This ordinal number will map to
     * the index in the balance array.
     *
     * <param name="goodCode">Unique Code for the Good</param>
     *
     * returns Good the Good from the data access object.
     */
    Good GetGood(string goodCode);

    /**
     * Set the last goods Sync time.
     *
     * <param name="dateTime">The new modified time to be stored</param>
     */
    void SetGoodsTimestamp(DateTime dateTime);

    /**
     * Get the last goods Sync time.
     */
    DateTime GetGoodsTimestamp();

    //--------------------------- Cohorts ---------------------------

    /**
     * Mark the supplied cohorts as active, this list will be sent to the server on the next sync for active cohorts.
     */
    bool SetCohorts (List<Cohort> cohorts);

    /**
     * Retrieve the list of cohorts locally stored.
     */
    List<Cohort> GetCohorts ();

    //-------------------------- Counters --------------------------

    /**
     * Add a counter to the application configuration based counters cache.
     *
     * <param name="counter">The cohort that was active when this transaction happened</param>
     */
    void AddCounter (Counter counter);

    /**
     * Determine if any active counters exist for the current game revision.
     */
    bool ActiveCountersExist ();

    /**
     * Remove all stale counters from local storage for the current game revision.
     */
    void WipeCountersCollection ();

    /**
     * Collate, serialize, and persist all locally stored counters for the current game revision.
     */
    void PersistCountersCollection ();

    /**
     * Retrieve the persisted counters from local storage.  This method will not collate counters, it is
     * an accessor method to read only the counter data stored on disk.  To ensure the most up to date
     * counter data, you should call PersistCountersCollection.
     *
     * NOTE: Do not use the returned CountersCollection object for presentation, the
     * CountersCollection object is for an internal use only.  Call GetCountersCollection instead.
     */
    CountersCollection GetCountersCollection ();

    /**
     * Returns true if the locally stored CountersCollection contains zero collated counters.
     */
    bool IsCountersCollectionEmpty ();

    /**
     * Collate all local counters into the CountersCollection class so that it may then be sent
     * to the server.  Ths method will also wipe all stale counters from local storage.
     */
    CountersCollection PrepareCountersForSync ();

    //------------------------------ PlayerMessages -----------------------------------

    /**
     * Returns the list of locally stored player messages.
     */
    List<PlayerMessage> GetAllPlayerMessages ();

    /**
     * Returns the player messages filtered by the acknowledge flag supplied.
     */
    List<PlayerMessage> GetPlayerMessages (bool acknowledged);

    /**
     * Returns whether or there are unacknowledged player messages stored locally.
     */
    bool HasUnacknowledgedPlayerMessages ();

    /**
     * Returns a PlayerMessage matching the code value.
     */
    PlayerMessage GetPlayerMessage (string code);

    /**
     * Acknowledges a player message matching the code value.
     */
    bool AcknowledgePlayerMessage (string playerMessageCode);

    /**
     * Replaces the list of player messages with the list provided.
     *
     * <param name="playerMessagesData">the new player messages to be persisted locally</param>
     */
    bool SetPlayerMessages (List<PlayerMessage> playerMessagesData);

    //---------------------------- Player Data ---------------------------------

    /**
     * Returns the login identification.
     */
    string GetLoginIdentification ();

    /**
     * Replaces the login identification with the string provided.
     *
     * <param name="loginIdentification">the login id</param>
     */
    void SetLoginIdentification (string loginIdentification);

    //-------------------------- Server Time --------------------------------

    /**
     * Stores the latest server clock drift from local clock.
     *
     * <param name="serverTimeOffset">The time span between the server time and local time</param>
     */
    bool SetServerTimeOffset (TimeSpan serverTimeOffset);

    /**
     * Retrieves the clock drift between server and local clock.
     */
    TimeSpan GetServerTimeOffset ();

    //---------------------- Track -------------------------------

    /**
     * Updates the track attribute of any stored transaction that has been incurred.
     *
     * <param name="track">the new track to update the transaction with.</param>
     * <param name="checkpoint">the highest checkpoint of all updated transactions.</param>
     */
    void UpdateIncurredTransactionsTrack (int track, int checkpoint);

    /**
     * Updates the status attribute of the transactions for the supplied list of ids to incurred.
     *
     * <param name="transactionIds">list of transaction ids that should be marked as incurred in local storage</param>
     */
    void UpdateIncurredTransactionsStatus (List<string> transactionIds);

    /**
     * Retrieve the locally stored track value.
     */
    int GetTrack ();

    /**
     * Set the track value to persist in local storage.
     *
     * <param name="track">The track</param>
     */
    bool SetTrack (int track);

    /**
     * Returns the locally stored highest checkpoint value.
     */
    int GetHighestIncurredCheckpoint ();

    //-------------------- Data access object wrapper methods ----------------------

    /**
     * Get the getVariantCode for the purchase with the matching id. Return null if the id does not exist.
     *
     * <param name="id">The id defined on the portal app that defines a predefined purchase</param>
     *
     * returns String the variant code associated with this purchase.
     *
     * @deprecated use new purchase flow
     */
    string GetPurchaseVariantCode (string id);

    /**
     * Get the additional item props to send during a purchase. Return null if the id does not exist.
     *
     * <param name="id">The id defined on the portal app that defines a predefined purchase</param>
     *
     * returns Map<String, Object> the map of additional item properties of this predefined purchase.
     */
    Dictionary<string, object> GetPurchaseAdditionalProperties (string id);

    /**
     * Shutdown the local storage component.
     */
    void OnDestroy ();

    /**
     * Get player data from local storage.
     *
     * Player data is all the data returned on the ready endpoint.
     */
    void Startup(string loginIdentification, GenericRequestListener listener);
    /// <summary>
    /// Stores a PlayerData snapshot and reports success like the other setters. Startup's note
    /// describes player data as everything the ready endpoint returns. The flag's meaning belongs
    /// to the implementation, so callers should check it before passing true.
    /// </summary>
    bool StorePlayerData(PlayerData playerData, bool ignoreConfigs);

    /// <summary>
    /// Takes an absolute server time, whereas SetServerTimeOffset takes a span. As that method
    /// describes it, the offset is the span between server and local time; for example, server
    /// 12:00:05 against local 12:00:00 gives +5 s. DateTime subtraction ignores Kind, so both times
    /// must be of the same kind (both UTC, say), or the span is off by the zone offset.
    /// </summary>
    void SyncServerTime(DateTime serverTime);

    /// <summary>
    /// Takes per-item values from the payment provider as three maps; CatalogDataAccessObject
    /// exposes the same updates one item SKU at a time. This overload takes prices as Price
    /// objects.
    /// </summary>
    void UpdateItemsFromPaymentProvider(Dictionary<string, string> localizedNames,
        Dictionary<string, string> localizedDescriptions,
        Dictionary<string, Price> localizedPrices);

    /// <summary>
    /// Same as the overload above, but with prices as strings. Because the two overloads differ
    /// only in the third map's type, passing a bare null there does not compile (the call is
    /// ambiguous); cast it to the intended dictionary type.
    /// </summary>
    void UpdateItemsFromPaymentProvider(Dictionary<string, string> localizedNames,
        Dictionary<string, string> localizedDescriptions,
        Dictionary<string, string> localizedPrices);
}
}
