/*
 * Displays one player row in the add-friend lists and handles its add and visit buttons. Setup
 * fills the row from a FriendInfo. In the nearby tab it also shows a distance and hides the add
 * button for players already in Haoyou.friendInfoDic. addFriend and visitFriend send requests
 * whose replies update this row, the friend dialogs and the trade offers, or start a visit through
 * Haoyou.VisitFriendHandle.
 */
using System.Collections.Generic;
using UnityEngine;

using HTTP;
using CYRINO.Dravalin;

public class Haoyoutiao : MonoBehaviour 
{
	public UILabel name;
	public GameObject haoyoutiaoPrefab;
	public UILabel jiahaoyouLabel;
	public UISprite jiahaoyouBtn;
	public UILabel wanJiaDengJi;
	public UISprite touXiang;
    public UITexture customTouXiang;
    public UITexture findFriendTouxiang;
	public UILabel vipDengJi;
	public GameObject muKuangBG;
	public GameObject vipBG;
	public UILabel where;
	public FriendInfo friendInfo;
		
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void Setup(FriendInfo friendInfo)
    {
        this.friendInfo = friendInfo;
		name.text = friendInfo.name;
        wanJiaDengJi.text = "等级." + friendInfo.level;
        // Distance and the add button are handled only in the nearby tab. Elsewhere the location
        // text is cleared and the button state is left as is.
        if (FriendSettingDialog.isNearBy)
        {
            string dist = NearByManager.uidPos[friendInfo.id];
            if (dist != null) where.text = dist;

            if (Haoyou.friendInfoDic.ContainsKey(friendInfo.id))
            {
                jiahaoyouBtn.gameObject.SetActive(false);
                jiahaoyouLabel.gameObject.SetActive(false);
            }
            else
            {
                jiahaoyouBtn.gameObject.SetActive(true);
                jiahaoyouLabel.gameObject.SetActive(true);
            }         
        }
        else
        {
            where.text = string.Empty;
        }
		vipDengJi.text = "VIP" + friendInfo.vip;
		// Exactly one of the two backgrounds is active: vipBG when vip > 0, muKuangBG otherwise.
		vipBG.gameObject.SetActive (friendInfo.vip > 0);
		muKuangBG.gameObject.SetActive (friendInfo.vip <= 0);
	}
		
	public void addFriend()
    {
        //fuid 要添加好友的 id
        SocialNet.sendWithCheck(addFriendResponse, "logic=Friend&type=1&fid={0}", friendInfo.id);
    }

	public void visitFriend()
    {
		// Must be set before the request because VisitFriendHandle reads it to spot an NPC visit.
		NeighborVisitManager.curFriendInfo = friendInfo;
        SocialNet.sendWithCheck(Haoyou.VisitFriendHandle, "logic=Access&fid={0}", friendInfo.id);
        // The overlay shown here is hidden again by VisitFriendHandle when the visit fails or the
        // blob is missing.
        UIRoot.yunShow(true);
    }

    void addFriendResponse(Request obj)
    {
		// On a request error or a JSON "error", the invitation flow still moves on when it is at
		// step 2.
		if (SocialNet.checkRequestForErrors(obj, true))
		{
            if (FriendInvitationDialog.Instance != null && FriendInvitationDialog.FlowStep == 2)
            {
                FriendInvitationDialog.Instance.UpdateFlow();
            }
			return;
		}
		
		Dictionary<string, object> dic = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(obj.response.Text);		
		object objVal;
		if (dic.TryGetValue("error", out objVal))
		{
            ToasterHelper.ShowInfoToaster(objVal as string);
            if (FriendInvitationDialog.Instance != null && FriendInvitationDialog.FlowStep == 2)
            {
                FriendInvitationDialog.Instance.UpdateFlow();
            }
            return;
		}

        ToasterHelper.ShowInfoToaster("添加好友成功");
        SocialNet.log(23, string.Empty);
        // After a successful add, the button is hidden, the friend list, invitation list and
        // friend trade offers are refreshed, and event 23 is logged.
        jiahaoyouLabel.gameObject.SetActive(false);
        jiahaoyouBtn.gameObject.SetActive(false);
        Haoyou.RefreshFriends();
        FriendInvitationDialog.Request_GetFriendList();
        TradeBuyPanel_New.RefreshFriendOffers();
    }
}
