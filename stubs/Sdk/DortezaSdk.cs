// Stand-in for the publisher's Java SDK of the China channel (game centre, logs, ranks, WeChat, payment, near-by, the Unity
// activity), reached through AndroidJavaClass by class name: a device with that SDK and a guest account. Answers come back
// on the next frame as UnitySendMessage does (GameObject.Find(name).SendMessage(method, arg)); every charge answers unpaid
// unless a test set SimulatePaid.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class DortezaSdk
{
    // Test switch: a charge answers paid.
    public static bool SimulatePaid = false;

    // The SDK's Java classes, as the China build puts them on the device.
    public static readonly Dictionary<string, Type> Classes = new Dictionary<string, Type>
    {
        { "com.dorteza.gamecenter.sdk.offline.api.SdkAPI", typeof(SdkAPI) },
        { "com.dorteza.gamecenter.sdk.offline.api.LogAPI", typeof(LogAPI) },
        { "com.dorteza.gamecenter.sdk.offline.api.RankAPI", typeof(RankAPI) },
        { "com.dorteza.wxsdk.api.WXApi", typeof(WXApi) },
        { "com.dorteza.PaymentSdkV2.PaymentJoy", typeof(PaymentJoy) },
        { "com.dorteza.nearby.api.NearByAPI", typeof(NearByAPI) },
        { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
    };

    // The game objects that the SDK answers: the game centre's and near-by's, and the payment's.
    const string Link = "SDKLinkUI", Payment = "JavaInterface";

    // UnitySendMessage: the message reaches the named object on the next frame.
    static void Send(string objectName, string method, string arg)
    {
        EngineLoop.Post(() =>
        {
            var go = GameObject.Find(objectName);
            Debug.Log("UnitySendMessage(" + objectName + ", " + method + ", " + arg + ")");
            if (go == null) Debug.LogError("UnitySendMessage: object " + objectName + " not found");
            else go.SendMessage(method, arg);
        });
    }

    // The game centre: the guest account, its packs and CD keys, the player's figures for its pages.
    public static class SdkAPI
    {
        const string GuestUidKey = "SdkAPI.guestUid";
        static string token;
        static readonly Dictionary<string, object> player = new Dictionary<string, object>();

        public static void initAPIT(object activity, int appId, string callback)
        {
            token = Guid.NewGuid().ToString("N");
            Debug.Log("SdkAPI: initialised for app " + appId + ", guest " + getUid());
            Send(Link, callback, "1");
        }

        // The SDK's guest account, made once and kept on the device.
        public static string getUid() { return GMGSDK.user.GuestId(GuestUidKey); }

        public static string getToken() { return token; }

        // No pack bought; the operator's switches as the param.
        public static void getPacksListT(string callback)
        {
            Send(Link, callback, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "status", 1 }, { "param", RemoteParams.All() } }));
        }

        // The month card's daily reward: no month card bought.
        public static void commonMethodT(string method, string data, string callback)
        {
            Send(Link, callback, "{\"status\":0,\"msg\":\"no month card\"}");
        }

        public static void getCDKeyT(string code, string callback)
        {
            Debug.Log("SdkAPI: CD key " + code + " refused");
            Send(Link, callback, "{\"status\":0,\"msg\":\"invalid code\"}");
        }

        public static int getNeverReadMailNum() { return 0; }
        public static void getMailPage() { Debug.Log("SdkAPI: mail page, no mail"); }
        public static void getAdPage() { Debug.Log("SdkAPI: no ad page"); }
        public static bool getActivityPage() { Debug.Log("SdkAPI: no activity page"); return false; }
        public static void showWebPage(string data) { Debug.Log("SdkAPI: recharge page, player level " + Get("level")); }
        public static void showWifiSettingPage() { Debug.Log("SdkAPI: Wi-Fi settings page"); }

        // The player's figures that the SDK's pages show.
        public static void setPlayerLevel(int v) { player["level"] = v; }
        public static void setPlayerDayCharge(int v) { player["dayCharge"] = v; }
        public static void setPlayerTotalPrice(int v) { player["totalPrice"] = v; }
        public static void setPlayerScore(int v) { player["score"] = v; }
        public static void setPlayerDropCount(string v) { player["dropCount"] = v; }
        public static void setPlayerData(string v) { player["data"] = v; }
        static object Get(string key) { object v; return player.TryGetValue(key, out v) ? v : null; }
    }

    // The operation logs: a record is begun, filled and sent.
    public static class LogAPI
    {
        static readonly Dictionary<string, object> record = new Dictionary<string, object>();

        public static void initLogT(int type) { record.Clear(); record["type"] = type; }
        public static void sendLogT(int type, string extra) { Debug.Log("LogAPI: log " + type + " " + MiniJSON.Json.Serialize(record)); record.Clear(); }
        public static void sendPageLogT(int logId, string data, string extra) { Debug.Log("LogAPI: page log " + logId + " " + data); }
        public static void setConsumeItemId(int v) { record["itemId"] = v; }
        public static void setConsumeDistance(int v) { record["distance"] = v; }
        public static void setConsumeCardNum(int v) { record["coins"] = v; }
        public static void setConsumeDiamondNum(int v) { record["diamonds"] = v; }
        public static void setConsumeHeroId(string v) { record["heroId"] = v; }
        public static void setConsumePath(int v) { record["path"] = v; }
        public static void setChargeMoney(float v) { record["money"] = v; }
        public static void setChargeId(int v) { record["chargeId"] = v; }
        public static void setChargeLevel(int v) { record["level"] = v; }
        public static void setChargePath(int v) { record["path"] = v; }
        public static void setPageType(int v) { record["pageType"] = v; }
        public static void setPageFrom(string v) { record["from"] = v; }
        public static void setPageTo(string v) { record["to"] = v; }
        public static void setPageRemark(string v) { record["remark"] = v; }
    }

    // The rank service: the game makes the class but asks nothing of it.
    public static class RankAPI
    {
    }

    // WeChat: not installed on this device.
    public static class WXApi
    {
        public static bool checkWXShare(object activity) { return false; }
        public static void shareToWx(object activity, bool toFriend, int type, string content) { Debug.Log("WXApi: WeChat is not installed"); }
    }

    // The payment: the operator and channel of this device, and its charges (unpaid).
    public static class PaymentJoy
    {
        static readonly Dictionary<int, int> results = new Dictionary<int, int>();
        static int mapId;

        public static void onCreate(object activity) { Debug.Log("PaymentJoy: created"); }
        public static void setHandleName(string name) { Debug.Log("PaymentJoy: handle " + name); }
        public static void setMapid(int id) { mapId = id; }
        public static void initOperator(object activity) { Debug.Log("PaymentJoy: no SIM card, no operator billing"); }
        public static void setMobileNet(object activity, bool open) { Debug.Log("PaymentJoy: mobile data " + (open ? "on" : "off")); }
        public static void pause(object activity) { Debug.Log("PaymentJoy: paused"); }

        public static string getcid() { return "9000000"; }
        public static string getPcardType(object activity) { return string.Empty; }
        public static string getPayType() { return "CHANNEL"; }
        public static string getBwcCode() { return "0"; }
        public static bool isMusicon() { return true; }
        public static bool haveMoreGame() { return false; }
        public static void startMoreGame(object activity) { Debug.Log("PaymentJoy: no more games"); }
        public static string gethelpstr() { return "Tap the shelves to stock them and serve the buyers at the cashier.\\nGuest account: progress is kept on this device."; }
        public static string getaboutstr() { return "Supermarket\\nVersion " + Application.version; }
        public static bool IsHaveInternet(object activity) { return Application.internetReachability != NetworkReachability.NotReachable; }

        public static void donewCharge(int chargeIndex, bool status) { Charge(chargeIndex); }
        public static void doCharge(int chargeIndex, string type) { Charge(chargeIndex); }
        public static int getResult(int chargeIndex) { int r; return results.TryGetValue(chargeIndex, out r) ? r : -1; }

        // The charge page: the player pays only when a test says so; the answer comes after the page, on a later frame.
        static void Charge(int chargeIndex)
        {
            bool paid = SimulatePaid;
            results[chargeIndex] = paid ? 1 : 2;
            Debug.Log("PaymentJoy: charge " + chargeIndex + " on page " + mapId + (paid ? " paid (test)" : " unpaid"));
            Send(Payment, "handleResult", paid ? "1" : "2");
        }
    }

    // Near-by players, shake and QR codes, invitations: nobody near this device.
    public static class NearByAPI
    {
        public static void initAPI(object activity, string data) { Debug.Log("NearByAPI: initialised"); }
        public static bool gpsStatus() { return false; }
        public static void showNearByPlayer(string index, string count, string callback) { Send(Link, callback, "{}"); }
        public static void getShakePlayerList(string callback) { Send(Link, callback, string.Empty); }
        public static void openQrCodePage(string callback) { Send(Link, callback, "{\"status\":0}"); }
        public static void setInviteFriendUid(string fuid, string callback) { Send(Link, callback, "{\"status\":0}"); }
        public static void getInviteFriendAmount(string callback) { Send(Link, callback, "{\"status\":1,\"data\":0}"); }

        // The player's QR code picture, made once (blank: nothing draws on this device).
        public static void getQrCodeFilePath(string uid, bool refresh, string callback)
        {
            string path = Path.Combine(Application.persistentDataPath, "qrcode_" + uid + ".png");
            if (refresh || !File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
            Send(Link, callback, path);
        }
    }

    // The Unity player's activity of this app.
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public void getUUID(string callback) { Send(Link, callback, SystemInfo.deviceUniqueIdentifier); }
        public string getGamePackageName() { return Application.identifier; }
        public string getGamePackageVersion() { return Application.version; }
        public void TakePhoto(string objectName, string method) { Debug.Log("Activity: no camera or photos on this device"); }
    }
}
