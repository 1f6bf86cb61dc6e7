/*
 * Dialog that invites the player to the Facebook group or page at
 * FacebookGroupManager.group_address. Start disperses the HUD, picks group or page texts by
 * whether the address contains "groups", logs the show, counts the open, and shows the award icon
 * and amount. OnJoin counts the click, sets jumpOut and leaves for the page. When the app resumes
 * with jumpOut set, the dialog closes itself. OnDestroy restores the HUD only when no dialogs are
 * queued.
 */
using UnityEngine;
using System;

public class FacebookGroupDialog : MonoBehaviour {

    public UILabel funcLabel;
    public UISprite awardIcon;
    public UILabel awardLabel;
    public UILabel joinLabel;

    public bool jumpOut;

    void Start()
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        if (FacebookGroupManager.group_address.Contains("groups") ){
            funcLabel.GetComponent<LanguageLocalization>().key = "FacebookGroupFunc";
            joinLabel.GetComponent<LanguageLocalization>().key = "FacebookGroupJoin";
        }else{
            funcLabel.GetComponent<LanguageLocalization>().key = "FacebookPageFunc";
            joinLabel.GetComponent<LanguageLocalization>().key = "FacebookPageJoin";
        }
        GMGSDK.sendJoinGroupPageShowLog();
        FacebookGroupManager.nowOpenTimes++;
        awardLabel.text = "X " + MarketConst.FacebookClickAwardNum;
        ProtoInventoryItem item = ItemManager.Instance.GetItem(MarketConst.FacebookClickAwardItem);
        // The award id is first resolved as an inventory item; otherwise it is converted to an
        // integer and looked up as a market good.
        if (item != null)
        {
            awardIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon);
            awardIcon.spriteName = item.icon;
        }
        else
        {
            MarketGoodConf itemC = MarketConfManager.instance.GetGoodDataById(Convert.ToInt32(MarketConst.FacebookClickAwardItem));
            if (itemC != null)
            {
                awardIcon.spriteName = itemC.IconForCurrentLanguage();
                // The atlas lookup uses the sprite name, so it must come after spriteName is
                // assigned.
                awardIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(awardIcon.spriteName);
            }
        }
    }

    /// <summary>
    /// Unity calls this with pause false on resume; the jumpOut flag makes only a return from the
    /// page close the dialog, and only once.
    /// </summary>
    public void OnApplicationPause (bool pause) {
        if (!pause
            && jumpOut) {
            jumpOut = false;
            SVUIManager.Instance.CloseDialog(gameObject);
        }
    }

    void OnJoin()
    {
        FacebookGroupManager.nowClickTimes++;
        jumpOut = true;
        GMGSDK.jumpToFBPage(FacebookGroupManager.group_address);
    }

    void OnTell()
    {
        OnClose();
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    void OnDestroy()
    {
        if (!DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Spawns a resource doober at pos with z forced to -2, granted immediately, and saves the user
    /// blob when its reachOutAction fires.
    /// </summary>
    void CollectAward(string item,int count,Vector3 pos)
    {
        SVDoober grantor = SVUIManager.Instance.CreateDooberForResource(item, count, Vector3.zero, 0.0f, 0, true).GetComponent<SVDoober>();
        grantor.grantImmediately = true;
        grantor.inStoreBuy = false;
        grantor.inMarketHud = true;
        grantor.transform.position = new Vector3(pos.x, pos.y, -2);
        grantor.PauseTime = 1f;
        grantor.DisperseOnMap = false;
        grantor.EnableDooberSize = true;
        grantor.DefaultPaticleName = "Doober_Sparkle_01";
        grantor.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        grantor.reachOutAction = () =>
        {
            SVGameManager.Instance.SaveUserBlob();
        };
    }
}
