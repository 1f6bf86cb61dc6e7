/*
 * Static helpers around GMGSDK: SDK start-up, server parameter lookups, ad and video availability,
 * rewarded playback and a one-time review prompt. Each getServerParams overload asks GMGSDK when
 * GoogleSymble.isGoogle is set, and otherwise reads the given dictionary with the same default.
 * ShowCommonDomobVideo plays an ad (positive pos) or a video (negative pos), muting game audio for
 * videos. Its callback either runs the success path or picks a toast by failure code, then
 * restores audio. GPADPosition lists the pos values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYRINO.Dravalin;

public static class GMGSDKAssist
{

    /// <summary>
    /// Registers the implementation with GMGSDK before logging the game start, and turns local
    /// notifications off.
    /// </summary>
    public static void InitSDK()
    {
        GMGSDK.Init(new Impy_GMGSSDK());
        GMGSDK.SendStartGameLog();
        LTLocalNotifications.needLocalNotifications = false;
    }

    public static void PreInit()
    {
        
    }

    /// <summary>
    /// Extension method, so it is called on the parameter dictionary itself.
    /// </summary>
    public static int getServerParams(this Dictionary<string, object> instance, string paramKey, int defaultValue)
    {
        if (GoogleSymble.isGoogle)
        {
            return GMGSDK.GetServerParamI(paramKey, defaultValue);
        }
        else
        {
            return instance.GetOrDefault(paramKey, defaultValue);
        }
    }

    public static string getServerParams(this Dictionary<string, object> instance, string paramKey, string defaultValue)
    {
        if (GoogleSymble.isGoogle)
        {
            return GMGSDK.GetServerParamS(paramKey, defaultValue);
        }
        else
        {
            return instance.GetOrDefault(paramKey, defaultValue);
        }
    }

    public static bool getServerParams(this Dictionary<string, object> instance, string paramKey, bool defaultValue)
    {
        if (GoogleSymble.isGoogle)
        {
            return GMGSDK.GetServerParamB(paramKey, defaultValue);
        }
        else
        {
            return instance.GetOrDefault(paramKey, defaultValue);
        }
    }

    //每天限制看视频
    private static string todayPlayVideoRecordKey{
        // The key includes DateTime.Today, so each day's count starts at 0 in PlayerPrefs; the
        // date text follows the current culture.
        get{ return "todayPlayVideoRecordKey"+DateTime.Today; }
    }
    /// <summary>
    /// Count of successful videos for today, read and written through PlayerPrefs.
    /// </summary>
    private static int todayPlayVideoCount{
        get{ return PlayerPrefs.GetInt(todayPlayVideoRecordKey,0); }
        set{ PlayerPrefs.SetInt(todayPlayVideoRecordKey,value); }
    }

    public static bool shouldHaveVideo()
    {
        return true;
    }

    public static bool HasAD()
    {
        return GMGSDK.hasAdType(PushType.TYPE_AD);
    }

    public static bool HasPosVideo(GPADPosition position)
    {
        bool hasPushType = GMGSDK.hasAdType(PushType.TYPE_VIDEO);
        // Logs availability only for the HUD slot.
        if (position == GPADPosition.Video_HUD)
        {
            Debug.Log("Video_HUD : " + hasPushType);
        }
        // Google builds need only the video push type; other builds also need the position in the
        // SDK's display list.
        bool inPosInfo = GMGSDK.getVideoDisplayPosInfo().Contains((int)position);
        if (GoogleSymble.isGoogle)
        {
            return hasPushType;
        }
        else if (GameCenter.isAndroidDomestic)
        {
            return hasPushType && inPosInfo ;
        }
        else
        {
            return hasPushType && inPosInfo ;
        }
    }

    public static List<int> GetVideoDisplayPosInfo()
    {
        return GMGSDK.getVideoDisplayPosInfo();
    }

    //=====video

    public static event Action OnVideoSuccess;

    public static void ShowCommonDomobVideo(int pos, Action successCallback = null, string successTostText = "")
    {
        // Returns without any callback during FTUE rails and on non-Google builds.
        if (pos > 0 && FTUEManager.IsOnRails()) return;
        if (!GoogleSymble.isGoogle) return;
        if (FTUEManager.IsOnRails()) return;
        //负数为视频组件
        if (pos < 0)
        {
            // Negative pos values are video slots; game audio is muted here and restored in the
            // callback.
            MusicManager.Instance.MusicAndSfxControlVideo(false);
        }
        GMGSDK.ShowAdAndVideo(pos, (result, adType, code, cdTime) =>
        {
            string type = pos < 0 ? "PlayVideo : " : "PlayAd : "; 
            Debug.Log(type + "pos : " + pos + ", page: " + (GPADPosition)pos + ", result : " + result + ", adType : " + adType + ", code : " + code + ", cdTime : " + cdTime);
            if (result)
            {
                // A success that is not a video restores audio and returns before any callback or
                // count.
                if (adType != PushType.TYPE_VIDEO && adType != PushType.TYPE_VIDEO_POLL) { MusicManager.Instance.MusicAndSfxControlVideo(true); return; }
                int coinValue = 1000;
                //计算播放时间
                if (adType == PushType.TYPE_VIDEO_POLL)
                {
                    // Poll videos scale the coin value by cdTime / 10; e.g. cdTime 4 gives 1000 ×
                    // 0.4 = 400.
                    float percent = cdTime / 10F;
                    coinValue = (int)(coinValue * percent);
                }
                else if(code == AdPlayResultCode.AdPlayResultSuccess)
                {
                }
                if (successCallback != null)
                {
                    LtLog.Error("Video SuccessCallback!!!");
                    successCallback();
                }
                // Counts toward today's total stored under the date-based key.
                todayPlayVideoCount++;
                if (OnVideoSuccess != null) OnVideoSuccess();
                if (!GoogleSymble.isGoogle)
                {
                    PrintLog(successTostText);
                }
            }
            else
            {
                // Failure toasts are shown only for plain TYPE_VIDEO; ad failures are only logged,
                // in the final branch.
                if (code == AdPlayResultCode.AdPlayResultFrequently)
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        PrintLog(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("VideoCD"), cdTime) );
                    }
                }
                else if (code == AdPlayResultCode.AdPlayResultNumUpLimit)
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        PrintLog(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayUpLimit"));
                    }
                }
                else if (code == AdPlayResultCode.AdPlayResultAppOther)
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        PrintLog(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayOther"));
                    }
                }
                else if (code == AdPlayResultCode.AdPlayResultNoData)
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        PrintLog(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayNoData"));
                    }
                }
                else if (code == AdPlayResultCode.AdPlayResultAddressJump)
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        PrintLog(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayJump"));
                    }
                }
                else
                {
                    if (adType == PushType.TYPE_VIDEO)
                    {
                        Debug.LogError("VideoPlayFail--->" + code);
                        PrintLog(LanguageConfManager.Instance.GetLanguageStrByKey("VideoPlayFail"));
                    }
                    if (adType == PushType.TYPE_AD)
                    {
                        Debug.LogError("ADPlayFail--->" + code);
                    }
                }
            }
            // Runs after every path except the early non-video success, which restores audio
            // itself.
            MusicManager.Instance.MusicAndSfxControlVideo(true);
        });
    }

    static void PrintLog(string s)
    {
        ToasterHelper.ShowInfoToaster(s);
    }

    /// <summary>
    /// Negative values are video slots and positive values are page ads; the int is passed to
    /// GMGSDK as pos.
    /// </summary>
    public enum GPADPosition{
        Video_StoreCoin = -1,
        Video_StoreDiamond = -2,
        Video_ConfirmCoin = -3,
        Video_ConfirmDiamond = -4,
        Video_ShelfUpgradeSpeedup = -6,
        Video_HUD = -7,

        NpcBubble = -8,

        Video_Offline2X = -9,


        PageAD_MainHome = 1,
        PageAD_Rank = 2,
        PageAD_EverydayWork = 3,
        PageAD_Restock = 4,
        PageAD_ShelfUpgrade = 5,
        PageAD_Store = 6,

        PageAD_StarNpc = 8,
        PageAD_Expand = 9,
        PageAD_Setting = 10,
        PageAD_ExitGame = 11,
    }

    //Google评价相关
    public static void TryOpenCommentDialog()
    {
        // Shown at most once per install: the PlayerPrefs flag is set before the dialog opens, and
        // the opened dialog becomes the current HUD camera owner.
        if(GoogleSymble.isGoogle)
        {
            if (PlayerPrefs.GetInt("GoogleComment",0) == 0)
            {

                PlayerPrefs.SetInt("GoogleComment",1);
                var go = Resources.Load("prefab_res/Resources/uiprefabfolder/GoogleComment") as GameObject;
                var d = go.GetComponent<SVDialog>();
                MarketHud.SetCurHudCamera(SVUIManager.Instance.OpenDialog(d).GetComponent<SVDialog>());
            }
        }
    }
}
