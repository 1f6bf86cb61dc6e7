// Stand-in for the publisher's GMGSDK (account, banners, ads and videos, Google billing, logs, remote parameters): answers as a
// device without the service: a guest account only, no banner, no ad, purchases cancelled; remote parameters from the
// run's file. Only a test sets SimulatePaid / SimulateAd.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GMGSDK
{
    // Test switches: a purchase answers paid, an ad is available and plays to the end.
    public static bool SimulatePaid = false;
    public static bool SimulateAd = false;

    public enum BannerPosition
    {
        Top_Center,
        Bottom_Center,
    }

    // Orders paid earlier but not yet delivered; never raised, as this device has no store account.
    public static event Action<string> OnGMGMissOrderEvent;

    // The SDK would call the game back through sdkCallback; without the service it never does.
    public static void Init(SDKCallback sdkCallback)
    {
        Debug.Log("GMGSDK: no publisher service on this device");
    }

    public static void SendStartGameLog() { Debug.Log("GMGSDK: start-game log"); }
    public static void SendGameOverLog(bool online, int coin, int key, int allCoin, int allCash, int level) { Debug.Log("GMGSDK: game-over log"); }
    public static void SendConsumeLog(bool online, int amount, int currency, int page, int distance) { Debug.Log("GMGSDK: consume log"); }
    public static void sendJoinGroupPageShowLog() { Debug.Log("GMGSDK: join-group page log"); }

    // The publisher's remote configuration: the run's parameters file (RemoteParams); a key not set keeps the caller's default.
    public static int GetServerParamI(string key, int defaultValue) { int v; return int.TryParse(RemoteParams.Get(key), out v) ? v : defaultValue; }
    public static string GetServerParamS(string key, string defaultValue) { return RemoteParams.Get(key) ?? defaultValue; }
    public static bool GetServerParamB(string key, bool defaultValue) { string v = RemoteParams.Get(key); return v == null ? defaultValue : v == "true" || v == "1"; }
    public static string getRemoteStringParam(string key, string defaultValue) { return RemoteParams.Get(key) ?? defaultValue; }

    public static void ShowBanner(int position, string color, bool show, Action<bool> result) { if (result != null) result(false); }
    public static void ShowBanner(GMGSDK30.Entities.DefaultPosition position, string color, bool show, Action<bool> result) { if (result != null) result(false); }
    public static void ShowBanner(BannerPosition position, string color, bool show, Action<bool> result) { if (result != null) result(false); }
    public static void ShowBanner(int position, bool show, Action<bool> result) { if (result != null) result(false); }
    public static void HideBanner() { }

    public static bool hasAdType(PushType type)
    {
        return SimulateAd;
    }

    // Page positions where videos may show: none without the ad service.
    public static List<int> getVideoDisplayPosInfo()
    {
        List<int> positions = new List<int>();
        if (SimulateAd)
        {
            for (int p = -9; p <= 11; p++) positions.Add(p);
        }
        return positions;
    }

    // Result: played, the ad's type, the result code, seconds watched (or waiting time).
    public static void ShowAdAndVideo(int position, Action<bool, PushType, AdPlayResultCode, int> result)
    {
        PushType type = position < 0 ? PushType.TYPE_VIDEO : PushType.TYPE_AD;
        if (result == null) return;
        if (SimulateAd) result(true, type, AdPlayResultCode.AdPlayResultSuccess, 10);
        else result(false, type, AdPlayResultCode.AdPlayResultNoData, 0);
    }

    // Google Play billing: cancelled unless a test set SimulatePaid.
    public static void DoCharge(int chargeIndex, bool consumable, int targetId, int chargePos, Action<bool> result)
    {
        bool paid = SimulatePaid;
        Debug.Log("GMGSDK: charge " + chargeIndex + (paid ? " paid (test)" : " cancelled: no store on this device"));
        // The store answers after its own page, on a later frame, as the device's billing does.
        if (result != null) EngineLoop.Post(() => result(paid));
    }

    public static void ShareFacebookDynmic(Action<bool> result) { if (result != null) result(false); }
    public static void jumpToGP() { Debug.Log("GMGSDK: no store app on this device"); }
    public static void jumpToFBPage(string address) { Debug.Log("GMGSDK: no Facebook app on this device: " + address); }
    public static void ExitGame() { Application.Quit(); }

    // The publisher account: no sign-in on this device, so the SDK's guest account, made once and kept on the device.
    public static class user
    {
        const string GuestUidKey = "GMGSDK.guestUid";

        public static string getUid() { return GuestId(GuestUidKey); }

        // A guest account's id: made once and kept on the device under the SDK's key.
        internal static string GuestId(string key)
        {
            string uid = PlayerPrefs.GetString(key, string.Empty);
            if (uid.Length == 0)
            {
                uid = new System.Random().Next(100000000, 200000000).ToString();
                PlayerPrefs.SetString(key, uid);
                PlayerPrefs.Save();
            }
            return uid;
        }

        public static string getChannelId() { return string.Empty; }
        public static int getNeverReadMailNum() { return 0; }
        public static void showMailDialog() { }
        public static void getAdPage() { }

        public static void getCDKey(string code, Action<string, List<GRewardItem>> result)
        {
            if (result != null) result("{\"status\":0,\"message\":\"no account\"}", new List<GRewardItem>());
        }
    }
}

// The game's side of GMGSDK: what the SDK asks the game for.
public interface SDKCallback
{
    void OnGotServerData(string data, List<GRewardItem> items);
    void UseUIMode(int modeId);
    string GetUserData();
    void OnMailCountChanged(int count);
    int GetGameLevel(bool isMax);
    int GetMaxScore();
    void JumpPage(string data);
    void ShowTips(string tip);
}

// An item granted by the publisher (CD keys, server rewards).
public class GRewardItem
{
    public long itemId;
    public long count;
}

public enum PushType
{
    TYPE_AD,
    TYPE_VIDEO,
    TYPE_VIDEO_POLL,
}

public enum AdPlayResultCode
{
    AdPlayResultSuccess,
    AdPlayResultFrequently,
    AdPlayResultNumUpLimit,
    AdPlayResultAppOther,
    AdPlayResultNoData,
    AdPlayResultAddressJump,
    AdPlayResultFail,
}
