/*
 * Connects the game to an Android Java library for nearby players, shake matching, QR codes,
 * friend invites, GPS and camera checks, and a device UUID. Public methods call through mJavaClass
 * and usually pass the name of a method on this component as the reply target. That reply method
 * parses the returned string and hands the outcome to a matching static handler. Each handler is
 * one-shot: callers assign it before the request, and the reply method clears it after invoking
 * it. Awake publishes Instance, and Start runs InitSocial, which must finish before methods that
 * use mJavaClass without creating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;

public class NearByManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. PaymentSDK reads ChannelId through this, so it is null until this component
    /// has awoken.
    /// </summary>
    public static NearByManager Instance = null;

    /// <summary>
    /// Stays null until initChannelId runs. ChannelId turns null into an empty string.
    /// </summary>
    private string channelId = null;

    /// <summary>
    /// Receives a list of uids, each followed by a comma, or "" when nothing was found. Nearby and
    /// shake results share this handler, so whichever reply arrives first consumes it.
    /// </summary>
    public static Action<string> GetPlayerListHandler = null;
    public static Action<bool> CheckGpsStatusHandler = null;
    public static Action<bool> CheckCameraStatusHandler = null;
    public static Action<string> QrCodePageHandler = null;
    public static Action<string> GetInviteFriendAmountHandler = null;
    public static Action<string> SetInviteFriendHandler = null;

    private AndroidJavaClass mJavaClass = null;
    /// <summary>
    /// Maps each uid from the last nearby search to its distance label. getNearByResult clears it
    /// on every reply, and shake results never touch it.
    /// </summary>
    public static Dictionary<string, string> uidPos = new Dictionary<string, string>();

    /// <summary>
    /// Becomes true only after the Java init call has been made and the UUID request sent.
    /// </summary>
    public bool initComplete = false;

    void Awake()
    {
        NearByManager.Instance = this;
    }

    void Start()
    {
        InitSocial();
    }

    // Update is called once per frame
    void Update()
    {

    }
    void initChannelId()
    {
        // On the non-Google path, getCid calls PaymentSDK's Java class, so
        // PaymentSDK.initPaymentSDK must have run before this.
        channelId = PaymentSDK.getInstance.getCid();
        // The hook runs a deferred dialog action only when the channel is not in the delay-show
        // list and ShowBtUI is 0. Otherwise the action is dropped, not queued.
        SVDialog.DelayShowObj = (action) => 
        {
            if (!PaymentSDK.getInstance.IsCp_DelayShow() && GameCenter.Instance.ShowBtUI == 0)
            {
                action();
            }
        };
    }

    public void InitSocial()
    {
        initChannelId();
        mJavaClass = new AndroidJavaClass("com.dorteza.nearby.api.NearByAPI");
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Passes the current activity and an empty string to initAPI. The using blocks
                // release both JNI references once the call returns.
                mJavaClass.CallStatic("initAPI",activity,string.Empty);
            }
        }
        // The UUID arrives later, through handleUUID.
        getUUID();
        this.initComplete = true;
    }

    public void getNearBy(int index)
    {
        LtLog.Info("getNearBy start");
        mJavaClass = new AndroidJavaClass("com.dorteza.nearby.api.NearByAPI");
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The arguments are the index as text, "3", and the name of the method that
                // receives the reply. The 3 matches the cap of three players that getNearByResult
                // keeps.
                mJavaClass.CallStatic("showNearByPlayer", new String[] { index.ToString(), "3", "getNearByResult" });
            }
        }
    }
    public void getNearByResult(string result = null)
    {
        // Cleared before any parsing, so labels from an earlier search never survive an empty or
        // failed reply.
        uidPos.Clear();
        string data = string.Empty;
        // A null or empty reply skips parsing, and the handler gets "".
        if (result != null && !result.Equals(string.Empty))
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(result);
            if (dict == null || dict.Count == 0)
            {
                ToasterHelper.ShowInfoToaster("未搜索到附近的人");
                LtLog.Info("getNearByResult " + result);
                if (GetPlayerListHandler != null)
                {
                    GetPlayerListHandler(data);
                    GetPlayerListHandler = null;
                }
                return;
            }

            List<Dictionary<string, object>> dataList = dict.GetList<Dictionary<string, object>>("data");

            if (dict == null || dict.Count == 0)
            {
                ToasterHelper.ShowInfoToaster("未搜索到附近的人");
                LtLog.Info("getNearByResult " + result);
                if (GetPlayerListHandler != null)
                {
                    GetPlayerListHandler(data);
                    GetPlayerListHandler = null;
                }
                return;
            }

            // With more than three entries, random draws repeat until three distinct uids are
            // collected. uidPos doubles as the seen set, so a repeated draw does not advance i.
            if (dataList.Count > 3)
            {
                int i = 0;
                while (i < 3)
                {
                    int curIndex = UnityEngine.Random.Range(0, dataList.Count - 1);
                    Dictionary<string, object> temp = dataList[curIndex];
                    object tempUid;
                    temp.TryGetValue("uid", out tempUid);

                    if (uidPos.ContainsKey((tempUid as string)))
                    {
                        continue;
                    }
                    object tempPos;
                    temp.TryGetValue("distance", out tempPos);
                    int position = int.Parse(tempPos + String.Empty);
                    // Distances above 1000 become whole kilometres by integer division: 2500 gives
                    // "距离 2 公里". Exactly 1000 or less stays in metres: 800 gives "距离 800 米".
                    if (position > 1000)
                    {
                        uidPos.Add((tempUid as string), "距离 " + position / 1000 + " 公里");
                    }
                    else
                    {
                        uidPos.Add((tempUid as string), "距离 " + position + " 米");
                    }

                    // Builds a list such as "12,34,56," in the order the uids were drawn.
                    data += tempUid + ",";
                    i++;
                }
            }
            else
            {
                // Three or fewer entries are all kept, in reply order.
                foreach (Dictionary<string, object> dictTemp in dataList)
                {
                    object tempUid;
                    dictTemp.TryGetValue("uid", out tempUid);
                    object tempPos;
                    dictTemp.TryGetValue("distance", out tempPos);
                    int position = int.Parse(tempPos + String.Empty);
                    if (position > 1000)
                    {
                        uidPos.Add((tempUid as string), "距离 " + position / 1000 + " 公里");
                    }
                    else
                    {
                        uidPos.Add((tempUid as string), "距离 " + position + " 米");
                    }
                    data += tempUid + ",";
                }
            }

            // Drops the player's own uid together with its comma. If the own id is 34, "12,34,56,"
            // becomes "12,56,".
            string suidSelf = SocialNet.UserID.ToString() + ",";
            if (data.IndexOf(suidSelf) > -1)
            {
                data = data.Replace(suidSelf, string.Empty);
            }
        }
        LtLog.Info("getNearByResult " + result);
        // Runs the handler once and clears it, so the next search needs a fresh handler.
        if (GetPlayerListHandler != null)
        {
            GetPlayerListHandler(data);
            GetPlayerListHandler = null;
        }
    }

    void getUUID()
    {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the activity for the UUID and names handleUUID as the method that receives it.
        activity.Call("getUUID", new String[] { "handleUUID" });
    }

    void handleUUID(string str = "")
    {
        UnityEngine.Debug.Log("uuid : " + str);
        // A null reply is stored as an empty string under LtUuid.
        PlayerPrefs.SetString("LtUuid", (str==null)?string.Empty:str);
    }

    public void OpenQrCodePage()
    {
        mJavaClass.CallStatic("openQrCodePage", "qrCodePageCallback");
    }

    /// <summary>
    /// A null result leaves the handler in place for a later reply.
    /// </summary>
    private void qrCodePageCallback(string result)
    {
        if (QrCodePageHandler != null && result != null)
        {
            QrCodePageHandler(result);
            QrCodePageHandler = null;
        }
    }

    public void GetQrCodeFilePath()
    {
        string suid = SocialNet.UserID.ToString();
        string qrPath = PlayerPrefs.GetString("LtMyQrCodePath", string.Empty);
        // Does nothing when the user id text is empty or a path is already stored, so the path is
        // requested only until LtMyQrCodePath holds a value.
        if (suid.Equals(string.Empty) || !qrPath.Equals(string.Empty))
        {
            return;
        }
        mJavaClass.CallStatic("getQrCodeFilePath", suid, false, "getQrCodeFilePathCallback");
    }

    private void getQrCodeFilePathCallback(string path)
    {
        // Save writes the stored path to disk right away, so later runs skip the request.
        PlayerPrefs.SetString("LtMyQrCodePath", path);
        PlayerPrefs.Save();
    }


    public void GetShakePlayerList()
    {
        mJavaClass.CallStatic("getShakePlayerList", new String[] { "shakePlayerListCallback" });
    }

    /// <summary>
    /// Keeps the first three entries at most, in reply order, with no random choice and no distance
    /// labels. uidPos is left as it was.
    /// </summary>
    private void shakePlayerListCallback(string result = null)
    {
        string data = string.Empty;
        if (result != null && !result.Equals(string.Empty))
        {
            Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(result);
            List<Dictionary<string, object>> dataList = dict.GetList<Dictionary<string, object>>("data");
            for (int i = 0; i < 3 && i < dataList.Count; i++)
            {
                Dictionary<string, object> temp = dataList[i];
                object tempUid;
                temp.TryGetValue("uid", out tempUid);
                data += tempUid + ",";
            }
            string suidSelf = SocialNet.UserID.ToString() + ",";
            if (data.IndexOf(suidSelf) > -1)
            {
                data = data.Replace(suidSelf, string.Empty);
            }
        }

        if (GetPlayerListHandler != null)
        {
            GetPlayerListHandler(data);
            GetPlayerListHandler = null;
        }
    }

    public void SetInviteFriendUid(string fuid)
    {
        mJavaClass.CallStatic("setInviteFriendUid", fuid, "inviteFriendCallback");
    }

    private void inviteFriendCallback(string result)
    {
        if (SetInviteFriendHandler != null && result != null)
        {
            SetInviteFriendHandler(result);
            SetInviteFriendHandler = null;
        }
    }

    public void GetInviteFriendAmount()
    {
        mJavaClass.CallStatic("getInviteFriendAmount", "getInviteFriendAmountCallback");
    }

    private void getInviteFriendAmountCallback(string result)
    {
        if (GetInviteFriendAmountHandler != null && result != null)
        {
            GetInviteFriendAmountHandler(result);
            GetInviteFriendAmountHandler = null;
        }
    }

    public bool GpsStatus()
    {
        // Synchronous: the Java result comes back directly, unlike the handler-based checkGps.
        return this.mJavaClass.CallStatic<bool>("gpsStatus");
    }

    /// <summary>
    /// The handler gets true only for the exact string "true". Unlike the other reply methods, it
    /// is cleared even when the result is null.
    /// </summary>
    private void checkGps(string result)
    {
        if (CheckGpsStatusHandler != null)
        {
            CheckGpsStatusHandler(result != null && result.Equals("true"));
            CheckGpsStatusHandler = null;
        }
    }

    private void checkCamera(string result)
    {
        if (CheckCameraStatusHandler != null)
        {
            CheckCameraStatusHandler(result != null && result.Equals("true"));
            CheckCameraStatusHandler = null;
        }
    }

    public string ChannelId
    {
        get
        {
            if (channelId == null)
                return string.Empty;
            return channelId;
        }
    }

}
