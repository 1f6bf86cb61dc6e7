using CYRINO.Dravalin;
using UnityEngine;

// Values that identify this game to the publisher's services.
public static class LTConstants
{
    public static string AppId = "100046";
    public static string DapiUrl = "http://127.0.0.1/dapi";
    public static string UserkeyLabel = "LtUserKey";
    public static string DeviceName = "android";
    public static string gameTitle = "Super Market";
    public static string MecoClientReceiptKey = "meco-receipt";
    // The economy service's client of each Android store build, and the manufacturer of the Kindle devices.
    public static int MecoAndroidClientId = (int)ZDKClientID.ANDROID;
    public static int MecoKindleClientId = (int)ZDKClientID.AMAZON;
    public static string Amazon = "Amazon";
    // The store build running: the iOS one on an iPhone, the Android one everywhere else.
    public static readonly ZDKClientID ClientId = Application.platform == RuntimePlatform.IPhonePlayer ? ZDKClientID.IOS : ZDKClientID.ANDROID;
}
