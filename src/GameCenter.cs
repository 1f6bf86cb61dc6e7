/*
 * Connects the game to a native Android SDK, or to GMGSDK when GoogleSymble.isGoogle is set. Start
 * builds the Java class handles, and InitAPIT asks the native side to initialise and answer
 * through initCallback. initCallback then resolves the user ids in GetUid, refreshes the package
 * list and ends the init guard. packsCallback turns the server parameter dictionary into
 * month-card fields and many feature switches, and falls back to month-card values cached in
 * PlayerPrefs when no usable reply arrives. Other methods forward mail, web, ad, CD-key, rank and
 * log requests, grant rewards parsed from underscore-separated item strings, and replay stored
 * missed orders with a recovery dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using CYRINO.Dravalin;
using MiniJSON;
using UnityEngine.UI;

/// <summary>
/// A single MonoBehaviour holds every SDK handle and server-driven flag. Other code reaches it
/// through Instance, and each Start overwrites Instance, so with several copies in a scene the last
/// one started is the one used.
/// </summary>
public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Stays true until a server reply arrives; packsCallback then sets it to whether
    /// GeneralControl equals "0".
    /// </summary>
    public static bool isClear=true;

    /// <summary>
    /// Set in the inspector; IsCMCC returns false whenever this is off, whatever the payment
    /// channel is.
    /// </summary>
    public bool OpenMonthCardMobile;

    public enum CommonRankType
    {
        Android_China, 
        Android_GooglePlay,
        iOS_China,
        iOS_Aboard,
    }

    /// <summary>
    /// These integer values are what initLogT and sendLogT receive, so renumbering a member changes
    /// the log type sent to the native side.
    /// </summary>
    private enum LOGTYPE
    {
        DEATH = 1,
        CONSUME = 2,
        CHARGE = 3,
        OUTPUT = 5,
        SNAP = 6,
        CLICK = 7,
        PAGE = 8,
    }

    /// <summary>
    /// Stored as the strings "true" or "false" under the key spelled "isAborad". The getter also
    /// requires an iPhone player, so on Android it reads false even after being set to true.
    /// </summary>
    public static bool iOSAboard
    {
        get
        {
            System.String flagBool = PlayerPrefs.GetString("isAborad", "false");
            return flagBool.Equals("true") && Application.platform == RuntimePlatform.IPhonePlayer;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("isAborad", "true");
            }
            else
            {
                PlayerPrefs.SetString("isAborad", "false");
            }
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// This is only the inverse of GoogleSymble.isGoogle; AppId uses it to pick the domestic value.
    /// </summary>
    public static bool isAndroidDomestic
    {
        get { return !GoogleSymble.isGoogle; }
    }

    /// <summary>
    /// Returns false unconditionally; the server's value is kept separately in
    /// isSpecialUserFromServer.
    /// </summary>
    public bool IsSpecialUser
    {
        get { return false; }
    }

    /// <summary>
    /// Assigned in Start before any SDK work, so GetUid's call through GameCenter.Instance already
    /// resolves during the first initCallback.
    /// </summary>
    public static GameCenter Instance;//单例 
    /// <summary>
    /// Stays null until initCallback stores the init result; waitForInitApit and CheckStatus treat
    /// null as not answered yet, and only "1" counts as success.
    /// </summary>
    public  string status;     //初始化状态
    /// <summary>
    /// Holds the "param" object of the last package-list reply; packsCallback replaces it with an
    /// empty dictionary when no reply has supplied one.
    /// </summary>
    public  Dictionary<string, object> param;
    /// <summary>
    /// Single-use: cdkeyCallback invokes it once with true for status 1 and then clears it, so each
    /// exchange needs a fresh subscriber.
    /// </summary>
    public  Action<bool> ExchangeCDkeyCallback;//cdkey兑换回调
    public  Action<int> MailNeverReadAmountCallback;//邮箱回调
    /// <summary>
    /// Guards InitAPIT against re-entry. It is cleared either in initCallback or when WebRegist's
    /// registration completes.
    /// </summary>
    public  bool IsInitAPITing;///是否正在初始化api，
    /// <summary>
    /// The user id sent as SocialNet.UserID. On the native path it has 300000000 added to realUid
    /// when below that, and it is persisted under LtAddressKey.
    /// </summary>
    public  ulong joyId;
    public  bool webRegisting;//客户端boss是否正在注册
    public  bool isShowWXShare;
    /// <summary>
    /// The raw SDK uid, persisted under LtUid; GetUid treats a nonzero value as proof of an earlier
    /// lookup.
    /// </summary>
    public  ulong realUid;///中台uid
    /// <summary>
    /// Empty until GetUid sets it, either to the literal "token" when ids are restored from
    /// PlayerPrefs or to the native SDK token.
    /// </summary>
    public  string token = string.Empty;///(bugreport转发来的boss)中台token
    /// <summary>
    /// The four Java class handles are created only on the non-Google path in Start and stay null
    /// on Google builds.
    /// </summary>
    private AndroidJavaClass mJavaClass;
    private AndroidJavaClass mLogClass;
    private AndroidJavaClass mWXClass;

    private AndroidJavaClass mRankClass;
    private static AndroidJavaClass unityPlayer = null;
    private static AndroidJavaObject curActivity = null;
    /// <summary>
    /// The status field of the last parsed package-list reply; _status reports whether it was
    /// positive.
    /// </summary>
    private int statuss;//packsist 的status
    /// <summary>
    /// The first month card's state comes from IsMonthcardbuyed and MonthcardCollect in the reply.
    /// It is cached under MonthcardBuy as "days_flag" and reloaded from there when the server gives
    /// nothing.
    /// </summary>
    [HideInInspector]
    public bool isTodayGiftCanRecieve = false;
    [HideInInspector]
    public bool isMonthCardBuyed = false;

    [HideInInspector]
    public bool FriendComeBack_switchOn = false;
    [HideInInspector]
    public int theMonthCardLeftDay = 0;//月卡剩余天数

    /// <summary>
    /// The second card mirrors the first, using the keys ending in Cu and the cache key
    /// MonthcardBuy2.
    /// </summary>
    [HideInInspector]
    public bool isTodayGiftCanRecieve2 = false;
    [HideInInspector]
    public bool isMonthCardBuyed2 = false;
    [HideInInspector]
    public int theMonthCardLeftDay2 = 0;//月卡剩余天数

    [HideInInspector]
    public bool isTodayGiftCanRecieveMobile = false;

    [HideInInspector]
    public int  theMonthCardLeftDayMobile = 0;//月卡剩余天数
    /// <summary>
    /// Filled from the server key RandomControl, with 0 when absent.
    /// </summary>
    [HideInInspector]
    public int RandomControl = 0;

    [HideInInspector]
    public int isCode = 0;//CODE模式打开

    [HideInInspector]
    public bool IsShowCMMonthlyGift = false;//iscode模式

    /// <summary>
    /// Kept as a string; packsCallback copies the server's showRoleBuy value into it.
    /// </summary>
    public string showRoleBuyDialog = "true";//是否显示角色购买弹框

    /// <summary>
    /// Overwritten from the server key ShowBtUI, with 1 as the fallback.
    /// </summary>
    public int ShowBtUI=1;

    [HideInInspector]
    public string isShowUnicomGift = "false"; //是否显示联通月卡
    [HideInInspector]
    public string isShowMobileGift = "false"; //是否显示移动月卡
    [HideInInspector]
    public string ShowGiftsbox = string.Empty; //礼包开关
    [HideInInspector]
    public string Youlechang = "0"; //礼包开关
    /// <summary>
    /// The inverse of the server's SpecialControl: a server value of true stores false here.
    /// </summary>
    [HideInInspector]
    public bool isSpecialUserFromServer=true;

    /// <summary>
    /// Invoked at the end of every packsCallback and never cleared, so a subscriber fires again
    /// after each refresh, including the ones triggered by month-card claims.
    /// </summary>
    public Action packageRefreshCallBack;

    private ulong uid;
    private int score;

    /// <summary>
    /// These package identifiers are compared with Application.identifier by getDate and itunesID.
    /// </summary>
    public const string wholePeopleMarket = "com.lv.supermaket";
    public const string dreamMarket = "com.obbedor.dreammarket";
    public const string convenienceStore = "com.obbedor.simmarket";

    /// <summary>
    /// A "min,max" pair read by both InCMPriceRange overloads; for example, "6,30" accepts prices
    /// from 6 to 30 inclusive.
    /// </summary>
    [HideInInspector]
    public string monthGiftPriceRange = "0,0";//月卡价格区间最低与最高

    private string url = string.Empty;
    private int appId = 100046;
    private int channelId = 9000000;
    private int version = 8;
    public bool UseLocalTime = true;


	void Awake ()
    {
          
	}


    void Start()
    {
        // On Google builds the native bridge is skipped. status is cleared and initCallback runs
        // at once with "1", so CheckStatus becomes true immediately, and MissionOrders is
        // subscribed to missed-order events.
        Instance = this;
        if (GoogleSymble.isGoogle)//谷歌的相应操作
        {
            if (IsInitAPITing)
            {
                return;
            }
            status = null;
            initCallback("1");
            GMGSDK.OnGMGMissOrderEvent += MissionOrders;

            return;

        }
        // The current activity is kept in a static field because InitAPIT, ShareToWX and
        // checkWXShare each pass it to native calls.
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");


        mJavaClass = new AndroidJavaClass("com.dorteza.gamecenter.sdk.offline.api.SdkAPI");
        mLogClass = new AndroidJavaClass("com.dorteza.gamecenter.sdk.offline.api.LogAPI"); 
        mWXClass = new AndroidJavaClass("com.dorteza.wxsdk.api.WXApi");
        mRankClass = new AndroidJavaClass("com.dorteza.gamecenter.sdk.offline.api.RankAPI");
        
        if (mRankClass != null)
        {
            LtLog.Info("mRankClass init success");
        }
        else
        {
            LtLog.Info("mRankClass init failed");
        }
        
        


        // InitAPIT starts an asynchronous init, while the WeChat share switch is read only once
        // here and cached for later use.
        InitAPIT();
        //初始化一次分享开关
        isShowWXShare = checkWXShare();
    }
  


    void Update()
    {
    }

    public void InitAPIT()
    {
        // A second call made while an init is pending returns silently; Google builds never use
        // this native init at all.
        if (IsInitAPITing)
        {
            return;
        }
        if(GoogleSymble.isGoogle)
        {
            return;
        }

        IsInitAPITing = true;
        // status is reset to null so that Register callers wait for this init's answer rather than
        // an older one.
        status = null;
        // The last argument names the method the native side is expected to call with the result
        // string.
        mJavaClass.CallStatic("initAPIT", curActivity, 100046, "initCallback");
      
    }

    void initCallback(string str)
    {
        // On the native path a prefab is spawned when the payment SDK reports IsUnicom or the
        // channel id equals "2000000".
        if(!GoogleSymble.isGoogle)
        {
            if (PaymentSDK.getInstance.IsUnicom() || NearByManager.Instance.ChannelId.Equals("2000000"))
        {
            Debug.Log("cid" + NearByManager.Instance.ChannelId);//联通显示
            GameObject BR = Instantiate(Resources.Load("Perfab_Mine_old/Barongbachi")) as GameObject;
            BR.transform.localPosition = new Vector3(5.5f, 5f, -10f);

        }
        Debug.Log("Uni : " + PaymentSDK.getInstance.IsUnicom());
        Debug.Log("cid : " + NearByManager.Instance.ChannelId);
        }

        // Storing the string releases any coroutine waiting in waitForInitApit, whether or not
        // init succeeded.
        status = str;

        // Ids are resolved first and the package list is refreshed after them; on Google builds
        // getPacksList answers synchronously.
        GetUid();




        getPacksList();                                       //这里也会获取月卡与剩余天数
        if (!GoogleSymble.isGoogle)
        {
            NearByManager.Instance.GetQrCodeFilePath();
        }



        // IsWebRegisted returns true, so the else branch runs and clears IsInitAPITing right here.
        if (!IsWebRegisted())
        {
            WebRegist();
        }
        else
        {
            IsInitAPITing = false;
        }
    }




    /// <summary>
    /// 获取底层uid，并且转为Zdk的Uid(8位数)
    /// </summary>
    public void GetUid()
    {
        // The "-1" default fails ulong.TryParse and leaves 0, so on a fresh install neither early
        // return below matches.
        ulong.TryParse(PlayerPrefs.GetString("LtUid","-1"), out realUid);
        ulong.TryParse(PlayerPrefs.GetString("LtAddressKey", "-1"), out joyId);

        // A stored joyId above 300000000 with a nonzero realUid means an earlier run completed the
        // lookup. In that case the ids are reused, token becomes the literal "token", and no
        // registration log or PlayerPrefs write happens.
        if((joyId>300000000)&&(realUid>0))
        {
            SocialNet.UserID = joyId;
            token = "token";
            // The token value is logged only when it is empty; otherwise "***" is printed in its
            // place.
            LtLog.Info("net", "GameCenter GetUid1: uid=" + realUid + ", joyId=" + joyId + ", token=" + (string.IsNullOrEmpty(token) ? token : "***"));
            return;
        }

        if (GoogleSymble.isGoogle && realUid > 0)
        {
            SocialNet.UserID = realUid;
            token = "token";
            LtLog.Info("net", "GameCenter GetUid1: uid=" + realUid + ", joyId=" + joyId + ", token=" + (string.IsNullOrEmpty(token) ? token : "***"));
            return;
        }



        LtLog.Info("net", "GameCenter GetUid2: uid=" + realUid + ", joyId=" + joyId + ", token=" + (string.IsNullOrEmpty(token) ? token : "***"));
        // Inside this branch isGoogle is true, so the offset below is not applied and joyId ends
        // up equal to the SDK uid.
        if (GoogleSymble.isGoogle)
        {
            String uidGp = GMGSDK.user.getUid();
            if (!String.IsNullOrEmpty(uidGp))
            {
                ulong.TryParse(uidGp, out realUid);
                joyId = realUid;
                if (joyId < 300000000 && (!GoogleSymble.isGoogle))
                {
                    joyId = joyId + 300000000;
                }
            }
        }
        else
        {
            // A native uid below 300000000 is offset; for example, 12345 becomes 300012345. That
            // is also what lets the check at the top recognise the stored id on the next launch.
            String uid = mJavaClass.CallStatic<String>("getUid");
            if (!String.IsNullOrEmpty(uid))
            {
                ulong.TryParse(uid, out realUid);
                joyId = realUid;
                if (joyId < 300000000)
                {
                    joyId = joyId + 300000000;//这里是为了跟谷歌的aid区分
                }
                // The token is requested only when a uid came back; otherwise it keeps its
                // previous value.
                token = mJavaClass.CallStatic<String>("getToken");             
            }
        }

        // This flag is set even when no uid was obtained, because the lookup result is not checked
        // here.
        PlayerPrefs.SetInt("LTServerRegister", 1);

        LtLog.Info("net", "GameCenter GetUid3: uid=" + realUid + ", joyId=" + joyId + ", token=" + (string.IsNullOrEmpty(token) ? token : "***"));
        SocialNet.UserID = joyId;


        // The registration date comes from UnbiasedTime rather than the device clock. It is sent
        // as a page-type log, which SendPageTypeLog skips on Google builds.
        var registDate = UnbiasedTime.Instance.Now().ToString("yyyy-MM-dd");

        GameCenter.Instance.SendPageTypeLog(2, 5.ToString(), "注册时间:" + registDate, string.Empty);

        // The ids are saved even when both are 0, so the next launch falls through to the lookup
        // again.
        PlayerPrefs.SetString("LtAddressKey", joyId.ToString());
        PlayerPrefs.SetString("LtUid", realUid.ToString());

        PlayerPrefs.Save();


        // Clearing this makes NeedOpenNetModule return false on Google builds from the next read
        // onward.
        PlayerPrefs.SetInt("needOpenNetModule", 0);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Non-Google builds always get true. Google builds read a default of 1, so the result is true
    /// until GetUid has run a lookup once.
    /// </summary>
    public static bool NeedOpenNetModule
    {
        get
        {
            if (GoogleSymble.isGoogle)
            {
                return (PlayerPrefs.GetInt("needOpenNetModule",1)==1);
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Returns true unconditionally, which means initCallback never calls WebRegist itself.
    /// </summary>
    public bool IsWebRegisted()
    {
        return true;
    }

    /// <summary>
    /// BOSS注册
    /// </summary>
    public void WebRegist(Action call = null)
    {
     
        // While a registration is running, any further caller has its callback run at once instead
        // of waiting for the running one.
        if (webRegisting)
        {
            if (call != null)
            {
                call();
            }
            return;
        }
        webRegisting = true;
        // Completion clears both webRegisting and IsInitAPITing, so it also ends an init that
        // InitAPIT started.
        GameRegister.PlayerRegister(() =>
        {
            webRegisting = false;
            IsInitAPITing = false;
            if (call != null)
            {
                call();
            }
            return;
        });
    }

    /// <summary>
    /// IdAndToken是否已经初始化
    /// </summary>
    /// <returns></returns>
    public bool IsJoyIdTokenValide()
    {
        // Only string.Empty is rejected, so a null token returned by getToken still passes when
        // joyId is nonzero.
        return joyId > 0 && token != string.Empty;
    }

    /// <summary>
    /// 检查Wifi网路是否开着，打开Wifi设置界面
    /// </summary>
    /// <returns></returns>
    public bool ShowWifiSettingPage()
    {
        // Returns true regardless of what the native call does.
        mJavaClass.CallStatic("showWifiSettingPage");
        return true;
    }


    /// <summary>
    /// 确保注册了Zdk  [已初始化]
    /// </summary>
    public void Register(System.Action acion)
    {
        // The action runs once initCallback has stored any status, failures included, so callers
        // that need success must test CheckStatus.
        StartCoroutine(waitForInitApit(acion));
    }
    IEnumerator waitForInitApit(System.Action acion)
    {
        // Polls once per frame; if init never answers, the coroutine waits forever and the action
        // never runs.
        while (status == null)
        {
            yield return null;
        }
        if (acion != null)
        {
            acion();
        }
    }
    /// <summary>
    /// 检查初始化是否成功子线程准备
    /// </summary>
    public bool CheckStatus()
    {
        // Succeeds only for the exact string "1"; null and any other result count as failure.
        return status != null && status.Equals("1");
    }

    /// <summary>
    /// 获取包列表(强制获取)，判断月卡是否已经购买
    /// </summary>
    void getPacksList()
    {
        // Google builds make no request; packsCallback is called immediately with an empty string.
        if(GoogleSymble.isGoogle)
        {
            packsCallback(string.Empty);
            
            return;
        }

            // The native side fetches the list and replies by calling packsCallback by name.
            mJavaClass.CallStatic("getPacksListT", "packsCallback");

    }
    /// <summary>
    /// The game id is chosen from the bundle identifier, and Google builds override it. The body is
    /// passed to packsCallback only when the request ends without an error.
    /// </summary>
    IEnumerator getDate()
    {
        int Game_ID = 5065;
        if (Application.identifier.Equals(wholePeopleMarket))
        {
            Game_ID = 5065;
        }
        if (Application.identifier.Equals (convenienceStore))
        {
            Game_ID = 120009;
        }

        if (GoogleSymble.isGoogle)
        {
            Game_ID = 100046;
        }
        // The WWW request is polled each frame until isDone.
        WWW url = new WWW("http://packs-manager.example:8100/bigbear/getPacksList/?app_id=" + Game_ID + "&channel_id=8000000");
        while (!url.isDone)
        {
            yield return url;
        }
        if (String.IsNullOrEmpty(url.error))
        {
            String str = url.text;
            packsCallback(str);
        }

    }
    //是否需要刷新
    public bool _status
    {
        // True when the last reply's status was positive; statuss starts at 0, so this reads false
        // before any reply.
        get
        {
            return statuss > 0;
        }
    }
    private void packsCallback(string param)
    {
        LtLog.Info("packsCallback" + param);
        Dictionary<string, object> dict = null;
        // A null reply skips parsing and takes the cache-only branch further down.
        if (param != null)
        {
            dict = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(param) as Dictionary<string, object>;
        }
        if (dict != null)
        {
            //获取失败 需要刷新你的月卡信息
            statuss = dict.GetOrDefault("status", 0);
            if ((!GoogleSymble.isGoogle) && statuss == 0)
            {
                // The cache format is "days_flag"; for example, "25_1" gives 25 days left, a
                // bought card, and today's gift available. "_"[0] is just the character '_'.
                string[] monthCard = PlayerPrefs.GetString("MonthcardBuy", "0_0").Split("_"[0]);

                theMonthCardLeftDay = int.Parse(monthCard[0]);
                isMonthCardBuyed = theMonthCardLeftDay > 0;
                isTodayGiftCanRecieve = int.Parse(monthCard[1]) > 0;

                string[] monthCard2 = PlayerPrefs.GetString("MonthcardBuy2", "0_0").Split('_');//联通月卡
                theMonthCardLeftDay2 = int.Parse(monthCard2[0]);
                isMonthCardBuyed2 = theMonthCardLeftDay2 > 0;
                isTodayGiftCanRecieve2 = int.Parse(monthCard2[1]) > 0;


            }
            else
            {
                // Fresh values are read with a typed fallback as the third argument of each
                // getServerParams call. The month-card results are written back to the cache for
                // the offline branches.
                this.param = dict.GetDictionary("param");
                String count = GMGSDKAssist.getServerParams(this.param, "commentCount", "-1");
                PlayerPrefs.SetString("commentCount", count);

                theMonthCardLeftDay = GMGSDKAssist.getServerParams(this.param, "IsMonthcardbuyed", 0);
                isMonthCardBuyed = theMonthCardLeftDay > 0;
                isTodayGiftCanRecieve = GMGSDKAssist.getServerParams(this.param, "MonthcardCollect", false);
                PlayerPrefs.SetString("MonthcardBuy", theMonthCardLeftDay + "_" + (isTodayGiftCanRecieve ? 1 : 0));


                theMonthCardLeftDay2 = GMGSDKAssist.getServerParams(this.param, "IsMonthcardbuyedCu", 0);
                isMonthCardBuyed2 = theMonthCardLeftDay2 > 0;
                isTodayGiftCanRecieve2 = GMGSDKAssist.getServerParams(this.param, "MonthcardCollectCu", false);
                PlayerPrefs.SetString("MonthcardBuy2", theMonthCardLeftDay2 + "_" + (isTodayGiftCanRecieve2 ? 1 : 0));


                FriendComeBack_switchOn = GMGSDKAssist.getServerParams(this.param, "comeBackFromFriend", false);
                ShowBtUI = GMGSDKAssist.getServerParams(this.param, "ShowBtUI", 1);
                showRoleBuyDialog = GMGSDKAssist.getServerParams(this.param, "showRoleBuy", "true");
                isShowUnicomGift = GMGSDKAssist.getServerParams(this.param, "isShowUnicomGift", "false");
                RandomControl = GMGSDKAssist.getServerParams(this.param, "RandomControl", 0);
                isCode = GMGSDKAssist.getServerParams(this.param, "iscode", 0);
                ShowGiftsbox = GMGSDKAssist.getServerParams(this.param, "ShowGiftsbox", string.Empty);
                String GeneralControl = GMGSDKAssist.getServerParams(this.param, "GeneralControl", "0");
                Youlechang = GMGSDKAssist.getServerParams(this.param, "Youlechang", "0");

                // True only when GeneralControl is exactly "0"; with no key present the fallback
                // "0" makes it true.
                isClear =  GeneralControl.Equals("0");

                // Ratios arrive as whole percentages and are scaled to fractions: 75 becomes 0.75,
                // and the fallback 100 gives 1.0.
                GameQuit.ratio = GMGSDKAssist.getServerParams(this.param, "GameQuitRatio", 100) * 1.0F/100;//小于或等于
                GameContinue.ratio = GMGSDKAssist.getServerParams(this.param, "GameContinueRatio", 100) * 1.0F / 100;//小于或等于
                CatchCow.ratio = GMGSDKAssist.getServerParams(this.param, "CatchCowRatio", 100) * 1.0F / 100;
                // The server value is inverted, so a SpecialControl of false marks the user as
                // special.
                isSpecialUserFromServer = (!GMGSDKAssist.getServerParams(this.param, "SpecialControl", true));


                // True only when the server integer equals 1.
                IsShowCMMonthlyGift = (GMGSDKAssist.getServerParams(this.param, "IsShowCMMonthlyGift", 0).Equals(1)) ? true : false;

                monthGiftPriceRange= GMGSDKAssist.getServerParams(this.param, "monthGiftPriceRange", "0,0");

                // These overwrite the field defaults of 2 and 200 whenever a reply reaches this
                // branch.
                video_reward_key = GMGSDKAssist.getServerParams (this.param, "video_reward_key", 2);
                video_reward_coin = GMGSDKAssist.getServerParams (this.param, "video_reward_coin", 200);
            }


        }
        else//参数大量用本地
        {
            // With no dictionary at all, both month cards are rebuilt from the "days_flag" cache
            // strings.
            string[] monthCard = PlayerPrefs.GetString("MonthcardBuy", "0_0").Split("_"[0]);

            theMonthCardLeftDay = int.Parse(monthCard[0]);
            isMonthCardBuyed = theMonthCardLeftDay > 0;
            isTodayGiftCanRecieve = int.Parse(monthCard[1]) > 0;

            string[] monthCard2 = PlayerPrefs.GetString("MonthcardBuy2", "0_0").Split('_');//联通月卡
            theMonthCardLeftDay2 = int.Parse(monthCard2[0]);
            isMonthCardBuyed2 = theMonthCardLeftDay2 > 0;
            isTodayGiftCanRecieve2 = int.Parse(monthCard2[1]) > 0;
        }
        // Runs while no reply has filled param, which covers the status-0 branch on a first run
        // and Google replies without a "param" object. It installs an empty dictionary so later
        // readers never see null, and reloads both cards from the cache.
        if (this.param == null)
        {
            this.param = new Dictionary<string, object>();

            string[] monthCard = PlayerPrefs.GetString("MonthcardBuy", "0_0").Split("_"[0]);

            theMonthCardLeftDay = int.Parse(monthCard[0]);
            isMonthCardBuyed = theMonthCardLeftDay > 0;
            isTodayGiftCanRecieve = int.Parse(monthCard[1]) > 0;

            string[] monthCard2 = PlayerPrefs.GetString("MonthcardBuy2", "0_0").Split('_');//联通月卡
            theMonthCardLeftDay2 = int.Parse(monthCard2[0]);
            isMonthCardBuyed2 = theMonthCardLeftDay2 > 0;
            isTodayGiftCanRecieve2 = int.Parse(monthCard2[1]) > 0;
        }

        // Listeners hear about every refresh, whichever branch supplied the values.
        if (packageRefreshCallBack != null)
        {
            LtLog.Error("rrr");
            packageRefreshCallBack();
        }
    }

    /// <summary>
    /// 领取每日月卡
    /// </summary>
    public void ReceiveTodayMonthCard()
    {
            // The reply arrives at ReceiveCallBack, which refetches the package list so the
            // month-card fields pick up the claim.
            mJavaClass.CallStatic("commonMethodT", "game/getVipReward", string.Empty, "ReceiveCallBack");    //月卡领取
    }


    /// <summary>
    /// Claims the second card through its own endpoint and reuses the same refresh callback.
    /// </summary>
    public void ReceiveTodayMonthCard2()
    {
        mJavaClass.CallStatic("commonMethodT", "game/getVipRewardCu", string.Empty, "ReceiveCallBack");    //月卡领取
    }

    /// <summary>
    /// 领取后刷新
    /// </summary>
    void ReceiveCallBack()
    {
        // A claim carries no data to parse, so the fields are refreshed by refetching the whole
        // package list.
        getPacksList();
    }

    /// <summary>
    /// The param string is only logged; the refresh is the same as ReceiveCallBack.
    /// </summary>
    public void ReceiveCallBacks(string param)
    {
        Debug.Log("Param datas:" + param);
        getPacksList();
    }
    #region CDKEY兑码
    /// <summary>
    /// CDKEY 兑换
    /// </summary>
    /// <param name="cdkey"></param>
    public void ExchangeCDKey(string cdkey)
    {
        // Both paths end in cdkeyCallback. On Google, cdkey_GP_Callback discards the reward list
        // and forwards only the message JSON.
        if(GoogleSymble.isGoogle)
        {
            GMGSDK.user.getCDKey(cdkey, cdkey_GP_Callback);
            return;
        }
        mJavaClass.CallStatic("getCDKeyT", cdkey, "cdkeyCallback");
    }


    /// <summary>
    /// The GRewardItem list is ignored because rewards are read again from the message's "data"
    /// field.
    /// </summary>
    private void cdkey_GP_Callback(string message,List<GRewardItem>item)
    {
        Debug.Log("message:" + message);
        cdkeyCallback(message);
    }

    /// <summary>
    /// Expects JSON with a status and, on success, a "data" list of reward strings.
    /// </summary>
    private void cdkeyCallback(string message)
    {
        LtLog.Info("message:" + message);
        Dictionary<string, object> dict = null;
        if (message != null)
        {
            dict = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
        }
        // A null or unparsable message leaves status at 0, which grants nothing and reports
        // failure.
        int status = 0;
        if (dict != null)
        {
            status = dict.GetOrDefault("status", 0);
        }
        LtLog.Info("status:" + status);

        //  兑换CDKEY的物品奖励
        if (status == 1)
        {
            // 奖励物品字符串
            List<string> dataList = dict.GetList<string>("data");
            // Each entry has at least three underscore-separated fields, with the item id second
            // and the amount third.
            DooberReward(dataList);
        }

        // The subscriber is told only whether status was 1 and is then cleared.
        if (ExchangeCDkeyCallback != null)
        {
            ExchangeCDkeyCallback(status == 1);
            ExchangeCDkeyCallback = null;
        }
    }
    #endregion
    #region 邮箱
    /// <summary>
    /// 点击进入邮箱
    /// </summary>
    public void ShowEmailPage()
    {
        // Google builds open the SDK mail dialog and send none of the player stats below.
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.user.showMailDialog();
            return;
        }
        // These six stat calls, covering level, daily and total charge, friend count, currency
        // string and unlocked icon ids, run before the native mail, web, ad and activity pages.
        mJavaClass.CallStatic("setPlayerLevel", SVLevelManager.CurLevel);//添加到统计信息中

        mJavaClass.CallStatic("setPlayerDayCharge", IAPManager_New.Instance.GetDayCharge());//日充值

        mJavaClass.CallStatic("setPlayerTotalPrice", PlayerPrefs.GetInt("LtRecharge", 0));//总充值

        mJavaClass.CallStatic("setPlayerScore", getFriendAmount());//好友个数
        mJavaClass.CallStatic("setPlayerDropCount", getDropCount());//currency
        mJavaClass.CallStatic("setPlayerData", getHasRole());//金猪
        
        // The native page opens after the stats are set, so it sees the current values.
        mJavaClass.CallStatic("getMailPage");
    }



    /// <summary>
    /// 领取邮件后处理骏付回调字符串
    /// </summary> 
    void addUserItem(string message)
    {
        // Mail attachments are granted through giveUserReward using its "data" comma list.
        giveUserReward (message);
    }
    /// <summary>
    /// 获取邮箱邮件数量红点回调
    /// </summary>
    public void GetNeverReadMailNum()
    {
        // The count is fetched synchronously; unlike the CD-key callback, the subscriber is kept
        // after use.
        int count = 0;
        if (GoogleSymble.isGoogle)
        {
            count = GMGSDK.user.getNeverReadMailNum();
        }
        else
        {
            count = mJavaClass.CallStatic<int>("getNeverReadMailNum");
        }      
        // With no subscriber the count is read and discarded.
        if (MailNeverReadAmountCallback != null)
        {
            MailNeverReadAmountCallback(count);
        }
    }

    #endregion 
    #region WEB
    /// <summary>
    /// 游戏充值页面
    /// </summary>
    public void ShowWebPage()
    {
        // There is no Google branch here, so this uses mJavaClass directly.
        mJavaClass.CallStatic("setPlayerLevel", SVLevelManager.CurLevel);//添加到统计信息中

         mJavaClass.CallStatic("setPlayerDayCharge", IAPManager_New.Instance.GetDayCharge());//日充值

        mJavaClass.CallStatic("setPlayerTotalPrice", PlayerPrefs.GetInt("LtRecharge", 0));//总充值

        mJavaClass.CallStatic("setPlayerScore", getFriendAmount());//好友个数
        mJavaClass.CallStatic("setPlayerDropCount", getDropCount());//currency
        mJavaClass.CallStatic("setPlayerData", getHasRole());//金猪
        
          // Passes the value stored under SocialNet.playerKey, or "-1" when nothing is stored.
          mJavaClass.CallStatic("showWebPage", PlayerPrefs.GetString(SocialNet.playerKey, "-1"));//原始数据
     
    }
    #endregion

    #region 广告
    /// <summary>
    /// Google builds open the SDK ad page without sending player stats.
    /// </summary>
    public void ShowAdPage()
    {
        if (GoogleSymble.isGoogle)
        {
            
            GMGSDK.user.getAdPage();
            return;
        }

        mJavaClass.CallStatic("setPlayerLevel", SVLevelManager.CurLevel);//添加到统计信息中
        
        mJavaClass.CallStatic("setPlayerDayCharge",IAPManager_New.Instance.GetDayCharge());//日充值
        
        mJavaClass.CallStatic("setPlayerTotalPrice",PlayerPrefs.GetInt("LtRecharge",0));//总充值

        mJavaClass.CallStatic("setPlayerScore",getFriendAmount());//好友个数
        mJavaClass.CallStatic("setPlayerDropCount",getDropCount());//currency
        mJavaClass.CallStatic("setPlayerData", getHasRole());//金猪
        mJavaClass.CallStatic("getAdPage");

    }
    #endregion




    #region 活动
    /// <summary>
    /// 点击活动面板回调
    /// </summary>
    public void ShowActivityPage()
    {      
        mJavaClass.CallStatic("setPlayerLevel", SVLevelManager.CurLevel);//添加到统计信息中

        mJavaClass.CallStatic("setPlayerDayCharge", IAPManager_New.Instance.GetDayCharge());//日充值

        mJavaClass.CallStatic("setPlayerTotalPrice", PlayerPrefs.GetInt("LtRecharge", 0));//总充值

        mJavaClass.CallStatic("setPlayerScore", getFriendAmount());//好友个数
        mJavaClass.CallStatic("setPlayerDropCount", getDropCount());//currency
        mJavaClass.CallStatic("setPlayerData", getHasRole());//金猪

        // The bool the native method returns is discarded.
        mJavaClass.CallStatic<bool>("getActivityPage");
    }
    #endregion
    #region 游服充值接口回调
    /// <summary>
    /// 三方充值回调，不需要验证支付是否成功，回调成功即发放物品
    /// </summary>
    void discount(string message)
    {
        //在线充值：	{"chargeId":322,"data":"coin_10_1,vip_5_1"}		进行支付，成功后将并发data里的物品
        Dictionary<string, object> dict = null;
        // Only a positive chargeId starts a payment; a missing key yields -1, and then nothing
        // happens.
        if (message != null)
        {
            dict = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
        }
        if (dict != null)
        {
            int chargeId = dict.GetOrDefault("chargeId", -1);
            if (chargeId > 0)
            {
                // Assigning the static PaymentCallback replaces any handler set earlier, so only
                // the latest discount's items are granted.
                PaymentSDK.getInstance.doCharge(chargeId, 52);
                PaymentUnityManager.PaymentCallback = delegate()
                {

                    ToasterHelper.ShowInfoToaster("支付成功！");
                    // data is split on commas, and each entry is passed to addInventory with the
                    // reason "Discount".
                    string[] coins = dict.GetOrDefault("data", string.Empty).Split(',');

                    foreach (string coin in coins)
                    {
                        addInventory(coin,"Discount");
                    }
                };
            }
        }


    }

    /// <summary>
    /// A missing "data" key gives one empty entry; addInventory skips it but still saves the user
    /// blob.
    /// </summary>
    void giveUserReward(string message)        //邮箱奖励
    {
        Dictionary<string, object> dict = null;
        if (message != null)
        {
            dict = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
        }
        if (dict != null)
        {
            // Each comma-separated entry is granted with the reason GiveUserReward_Add.
            string[] coins = dict.GetOrDefault("data", string.Empty).Split(',');
            foreach (string coin in coins)
            {
                addInventory(coin, "GiveUserReward_Add");
            }
        }
    }
    /// <summary>
    /// Removal entries use a two-field "itemId_count" format, unlike the three-field format the add
    /// paths expect.
    /// </summary>
    void reduceUserItems(string message)
    {
        if (message == null)
        {
            return;
        }
        string[] strs = message.Split(',');

        foreach (string str in strs)
        {
            string[] datas = str.Split('_');
            // Entries with fewer than two fields are skipped; numbers that fail to parse become 0.
            if (datas.Length >= 2)
            {
                int id = 0;
                Int32.TryParse(datas[0], out id);
                int num = 0;
                Int32.TryParse(datas[1], out num);
                Items item = null;
                // An unknown item id leaves item null, so that entry removes nothing.
                IAPManager_New.Instance.ItemsList.TryGetValue(id, out item);
                if (item != null)
                {
                    InventoryHelper.Currency.Remove(item.id, num,"GiveUserReward_Remove");
                }
            }
        }
    }
    //向游戏内物品中添加物品(string)
    void addInventory(string data,string reason)
    {
        // Uses the "prefix_itemId_amount" format; for example, "coin_10_1" looks up item id 10
        // with amount 1.
        string[] datas = data.Split('_');
        // Shorter entries grant nothing, but the save at the end still runs.
        if (datas.Length >= 3)
        {
            int itemId = 0;
            Int32.TryParse(datas[1], out itemId);
            int amount = 0;
            Int32.TryParse(datas[2], out amount);
            Items item = null;

            IAPManager_New.Instance.ItemsList.TryGetValue(itemId, out item);

            if (item != null)
            {
                // A buyrole id unlocks the role whose numeric id follows the prefix; for example,
                // "buyrole3" unlocks role 3. The amount is ignored.
                if (item.id.StartsWith("buyrole"))
                {
                    List<Role> roles = JueseDataManager.GetRoleList();
                    foreach (Role rl in roles)
                    {
                        if (rl.id == int.Parse(item.id.Replace("buyrole", string.Empty)))
                            rl.IsLock = false;
                    }
                }
                else if (item.id.Equals("levelup"))//直接升级
                {
                    //当前经验
                    int curXpCount = SVLevelManager.XPCount;

                    // levelup grants exactly the XP missing for the next level. With requirements
                    // of 100 for the current level and 250 for the next and XPCount 180: curXp =
                    // 80, needXp = 250 - 100 - 80 = 70, so XP reaches 250.
                    int curLevel = SVLevelManager.CurLevel;

                    ProtoLevel curProtoLevel = SVProtoDatabase.GetProtoLevelForLevel(curLevel);

                    ProtoLevel nextProtoLevel = SVProtoDatabase.GetProtoLevelForLevel(curLevel + 1);

                    //计算升级需要的经验
                    int curXp = curXpCount - curProtoLevel.xpRequirement;
                    int needXp = nextProtoLevel.xpRequirement - curProtoLevel.xpRequirement - curXp;

                    InventoryHelper.Currency.Add("xp", needXp, string.Empty, false);
                }
                else
                {
                    // Any other item id is added with the given amount and reason.
                    InventoryHelper.Currency.Add(item.id, amount, reason,false);
                }
            }
        }
        // The blob is saved after every call, even when nothing was granted.
        SVGameManager.Instance.SaveUserBlob(true, false);//骏付添加超链接物品id,type
    }
    /// <summary>
    /// Unlike addInventory, this grants rewards as on-screen doobers. Role unlocks act on pets, and
    /// icon unlocks still fall through to be shown as rewards.
    /// </summary>
    void DooberReward(List<string> dataList)
    {
        if(dataList==null)
        {
            return;
        }
        Dictionary<string, int> rewards = new Dictionary<string, int>();
        LtLog.Info("dataListCount:" + dataList.Count);
        foreach (string str in dataList)
        {
            string[] datas = str.Split('_');
            // Entries with fewer than three fields, unknown item ids and the literal id "null" are
            // all skipped.
            if (datas.Length < 3)
            {
                continue;
            }

            int itemId = 0;
            Int32.TryParse(datas[1], out itemId);       //奖励id

            int amount = 0;
            Int32.TryParse(datas[2], out amount); //奖励数量

            Items item = null;
            IAPManager_New.Instance.ItemsList.TryGetValue(itemId, out item);

            if (item == null)
            {
                continue;
            }

            if (item.id != "null")      //吧reward数据往后移了
            {
                // buyrole unlocks the pet whose id follows the prefix and shows no doober for it.
                if (item.id.StartsWith("buyrole"))        //解锁角色
                {
                    Dictionary<int, Pet> petDic = PetManager.allPetList;
                    LtLog.Info("petDicCount" + petDic.Count);
                    foreach (Pet pet in petDic.Values)
                    {
                        if (pet.id == int.Parse(item.id.Replace("buyrole", string.Empty)))
                        {
                            LtLog.Info("unlockName:" + pet.name);
                            pet.IsLock = false;
                        }
                    }

                    continue;
                }
                else if (item.id.Equals("levelup"))                           //直接升级
                {
                    int curXpCount = SVLevelManager.XPCount;
                    int curLevel = SVLevelManager.CurLevel;
                    ProtoLevel curProtoLevel = SVProtoDatabase.GetProtoLevelForLevel(curLevel);
                    ProtoLevel nextProtoLevel = SVProtoDatabase.GetProtoLevelForLevel(curLevel + 1);
                    int curXp = curXpCount - curProtoLevel.xpRequirement;
                    int needXp = nextProtoLevel.xpRequirement - curProtoLevel.xpRequirement - curXp;
                    InventoryHelper.Currency.Add("xp", needXp, string.Empty, false);
                    continue;
                }
                else if (item.id.StartsWith("icon"))
                {
                    // An icon id unlocks the matching icon, then still falls through to
                    // rewards.Add so it is displayed.
                    Dictionary<int, Icon> icons = IconManager.allIconList;
                    foreach (Icon currency in icons.Values)
                    {
                        if (currency.id == int.Parse(item.id.Replace("icon", string.Empty)))
                            currency.IsLock = false;
                    }
                }
                // Dictionary.Add throws if two entries resolve to the same item id.
                rewards.Add(item.id, amount);
            }
        }

        // Placement: a single reward sits at x 0, two sit at x -0.25 and 0.25, and three or more
        // get a random x in [-0.5, 0.5), all at z -2.
        Vector3 loc = new Vector3(0, 0, -2);
        int index = 0;
        foreach (KeyValuePair<string, int> item in rewards)
        {
            if (rewards.Count == 1)
            {
                loc = new Vector3(0, 0, -2);
            }
            else if (rewards.Count == 2)
            {
                loc = new Vector3(-0.25f + index*0.5f, 0, -2);
            }
            else
            {
                loc = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0, -2);
            }
            // index is also passed to the creation call, so the doobers are told their position in
            // the set.
            SVDoober doober = SVUIManager.Instance.CreateDooberForResource(item.Key, item.Value, loc, 0, index,true).GetComponent<SVDoober>();
            doober.inStoreBuy = false;
            doober.inMarketHud = true;
            doober.transform.position = loc;
            doober.PauseTime = 1;
            doober.DisperseOnMap = false;
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;//语言

            index++;
        }

        SVGameManager.Instance.SaveUserBlob(true, false);//骏付添加超链接物品id,type
    }

    /// <summary>
    /// Builds "id_count_1" triples joined by commas; for example, VIP level 3, 500 coins and 2 keys
    /// give "vipId_3_1,coinId_500_1,keyId_2_1".
    /// </summary>
    string getDropCount()
    {
        string vip = string.Format("{0}_{1}_1", getItemIdByName("vip"), PlayerPrefs.GetInt("LtVip", 0));
        string coin = string.Format("{0}_{1}_1", getItemIdByName("coin"), InventoryHelper.Currency.GetCount("coin"));
        string key = string.Format("{0}_{1}_1", getItemIdByName("key"), InventoryHelper.Currency.GetCount("key"));
        return string.Format("{0},{1},{2}", vip, coin, key);
    }

    /// <summary>
    /// Uses mWXClass and curActivity, which are set only on the non-Google path in Start.
    /// </summary>
    public void ShareToWX(bool isShareFriend, int shareType, string shareContent = "")
    {
        mWXClass.CallStatic("shareToWx", curActivity, isShareFriend, shareType, shareContent);
    }

    public void ShowThirdAdView(int site)
    {
    }

    /// <summary>
    /// Called once in Start; isShowWXShare caches the result.
    /// </summary>
    public bool checkWXShare()
    {
        return mWXClass.CallStatic<bool>("checkWXShare", curActivity);
    }

    /// <summary>
    /// Google builds send a game-over log built from currency and market totals; native builds send
    /// a bare death log.
    /// </summary>
    public void SendDeathTypeLog()
    {
                      
        LtLog.Info("发送了 SendDeathTypeLog 日志");
        if (GoogleSymble.isGoogle)
        {
            int _coin = InventoryHelper.Currency.GetCount("coin");

            int _key = InventoryHelper.Currency.GetCount("key");
            
            int all_coin = MarketOfflineManager.Instance.AllCoin;
            int all_cash = MarketOfflineManager.Instance.AllCash;
            int curpriceLevel = LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel;
            int mLevel = (int)LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel;



            // The last argument packs two levels into one number: market level 3 with price level
            // 12 gives 3012.
            GMGSDK.SendGameOverLog(true, _coin, _key, all_coin, all_cash, mLevel * 1000 + curpriceLevel);

            return;

        }
        // Every native log follows the same order: initLogT selects the type, the setters fill
        // fields, and sendLogT sends them.
        mLogClass.CallStatic(("initLogT"), (int)LOGTYPE.DEATH);
        mLogClass.CallStatic("sendLogT", (int)LOGTYPE.DEATH,null);
    }
    /// <summary>
    /// distance defaults to -9999 when the caller does not supply it.
    /// </summary>
    public void SendConsumeTypeLog(int id,int coins,int diamonds,int page,int distance= -9999)//distance 距离literture采用此接口
    {
       
        if (GoogleSymble.isGoogle)
        {
            // Google receives the larger of coins and diamonds, and a flag of 1 only when coins
            // exceed diamonds; coins 50 and diamonds 0 give 50 and 1, while equal values give the
            // flag 0.
            GMGSDK.SendConsumeLog(true, Mathf.Max(coins, diamonds), coins > diamonds ? 1 : 0, 0, distance);
            return;
        }

        // The hero-id field is filled with the current market price level rather than the id
        // argument.
        mLogClass.CallStatic("initLogT", (int)LOGTYPE.CONSUME);

        mLogClass.CallStatic("setConsumeItemId", id);
        mLogClass.CallStatic("setConsumeDistance", distance);
        mLogClass.CallStatic("setConsumeCardNum", coins);
        mLogClass.CallStatic("setConsumeDiamondNum", diamonds);
        mLogClass.CallStatic("setConsumeHeroId", LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel.ToString());
        mLogClass.CallStatic("setConsumePath", page);


        mLogClass.CallStatic("sendLogT", (int)LOGTYPE.CONSUME,null);
    }

    public void SendChargeTypeLog(float money,int chargeID, int id, int page)
    {
        LtLog.Info("net", "GameCenter SendChargeTypeLog "+ chargeID);

        // Google builds only log locally and send nothing.
        if (GoogleSymble.isGoogle)
        {            
            return;

        }
        mLogClass.CallStatic("initLogT", (int)LOGTYPE.CHARGE);

        mLogClass.CallStatic("setChargeMoney", (float)money);

        mLogClass.CallStatic("setChargeId", chargeID);
        mLogClass.CallStatic("setChargeLevel", SVLevelManager.CurLevel);
        mLogClass.CallStatic("setChargePath", page);


        mLogClass.CallStatic("sendLogT", (int)LOGTYPE.CHARGE,null);
    }
    /// <summary>
    /// Google builds return without logging; this also silences the registration log GetUid sends.
    /// </summary>
    public void SendPageTypeLog(int type,string from,string to,string message = "")
    {
        if(GoogleSymble.isGoogle)
        {
            return;
        }
        mLogClass.CallStatic("initLogT", (int)LOGTYPE.PAGE);
        mLogClass.CallStatic("setPageType", type);
        mLogClass.CallStatic("setPageFrom", from);
        mLogClass.CallStatic("setPageTo", to);
        mLogClass.CallStatic("setPageRemark", message);
     
        mLogClass.CallStatic("sendLogT", (int)LOGTYPE.PAGE,null);
    }

    /// <summary>
    /// Produces "name_level" pairs for three roles, comma-separated, with no trailing comma.
    /// </summary>
    string getJueseLevel()
    {
        string levelData = string.Empty;
        levelData += string.Format("{0}_{1},", JueseEnum.bearDa1, JueseDataManager.instance.GetJuese(JueseEnum.bearDa1).level);
        levelData += string.Format("{0}_{1},", JueseEnum.bearEr1, JueseDataManager.instance.GetJuese(JueseEnum.bearEr1).level);
        levelData += string.Format("{0}_{1}", JueseEnum.GTQ1, JueseDataManager.instance.GetJuese(JueseEnum.GTQ1).level);
        return levelData;
    }
    /// <summary>
    /// Lists the ids of unlocked icons, each followed by "_"; for example, "3_7_". A readable
    /// message is returned instead when the list is null.
    /// </summary>
    string getHasRole()             //金猪
    {
        if (IconManager.allIconList == null)
            return "icon list is null";
        string gold = string.Empty;
        foreach (Icon item in IconManager.allIconList.Values)
            if (!item.IsLock)
                gold += string.Format("{0}_", item.id);
        return gold;
    }
    /// <summary>
    /// The friend count is stored as a string; unparsable text yields 0.
    /// </summary>
    int getFriendAmount()           //统计的好友
    {
        int friend = 0;
        string strNum = PlayerPrefs.GetString("friendCurNum", "0");
        Int32.TryParse(strNum, out friend);
        return friend;
    }

    int getAgeGroup()
    {
        return PlayerPrefs.GetInt("LtAgeGroup", 0);
    }

    /// <summary>
    /// Lookup table for getItemIdByName, filled elsewhere; it starts empty.
    /// </summary>
    public  static List<Items> items = new List<Items>();
    /// <summary>
    /// The first item whose id is a prefix of the argument wins, so a short id can match many
    /// names. -9999 is returned for a null list and 9999 when nothing matches.
    /// </summary>
    public static int getItemIdByName(string id)//这里只是特殊的
    {
        if (items == null)
            return -9999;
        foreach (Items item in items)
        {
            if (id.StartsWith(item.id))
                return item.itemId;
        }
        //必须返回大于1000的值
        return 9999;
    }

    /// <summary>
    /// Matches by name prefix and maps array position to 18 plus the index: "Windmill" gives 18,
    /// "Dairy_2" gives 21, and unknown names give 0.
    /// </summary>
    public static int GetBuildIdByName(string name)
    {
        string[] building_name = { "Windmill","Pastry_Oven","Toolshed","Dairy","Stovetop","Dinner_Oven",
        "Loom","Craft_Workstation","Dollmaking_Table","Glassworks","Juice_Maker",
        "Winery","Cove_Kettle","Beachfront_Grill" };
        for (int i = 0; i < building_name.Length; i++)
        {
            if (name.StartsWith(building_name[i]))
                return 18 + i;
        }
        return 0;
    }
    #endregion
    #region 360
    /// <summary>
    /// Relies on an active object named "HUD(Clone)"; GameObject.Find returns null when there is
    /// none.
    /// </summary>
    public void LoginQHSuccess()
    {
        HUD hud = GameObject.Find("HUD(Clone)").GetComponent<HUD>();
        hud.loginBtn360.SetActive(false);
    }
    #endregion
    #region 安智
    public void LoginAZSuccess()
    {
        HUD hud = GameObject.Find("HUD(Clone)").GetComponent<HUD>();
        hud.loginBtnAnzhi.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Setting true stores 365 days and false stores 0. The setter below does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public bool MonthCardMobileBuyed
    {
        get
        {
            return MonthCardCMLeftDays > 0;
        }
        set
        {
            if (value)
            {
                MonthCardCMLeftDays = 365;
            }
            else
            {
                MonthCardCMLeftDays = 0;
            }
        }
    }

    /// <summary>
    /// Setting true stores 30 days; the market setter saves PlayerPrefs immediately.
    /// </summary>
    public bool MonthCardMarketBuyed
    {
        get
        {
            return MonthCardMarketLeftDays > 0;
        }
        set
        {
            if (value)
            {
                MonthCardMarketLeftDays = 30;
            }
            else
            {
                MonthCardMarketLeftDays = 0;
            }
        }
    }


    // 获取前一次的 Mobile MonthCard 领取时间
    public string MonthCardMobileRewardsPrevDate
    {
        // Empty until a date is set; callers compare it with a "yyyyMMdd" string.
        get
        {
            return PlayerPrefs.GetString("Prev_Mobile_Rewards_Date");
        }
        set
        {
            PlayerPrefs.SetString("Prev_Mobile_Rewards_Date", value);
        }

    }

    //获取 大盒子 galery 的 MonthCard 时间
    public string MonthCardMarketRewardsPrevDate
    {
        // Unlike the mobile date setter, this one saves PlayerPrefs at once.
        get
        {
            return PlayerPrefs.GetString("Prev_Market_Rewards_Date");
        }
        set
        {
            PlayerPrefs.SetString("Prev_Market_Rewards_Date", value);
            PlayerPrefs.Save();
        }
    }


    //判断是否需要领取mobile的月卡
    public bool MonthCardMobileCollectToday()
    {
        // Uses the device's local date rather than UnbiasedTime. An empty stored date never
        // matches, so the first check after buying returns true.
        string dateToday = DateTime.Today.ToString("yyyyMMdd");

        if (MonthCardMobileBuyed)
        {
            if (dateToday != MonthCardMobileRewardsPrevDate)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    //判断是否需要领取大盒子的月卡
    public bool MonthCardMarketCollectToday()
    {
        // Same rule as the mobile card, applied to the market card's days and date.
        string dateToday = DateTime.Today.ToString("yyyyMMdd");

        if (MonthCardMarketBuyed)
        {
            if (dateToday != MonthCardMarketRewardsPrevDate)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }


    /// <summary>
    /// 价格是否在月卡价格范围内
    /// </summary>
    /// <returns></returns>
    public bool InCMPriceRange(int price)
    {
        // Convert.ToInt32 needs whole numbers, so a range such as "6.5,30" only works with the
        // float overload. The default "0,0" accepts a price of 0 only.
        string[] strs = monthGiftPriceRange.Split(',');
        int min_price=Convert.ToInt32(strs[0]);
        int max_price = Convert.ToInt32(strs[1]);
        if((price>=min_price)&&(price<=max_price))
        {
            return true;
        }
    
            return false;
        
    }

    /// <summary>
    /// Parses with the invariant culture, so "6.5" reads the same on every device locale.
    /// </summary>
    public bool InCMPriceRange(float price)
    {
        string[] strs = monthGiftPriceRange.Split(',');
        float min_price = float.Parse(strs[0], System.Globalization.CultureInfo.InvariantCulture);
        float max_price = float.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture);
        if ((price >= min_price) && (price <= max_price))
        {
            return true;
        }

        return false;

    }



    /// <summary>
    /// A missing key reads as 0, which means not bought.
    /// </summary>
    public int MonthCardCMLeftDays
    {
        get
        {
            return PlayerPrefs.GetInt("MonthCard_CM_LeftDay");
        }
        set
        {
            PlayerPrefs.SetInt("MonthCard_CM_LeftDay", value);
        }
    }

    /// <summary>
    /// Every write saves PlayerPrefs immediately.
    /// </summary>
    public int MonthCardMarketLeftDays
    {
        get
        {
            return PlayerPrefs.GetInt("MonthCard_Market_LeftDay");
        }
        set
        {
            PlayerPrefs.SetInt("MonthCard_Market_LeftDay", value);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// 判断是否是移动支付通道
    /// </summary>
    /// <returns></returns>
    public bool IsCMCC()
    {
        string channel = ChannelId;
        // All four conditions must hold: a mobile payment SDK, a channel outside the three
        // excluded ids, and OpenMonthCardMobile switched on.
        return PaymentSDK.getInstance.IsMobile() && channel != "2000000" && channel != "0002160" && channel != "0001582" && OpenMonthCardMobile;     //排除公版、游币支付、虫虫支付
        
    }

    public SystemLanguage GameLanguage
    {
        get
        {
            return LanguageMgr.Instance.CurLanguageType;
        }
    }


  

    #region message event
    /// <summary>
    /// 记录xsa是否过关   
    /// 0:初始=没通关=没购买   1：大关通过   2：小关通过=等购买
    /// 播放过一次小关动画后为0
    /// </summary>
    public int BurstCompleted
    {
        get
        {
            // Each write saves PlayerPrefs immediately.
            return PlayerPrefs.GetInt("Burst_Complete", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Burst_Complete", value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    public LimitType CurLimit
    {
        get
        {
            // Stored one below the enum value, so a missing key (0) reads as (LimitType)1, and
            // setting a type whose value is 3 stores 2.
            return (LimitType)(PlayerPrefs.GetInt("limit_gift_id", 0) + 1);
        }
        set
        {
            PlayerPrefs.SetInt("limit_gift_id", ((int)value) - 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The key uses the enum name, for example "buyed_limit_gift_A"; only a stored 1 counts as
    /// bought.
    /// </summary>
    public bool isBuyed(LimitType _type)
    {
        return PlayerPrefs.GetInt("buyed_limit_gift_"+_type.ToString()) == 1;
    }

    /// <summary>
    /// After D the sequence wraps to A, or to B when A was already bought; any other type advances
    /// to the next enum value.
    /// </summary>
    public LimitType GetNextLimit(LimitType oldType)
    {
        if (oldType == LimitType.D)
        {
            if (isBuyed(LimitType.A))
                return LimitType.B;
            return LimitType.A;
        }
        else
        {
            return (LimitType)(((int)oldType) + 1);
        }
    }

    #region 排行榜相关封装

    /// <summary>
    /// Joined with the numeric rank type, so rank type 2 becomes "AF2" on Google and "A2"
    /// elsewhere.
    /// </summary>
    private string RankTypePrefix
    {
        get
        {
            if (GoogleSymble.isGoogle)
            {
                return "AF";
            }
            return "A";
        }
    }

    /// <summary>
    /// Only the score is sent, truncated to a long. score_ext and black_ext_rules reach only the
    /// logging callback.
    /// </summary>
    public void SetRanksT(RankType rank_type, float score, float score_ext = 0f, string black_ext_rules = "") //上报排行榜
    {
        // A failed request is reported to the callback as an empty string.
        SocialNet.send(req => SetRanksTCallback(score, score_ext, SocialNet.checkRequestForErrors(req, false) ? string.Empty : req.response.Text),
            "logic=SetRanksT&type={0}{1}&score={2}", RankTypePrefix, (int)rank_type, (long)score);
    }
    private void IOSRankCallback(string data)
    {
        Debug.Log("IOSRankCallback" + data);
    }
    private void SetRanksTCallback(float arg1, float arg2, string arg3)
    {
        Debug.Log("SetRanksTCallback : " + arg1 + " " + arg2 + " " + arg3);
    }


    /// <summary>
    /// black_ext_rules is not sent; only the type and limit are.
    /// </summary>
    public void GetRanksT(RankType rank_type, int limit, string black_ext_rules)                 //获取排行榜
    {
        SocialNet.send(req => GetRanksTCallback(SocialNet.checkRequestForErrors(req, false) ? string.Empty : req.response.Text),
            "logic=GetRanksT&type={0}{1}&limit={2}", RankTypePrefix, (int)rank_type, limit);
    }
    /// <summary>
    /// The raw text is always kept in rankObj.data. myRank and ranks are filled only when the
    /// status is nonzero.
    /// </summary>
    private void GetRanksTCallback(String rankData)
    {
        Dictionary<string, object> dict = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(rankData) as Dictionary<string, object>;

        CommonRankData rankObj = new CommonRankData();
        rankObj.data = rankData;
        if (dict != null)
        {
            int status = dict.GetOrDefault("status", 0);
            if (status != 0)
            {
                // Parsing Self Rank
                rankObj.myRank = new CommonRankItem();
                // A nonzero status requires both "myRank" and "data", since both are read through
                // the indexer.
                rankObj.myRank.Parse(dict["myRank"] as Dictionary<string, object>);

                List<object> list = dict["data"] as List<object>;

                List<CommonRankItem> rankList = new List<CommonRankItem>();
                foreach (var tmp in list)
                {
                    CommonRankItem item = new CommonRankItem();
                    item.Parse(tmp as Dictionary<string, object>);
                    rankList.Add(item);
                }

                rankObj.ranks = rankList;
            }

        }

        GetRanksTCallback(rankObj);

    }

    private void GetRanksTCallback(CommonRankData obj)
    {

        Debug.Log("CommonRank : " + obj.data);
        // The result is dropped when no rank panel is open; otherwise it is delivered for the
        // panel's current type.
        if (RanklistPanel.instance != null)
        {
            RanklistPanel.instance.GotRankCallback(RanklistPanel.instance.cur_type, obj);                   //刷新
        }

    }
    #endregion

    /// <summary>
    /// Reachable from the inspector context menu; it forwards the registered player name with an
    /// empty phone.
    /// </summary>
    [ContextMenu("刷新信息")]
    public void UpdateUserInfo()//刷新个人信息
    {
        UpdateUserInfo(GameRegister.getPlayerName(), string.Empty);
    }

    public void UpdateUserInfo(string nickname, string phone)
    {
    }

    void UpdateNicknameCallback(string data)
    {
        Debug.Log("UpdateNicknameCallback : " + data);
    }
    void UpdateUserInfoCallback(bool arg1, string arg2)
    {
        Debug.Log("arg1 : " + arg1 + ", arg2 : " + arg2);
    }

    /// <summary>
    /// Google builds return an empty name. Elsewhere the activity's getGamePackageName result is
    /// converted with toString.
    /// </summary>
    public static string GetBundleName()
    {
        string bundleName=string.Empty;
        if (GoogleSymble.isGoogle)
        {
        }
        else
        {
            // A local handle is created on each call instead of reusing the static curActivity, so
            // this works even before Start.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject o = currentActivity.Call<AndroidJavaObject>("getGamePackageName");
            bundleName = o.Call<string>("toString");
        }
        LtLog.Info(bundleName);
        return bundleName;
    }

    /// <summary>
    /// Same pattern as GetBundleName, but it reads getGamePackageVersion.
    /// </summary>
    public string GetBundleVersion()
    {
        string bundleVersion = string.Empty;
        if (GoogleSymble.isGoogle)
        {
        }
        else
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject o = currentActivity.Call<AndroidJavaObject>("getGamePackageVersion");
            bundleVersion = o.Call<string>("toString");
            Debug.Log("package version : " + bundleVersion);
        }
        return bundleVersion;
    }

    /// <summary>
    /// The source depends on the build: the GMGSDK user object on Google, NearByManager otherwise.
    /// </summary>
    public static string ChannelId
    {
        get
        {
            if(GoogleSymble.isGoogle)
            {
                return GMGSDK.user.getChannelId();
            }
            else
            {
            return NearByManager.Instance.ChannelId;

            }
        }
    }

    /// <summary>
    /// The result depends on Application.identifier and, for other identifiers, on whether the
    /// build is domestic. An empty string is returned when nothing matches.
    /// </summary>
    public static string AppId
    {
        get
        {
            if (Application.identifier.Equals("com.my.sim.supermarket"))
            {
                if (Application.identifier.Equals("com.mysupermarketstory.storetycoonsimulation"))
                {
                    return "100059";
                }
                else if (Application.identifier.Equals("com.my.sim.supermarket"))
                {
                    return "100046";
                }
                else
                {
                    return string.Empty;
                }
	
            }
            else
            {
                if (Application.identifier.Equals("com.mysupermarketstory.storetycoonsimulation"))
                {
                    return "100059";
                }
                else if (GameCenter.isAndroidDomestic)  //国内包    
                {
                    return "340";
                }
                else //国外包
                {
                    return string.Empty;
                }
            }
        }
    }



    #region Mission Orders

    /// <summary>
    /// Defaults used until packsCallback overwrites them from video_reward_key and
    /// video_reward_coin.
    /// </summary>
    public int video_reward_key = 2;
    public int video_reward_coin = 200;


    /// <summary>
    /// Holds the raw JSON of the last missed-order event; an empty string means nothing to replay.
    /// </summary>
    public string MissionOrdersData
    {
        get
        {
            return PlayerPrefs.GetString("Mission_Orders_Data", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Mission_Orders_Data", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// On Google the handler unsubscribes itself, so only the first event of a session is recorded.
    /// Each recorded payload replaces the stored one.
    /// </summary>
    void MissionOrders(string data)
    {
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.OnGMGMissOrderEvent -= MissionOrders;
        }
        LtLog.Error("MissionOrders" + data);

        MissionOrdersData = data;
    }



    public static string itunesID
    {
        get
        {
            string uinstoreid = string.Empty;
            if (Application.identifier.Equals(wholePeopleMarket))
            {
                uinstoreid = "1437234557";
            }

            return uinstoreid;
        }
        
    }

    /// <summary>
    /// The stored JSON maps charge ids to counts; for example, {"3":"2"} replays charge 3 twice
    /// through ProcessCoin.
    /// </summary>
    public void MissionOrdersLogic()
    {
        string mission_orders_data = MissionOrdersData;
        if (mission_orders_data == string.Empty)
        {
            return;
        }
        LtLog.Info("MissionOrdersLogic" + mission_orders_data);
        Dictionary<string, System.Object> mission_orders = MiniJSON.Json.Deserialize(mission_orders_data) as Dictionary<string, System.Object>;      //解析

        if (mission_orders == null)
        {
            return;
        }
        foreach (string key in mission_orders.Keys)
        {
            // Values are converted with ToString, so JSON numbers and numeric strings both parse.
            string val = mission_orders[key].ToString();

            int id = 0;
            int num = 0;

            if (GoogleSymble.isGoogle)
            {
                if (!int.TryParse(key, out id))
                {
                    continue;
                }
            }
            else
            {
                if (!Int32.TryParse(key, out id))
                {
                    continue;
                }
            }


            // Entries whose key or value is not an integer are skipped.
            if (!int.TryParse(val, out num))
            {
                continue;
            }

            // Ids 1–6 restore coins, 11–16 diamonds, 21–33 welfare gifts and 34–37 limited gifts;
            // 7–10, 17–20 and any other id are ignored.
            switch (id)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6://coin
                    ProcessCoin(id, num);

                    break;
                case 7:
                case 8:
                case 9:
                case 10:
                    
                    break;//Promotion

                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16://Diamonds

                    ProcessDiamond(id, num);
                    break;
                case 17:
                case 18:
                case 19:
                case 20:
                    
                    break;//exchange


                case 21:
                case 22:
                case 23:
                case 24:
                case 25:

                case 26:
                case 27:
                case 28:
                case 29:
                case 30:


                case 31:
                case 32:
                case 33:
                    
                    ProcessWelfare(id, num);
                    break;//firstpay
                    


                case 34:
                case 35:
                case 36:
                case 37:
                   
                    ProcessLimiteWelfare(id, num);
                    break;//first_charge

                default:
                    break;
            }

        };

    }


    /// <summary>
    /// The recovery dialog prefab is loaded from Resources once and then reused.
    /// </summary>
    private SVDialog recoverPrefab;
    SVDialog GetRecoverDialog()
    {
        if (recoverPrefab == null)
        {
            recoverPrefab = Resources.Load<SVDialog>("uiprefabfolder/RecoverOrderDialog");
        }
        return recoverPrefab;
    }
    void ProcessCoin(int chargeId, int chargeCount)
    {
        int tempCount = 0;
        string buyedName = LanguageMgr.Instance.CurLanguageType == SystemLanguage.Chinese ? "金币" : "Coin";

        // Only store entries whose tab is 5 or higher can match; with no match nothing is granted
        // and no dialog appears.
        StoreCurrency curSc = IAPManager_New.Instance.StoreCurrencyList.Find(v => v.payid == chargeId && v.tab >= 5);

        if (curSc != null)
        {

            // The whole item set is granted once per recovered purchase.
            for (int i = 0; i < chargeCount; i++)
            {
                foreach (var item in curSc.items)
                {
                    tempCount += item.amount;
                    InventoryHelper.Currency.Add(item.key, item.amount, "restoreBuyCoin", false);
                }
            }

            Action<GameObject> call = go => 
            {
                var dialog = go.GetComponent<RecoverOrderDialog>();
                dialog.title.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HRecoverOrder"), buyedName);
                // tempCount sums across every purchase, so dividing by chargeCount shows the
                // per-purchase total; two purchases of 100 + 20 give 240 and display 120.
                dialog.orderName.text = (tempCount / chargeCount).ToString() + " " + buyedName;
                dialog.orderAmount.text =chargeCount.ToString();
            };
            // The dialog is queued rather than shown at once, and the blob is saved right after
            // the grant.
            SVUIManager.Instance.QueueDialog(GetRecoverDialog(), call);
            SVGameManager.Instance.SaveUserBlob(true, false);
        }
    }
    /// <summary>
    /// Same flow as ProcessCoin with a fixed diamond label and a different inventory reason.
    /// </summary>
    void ProcessDiamond(int chargeId, int chargeCount)
    {
        int tempCount = 0;
        string buyedName = "钻石";
        StoreCurrency curSc = IAPManager_New.Instance.StoreCurrencyList.Find(v => v.payid == chargeId && v.tab >= 5);

        if (curSc != null)
        {

            for (int i = 0; i < chargeCount; i++)
            {
                foreach (var item in curSc.items)
                {
                    tempCount += item.amount;
                    InventoryHelper.Currency.Add(item.key, item.amount, "restoreBuyDiamond", false);
                }
            }

            Action<GameObject> call = go =>
            {
                var dialog = go.GetComponent<RecoverOrderDialog>();
                dialog.title.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HRecoverOrder"), buyedName);
                dialog.orderName.text = (tempCount / chargeCount).ToString() + " " + buyedName;
                dialog.orderAmount.text = chargeCount.ToString();
            };
            SVUIManager.Instance.QueueDialog(GetRecoverDialog(), call);
            SVGameManager.Instance.SaveUserBlob(true, false);
        }

    }
    void ProcessWelfare(int chargeId, int chargeCount)
    {
        // Award items are matched by PayId, and the gift comes from the first match's giftId.
        var awdItems = WelfareGiftManager.Instance.AwardItemsList.FindAll(v => v.PayId == chargeId);

        WelfareGift welfareGift = (awdItems != null && awdItems.Count > 0) ? WelfareGiftManager.Instance.WelfareGiftList.Find(v => v.id == awdItems[0].giftId) : null;

        if (welfareGift != null && awdItems != null)
        {
            // A monthly gift not yet bought is marked bought; the first award item's current
            // rewards are granted for each recovered purchase.
            for (int i = 0; i < chargeCount; i++)
            {
                //节省谷歌支付步骤
                if (welfareGift.isMonth && !welfareGift.IsBuyed)
                {
                    welfareGift.IsBuyed = true;
                }

                giftRewards(welfareGift, true, awdItems[0]);
            }

            string buyedName = LanguageConfManager.Instance.GetLanguageStrByKey(welfareGift.name);

            Action<GameObject> call = go =>
            {
                var dialog = go.GetComponent<RecoverOrderDialog>();
                dialog.title.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HRecoverOrder"), buyedName);
                dialog.orderName.text = buyedName;
                dialog.orderAmount.text = chargeCount.ToString();
            };
            SVUIManager.Instance.QueueDialog(GetRecoverDialog(), call);
            SVGameManager.Instance.SaveUserBlob(true, false);
        }
    }

    void giftRewards(WelfareGift _WelfareGift, bool rewardsBuying,AwardItem awdItem)
    {
        // rewardsBuying selects nowItmes; otherwise nextItems is used.
        List<WelfareGift.GiftItem> tmp = rewardsBuying ? awdItem.nowItmes : awdItem.nextItems;

        int amount = tmp.Count;
        Vector3 loc = Vector3.zero;
        for (int i = 0; i < amount; i++)
        {
            // Every doober starts at the origin; the count and index passed on let the creator
            // spread them.
            DooberReward(loc, tmp[i].key, tmp[i].amount, amount, i);
        }
    }

    /// <summary>
    /// 限时礼包
    /// </summary>
    /// <param name="chargeId"></param>
    void ProcessLimiteWelfare(int chargeId, int chargeCount)
    { 
        // Gifts are matched by payId; with no match nothing is granted and no dialog appears.
        MarketGift limitGift = MarketGiftManager.Instance.MarketGiftList.Find(v => v.payId == chargeId);
        if (limitGift != null)
        {
            for (int i = 0; i < chargeCount; i++)
            {
                // Gift id 1 also sets the GameRegister.isBuyedXSA flag before the reward is
                // granted.
                if (limitGift.id == 1)
                {
                    InventoryHelper.SetFlag(GameRegister.isBuyedXSA, 1);
                }
                // The gift id is cast to LimitType and raised as bought once per recovered
                // purchase.
                MarketNotifications.RaiseLimitBuyed((LimitType)limitGift.id);
                List<Currency.Item> tmp = limitGift.buyingItems;
                int amount = tmp.Count;
                // These doobers are placed at z 5, unlike the z -2 used by the CD-key rewards.
                Vector3 loc = new Vector3(0, 0, 5);
                for (int j = 0; j < amount; j++)
                {
                    DooberReward(loc, tmp[j].key, tmp[j].amount, amount, j);
                }
            }

            string buyedName = LanguageConfManager.Instance.GetLanguageStrByKey(limitGift.name);

            Action<GameObject> call = go =>
            {
                var dialog = go.GetComponent<RecoverOrderDialog>();
                dialog.title.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HRecoverOrder"), buyedName);
                dialog.orderName.text = buyedName;
                dialog.orderAmount.text = chargeCount.ToString();
            };
            SVUIManager.Instance.QueueDialog(GetRecoverDialog(), call);
            SVGameManager.Instance.SaveUserBlob(true, false);
        }
    }

    /// <summary>
    /// Creates a MyDoober for one item. doorAmount and index tell it its size of set and slot, and
    /// its world position is then set to loc.
    /// </summary>
    void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject go = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index,false);

        MyDoober doober = go.GetComponent<MyDoober>();
        doober.transform.position = loc;
        doober.pauseTime = 1;
        doober.enableDooberSize = true;
        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;//语言
    }

    #endregion

}
