/*
 * Builds and sends the economy server's HTTP requests: each public operation picks an endpoint
 * path, joins it to a base URL from configuration, wraps the caller's parameters under one JSON
 * field, and hands that body with a header set to MakeAZGCall. Headers are rebuilt from
 * EconomyConfiguration on every request, so configuration changes apply to the next call without
 * any reset. MakeAZGCall creates a new EconomyHttpCall component for each request and routes its
 * completion through HttpListenerHelper. HttpListenerHelper turns the raw request into OnSuccess
 * or OnError on the caller's RemoteRequestListener. One shared instance is reached through
 * GetInstance.
 */
using System;
using System.Collections.Generic;

namespace Economy
{
    public class HttpRemoteService : AbstractRemoteService, RemoteService
    {
        /// <summary>
        /// Tag passed to EconomyLog.d so that every request log line from this class carries the
        /// same source label.
        /// </summary>
        private static readonly string LOG_TAG = "HttpRemoteService";
        
        /// <summary>
        /// GetUrlWithFunction uses this base URL whenever configuration gives no OverrideApiUrl; it
        /// ends in a slash because endpoint paths are appended with no separator.
        /// </summary>
        private static readonly string ORIGINAL_HTTP_API_URL = "http://127.0.0.1/";

        /// <summary>
        /// Created once when the type is first used; because the constructor is private,
        /// GetInstance is the only way to reach an instance.
        /// </summary>
        private static readonly HttpRemoteService instance = new HttpRemoteService();
        
        /// <summary>
        /// Header keys written by GetCommonHeaders and FetchStartupData; the string values are the
        /// literal names the server receives.
        /// </summary>
        public static class CommonHeaders
        {
            public static  string ZID = "me_zid";
            public static  string SNID = "me_snid";
            public static  string VERSION = "me_version";
            public static  string GAME_VERSION = "me_game_version";
            public static  string GAME_ID = "me_game_id";
            public static  string GAME_SKU_ID = "me_game_sku_id";
            public static  string ECONOMY_SDK_VERSION = "me_economy_sdk_version";
            public static  string DEVICE_ID = "me_device_id";
            public static  string OS = "me_os";
            public static  string OS_VERSION = "me_os_version";
            public static  string DEVICE_MODEL = "me_device_model";
            public static  string SCREEN_LAYOUT = "me_screen_layout";
            public static  string LANGUAGE = "me_language";
            public static  string LOCALE = "me_locale";
            public static  string TIME_ZONE = "me_time_zone";
            public static  string TIME_ZONE_OFFSET = "me_time_zone_offset";
            public static  string ENVIRONMENT = "me_env";
            public static  string CLIENT_TIME = "me_client_time";
            public static  string LAST_CATALOG_FETCH_DATE = "me_last_catalog_fetch_date";
            public static  string LAST_GOODS_FETCH_DATE = "me_last_goods_fetch_date";
            public static  string OS_ANDROID = "android";
            public static  string OS_APPLE = "ios";
            public static  string OS_WEB = "web";
            public static  string ACKNOWLEDGED_PLAYER_MESSAGES = "acknowledged_player_messages";
            public static  string IP_ADDRESS = "me_ip_address";
            public static  string DEVICE_UUID = "me_device_uuid";
            public static  string DEVICE_MANUFACTURER = "me_device_manufacturer";
            public static  string PUSH_NOTIFICATION_TOKEN = "contact_token";
            public static  string TRACK_SNID = "me_track_snid";
            public static  string TRACK_CLIENT_ID = "me_track_client_id";
        };

        /// <summary>
        /// Endpoint paths relative to the base URL. Several operations share one path and differ
        /// only in the JSON field that wraps their parameters; for example, ApplyIncentive,
        /// CreateVirtualTransaction and CreateVirtualTransactions all post to VIRTUAL_TRANSACTIONS.
        /// </summary>
        public static class ServerEndPoints
        {
            // API's
            public static string CREATE_TRANSACTION = "transactions";
            public static string FINISH_TRANSACTION = "transactions/finish";
            public static string FAIL_TRANSACTION = "failed_transactions/log";
            public static string TRANSACTIONS_SCREEN = "transactions/screen";
            public static string VIRTUAL_TRANSACTIONS = "virtual_transactions";
            public static string REVERT_TRANSACTIONS = "virtual_transactions/revert";
            public static string LIST_USER_ACCOUNT = "account";
            public static string LIST_CURRENCIES_AND_GOODS = "currencies_and_goods";
            public static string LIST_ITEM_CATALOG = "catalog";
            public static string STARTUP = "startup";
            public static string PREPARE_INCENTIVE = "prepare_incentive";
            public static string PLAYER_COUNTERS = "player_counters";
            public static string PLAYERS_MAP = "players/map";
        };

        private HttpRemoteService()
        {
        }

        /// <summary>
        /// Posts to the same endpoint with the same wrapping as CreateVirtualTransaction, so the
        /// server receives the two calls identically; the caller's dictionary becomes the value of
        /// the VIRTUAL_TRANSACTION field, not the top-level body.
        /// </summary>
        public void ApplyIncentive(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.VIRTUAL_TRANSACTIONS);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.VIRTUAL_TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        /// <summary>
        /// Parameters are nested under TRANSACTION, the same field that FinishIAPPurchase and
        /// FailIAPPurchase use, so those three calls differ only in their endpoint path.
        /// </summary>
        public void CreateIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.CREATE_TRANSACTION);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }
        /// <summary>
        /// Sends a catalog GET but passes the raw EconomyHttpCall callback straight through,
        /// skipping HttpListenerHelper, so the callback receives the unparsed LTEconomyRequest and
        /// has to check the response and status itself.
        /// </summary>
        public void FetchTest(EconomyHttpCall.LTHttpCallback callback)
        {
            string url = GetUrlWithFunction(ServerEndPoints.LIST_ITEM_CATALOG);
            LogRequestDetails(url, null);
            UnityEngine.GameObject go = new UnityEngine.GameObject("EconomyHttpCall");
            EconomyHttpCall ehc = go.AddComponent<EconomyHttpCall>();
            ehc.ZGCall(url, null, GetCommonHeaders(), "GET", callback);
        }
        public void CreateVirtualTransaction(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.VIRTUAL_TRANSACTIONS);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.VIRTUAL_TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }        
        
        /// <summary>
        /// Batch form: the whole list goes under VIRTUAL_TRANSACTIONS in one POST, and unlike the
        /// single-item methods nothing is logged before sending.
        /// </summary>
        public void CreateVirtualTransactions(List<object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.VIRTUAL_TRANSACTIONS);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.VIRTUAL_TRANSACTIONS] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }
        
        /// <summary>
        /// Explicit interface member: the unqualified call inside cannot bind to this member
        /// itself, so it resolves to the inherited method and forwards that value.
        /// </summary>
        int RemoteService.GetServerRejectedRequestCode()
        {
            return GetServerRejectedRequestCode();
        }

        public void FailIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.FAIL_TRANSACTION);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        public void FetchAllCustomAttributes(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
        }

        /// <summary>
        /// GET with no body; HttpListenerHelper parses the reply into a dictionary and passes it to
        /// listener.OnSuccess.
        /// </summary>
        public void FetchCurrenciesAndGoods(RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.LIST_CURRENCIES_AND_GOODS);
            LogRequestDetails(url, null);

            MakeAZGCall(url, null, GetCommonHeaders(), "GET", listener);
        }

        public void FetchItemCatalog(RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.LIST_ITEM_CATALOG);
            LogRequestDetails(url, null);

            MakeAZGCall(url, null, GetCommonHeaders(), "GET", listener);
        }

        /// <summary>
        /// Reuses the account endpoint with TRANSACTIONS set to the string "true". The payload goes
        /// to EconomyHttpCall together with GET, and that class decides how it is encoded.
        /// </summary>
        public void FetchRealMoneyPurchases(RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.LIST_USER_ACCOUNT);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.TRANSACTIONS] = "true";

            MakeAZGCall(url, payload, GetCommonHeaders(), "GET", listener);
        }

        /// <summary>
        /// Starts from the common headers and adds the acknowledged message codes and the stored
        /// catalog and goods timestamps, both formatted by DateUtils.DateToISO8601, plus the
        /// optional overrides below.
        /// </summary>
        public void FetchStartupData(RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.STARTUP);

            // A new dictionary is built here so that the startup-only headers below belong to this
            // request's set only.
            Dictionary<string, string> headers = new Dictionary<string, string>(GetCommonHeaders());
            headers[CommonHeaders.ACKNOWLEDGED_PLAYER_MESSAGES] = GetAcknowledgePlayerMessageCodes();
            headers[CommonHeaders.LAST_CATALOG_FETCH_DATE] = DateUtils.DateToISO8601(LocalStorageFactory.GetInstance().GetCatalogTimestamp());
            headers[CommonHeaders.LAST_GOODS_FETCH_DATE] = DateUtils.DateToISO8601(LocalStorageFactory.GetInstance().GetGoodsTimestamp());

            // Snid.None means no tracking override, so TRACK_SNID is left out rather than sent as
            // "None".
            Snid overridingSnid = EconomyConfiguration.GetInstance().TrackSnid;
            if (overridingSnid != Snid.None)
            {
                headers[CommonHeaders.TRACK_SNID] = overridingSnid.ToString();
            }

            // Zero means no override client id; any other value, including a negative one, is sent
            // as its decimal text.
            int overridingSnuid = EconomyConfiguration.GetInstance().TrackClientId;
            if (overridingSnuid != 0)
            {
                headers[CommonHeaders.TRACK_CLIENT_ID] = overridingSnuid.ToString();
            }

            // Only null leaves out the token header; an empty string is still sent.
            string pushNotificationToken = EconomyConfiguration.GetInstance().PushNotificationToken;
            if (pushNotificationToken != null)
            {
                headers[CommonHeaders.PUSH_NOTIFICATION_TOKEN] = pushNotificationToken;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Same checkpoint rule as FetchUserAccountData. For example, a stored checkpoint of 42
            // sends "42", while -1 leaves the dictionary empty, and the empty dictionary, not
            // null, is passed on.
            int lastCheckpoint = EconomyConfiguration.GetInstance().LastSyncedCheckpoint;
            if (lastCheckpoint >= 0)
            {
                parameters[JsonFields.CHECKPOINT] = lastCheckpoint.ToString();
            }

            MakeAZGCall(url, parameters, headers, "GET", listener);
        }

        public void FetchUserAccountData(RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.LIST_USER_ACCOUNT);

            // Optimization: if the last sync checkpoint is known, send it to the server so it can send only new data
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            int lastCheckpoint = EconomyConfiguration.GetInstance().LastSyncedCheckpoint;
            // A negative value means no checkpoint is known; 0 passes the test and is sent as "0".
            if (lastCheckpoint >= 0)
            {
                parameters[JsonFields.CHECKPOINT] = lastCheckpoint.ToString();
            }

            MakeAZGCall(url, parameters, GetCommonHeaders(), "GET", listener);
        }

        /// <summary>
        /// Uses the same TRANSACTION wrapping as CreateIAPPurchase, posted to the finish path.
        /// </summary>
        public void FinishIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.FINISH_TRANSACTION);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        /// <summary>
        /// Builds a new header set from the current configuration on each call, so every request
        /// reflects the configuration at the moment it is sent.
        /// </summary>
        private Dictionary<string, string> GetCommonHeaders()
        {
            EconomyConfiguration configuration = EconomyConfiguration.GetInstance();

            Dictionary<string, string> headers = new Dictionary<string, string>();

            Snid snid = configuration.Snid;
            // Snid.None and Snid.Gwf are both reported as Anonymous; every other value is sent by
            // its enum name.
            switch (snid)
            {
                case Snid.None:
                case Snid.Gwf:
                    snid = Snid.Anonymous;
                    break;
            }

            headers[CommonHeaders.SNID] = snid.ToString();
            // ZID carries Zid when it is present and falls back to Snuid otherwise, so the key is
            // always set, although its value is null if both are null.
            if (configuration.Zid != null)
            {
                headers[CommonHeaders.ZID] = configuration.Zid;
            }
            else
            {
                headers[CommonHeaders.ZID] = configuration.Snuid;
            }

            // VERSION and ECONOMY_SDK_VERSION both carry kLTEconomyVersion; GAME_VERSION holds the
            // separate game value from configuration.
            headers[CommonHeaders.VERSION] = EconomyConstants.kLTEconomyVersion;
            headers[CommonHeaders.GAME_VERSION] = configuration.GameVersion;
            headers[CommonHeaders.GAME_ID] = configuration.GameId.ToString();
            headers[CommonHeaders.GAME_SKU_ID] = configuration.GameSkuId.ToString();
            headers[CommonHeaders.ECONOMY_SDK_VERSION] = EconomyConstants.kLTEconomyVersion;
            headers[CommonHeaders.DEVICE_ID] = configuration.DeviceID;
            headers[CommonHeaders.OS] = configuration.DeviceOS;
            headers[CommonHeaders.OS_VERSION] = configuration.DeviceOSVersion;
            headers[CommonHeaders.DEVICE_MODEL] = configuration.DeviceModel;
            // The locale is a fixed value, not read from configuration or the device.
            headers[CommonHeaders.LOCALE] = "en_US";
            headers["content-type"] = "application/json";

            // The environment and client-time headers are added only in developer mode; outside it
            // neither is sent.
            if (configuration.IsDeveloperMode)
            {
                headers[CommonHeaders.ENVIRONMENT] = "test";

                // CLIENT_TIME is sent when UseCurrentTime is set or when ClientTime holds a value
                // other than DateTime.MinValue; in both cases the value comes from ClientTime.
                if (configuration.UseCurrentTime || configuration.ClientTime != DateTime.MinValue)
                {
                    headers[CommonHeaders.CLIENT_TIME] = DateUtils.DateToISO8601(configuration.ClientTime);
                }
            }

            return headers;
        }

        public static HttpRemoteService GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Plain concatenation appends the endpoint directly to the base, so an OverrideApiUrl must
        /// end in a slash for "transactions/finish" to land under it. A null override falls back to
        /// the default base.
        /// </summary>
        private string GetUrlWithFunction(string function)
        {
            string url = EconomyConfiguration.GetInstance().OverrideApiUrl;
            if (url == null)
            {
                url = ORIGINAL_HTTP_API_URL;
            }

            return url + function;
        }

        public void Initialize()
        {
            base.Initialize();
        }

        public void LogCount(Dictionary<string, object> parameters)
        {
        }

        /// <summary>
        /// Writes three debug lines per request. The headers logged are a new GetCommonHeaders set,
        /// built separately from the one passed to MakeAZGCall.
        /// </summary>
        private void LogRequestDetails(string url, Dictionary<string, object> parameters)
        {
            EconomyLog.d(LOG_TAG, "REQUEST: " + url);
            EconomyLog.d(LOG_TAG, "Headers: " + GetCommonHeaders().ToString());
            EconomyLog.d(LOG_TAG, "Payload: " + (parameters != null ? parameters.ToString() : string.Empty));
        }

        /// <summary>
        /// Every request gets its own GameObject, EconomyHttpCall component and HttpListenerHelper,
        /// so requests in flight at the same time keep their listeners apart. The listener is
        /// reached only through the helper's CallbackHandler delegate.
        /// </summary>
        private void MakeAZGCall(string url, Dictionary<string, object> payload, Dictionary<string, string> headers, string method, RemoteRequestListener listener)
        {
            UnityEngine.GameObject go = new UnityEngine.GameObject("EconomyHttpCall");
            EconomyHttpCall ehc = go.AddComponent<EconomyHttpCall>();
            HttpListenerHelper helper = new HttpListenerHelper(listener);
            ehc.ZGCall(url, payload, headers, method, new EconomyHttpCall.LTHttpCallback(helper.CallbackHandler));
        }

        public void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Posts to PREPARE_INCENTIVE with the parameters under INCENTIVE, whereas ApplyIncentive
        /// posts to the virtual transactions endpoint.
        /// </summary>
        public void PrepareIncentive(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.PREPARE_INCENTIVE);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.INCENTIVE] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        /// <summary>
        /// Posts to the revert path under virtual transactions, with the parameters under
        /// REVERT_TRANSACTION.
        /// </summary>
        public void RevertTransactions(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.REVERT_TRANSACTIONS);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.REVERT_TRANSACTION] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        /// <summary>
        /// Same nesting as the other purchase calls; the body key here is the literal
        /// "transaction".
        /// </summary>
        public void ScreenIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.TRANSACTIONS_SCREEN);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload["transaction"] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        /// <summary>
        /// Posts to PLAYER_COUNTERS with the parameters under the JsonFields field of the same
        /// name.
        /// </summary>
        public void StoreCounters(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
            string url = GetUrlWithFunction(ServerEndPoints.PLAYER_COUNTERS);
            LogRequestDetails(url, parameters);

            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload[JsonFields.PLAYER_COUNTERS] = parameters;

            MakeAZGCall(url, payload, GetCommonHeaders(), "POST", listener);
        }

        public void StoreCustomAttributes(Dictionary<string, object> parameters, RemoteRequestListener listener)
        {
        }
        
        /// <summary>
        /// Adapter that holds one request's listener so that EconomyHttpCall's single-argument
        /// callback can reach it.
        /// </summary>
        private class HttpListenerHelper
        {
            private RemoteRequestListener listener;
          	public HttpListenerHelper(RemoteRequestListener listener)
            {
                this.listener = listener;
            }

            /// <summary>
            /// A missing response goes to OnError with the exception message and an empty body. A
            /// status of 200 goes to OnSuccess, and any other status, including other 2xx codes,
            /// goes to OnError. Both error paths pass code 600.
            /// </summary>
            public void CallbackHandler(HTTP.LTEconomyRequest wwwRequest)
            {
                if (wwwRequest.response == null)
                {
                    // We couldn't connect to the server; report it to the listener as a rejected request.
                    listener.OnError(600, wwwRequest.exception.Message, new Dictionary<string, object>());
                }
                else
                {
                    // The body is parsed before the status check, so error replies also reach the
                    // listener with their parsed JSON. The result is cast to a dictionary, so the
                    // body is expected to be a JSON object.
                    Dictionary<string, object> responseObject = (Dictionary<string, object>) Json.Deserialize(wwwRequest.response.Text);
                    if (wwwRequest.response.status != 200)
                    {
                        // The status is sent as the message text; for example, a 404 reply gives
                        // the message "404" with code 600.
                        listener.OnError(600, "" + wwwRequest.response.status,
                                             responseObject);
                    }
                    else
                    {
                        listener.OnSuccess(responseObject);
                    }
                }
            }
        }   
    }
}
