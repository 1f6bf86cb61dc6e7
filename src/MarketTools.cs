/*
 * Static helpers for the market scene: random picks of NPC, role and cashier prefab names and of
 * NPC outfits, market-layer toasters and tip boxes, HOTween scale-in and close tweens, deferred
 * NGUI grid and panel layout, and age and star sign from a birthday string. Every random pick uses
 * UnityEngine.Random, whose integer Range excludes its upper bound, so picks stay inside each
 * array. Gender comes in as an int, where 0 selects the arrays named for men and any other value
 * the women's side. The outfit path shares static state: SetNpcSuit calls RandomSelect to rebuild
 * curSuitInfo and only then reads curSuitStr, which needs that list to exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MarketTools
{
    /// <summary>
    /// Pool for GetNpcPrefabByGender when gender is 0; womenNpcPrefabs serves every other value.
    /// </summary>
    private static string[] menNpcPrefabs = new string[] { "market_nan_jichu", "market_nan_mofa", "market_nan_xiaweiyi" };
    private static string[] womenNpcPrefabs = new string[] { "market_nv_jichu", "market_nv_mofa", "market_nv_xiaweiyi" };

    /// <summary>
    /// Pools for GetNpcAssetNameByGender, split the same way: gender 0 versus any other value.
    /// </summary>
    private static string[] menNpcAssetname = new string[] { "nan-feixing_ui", "nan-panda_ui" };
    private static string[] womenNpcAssetname = new string[] { "nv-feixing_ui", "nv-panda_ui" };

    private static string[] menRolePrefabs = new string[] { "Role_Base_Boy", "Role_Daguai_Boy", "Role_Fanpai_Man_1", "Role_Fanpai_Man_2", "Role_Jiaoyisuo_Man", "Role_Maozi_Boy" };
    private static string[] womenRolePrefabs = new string[] { "Role_Base_Girl" };

    /// <summary>
    /// Indexed directly by gender, so only 0 and 1 are valid indexes.
    /// </summary>
    public static string[] roleBasePrefabs = new string[] { "Role_Base_Boy", "Role_Base_Girl" };
    /// <summary>
    /// Pool for the special-role pick in GetRolePrefabByGender; its length also sets the cap on
    /// RandomPrefabIndex (length minus 2, so 6 for these 8 names).
    /// </summary>
    public static string[] roleSpecialPrefabs = new string[] { "Role_Cunzhang_Man", "Role_Dashu_Man", "Role_Doubi_Man", "Role_Fanpai_Man_2", "Role_Fuzhuangdian_Girl", "Role_Jiaoyisuo_Man", "Role_Sunnv_Girl", "Role_Maozi_Boy" };
    public static string[] arrCashierPrefabs = new string[] { "Role_Dianyuan_Boy", "Role_Dianyuan_Girl" };


    public static string guideNpcBuyerPrefab = "Role_Maozi_Boy";

    /// <summary>
    /// Outfit chosen by the latest RandomSelect call, in the order Hair, Face, Body, HairColor,
    /// FaceSkin. It is null until the first call and, being static, shared by every caller.
    /// </summary>
    public static List<PlayerSuitClothHelper.PlyerSuitClothConf> curSuitInfo = null;

    /// <summary>
    /// Builds a four-part comma-separated outfit string from one random entry of each MarketConst
    /// array for the gender: the mail_ arrays for gender 0, the femail_ arrays otherwise. The parts
    /// come in the order Shangzhuang, Xiazhuang, Faxing, Zhuangshi, so a caller can split on commas
    /// by position. Each array must be non-empty, since Range(0, 0) returns 0 and indexing an empty
    /// array throws.
    /// </summary>
    public static string LoadNpcGoBySuit(int gender,Action<GameObject> callback)
    {
        var ret = string.Empty;
        var value = UnityEngine.Random.Range(0,100);
        if (gender == 0)
        {
             string strShangzhuang = MarketConst.mail_Shangzhuang[UnityEngine.Random.Range(0, MarketConst.mail_Shangzhuang.Length)];
             string strXiazhuang = MarketConst.mail_Xiazhuang[UnityEngine.Random.Range(0, MarketConst.mail_Xiazhuang.Length)];
             string strFaxing = MarketConst.mail_Faxing[UnityEngine.Random.Range(0, MarketConst.mail_Faxing.Length)];
             string strZhuangshi = MarketConst.mail_Zhuangshi[UnityEngine.Random.Range(0, MarketConst.mail_Zhuangshi.Length)];
             ret = strShangzhuang + "," + strXiazhuang + "," + strFaxing + "," + strZhuangshi;
        }
        else
        {
             string strShangzhuang = MarketConst.femail_Shangzhuang[UnityEngine.Random.Range(0, MarketConst.femail_Shangzhuang.Length)];
             string strXiazhuang = MarketConst.femail_Xiazhuang[UnityEngine.Random.Range(0, MarketConst.femail_Xiazhuang.Length)];
             string strFaxing = MarketConst.femail_Faxing[UnityEngine.Random.Range(0, MarketConst.femail_Faxing.Length)];
             string strZhuangshi = MarketConst.femail_Zhuangshi[UnityEngine.Random.Range(0, MarketConst.femail_Zhuangshi.Length)];
             ret = strShangzhuang + "," + strXiazhuang + "," + strFaxing + "," + strZhuangshi;
        }
       return ret;
    }

    public static string GetNpcPrefabByGender(int gender)
    {
        var name = string.Empty;
       if (gender == 0)
       {
           name = menNpcPrefabs[UnityEngine.Random.Range(0, menNpcPrefabs.Length)];
       }
       else
       {
           name = womenNpcPrefabs[UnityEngine.Random.Range(0, womenNpcPrefabs.Length)];
       }
       return name;
    }

    public static string GetRolePrefabByGender(int gender)
    {
        var prefabName = string.Empty;
        var value = UnityEngine.Random.Range(0, 100);
        if (value < 0)
        {
            prefabName = roleBasePrefabs[gender];
        }
        else
        {
            var rndIndex = UnityEngine.Random.Range(0, roleSpecialPrefabs.Length);

	        var curLength = roleSpecialPrefabs.Length;

	        // Collects every index of roleSpecialPrefabs not listed in RandomPrefabIndex; the
	        // final pick is drawn uniformly from these.
	        var validIndex = new List<int>();
	        for(var i=0; i<curLength; i++)
	        {
		        if(!RandomPrefabIndex.Contains(i))
		        {
			        validIndex.Add(i);
		        }
	        }

	        // validIndex must be non-empty here, since Range(0, 0) returns 0 and indexing an empty
	        // list throws.
	        rndIndex = validIndex[UnityEngine.Random.Range(0, validIndex.Count)];

	        prefabName = roleSpecialPrefabs[rndIndex];

	        // Drops the oldest entries from the front until at most length minus 2 remain; with 8
	        // special prefabs the list is cut to 6.
	        while(RandomPrefabIndex.Count > roleSpecialPrefabs.Length - 2)
	        {
		        RandomPrefabIndex.RemoveAt(0);
	        }
        }

        return prefabName;
    }

    /// <summary>
    /// Indexes arrCashierPrefabs directly: 0 gives the first name, 1 the second, and any other
    /// value throws.
    /// </summary>
    public static string GetCashierPrefabByGender(int gender)
    {
        return arrCashierPrefabs[gender];
    }

    /// <summary>
    /// Indexes of roleSpecialPrefabs that GetRolePrefabByGender leaves out of its pick; that method
    /// trims this list from the front.
    /// </summary>
    private static List<int> RandomPrefabIndex = new List<int>();

    public static string GetNpcAssetNameByGender(int gender)
    {
        if (gender == 0)
        {
            return menNpcAssetname[UnityEngine.Random.Range(0, menNpcAssetname.Length)];
        }
        return womenNpcAssetname[UnityEngine.Random.Range(0, womenNpcAssetname.Length)];
    }

    public static void LoadNpcGoBySuit(int gender,string suit, Action<GameObject> callback)
    {
        
    }

     /// <summary>
     /// Joins the ids of curSuitInfo with '|' and no trailing separator, e.g. ids 3, 7 and 12 give
     /// "3|7|12", and an empty list gives an empty string. curSuitInfo must already be set by
     /// RandomSelect, since it starts null.
     /// </summary>
     public static string curSuitStr
    {
        get {
            var suitStr = string.Empty;
            for(var i=0; i<curSuitInfo.Count; i++)
            {
		        if(i == curSuitInfo.Count -1)
		        {
			        suitStr += curSuitInfo[i].id.ToString();
		        }
		        else
		        {
			        suitStr += curSuitInfo[i].id.ToString() + "|";
		        }
            }
	        return suitStr;
        }
    }

    /// <summary>
    /// A null target returns before anything changes, so curSuitInfo keeps its previous outfit.
    /// Otherwise RandomSelect has to run first, because curSuitStr reads the list it rebuilds; the
    /// id string is applied under SocialNet.UserID.
    /// </summary>
    public static void SetNpcSuit(PlayerSuitClothHelper.PlayerSuitCloth playerSuitCloth, PlayerSuitClothHelper.Gender gender)
    {
        if(playerSuitCloth == null)
        {
            return;
        }
        RandomSelect(gender);
        playerSuitCloth.SetCloth(SocialNet.UserID, MarketTools.curSuitStr);
    }

    /// <summary>
    /// Replaces curSuitInfo with a fresh list holding one random usable conf per category in a
    /// fixed order, so curSuitStr yields five ids in that order. Each category's list must be
    /// non-empty for the gender, since Range(0, 0) returns 0 and the indexer would then throw.
    /// </summary>
    private static void RandomSelect(PlayerSuitClothHelper.Gender curGender)
    {

        curSuitInfo = new List<PlayerSuitClothHelper.PlyerSuitClothConf>();

        var confList = PlayerSuitClothHelper.PlayerSuitClothConfManager.GetConfUsbaleByType(PlayerSuitClothHelper.PlyerClothConfEnum.Hair, curGender);
        PlayerSuitClothHelper.PlyerSuitClothConf info;
        info = confList[UnityEngine.Random.Range(0, confList.Count)];
        curSuitInfo.Add(info);

        confList = PlayerSuitClothHelper.PlayerSuitClothConfManager.GetConfUsbaleByType(PlayerSuitClothHelper.PlyerClothConfEnum.Face, curGender);
        var info1 = confList[UnityEngine.Random.Range(0, confList.Count)];
        curSuitInfo.Add(info1);

        confList = PlayerSuitClothHelper.PlayerSuitClothConfManager.GetConfUsbaleByType(PlayerSuitClothHelper.PlyerClothConfEnum.Body, curGender);
        var  info2 = confList[UnityEngine.Random.Range(0, confList.Count)];
        curSuitInfo.Add(info2);
        

        confList = PlayerSuitClothHelper.PlayerSuitClothConfManager.GetConfUsbaleByType(PlayerSuitClothHelper.PlyerClothConfEnum.HairColor, curGender);
        var  info3 = confList[UnityEngine.Random.Range(0, confList.Count)];
        curSuitInfo.Add(info3);


        confList = PlayerSuitClothHelper.PlayerSuitClothConfManager.GetConfUsbaleByType(PlayerSuitClothHelper.PlyerClothConfEnum.FaceSkin, curGender);
        var info4 = confList[UnityEngine.Random.Range(0, confList.Count)];

        curSuitInfo.Add(info4);
        
   
    }


    public static int NpcBuyerNumber_SelfMarket = 0;
    public static int NpcBuyerNumber_OthersMarket = 0;

    /// <summary>
    /// With tipBox set, the message goes to a MarketUIManager tip box titled with the localized
    /// "Ctip" text, and the method returns null without showing a toaster or using time. Otherwise
    /// only the toaster's own GameObject, not its children, is moved to the MarketHud layer; a null
    /// toaster from ToasterHelper is passed back as is.
    /// </summary>
    public static SVToaster ShowMarketToaster(string info, float time = 1.5f, bool tipBox = false)
    {
        if(tipBox)
        {
            MarketUIManager.Instance.OpenTipBox(LanguageConfManager.Instance.GetLanguageStrByKey("Ctip"), info, true);
            return null;
        }
        var toaster = ToasterHelper.ShowInfoToaster(info, time);
        if (toaster != null)
        {
            toaster.gameObject.layer = LayerMask.NameToLayer("MarketHud");
        }
        return toaster;
    }
    
    /// <summary>
    /// Same layer move as ShowMarketToaster, applied to the level-unlock toaster.
    /// </summary>
    public static SVToaster ShowMarketUnlockTipToaster(int level,float time)
    {
        SVToaster toaster = ToasterHelper.ShowUnockInfoToaster(level,time);
        if (toaster != null)
        {
            toaster.gameObject.layer = LayerMask.NameToLayer("MarketHud");
        }
        return toaster;
    }

    /// <summary>
    /// Multiplies NGUI's relativeSize by the label's local scale, e.g. relativeSize (3, 1) with
    /// scale (20, 20) gives (60, 20); a label without a font yields Vector2.zero.
    /// </summary>
    public static Vector2 GetUILabelSize(UILabel label)
    {
        if (label.font != null)
        {
            float width = label.relativeSize.x * label.transform.localScale.x;
            float height = label.relativeSize.y * label.transform.localScale.y;

            return new Vector2(width, height);
        }
        else
        {
            return Vector2.zero;
        }
    }
    
    /// <summary>
    /// Snaps the target to scale (0.01, 0.01, 1) before tweening, so it grows from almost nothing
    /// to targetScale with EaseOutSine. When the caller passes parms they are used as given, so
    /// targetScale, the ease and complete are then not applied here, though the snap still happens.
    /// </summary>
    public static Tweener TweenIn(GameObject target, Vector3 targetScale, float duration = 0.22f, TweenParms parms = null, Action complete = null)
    {
        target.transform.localScale = new Vector3(0.01f,0.01f,1);
        if (parms == null)
        {
            parms = new TweenParms();
            parms = parms.Prop("localScale", targetScale);
            EaseType ease = EaseType.EaseOutSine;
            parms = parms.Ease(ease);
            if (complete != null)
            {
                parms.OnComplete(new TweenDelegate.TweenCallback(complete));
            }
        }
        return HOTween.To(target.transform, duration, parms);
    }

    /// <summary>
    /// Same as the other TweenIn, except the tween starts from fromScale instead of the fixed small
    /// scale.
    /// </summary>
    public static Tweener TweenIn(GameObject target, Vector3 fromScale, Vector3 targetScale, float duration = 0.22f, TweenParms parms = null, Action complete = null)
    {
        target.transform.localScale = fromScale;
        if (parms == null)
        {
            parms = new TweenParms();
            parms = parms.Prop("localScale", targetScale);
            EaseType ease = EaseType.EaseOutSine;
            parms = parms.Ease(ease);
            if (complete != null)
            {
                parms.OnComplete(new TweenDelegate.TweenCallback(complete));
            }
        }
		return HOTween.To(target.transform, duration, parms);
    }

    /// <summary>
    /// Shrinks the target to 0.01 in place, using the dialog close ease and duration.
    /// </summary>
    public static Tweener TweenOut(GameObject target, System.Action completeCallback = null)
    {
        return TweenOut(target, UITransitionStyle.ScaleOut, UIScreenAnchor.Center, null, completeCallback);
    }

    /// <summary>
    /// Builds one HOTween tween on the transform: a localPosition target, an optional shrink to
    /// 0.01, and the close ease and duration. With the Center anchor the position target is the
    /// current localPosition, so the object stays where it is. Passed-in parms are extended with
    /// these properties, not replaced.
    /// </summary>
    static private Tweener TweenOut(GameObject target, UITransitionStyle transitionStyle, UIScreenAnchor endAnchor, TweenParms parms, System.Action completeCallback)
    {
        if (parms == null)
        {
            parms = new TweenParms();
        }

        SVDialog dialog = target.GetComponent<SVDialog>();

        if (endAnchor == UIScreenAnchor.Center)
        {
            parms = parms.Prop("localPosition", target.transform.localPosition);
        }
        else
        {
            Vector3 anchorOffset = Vector3.zero;

            // For a non-center anchor the offset comes from the dialog's hit zone, e.g. TopCenter
            // with hitZone.y 400 and hitZoneOffset.y 20 gives y = 220. Without an SVDialog, or for
            // an anchor outside these four cases, the offset stays zero.
            if (dialog != null)
            {
                Vector3 hitZone         = dialog.hitZone;
                Vector3 hitZoneOffset   = dialog.hitZoneOffset;

                switch (endAnchor)
                {
                    case UIScreenAnchor.TopCenter: anchorOffset.y = hitZone.y * 0.5f + hitZoneOffset.y; break;
                    case UIScreenAnchor.CenterRight: anchorOffset.x = hitZone.x * 0.5f - hitZoneOffset.x; break;
                    case UIScreenAnchor.BottomCenter: anchorOffset.y = -hitZone.y * 0.5f - hitZoneOffset.y; break;
                    case UIScreenAnchor.CenterLeft: anchorOffset.x = -hitZone.x * 0.5f - hitZoneOffset.x; break;
                }
            }

            // The anchor's world point is converted into the parent's local space, so the target
            // needs a parent; z keeps the current local z, so only x and y move.
            Vector3 endPos = SVUIManager.Instance.GetWorldPositionForScreenAnchor(endAnchor, anchorOffset, false);
            endPos = target.transform.parent.InverseTransformPoint(endPos);
            endPos.z = target.transform.localPosition.z;

            parms = parms.Prop("localPosition", endPos);
        }

        if (transitionStyle == UITransitionStyle.ScaleOut)
        {
            parms = parms.Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f));
        }
        
        // SVUIManager supplies the default close ease and duration; a dialog that sets
        // overrideDefaultCloseTransitionSettings replaces both with its own values.
        EaseType transitionEaseType = SVUIManager.Instance.DialogCloseEase;
        float transitionDuration = SVUIManager.Instance.DialogCloseDuration;
        
        if (dialog != null && dialog.overrideDefaultCloseTransitionSettings)
        {
            transitionEaseType = dialog.closeEaseType;
            transitionDuration = dialog.closeDuration;
        }
        
        parms = parms.Ease(transitionEaseType);
        
        if (completeCallback != null)
        {
            parms.OnComplete(new TweenDelegate.TweenCallback(completeCallback));
        }
		
		return HOTween.To(target.transform, transitionDuration, parms);
    }

    /// <summary>
    /// The grid is looked up and repositioned inside the CoroutineHelper callback, not right away;
    /// if the object has no UIGrid at that point, nothing happens.
    /// </summary>
    public static void GridReposition(GameObject gridObj)
    {
        CoroutineHelper.StartYieldWaitFramesCallback(1.0f,()=>{
            var grid = gridObj.GetComponent<UIGrid>();
            if(grid != null)
            {
                grid.Reposition();
            }
        });
    }

    /// <summary>
    /// Same deferred pattern, with 2.0f passed to CoroutineHelper; the reset is skipped when the
    /// panel component is missing or disabled.
    /// </summary>
    public static void DraggablePanelReset(GameObject panelObj)
    {
        CoroutineHelper.StartYieldWaitFramesCallback(2.0f,()=>{
            var panle = panelObj.GetComponent<UIDraggablePanel>();
            if (panle != null && panle.enabled)
            {
                panle.ResetPosition();
            }
        });
    }

    /// <summary>
    /// Reads the first of three '-'-separated parts as the birth year and counts the birth year as
    /// age 1, so a year 20 below the current UnbiasedTime year gives 21. Any other part count
    /// returns 0, and a non-numeric year makes Convert.ToInt32 throw.
    /// </summary>
    public static int GetAgeByBirthday(string birthday)
    {
        var strArr = birthday.Split('-');
        if (strArr != null && strArr.Length == 3)
        {
            return (UnbiasedTime.Instance.Now().Year - Convert.ToInt32(strArr[0])) + 1;
        }

        return 0;
    }

    /// <summary>
    /// Start points of the signs written as month.day, compared with the value built in
    /// GetConstellByBirthday; entry i opens the range for atomsKey[i], and 13.2 closes the last
    /// range, which stands for January after December.
    /// </summary>
    private static float[] atomBound = { 1.2f, 2.19f, 3.21f, 4.2f, 5.21f, 6.22f, 7.23f, 8.23f, 9.23f, 10.24f, 11.23f, 12.22f, 13.2f };
    private static string[] atomsKey = { "Aquarius", "Pisces", "Aries", "Taurus", "Gemini", "Cancer", "Leo", "Virgo", "Libra", "Scorpio", "Sagittarius", "Capricorn" };
    /// <summary>
    /// Only the second and third '-'-separated parts feed the lookup, read as month and day and
    /// joined into month.day with the day padded to two digits. For example, parts 3 and 5 give
    /// 3.05, which falls in [2.19, 3.21) and selects Pisces; unpadded, 3.5 would pass 3.21. The
    /// matched key is localized, and a wrong part count or no match returns an empty string; all
    /// three parts go through Convert.ToInt32, so a non-numeric part throws.
    /// </summary>
    public static string GetConstellByBirthday(string birthday)
    {
        string constello = string.Empty;
        float atom = 0.0f;

        var strArr = birthday.Split('-');
        if (strArr != null && strArr.Length == 3)
        {
            var birthMm = Convert.ToInt32(strArr[0]);
            var birthDd = Convert.ToInt32(strArr[1]);
            var birthday1 = Convert.ToInt32(strArr[2]);
            // January days below 20 become 13.dd, e.g. day 5 gives 13.05, which falls in [12.22,
            // 13.2) together with late December, so both map to Capricorn.
            if (birthDd == 1 && birthday1 < 20)
            {
                atom = float.Parse(string.Format("13.{0:D2}", birthday1), CultureInfo.InvariantCulture);
            }
            else
            {
                atom = float.Parse(string.Format("{0}.{1:D2}", birthDd, birthday1), CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < atomBound.Length - 1; i++)
            {
                if (atomBound[i] <= atom && atomBound[i + 1] > atom)
                {
                    constello = LanguageConfManager.Instance.GetLanguageStrByKey(atomsKey[i]);
                    break;
                }
            }
        }

        return constello;
    }

    /// <summary>
    /// Replaces every occurrence of each of the three CJK unit characters with h, m and s in turn;
    /// all other text is kept, so a string without them comes back unchanged.
    /// </summary>
    public static string TimeUS(string  time)
    {
        string ret = string.Empty;
        ret = time.Replace("时", "h");
        ret = ret.Replace("分", "m");
        ret = ret.Replace("秒", "s");
        
        return ret;
    }
	
	/// <summary>
	/// Unlike TweenIn, this starts from the current scale and sets no ease; callback may be null.
	/// </summary>
	public static void TweenScale(GameObject obj, Vector3 targetScale, float duration, TweenDelegate.TweenCallback callback = null)
    {
        TweenParms parms = null;
        parms = new TweenParms().Prop("localScale", targetScale).OnComplete(callback);
        HOTween.To(obj.transform, duration, parms);
    }

    /// <summary>
    /// 显示虚拟网络链接中
    /// </summary>
    public static void VirtualNetTip(System.Action callback = null, float time = 2f)
    {
        // The tip is closed before callback runs, once the wait of time through
        // FamilyBackgroundMgr.WaitTime ends.
        RalmeBex.FamilyNetTip.Open();
        RalmeBex.FamilyBackgroundMgr.WaitTime(time, () =>
            {
                RalmeBex.FamilyNetTip.Close();
                if (callback != null)
                {
                    callback();
                }
            }
        );
    }
}
