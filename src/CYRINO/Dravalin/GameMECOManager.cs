using System;
using System.Collections.Generic;
using UnityEngine;

using Economy;
using CYRINO.Dravalin.ZLocalization;

namespace CYRINO.Dravalin {
    // Wrapper class for MECO interactions
    public class GameMECOManager {
        private class GameEconomyListener : EconomyListener {
            public GameEconomyListener(){}

            public bool HandlePurchase(RealMoneyPurchase purchase, string economyDigest){
                return Singleton._handlePurchase(purchase, economyDigest);
            }

            public void OnPurchaseCancel(string itemSku){
                Singleton._onPurchaseCancel(itemSku);
            }

            public void OnPurchaseError(string itemSku, EconomyErrorCode errorCode, string message){
                Singleton._onPurchaseError(itemSku, errorCode, message);
            }

            public void OnPurchaseFinished(RealMoneyPurchase purchase){
                Singleton._onPurchaseFinished(purchase);
            }

            public void OnPurchaseSuccessPendingGrant(string itemSku){
                // Not implemented
            }

            public void OnPurchaseWarning (string itemSku){
                Singleton._onPurchaseWarning(itemSku);
            }

            public void OnRestoreNonConsumablePurchasesError(EconomyErrorCode errorCode, string message){
                Singleton._onRestoreNonConsumablePurchasesError(errorCode, message);
            }

            public void OnRestoreNonConsumablePurchasesInitiated(){
                Singleton._onRestoreNonConsumablePurchasesInitiated();
            }

            public void OnSync(bool fullSync){
                Singleton._onSync(fullSync);
            }

            public void OnSyncFailed(EconomyErrorCode errorCode, string message){
                Singleton._onSyncFailed(errorCode, message);
            }

            public void OnTransactionFailed(TransactionRecord transactionRecord, EconomyErrorCode errorCode, string message){
                Singleton._onTransactionFailed(transactionRecord, errorCode, message);
            }

            public void OnTransactionFinished(TransactionRecord transactionRecord){
                foreach (var balance in EconomyManager.GetInstance().GetVirtualBalances()){
                }

                foreach (var balance in EconomyManager.GetInstance().GetFullInventory()){
                }
            }

            public void OnTransactionWarning(TransactionRecord transactionRecord){
                // Not implemented
            }
        }

        private class GameStartupListener : StartupListener {
            public GameStartupListener(){}

            public void OnError(EconomyErrorCode errorCode, String errorMessage) {
                _onError(errorCode, errorMessage);
            }

            public void OnSuccess() {
                _onStartupSucccess();
            }
        }

        public delegate void PurchaseIAPProductCallbackHandler(string result, string skuId, RealMoneyPurchase purchaseData, string moreInfo);

        public static event PurchaseIAPProductCallbackHandler OnPurchaseIAPProductCallback;
        public static event System.Action<string> PurchaseSuccessful;
        static GameMECOManager instance = null;
        static bool purchasing = false;
        static bool initializedMECO = false;
        static bool startedMECO = false;
        static int retryCount = 0;
        private const string kBonusAmountPref = "MECO_BONUS_AMOUNT";
        Economy.EconomyManager economymanager = EconomyManager.GetInstance();
        Economy.Catalog economycatalog;
        SVGenericMultifunctionDialog multifunctiondialog;
        private bool isPurchaseAllowed = true;
        private GameMECOManager()
        {
        }

        static Dictionary<string, string> _purchaseDigest = new Dictionary<string, string>();
        public bool _handlePurchase(RealMoneyPurchase purchase, string digest)
        {
            if (!startedMECO)
            {
                LTDebug.SplunkLog("MECO: retry before inventory blob is loaded, purchase id " + purchase.TransactionIdentifier, string.Empty, string.Empty);
                return false;
            }

            if (_purchaseDigest.ContainsKey(purchase.TransactionIdentifier))
            {
                LTDebug.SplunkLog("MECOVBK: PurchaseDigest already contains " + purchase.TransactionIdentifier + " for userzid: " + DapiClientV2.Singleton.CurrentSessionObject.Zid, string.Empty, string.Empty);
                return true;
            }

            bool retval = false;
            string[] buttonLocKeys = { "MECO_ButtonSuccess" };
            
            if (ShowDialog("MECO_PurchaseTitleSuccess", "MECO_PurchaseBodySuccess", buttonLocKeys))
            {
                string itemCode = purchase.ItemCode;
                if (itemCode != null && itemCode.Length > 0)
                {
                    ProtoInAppPurchase item = FindItemFromItemCodeInProtoDB(itemCode);
                    if (item != null)
                    {
                        int currenciesGranted = 0;

                        int BonusValue = PlayerPrefs.GetInt(kBonusAmountPref, 0);

                        foreach (KeyValuePair<string, int> currency in item.currencyAmounts)
                        {
                            string currencyId = currency.Key.ToString();
                            int amount = currency.Value + BonusValue;
                            SVInventory inv = SVPlayer.Instance.GetInventory("currency");

                            SVEngineNotifications.RaisePremiumCurrencyPurchased(currencyId, amount);
                            if (SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(currencyId) == null)
                            {
                                LTDebug.SplunkLog("MECOVBK: Cannot find proto inventory item: " + currencyId + " to grant for userzid: " + DapiClientV2.Singleton.CurrentSessionObject.Zid + " for transaction id: " + purchase.TransactionIdentifier, string.Empty, string.Empty);
                                continue;
                            }

                            inv.Add(currencyId, amount, "IAP_" + itemCode + "_" + purchase.TransactionIdentifier, true);
                            currenciesGranted++;
                            StatManager.Instance.TrackEconomy(amount, currencyId, "inflow", "purchase_iap_product");
                        }

                        if (currenciesGranted == 0)
                        {
                            LTDebug.SplunkLog("MECOVBK: Did not actually grant anything for userzid: " + DapiClientV2.Singleton.CurrentSessionObject.Zid + " for transaction id: " + purchase.TransactionIdentifier, string.Empty, string.Empty);
                        }

                        if (itemCode.Contains("starterpack"))
                        {
                            InventoryHelper.SetFlag(StarterPackPanel.DidBuyStarterPack, 1);
                            StatManager.Instance.TrackCount("hud_clicks", "motd", "starter_pack", "purchase", item.id, 1);
                        }
                        else if (itemCode.Contains("deeplapserpack"))
                        {
                            StatManager.Instance.TrackCount("hud_clicks", "motd", "lapser_pack", "purchase", item.id, 1);
                        }
                                          

                        RaisePurchaseSuccessful(itemCode);
                        InventoryHelper.AddProgress(1);
                        SVGameManager.Instance.SaveUserBlob(true);
                        SVGameManager.CloudSyncNow();

                        LTInstalltracker.Singleton.TrackPaymentEventForAmount((float)purchase.ItemPrice.Value);

                        retval = true;
                        _purchaseDigest.Add(purchase.TransactionIdentifier, "1");

                    }
                    else
                    {
                        LTDebug.SplunkLog("MECOVBK: ProtoInAppPurchase is null when handling purchase. For userzid: " + DapiClientV2.Singleton.CurrentSessionObject.Zid + " for transaction id: " + purchase.TransactionIdentifier, string.Empty, string.Empty);
                        retval = false;
                    }
                }
                else
                {
                    LTDebug.SplunkLog("MECOVBK: PurchaseItemCode is null while handling purchase. for userzid: " + DapiClientV2.Singleton.CurrentSessionObject.Zid + " for transaction id: " + purchase.TransactionIdentifier, string.Empty, string.Empty);
                    retval = false;
                }

                if (retval)
                {
                    PlayerPrefs.DeleteKey(kBonusAmountPref);
                    PlayerPrefs.Save();
                }
            }
            return retval;
        }


        public static void _onCacheAvailable(){
        }

        public static void _onError(EconomyErrorCode errorCode, string message){
            startedMECO = false;

            StatManager.Instance.TrackCount("hud_clicks", "in_app_purchase", "meco_startup_fail", errorCode.ToString());
            retryCount++;
            if (retryCount < 3)
            {
                GameMECOManager.Singleton.StartupMECO();   
            }
        }

        public void _onPurchaseCancel(string itemSku){
            RaisePurchaseIAPProductCallback("cancel", itemSku, null, "Purchase Canceled");

            if (this != null){
                if (multifunctiondialog != null)
                {
                    multifunctiondialog.SwitchToReady();
                    multifunctiondialog.Close();
                }
            }

            purchasing = false;
            PlayerPrefs.DeleteKey(kBonusAmountPref);
            PlayerPrefs.Save();
        }

        public void _onPurchaseError(string itemSku, Economy.EconomyErrorCode errorCode, string message){
            RaisePurchaseIAPProductCallback("failure", itemSku, null, "Purchase Error " + errorCode.ToString() + ": " + message);

            string[] buttonLocKeys = { "OK" };
            ShowDialog(
                "MECO_ErrorTitle", 
                GetMessage(errorCode), 
                buttonLocKeys);

            purchasing = false;
            PlayerPrefs.DeleteKey(kBonusAmountPref);
            PlayerPrefs.Save();
            isPurchaseAllowed = true;
            SVEngineNotifications.RaiseEnablePurchase();
        }

        public void _onPurchaseFinished(RealMoneyPurchase purchase){
            RaisePurchaseIAPProductCallback("success", purchase.ItemSku, purchase, "Purchase Finished");
            isPurchaseAllowed = true;
            SVEngineNotifications.RaiseEnablePurchase();
            PlayerPurchaseTracker.Instance.UpdatePurchaseData(purchase.ItemCode, (float)purchase.ItemPrice.Value, SVTime.CurrentUnix());
            purchasing = false;
        }

        public void _onPurchaseWarning(string itemSku){
            RaisePurchaseIAPProductCallback("warning", itemSku, null, "Purchase Warning");

            string[] buttonLocKeys = { "OK" };
            if (ShowDialog(
                "MECO_WarningTitle", 
                "MECO_WarningBody", 
                buttonLocKeys))
            {
                isPurchaseAllowed = false;
                SVEngineNotifications.RaiseDiablePurchase();
            }

            purchasing = false;
            
          
        }

        public void _onRestoreNonConsumablePurchasesError(EconomyErrorCode errorCode, string message){
               if (this != null){
                if (multifunctiondialog != null)
                {
                    multifunctiondialog.SwitchToReady();
                    multifunctiondialog.Close();
                }
            }
            purchasing = false;
            PlayerPrefs.DeleteKey(kBonusAmountPref);
            PlayerPrefs.Save();
        }

        public void _onRestoreNonConsumablePurchasesInitiated(){
               if (this != null){
                if (multifunctiondialog != null)
                {
                    multifunctiondialog.SwitchToReady();
                    multifunctiondialog.Close();
                }
            }
            purchasing = false;
            PlayerPrefs.DeleteKey(kBonusAmountPref);
            PlayerPrefs.Save();
        }

        public static void _onStartupSucccess()
        {
        }

        public void _onSync(bool fullSync){
            economymanager.StopSyncTimer();
        }


        public void _onSyncFailed(EconomyErrorCode errorCode, string message){
        }

        public void _onSyncTimeout(){
            if (this != null){
                if (multifunctiondialog != null)
                {
                    string[] buttonLocKeys = { "OK" };
                    multifunctiondialog.SetLocKeys("MECO_TimedOutTitle", "MECO_TimedOutBody", buttonLocKeys);
                    multifunctiondialog.HardwareBackButtonIndex = 0;
                    multifunctiondialog.HardwareBackButtonMessage = null;
                }
            }
        }

        public void _onTransactionFailed(TransactionRecord transactionRecord, EconomyErrorCode errorCode, string message){

            if (this != null){
                if (multifunctiondialog != null)
                {
                    Dictionary<string, object> replacements = new Dictionary<string, object>();
                    replacements.Add("message", message);
                    multifunctiondialog.SetLocReplacements(replacements);

                    string[] buttonLocKeys = { "OK" };

                    multifunctiondialog.SetLocKeys("MECO_TransactionErrorTitle", "MECO_TransactionErrorBody", buttonLocKeys);
                    multifunctiondialog.HardwareBackButtonIndex = 0;
                    multifunctiondialog.HardwareBackButtonMessage = null;
                }
            }
        }

        public void _onTransactionFinished(TransactionRecord transactionRecord){
        }

        public void _onTransactionWarning(TransactionRecord transactionRecord){
        }

        private void BackButtonDisabledToaster(){
            ToasterHelper.ShowInfoToaster(
                ZLoc.T2(
                    "Dialogs", 
                    "Toaster_BackButtonDisabledMECO"));
        }

        public ProtoInAppPurchase FindItemFromItemCodeInProtoDB(string itemCode){
            Dictionary<string, ProtoInAppPurchase> dic = SVProtoDatabase.GetDataByType<ProtoInAppPurchase>();
            foreach (KeyValuePair<string, ProtoInAppPurchase> kvp in dic)
            {
                ProtoInAppPurchase temp = kvp.Value;
                if (temp.itemCode == itemCode)
                {
                    return temp;
                }
            }
            return null;
        }

        // Get the message to show based on error code.
        public string GetMessage(EconomyErrorCode errorCode = EconomyErrorCode.AlreadyUsedCouponCodeError){
            if (!SVNetStatus.IsOnline()){
                return "MECO_Error_Offline";
            }

            switch(errorCode){
                case EconomyErrorCode.InsufficientCurrency:
                    return "MECO_Error_InsufficientCurrency";
                case EconomyErrorCode.BillingNotSupported:
                    string message = "MECO_Error_UnknownError";
                #if UNITY_IOS
                    // Not supported.
                #elif UNITY_ANDROID
                    message = "MECO_Error_BillingNotSupportedGooglePlay";
                    if (LTConstants.Amazon == SVPlugin.GetManufacturer())
                    {
                        message = "MECO_Error_BillingNotSupportedKindle";
                    }
                #endif
                    return message;
                default:
                    return "MECO_Error_UnknownError";
            }
        }

        public string GetPriceInLocale(double amount, string currencyCode, bool showDecimal = true) {
            return economymanager.GetPriceInStoreLocale((decimal)amount, currencyCode, showDecimal);
        }

        public string GetPriceInStoreLocale(Price price){
            return economymanager.GetPriceInStoreLocale(price);
        }
         
        public void InitializeAndStartupMECO(){
            InitializeMECO();
            StartupMECO();
        }
       
        public void InitializeMECO(){
            if (initializedMECO == false && SVNetStatus.IsOnline()){
                if (DapiClientV2.Singleton.CurrentSessionObject != null)
                {
                    economymanager.DisableLogging();

                    string appVersion = SVPlugin.GetBundleVersion();
                    int clientId = 0;
                    PurchaseProcessingMode purchaseMode = PurchaseProcessingMode.AppleAppStore;

                #if UNITY_IOS
                    clientId = LTConstants.MecoIOSClientId;
                    purchaseMode = PurchaseProcessingMode.AppleAppStore;

                #elif UNITY_ANDROID
                    clientId = LTConstants.MecoAndroidClientId;
                    purchaseMode = PurchaseProcessingMode.GooglePlayStore;
                    if(SVPlugin.GetManufacturer() == LTConstants.Amazon)
                    {
                        clientId = LTConstants.MecoKindleClientId;
                        purchaseMode = PurchaseProcessingMode.AmazonAppStore;
                    }
                #endif

                    int appInStoreId = Convert.ToInt32(LTConstants.AppId);

                    economymanager.Initialize(new GameEconomyListener(), appVersion, appInStoreId, clientId, purchaseMode, LTConstants.MecoClientReceiptKey);
                    initializedMECO = true;
                }

                else{
                    initializedMECO = false;
                }
            }
        }

        public bool IsCatalogAvailable(){
            Catalog a = EconomyCatalog;
            return a != null && a.Items != null && a.Items.Count > 0;
        }

        void OnDestroy()
        {
            initializedMECO = false;
            startedMECO = false;
            retryCount = 0;
            purchasing = false;
            instance = null;
        }

        public void PurchaseItem(string itemCode, int bonus = 0){

            PlayerPrefs.SetInt(kBonusAmountPref, bonus);
            PlayerPrefs.Save();

            if (itemCode == null || itemCode.Length < 1){
            }
            else if (!purchasing){
                Item itemToPurchase = economymanager.GetCatalog().ItemByCode(itemCode);
                if (itemToPurchase != null){
                    purchasing = true;
                    string[] buttonLocKeys = { "OK" };
                    multifunctiondialog = SVGenericMultifunctionDialog.OpenLocalized(
                        "MECO_PurchaseTitle",
                        "MECO_PurchaseBody",
                        buttonLocKeys);

                    multifunctiondialog.ShowCloseButton = showCloseButton;

                    multifunctiondialog.HardwareBackButtonMessage = BackButtonDisabledToaster;

                    multifunctiondialog.SwitchToWaiting();

                    Dictionary<string, object> buyOptions = new Dictionary<string, object>();
                    economymanager.Purchase(itemToPurchase, buyOptions);
                }
            }
        }

        public static void RaisePurchaseIAPProductCallback(string result, string skuId, RealMoneyPurchase purchaseData, string moreInfo)
        {
            if (OnPurchaseIAPProductCallback != null)
            {
                OnPurchaseIAPProductCallback(result, skuId, purchaseData, moreInfo);
            }
        }

        public static void RaisePurchaseSuccessful(string itemCode)
        {
            if (PurchaseSuccessful != null)
            {
                PurchaseSuccessful(itemCode);
            }
        }

        public Dictionary<string, Item> MECOItems{
            get
            {
                Dictionary<string, Item> dictionary = new Dictionary<string, Item>();
                foreach (var item in EconomyCatalog.Items){
                    dictionary[item.Code] = item;
                }
                return dictionary;
            }
        }

        public bool Purchasing {
            get {
                return purchasing;
            }
        }

        private bool showCloseButton {
            get {
                return (int)((Dictionary<string, object>)SVZRuntime.Current).GetOrDefault("ShowPurchaseCloseButton", 0) == 1;
            }
        }

        public Catalog EconomyCatalog{
            get{
                try{
                    return GameMECOManager.Singleton.economymanager.GetCatalog();
                }
                catch (System.Exception){
                    return null;
                }
            }

            set {
                this.economycatalog = value;
            }
        }

        public bool IsPurchaseAllowed {
            get{
                return isPurchaseAllowed;
            }
        }

        public void RestartMECO(){
            economymanager.Stop();
            startedMECO = false;
            StartupMECO();
        }

        private bool ShowDialog(
            string titleLocKey, 
            string bodyLocKey,
            params string[] actionLocKeys)
        { 
            if (this != null){
                // The multifunction dialog could be more than MECO error, so if we have a header
                // we only want to change the text, not reset the same asset to an error status.
                if (multifunctiondialog != null)
                {
                    multifunctiondialog.SetLocKeys(titleLocKey, bodyLocKey, actionLocKeys);
                }
                else
                {
                    multifunctiondialog = SVGenericMultifunctionDialog.OpenLocalized(
                                                                        titleLocKey,
                                                                        bodyLocKey,
                                                                        actionLocKeys);
                }
                multifunctiondialog.SwitchToReady();
                multifunctiondialog.HardwareBackButtonIndex = 0;
                multifunctiondialog.HardwareBackButtonMessage = null;
                multifunctiondialog.ShowCloseButton = showCloseButton;
                return true;
            }

            return false;
        }

        public static GameMECOManager Singleton {
            get {
                if (instance == null)
                    instance = new GameMECOManager();
                instance.InitializeAndStartupMECO();
                return instance;
            }
        }

        public void StartupMECO() {

            if (initializedMECO && startedMECO == false && SVNetStatus.IsOnline()){
                DapiClientV2 dapiClient = DapiClientV2.Singleton;

                if (dapiClient.CurrentSessionObject == null){
                    startedMECO = false;
                }

                else{
                    Snid userSnid = Snid.Anonymous;
                    ZDKSNID snidConverted = dapiClient.CurrentSessionObject.SnId;
                    if (snidConverted == ZDKSNID.SNID_FACEBOOK)
                        userSnid = Snid.Facebook;
                    else if (snidConverted == ZDKSNID.SNID_ANONYMOUS)
                        userSnid = Snid.Anonymous;
                    else if (snidConverted == ZDKSNID.SNID_LT)
                        userSnid = Snid.LTLive;

                    int catalogTtlTime = 1000 * 60 * 15; // 15 minutes
                    int inventoryTtlTime = 1000 * 60 * 60 * 6; //21,600,000 = 6 hour
                    string userId = dapiClient.CurrentSessionObject.PlayerId;

                    economymanager.Startup(userSnid,
                                          userId,
                                          dapiClient.CurrentSessionObject.SessionToken,
                                          dapiClient.CurrentSessionObject.Zid.ToString(),
                                          dapiClient.CurrentSessionObject.PlayerId,
                                          catalogTtlTime,
                                          inventoryTtlTime,
                                          new GameStartupListener());
                    startedMECO = true;
                }
            }
        }
    }
}
