/*
 * A lazily created singleton that wraps the Android payment library and several device queries. On
 * the Google path it routes through GMGSDK instead. initPaymentSDK creates the Java class and
 * binds the current activity; the other Java-backed methods assume it has run and that the Google
 * path is off. curPayId works as a busy flag: each charge method returns at once while it is zero
 * or more, records the pay id, type and position, and then starts the charge.
 * PaymentUnityManager.handleResult resets these three fields after a native result, while the
 * Google callback resets only curPayId. The channel checks compare NearByManager's channel id
 * against fixed strings.
 */
using UnityEngine;
using System;
using CYRINO.Dravalin;
public class PaymentSDK
{
	private static PaymentSDK mInstance = null;
	private AndroidJavaClass mJavaClass;
	private AndroidJavaObject curActivity;
    /// <summary>
    /// Guards initPaymentSDK, so the Java onCreate runs only once.
    /// </summary>
    private bool isCreated = false;
	public int curPayType = -1;
    /// <summary>
    /// A value of -1 means no charge is in progress. Any other value blocks new charges until it is
    /// reset.
    /// </summary>
    public int curPayId = -1;
	public int curPayPos = -1;

    public bool receiveGift = false;
    /// <summary>
    /// 初始化话费SDK
    /// </summary>
    public bool initOperatored = false;

	private PaymentSDK()
	{
	}

    /// <summary>
    /// 支付SDK是否已经被初始化
    /// </summary>
    public bool IsCreated
    {
        get { return isCreated; }
    }

    /// <summary>
    /// Created on first access and never replaced afterwards.
    /// </summary>
    public static PaymentSDK getInstance
	{
		get
		{
			if(mInstance==null)
			{
				mInstance = new PaymentSDK();
			}
			return mInstance;
		}
	}

	public void initPaymentSDK()
	{
        // On Google this returns before mJavaClass is set, so methods that call the Java class
        // cannot be used there.
        if (GoogleSymble.isGoogle)
        {
            return;
        }
        if (isCreated) return;
		mJavaClass = new AndroidJavaClass("com.dorteza.PaymentSdkV2.PaymentJoy");
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		curActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		mJavaClass.CallStatic("onCreate",curActivity);
        isCreated = true;
		// Reads the id through NearByManager.Instance, so that component must already have awoken.
		// If its channel id is not loaded yet, the id is empty and the check fails. For this one
		// channel id, local notifications are turned off.
		if (NearByManager.Instance.ChannelId.Equals ("0001062"))
		{
			LTLocalNotifications.needLocalNotifications=false;
		}
	}

    public void doCharge(int chargeIndex,int chargePos = 0)
    {
        if (GoogleSymble.isGoogle)
        {
            doChargeForGoogle(chargeIndex, chargePos);
            return;
        }
        // Looks up the flag for this pay id. An index past the end of payPointStatus sends true
        // instead.
        Action charge = () =>
        {
            LtLog.Info("doCharge 22222222 = " + chargeIndex);
            bool tempb = true;
            if (chargeIndex <= PayConstant.payPointStatus.Length)
            {
                tempb = PayConstant.payPointStatus[chargeIndex - 1];
            }
            mJavaClass.CallStatic("donewCharge", chargeIndex,tempb);
        };
        LtLog.Error("chargeIndex:" + chargeIndex);
        LtLog.Error("curPayId:" + curPayId);
        // A charge that arrives while another is pending is dropped without any callback. The
        // lambda runs only after the state is recorded, so handleResult can price the purchase
        // from curPayId.
        if (curPayId >= 0) return;
        curPayType = 0;
        curPayId = chargeIndex;
        curPayPos = chargePos;
        charge();
    }

    public void doNewCharge(int chargeIndex, int chargePos)
    {
        if (GoogleSymble.isGoogle)
        {
            doChargeForGoogle(chargeIndex, chargePos);
            return;
        }
        Action charge = () =>
        {
            // This differs from doCharge only in sending the death log just before the Java call.
            GameCenter.Instance.SendDeathTypeLog();
            bool tempb = true;
            if (chargeIndex <= PayConstant.payPointStatus.Length)
            {
                tempb = PayConstant.payPointStatus[chargeIndex - 1];
            }
            mJavaClass.CallStatic("donewCharge", chargeIndex, tempb);
        };
        if (curPayId >= 0) return;
        curPayType = 0;
        curPayId = chargeIndex;
        curPayPos = chargePos;
        charge();
    }


    public void doCharge(int chargeIndex,ChargeType type,int chargePos)
    {
        if (GoogleSymble.isGoogle)
        {
            doChargeForGoogle(chargeIndex, chargePos);
            return;
        }
        if (curPayId >= 0) return;
        curPayType = (int)type;
        curPayId = chargeIndex;
        curPayPos = chargePos;
		GameCenter.Instance.SendDeathTypeLog();
        // Passes the ChargeType member's name as text, not its number.
        mJavaClass.CallStatic("doCharge", chargeIndex, Enum.GetName(typeof(ChargeType),type));
    }

    public void doChargeForGoogle(int chargeIndex, int chargePos, int targetId = -1)
    {
        // Sets only curPayId; curPayType and curPayPos keep their old values on this path.
        if (curPayId >= 0) return;

        curPayId = chargeIndex;
        GMGSDK.DoCharge(chargeIndex, true, targetId, chargePos, (result) =>
        {
            // Success runs PaymentCallback but does not clear it. Failure shows a toast and runs
            // FailCallback. curPayId returns to -1 last, whatever the outcome.
            if (result)
            {
                if (PaymentUnityManager.PaymentCallback != null)
                {
                    PaymentUnityManager.PaymentCallback();
                }
            }
            else
            {
                ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("BuyFailTip"));
                if (PaymentUnityManager.FailCallback != null)
                {
                    PaymentUnityManager.FailCallback();
                }
            }
            curPayId = -1;
        });
    }

    /// <summary>
    /// 安卓端显示支付确认对话框
    /// </summary>
    /// <param name="type"> 0：标准支付-短信 1：标准支付-微信 2：标准支付-支付宝 3：标准支付-混合支付 4：费用点支付</param>
    /// <param name="desc"></param>
    /// <param name="payDesc"></param>
    /// <param name="callback"></param>
    /// <param name="cancelCallback"></param>
    public void PaymentSecondComfirm(int type = 4, string desc = "", string payDesc = "",Action callback = null, Action cancelCallback = null)
    {
        // Setup runs only if the prefab carries a CharacterConfirm component. Otherwise the dialog
        // opens without content or callbacks.
        GameObject go = Resources.Load("prefab_res/Resources/ui/prefabs/friend/erciqueren") as GameObject;
        GameObject dialogObj = GameRegister.OpenDialog(go);
        CharacterConfirm cc = dialogObj.GetComponent<CharacterConfirm>();
        if (cc != null)
        {
            cc.Setup(null, null, type, desc, payDesc, callback, cancelCallback, false);
        }
    }

    public void PaymentSpecialGiftConfirm(string payDesc = "", string title = "", Action callback = null, Action cancelCallback = null)
    {
        GameObject go = Resources.Load("prefab_res/Resources/ui/prefabs/Createcharacter/Gift-Special") as GameObject;
        GameObject dialogObj = GameRegister.OpenDialog(go,0.00262f);
        GiftSpecialDialog gsd = dialogObj.GetComponent<GiftSpecialDialog>();
        if (gsd != null)
        {
            gsd.SetUp(payDesc, title, callback, cancelCallback);
        }
    }

    public int getResult(int chargeIndex)
	{
		return mJavaClass.CallStatic<int> ("getResult", chargeIndex);
	}

    public void exitGame()
    {
        // Only the Google path does anything. An open multifunction dialog is closed first; any
        // other open dialog makes the call a no-op; only then is the exit confirmation shown.
        if (GoogleSymble.isGoogle)
        {
            if (SVGenericMultifunctionDialog.instance != null)
            {
                SVGenericMultifunctionDialog.instance.Close();
                return;
            }
            if (SVUIManager.Instance.AnyOpenDialogs())
            {
                return;
            }
            GMGSDKAssist.ShowCommonDomobVideo(11, null);
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
            SVGenericMultifunctionDialog dialog = null;
            string Exit = LanguageConfManager.Instance.GetLanguageStrByKey("Eexit");
            string tipstr = LanguageConfManager.Instance.GetLanguageStrByKey("EexitDesc");
            string okstr = LanguageConfManager.Instance.GetLanguageStrByKey("OK");
            string cancelstr = LanguageConfManager.Instance.GetLanguageStrByKey("XCancel");
            dialog = SVGenericMultifunctionDialog.Open(Exit, tipstr, cancelstr, okstr);
            Action okAction = () =>
            {
                LtLog.Error("ApplicationQuit_mOfflineTime:" + SVTime.CurrentUnix());
                SuperMarketMgr.Instance.mOfflineTime = SVTime.CurrentUnix();
                SVGameManager.Instance.SaveUserBlob();
                GMGSDK.ExitGame();
            };
            Action cancelAction = () =>
            {
                SVUIManager.Instance.CloseDialog(dialog.gameObject);
            };
            dialog.DismissOnAnyButton = true;
            dialog.DismissOnFocusOutside = true;
            // Callbacks follow button order, cancel then ok, matching the order of cancelstr and
            // okstr passed to Open.
            Action[] buttonActions = new Action[] { cancelAction, okAction };
            dialog.SetButtonCallbacks(buttonActions);
            dialog.ShowCloseButton = false;
            dialog.LayoutButtons();
            // Restores the HUD however the dialog is closed.
            dialog.destroyCallback = () =>
            {
                MarketHudTween.RaiseReset(HUDTweenType.disperse);
            };
            MarketHud.SetCurHudCamera(dialog.GetComponent<SVDialog>());
            if (cancelAction != null)
            {
                // A tap outside the dialog acts like cancel.
                dialog.SetOutOfBoundsCallback(cancelAction);
            }
        }

    }

    public bool haveMoreGame()
    {
        if (GoogleSymble.isGoogle)
        {
            return false;
        }
        return mJavaClass.CallStatic<bool>("haveMoreGame");
    }

    public bool IsNetworkOpen()
    {
        try
        {
            if (GoogleSymble.isGoogle)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {

                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return mJavaClass.CallStatic<bool>("IsHaveInternet", curActivity);
            }
        }
        catch (Exception)
        {
            // Any exception counts as online. IsHaveInternet makes the same checks but has no
            // catch, so exceptions there propagate.
            return true;
        }
    }

    public void pause()
    {
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaClass.CallStatic("pause", activity);
            }
        }
    }

    public void startMoreGame()
    {
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaClass.CallStatic("startMoreGame", activity);
            }
        }
    }

    public bool isMusic()
    {
        return mJavaClass.CallStatic<bool>("isMusicon");
    }

    public string gethelp()
    {
        return mJavaClass.CallStatic<string>("gethelpstr");
    }

    public string getabout()
    {
        return mJavaClass.CallStatic<string>("getaboutstr");
    }

    public void setHandleName(string name)
    {
        mJavaClass.CallStatic("setHandleName", name);
    }

    public string getCid()
    {
        if (GoogleSymble.isGoogle)
        {
            return GMGSDK.user.getChannelId();
        }
        return mJavaClass.CallStatic<string>("getcid");
    }

    public bool IsUnicom()
    {
        if (GoogleSymble.isGoogle)
        {
            return false;
        }
        // Compares the card type string with "CU"; IsMobile compares it with "CM".
        return mJavaClass.CallStatic<string>("getPcardType",curActivity).Equals("CU");
    }

    public bool IsMobile()
    {
        if (GoogleSymble.isGoogle)
        {
            return false;
        }
        return mJavaClass.CallStatic<string>("getPcardType", curActivity).Equals("CM");
    }

    public bool IsCP()
    {
        if (GoogleSymble.isGoogle)
        {
            return false;
        }
        // IsCp_DelayShow uses the same eight ids but skips the Google check, so on Google it can
        // still return true.
        string cid = NearByManager.Instance.ChannelId; 
        return cid.Equals("1000000") || cid.Equals("2000000") || cid.Equals("0002160") || cid.Equals("0001582")
            || cid.Equals("0001062") || cid.Equals("0000699") || cid.Equals("0001142") || cid.Equals("0002427");
    }

    public bool IsCp_DelayShow()
    {
        string cid = NearByManager.Instance.ChannelId;
        return cid.Equals("1000000") || cid.Equals("2000000") || cid.Equals("0002160") || cid.Equals("0001582")
            || cid.Equals("0001062") || cid.Equals("0000699") || cid.Equals("0001142") || cid.Equals("0002427");
    }

    public bool IsFourOperator()
    {
        string cid = NearByManager.Instance.ChannelId;
        // The first four ids of the IsCP list. IsFourChannel covers the other four.
        return cid.Equals("1000000") || cid.Equals("2000000") || cid.Equals("0002160") || cid.Equals("0001582");
    }

    /// <summary>
    /// Is the oppo.
    /// </summary>
    /// <returns></returns>
    public bool IsOppo()
    {
        string cid = NearByManager.Instance.ChannelId;
        return cid.Equals("0001142");
    }
    /// <summary>
    /// Is the vivo.
    /// </summary>
    /// <returns></returns>
    public bool IsVivo()
    {
        string cid = NearByManager.Instance.ChannelId;
        return cid.Equals("0002427");
    }
    /// <summary>
    /// Is the huawei.
    /// </summary>
    /// <returns></returns>
    public bool IsHuawei()
    {
        string cid = NearByManager.Instance.ChannelId;
        return cid.Equals("0000699");
    }
    /// <summary>
    /// Is the 4399.
    /// </summary>
    /// <returns></returns>
    public bool Is4399()
    {
        string cid = NearByManager.Instance.ChannelId;
        return cid.Equals("0001062");
    }

    public bool IsFourChannel()
    {
        return IsOppo() || IsVivo() || IsHuawei() || Is4399();
    }

    public PayType getPayType()
	{
		// Each flag checks for a substring. "SMS,AIBEI" gives Pay_DX_WX_ZFB, all three give
		// Pay_All, and any string without SMS gives Pay_DxOnly.
		string paymethod = mJavaClass.CallStatic<string> ("getPayType");
		bool IsSms =paymethod.Contains("SMS");
		bool Isaibei =paymethod.Contains("AIBEI");
		bool Isjoy =paymethod.Contains("CHANNEL");
		PayType paytype = PayType.Pay_DxOnly;
		if (IsSms && Isaibei && Isjoy) {
			paytype=PayType.Pay_All;
		} else if (IsSms && Isaibei) {
			paytype = PayType.Pay_DX_WX_ZFB;
		} else if (IsSms && Isjoy) {
			paytype = PayType.Pay_DX_SDK;
		}
		return paytype;
    }
    /// <summary>
    /// 初始化话费SDK
    /// </summary>
    public void InitOperator()
    {
        // The flag is set before the Java call, so it is true even if that call throws.
        initOperatored = true;
        mJavaClass.CallStatic("initOperator", curActivity);
    }

    public void SetMobileNet(bool open = true)
    {
        mJavaClass.CallStatic("setMobileNet", curActivity, open);
    }

    public bool IsHaveInternet()
    {
        if (GoogleSymble.isGoogle)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {

                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return mJavaClass.CallStatic<bool>("IsHaveInternet", curActivity);
        }
    }

    string _bwcCode = string.Empty;
    public string BwcCode
    {
        get
        {
            // Returns "0" while mJavaClass is unset, which is the case on Google or before
            // initialisation. Otherwise it queries Java on every access.
            if (mJavaClass == null)
                return "0";
            _bwcCode = mJavaClass.CallStatic<string>("getBwcCode");
            return _bwcCode;
        }
    }
}
