/*
 * Builds one row of the notification list and handles its buttons. Setup splits the stored
 * message's '|'-separated content and, by message type, fills in the name and level label, the
 * head icon and the message text. It also chooses which buttons show and keeps what the buttons
 * need later in friendInfo, familyapplyInfo or the system reward fields. Setup must run before any
 * handler, because it also stores the owning page and the message. Most handlers end the same way:
 * they remove the message from NotifyManager, destroy the row, make the page's table reposition,
 * and show the page's empty label once no messages remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotifyItemScript : MonoBehaviour {
	private NotifyPageScript notifyPage;
	public GameObject visitBtn,acceptBtn,rejectBtn,receiveBtn;
	public UISprite spriteIcon;
    public UITexture textureIcon;
	public UILabel labelNameLv;
	public UILabel labelMessage;
	private FmMessage fmMessage;
	private FriendInfo friendInfo;
	private RalmeBex.FamilyApplyInfo familyapplyInfo;
	public GameObject familyApplyAccept;
	public GameObject familyApplyReject;
    public GameObject okBtn;
	/// <summary>
	/// Reward kind from a system message: 0 makes OnReceive spawn a coin doober, and any other
	/// value a key doober.
	/// </summary>
	private int systemRewardType;
	/// <summary>
	/// Holds the absolute value of the parsed amount; OnReceive does nothing while it is zero.
	/// </summary>
	private int systemRewardNum;
    /// <summary>
    /// Ranking entry whose type and rank ColletRankBonus uses to look up the bonus; OnOk clears it
    /// after collecting.
    /// </summary>
    private RanklistPanel.RankFromServer s_rank = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void Setup(FmMessage fmsg,NotifyPageScript notifyPage){
		// Forwards drag and press events on this row to the page's ScrollableHitZone, so a touch
		// that starts on a row still reaches the scrollable area.
		UIForwardEvents dragHitZone = gameObject.AddComponent<UIForwardEvents>();
		dragHitZone.onDrag=true;
		dragHitZone.onPress=true;
		dragHitZone.target= notifyPage.ScrollableHitZone;
		this.notifyPage=notifyPage;
		fmMessage=fmsg;
        // Content is name|level|iconId. For example, "Ann|12|3" gives the label "Ann 等级.12" and
        // head icon 3. Fewer than three fields, or a level or icon that isn't a number, stops
        // setup there, and the buttons keep the state the prefab gave them.
        if (fmsg.type == FmMessage.MSG_TYPE_ADD_FRIEND_INVITE){
			//friend
			friendInfo = new FriendInfo();
			friendInfo.id=fmMessage.srcId.ToString();
			string[] strs=fmsg.content.Split("|"[0]);
			if(strs.Length<3)return;
			
            int strsIndex = 0;
			
			string name=strs[strsIndex++];
			friendInfo.name=name;
			int level;
			if(!int.TryParse(strs[strsIndex++],out level))return;
			
			int iconId=0;
			if(!int.TryParse(strs[strsIndex++],out iconId))return;
			friendInfo.face=iconId;
			friendInfo.level=level;
			friendInfo.faceType=0;
			friendInfo.isNpc=false;
			labelNameLv.text=name+" 等级."+level;
			IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);
            
			// Only accept and reject show; the reply goes through OnAccept or OnReject.
			visitBtn.SetActive(false);
			acceptBtn.SetActive(true);
			rejectBtn.SetActive(true);
			receiveBtn.SetActive(false);
			labelMessage.text="好友请求";
		} else if (fmsg.type == FmMessage.MSG_TYPE_TREE_BEGGER){
			//tree stealer
			friendInfo = new FriendInfo();
			// Uses the same first three fields as a friend invite, plus an optional signed coin
			// count. Only the visit button shows, because the friendInfo built here is what
			// Request_Visit needs.
			friendInfo.id=fmMessage.srcId.ToString();
			string[] strs=fmsg.content.Split("|"[0]);
			if(strs.Length<3)return;
			
            int strsIndex = 0;
			
			string name=strs[strsIndex++];
			friendInfo.name=name;
			int level;
			if(!int.TryParse(strs[strsIndex++],out level))return;
			
			int iconId=0;
			if(!int.TryParse(strs[strsIndex++],out iconId))return;
			friendInfo.face=iconId;
			friendInfo.level=level;
			friendInfo.faceType=0;
			friendInfo.isNpc=false;
			labelNameLv.text=name+" 等级."+level;
			IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);
			
			visitBtn.SetActive(true);
			acceptBtn.SetActive(false);
			rejectBtn.SetActive(false);
			receiveBtn.SetActive(false);
			// Without a fourth field, the message label keeps its prefab text.
			if(strsIndex>=strs.Length)return;
			int stealCount=0;
            if(!int.TryParse(strs[strsIndex++],out stealCount))return;
			// A positive count reads as coins taken. Zero or a negative count reads as a failed
			// attempt and shows the count negated, so -30 displays 30.
			if(stealCount>0)
				labelMessage.text="偷走了摇钱树上"+stealCount+"金币";
			else
				labelMessage.text="偷摇钱树失败，掉落"+(-stealCount)+"金币";
		} else if (fmsg.type == FmMessage.MSG_TYPE_TEST || fmsg.type==FmMessage.MSG_TYPE_SYSTEM ){
			//system
			string[] strs=fmsg.content.Split("|"[0]);
			// Content is text|rewardType|amount. For example, "hi|0|-50" shows "hi", stores type 0
			// and amount 50, and shows the receive button; an amount of 0 hides it. If either
			// number fails to parse, the receive button keeps its prefab state.
			if(strs.Length<3)return;
			visitBtn.SetActive(false);
			acceptBtn.SetActive(false);
			rejectBtn.SetActive(false);
			// System messages use the head icon with id 0.
			IconManager.Instance.PopulateFriendHead(IconManager.getIconById(0), spriteIcon);
			labelMessage.text=strs[0];
            
            int typeNum = 0;
            if (!int.TryParse(strs[1], out typeNum))
			{
				return;
			}
			
            int rewardNum = 0;
            if (!int.TryParse(strs[2], out rewardNum))
			{
				return;
			}
			rewardNum = Mathf.Abs(rewardNum);
			systemRewardType=typeNum;
            systemRewardNum = rewardNum;
			receiveBtn.SetActive(systemRewardNum>0);
		} else if (fmsg.type >=FmMessage.MSG_TYPE_FAMILY_INVITE && fmsg.type<=FmMessage.MSG_TYPE_FAMILY_INVITE_RESULT) {
			
			// Covers every type from FAMILY_INVITE to FAMILY_INVITE_RESULT inclusive. All four
			// standard buttons are hidden first, and each case below then uses okBtn or the family
			// accept and reject buttons.
			string[] strs=fmsg.content.Split("|"[0]);
			
			if(strs.Length<1)return;
			visitBtn.SetActive(false);
			acceptBtn.SetActive(false);
			rejectBtn.SetActive(false);
			receiveBtn.SetActive(false);
			// Content is level|iconId|name, with the name last, unlike the friend format.
			// familyapplyInfo records the sender together with the player's own family name from
			// FamilyInfoMgr.
			if(fmsg.type==FmMessage.MSG_TYPE_FAMILY_INVITE)
			{
                int strsIndex = 0;
                ulong srcId = fmMessage.srcId;
                int level;
                if (!int.TryParse(strs[strsIndex++], out level)) return;

                int iconId = 0;
                if (!int.TryParse(strs[strsIndex++], out iconId)) return;
				
				string name=strs[strsIndex++];
				
				labelNameLv.text=name+"  等级."+level;
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);
				if(familyapplyInfo==null)
					familyapplyInfo=new RalmeBex.FamilyApplyInfo();
				familyapplyInfo.sponsorId=srcId;
				familyapplyInfo.sponsorName=name;
                familyapplyInfo.sponsorLevel = level;
                familyapplyInfo.sponsorFaceIcon = iconId;
				familyapplyInfo.familyName = RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.name;
				labelMessage.text = string.Format("申请加入了你的家族");
				okBtn.SetActive(true);
			}
			else if(fmsg.type==6)
			{
                // Content is level|iconId|name|familyName|familyId. Whenever a new message
                // arrives, NotifyManager.RemoveOldFamilyInvitation removes earlier messages of
                // this same literal type from the same sender.
                int strsIndex = 0;
                int level;
                if (!int.TryParse(strs[strsIndex++], out level)) return;

                int iconId = 0;
                if (!int.TryParse(strs[strsIndex++], out iconId)) return;
                string name = strs[strsIndex++];
                string familyName = strs[strsIndex++];
                int familyId=0;
                if (!int.TryParse(strs[strsIndex++], out familyId)) return;

				labelNameLv.text=name+"  等级."+level;
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);

				if(familyapplyInfo==null)
					familyapplyInfo=new RalmeBex.FamilyApplyInfo();
				familyapplyInfo.sponsorId=fmsg.srcId;
				familyapplyInfo.familyName=familyName;
				familyapplyInfo.familyId=familyId;
				familyApplyAccept.SetActive(true);
				familyApplyReject.SetActive(true);
				labelMessage.text = string.Format("邀请你加入[FF0000]{0}[-]家族",familyName);
			}
			else if(fmsg.type==FmMessage.MSG_TYPE_FAMILY_IKILL)
			{
                // Content is level|iconId|name. When the sender is also the receiver, the disband
                // text is shown; otherwise the text says the sender left.
                int strsIndex = 0;
                int level;
                if (!int.TryParse(strs[strsIndex++], out level)) return;

                int iconId = 0;
                if (!int.TryParse(strs[strsIndex++], out iconId)) return;
				string name=strs[strsIndex++];
				
				labelNameLv.text=name+"  等级."+level;
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);
				
				if(fmsg.dstId!=fmsg.srcId)
					labelMessage.text=string.Format("退出了你的家族");
				else
					labelMessage.text=string.Format("您解散了家族");
				okBtn.SetActive(true);
				
			}
			else if(fmsg.type==FmMessage.MSG_TYPE_FAMILY_KILLED)
			{
                // Content is only the family name. The row shows the local player's own name and
                // level, and the icon id saved under "LtIconId" (1 when unset). Pending
                // applications are cleared here, while NotifyManager.Add already reset
                // FamilyDataManager when the message arrived.
                int strsIndex = 0;
                string familyName = strs[strsIndex++];
                labelMessage.text = string.Format("你被踢出[FF0000]{0}[-]家族", familyName);
				
				labelNameLv.text=GameRegister.getPlayerName()+"  等级."+SVLevelManager.Instance.Level.ToString();
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(PlayerPrefs.GetInt("LtIconId",1)), spriteIcon);
				RalmeBex.FamilyInfoMgr.Instance.hasApplies.Clear();
                okBtn.SetActive(true);
				
			}
			else if(fmsg.type== FmMessage.MSG_TYPE_FAMILY_KILLED_PROMTE)
			{
                // Content is familyName|job, and a job value without a case leaves the title
                // empty. Refresh calls Setup for every stored message, so the mSelf.job assignment
                // below runs again each time the page rebuilds its rows.
                int strsIndex = 0;
                string familyName = strs[strsIndex++];
                int jobInt;
                if (!int.TryParse(strs[strsIndex++], out jobInt)) return;
				string work=string.Empty;
				switch((RalmeBex.FamilyJob)jobInt)
				{
					case RalmeBex.FamilyJob.JINGYING: work="精英"; break;
					case RalmeBex.FamilyJob.ZHANGLAO: work="长老"; break;
					case RalmeBex.FamilyJob.SECOND: work="副族长"; break;
					case RalmeBex.FamilyJob.LEADER: work="族长"; break;
					default: break;
				}
				labelMessage.text = string.Format("你被[FF0000]{0}[-]家族晋升为{1}", familyName, work);
				labelNameLv.text=GameRegister.getPlayerName()+"  等级."+SVLevelManager.Instance.Level.ToString();
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(PlayerPrefs.GetInt("LtIconId",1)), spriteIcon);
				RalmeBex.FamilyInfoMgr.Instance.mSelf.job = jobInt;
                okBtn.SetActive(true);
			}
			else if(fmsg.type==FmMessage.MSG_TYPE_FAMILY_KILLED_DE_PROMTE)
			{
                // Same format and job update as a promotion, except that NORMAL also maps to a
                // title here.
                int strsIndex = 0;
                string familyName = strs[strsIndex++];
                int jobInt;
                if (!int.TryParse(strs[strsIndex++], out jobInt)) return;

                string job = string.Empty;
                switch ((RalmeBex.FamilyJob)jobInt)
				{
					case RalmeBex.FamilyJob.NORMAL: job="族员";break;
				   case RalmeBex.FamilyJob.JINGYING: job="精英";break;
					case RalmeBex.FamilyJob.ZHANGLAO: job="长老"; break;
				 	case RalmeBex.FamilyJob.SECOND: job="副族长"; break;
					case RalmeBex.FamilyJob.LEADER: job="族长"; break;
				}
				labelNameLv.text=GameRegister.getPlayerName()+"  等级."+SVLevelManager.Instance.Level.ToString();
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(PlayerPrefs.GetInt("LtIconId",1)), spriteIcon);
				labelMessage.text=string.Format("你被[FF0000]{0}[-]家族降为{1}",familyName,job);
				RalmeBex.FamilyInfoMgr.Instance.mSelf.job = jobInt;
                okBtn.SetActive(true);
			}
			else if(fmsg.type==FmMessage.MSG_TYPE_FAMILY_INVITE_RESULT)
			{
                // Content is level|iconId|name|result. Result 0 and 1 pick the accepted and
                // refused texts, and any other value leaves the message label unchanged. A result
                // that doesn't parse as a byte (non-numeric or above 255) stops setup before the
                // label and icon are set.
                int strsIndex = 0;
                int level;
                if (!int.TryParse(strs[strsIndex++], out level)) return;

                int iconId = 0;
                if (!int.TryParse(strs[strsIndex++], out iconId)) return;

                string name = strs[strsIndex++];
				
				byte result;
				if(!byte.TryParse(strs[strsIndex++],out result))return;
				
				
				labelNameLv.text=name+"  等级."+level;
				IconManager.Instance.PopulateFriendHead(IconManager.getIconById(iconId), spriteIcon);
				
				if(result==0)
					labelMessage.text="接受了你的邀请，成为家族的一员";
				else if(result==1)
					labelMessage.text="拒绝了你加入家族的邀请";
				okBtn.SetActive(true);
			}
		}
	}

	void OnVisit () {
		Request_Visit();
	}

	/// <summary>
	/// Only friend-invite and tree rows set friendInfo, so other rows return here. During the
	/// forced tutorial flow, it re-enables the friend dialog's scrim collider, marks the forced
	/// step satisfied and sets FriendSellDialog.ForcedFlow before the request goes out.
	/// </summary>
	private void Request_Visit()
	{
		if (friendInfo == null)
		{
			return;
		}

		if (FTUEManager.IsFTUEActive ())
		{
			Haoyou.Instance.GetComponentInParent<SVDialog>().dialogScrim.GetComponent<Collider>().enabled = true;
			ForcedQuestFlowState.Instance.ActionSatisfied();
			FriendSellDialog.ForcedFlow = true;
		}

		// The target is stored on NeighborVisitManager before sending; Response_Visit hands the
		// reply to Haoyou.VisitFriendHandle.
		NeighborVisitManager.curFriendInfo = friendInfo;
		SocialNet.sendWithCheck(Response_Visit, "logic=Access&fid={0}", friendInfo.id);
		UIRoot.yunShow(true, null);
	}

	private void Response_Visit(HTTP.Request obj)
	{
		Haoyou.VisitFriendHandle(obj);
	}


	/// <summary>
	/// Sends the add-friend request for the message's sender; the row stays until addFriendResponse
	/// handles the reply.
	/// </summary>
	void OnAccept () {
		SocialNet.sendWithCheck(addFriendResponse,"logic=Friend&type=1&fid={0}",fmMessage.srcId);
	}
	/// <summary>
	/// A failed request toasts SocialNet.sendWithCheckResult and keeps the row. Otherwise the row
	/// is dismissed before the body is read, so an "error" field in the JSON only produces a toast
	/// after the message is already removed.
	/// </summary>
	private void addFriendResponse(HTTP.Request obj){
		if(SocialNet.checkRequestForErrors(obj, false))
		{
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}
		OnReject();
		var node=LTUnityPlugin.SimpleMyJson.Parse(obj.response.Text) as LTUnityPlugin.SimpleMyJson.JsonNodeObject;
		if(node.ContainsKey("error"))
		{
			ToasterHelper.ShowInfoToaster(node["error"].AsString());
			return;
		}
		ToasterHelper.ShowInfoToaster("添加好友成功");
 		NeighborVisitManager.isFriend =true;
	}

	/// <summary>
	/// Removing the message also saves the list. Destroy only takes effect at frame end, so the
	/// empty label follows NotifyManager's count, not the table's children; removing the only
	/// message leaves a count of 0 and shows it. GetAllMessages also resets
	/// NotifyManager.unreadNum.
	/// </summary>
	void OnReject () {
		NotifyManager.Instance.Remove(fmMessage );
		Destroy(gameObject);
		notifyPage.grid.repositionNow = true;
		notifyPage.lblEmpty.gameObject.SetActive(NotifyManager.Instance.GetAllMessages().Count<=0); 
	}
	/// <summary>
	/// Spawns a coin doober when isMoney is true and a key doober otherwise. The doober sits
	/// slightly right of and below this row at z -0.1, pauses for one second and stays off the map,
	/// and the amount is then logged through SendConsumeTypeLog.
	/// </summary>
	private SVDoober createDoober(int num, bool isMoney) {
		GameObject doob = SVUIManager.Instance.CreateDooberForResource(isMoney ?  "coin" : "key", num, Vector3.zero, 0f, 0, false);
		SVDoober sVDoober = doob.GetComponent<SVDoober>();
		Vector3 location = gameObject.transform.position;
		location.z = -0.1f; 
		location.x += 0.2f;
		location.y -= 0.1f;
		sVDoober.transform.position = location;
		sVDoober.PauseTime = 1f;
		sVDoober.DisperseOnMap = false;
		sVDoober.EnableDooberSize = true; 
		GameCenter.Instance.SendConsumeTypeLog(119, num, 0, 55, -9999);

		return sVDoober;
	}
	/// <summary>
	/// Grants the stored system reward (type 0 gives coins, any other type keys), then removes the
	/// row the same way OnReject does.
	/// </summary>
	void OnReceive () {
		if(systemRewardNum<=0)return;
		createDoober(systemRewardNum, systemRewardType == 0);
		NotifyManager.Instance.Remove(fmMessage );
		Destroy(gameObject);
		notifyPage.grid.repositionNow = true;
		notifyPage.lblEmpty.gameObject.SetActive(NotifyManager.Instance.GetAllMessages().Count<=0); 
	}
    /// <summary>
    /// Looks up the bonus config for s_rank's type and rank, then spawns one doober per bonus item
    /// at the screen centre with z -1, passing the item count and each item's index. A null config
    /// spawns nothing.
    /// </summary>
    private void ColletRankBonus()
    {
        RalmeBex.RankBonusConf conf = FamilyConfManager.instance.getRankingGiftConf((int)s_rank.rtype, s_rank.rank);
        if (conf != null)
        {
            int i = 0;
            foreach (Currency.Item item in conf.bonus)
            {
                Vector3 star = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                DooberReward(new Vector3(star.x, star.y, -1f), item.key, item.amount, conf.bonus.Count, i);
                ++i;
            }
        }
    }

    /// <summary>
    /// The doober's text colour has alpha zero, and size scaling is turned off.
    /// </summary>
    protected void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject doob = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index, false);
        MyDoober sVDoober = doob.GetComponent<MyDoober>();
        sVDoober.transform.position = loc;
        sVDoober.pauseTime = 1f;
        sVDoober.textColor = new Color(1f, 1f, 1f, 0f);
        sVDoober.enableDooberSize = false;
    }


	/// <summary>
	/// Rank messages pay out their bonus before the row is removed, and s_rank is cleared
	/// afterwards.
	/// </summary>
	void OnOk () {
        if (fmMessage.type == FmMessage.MSG_TYPE_RANK)
        {
            ColletRankBonus();
            s_rank = null;
        }

        NotifyManager.Instance.Remove(fmMessage);
        Destroy(gameObject);
        notifyPage.grid.repositionNow = true;
        notifyPage.lblEmpty.gameObject.SetActive(NotifyManager.Instance.GetAllMessages().Count <= 0);
	}
	void AcceptSucess(int id){
	}

	/// <summary>
	/// The row is dismissed only while the player's own family name is empty; otherwise this
	/// handler leaves the row as it is.
	/// </summary>
	void FamilyAccept () {
		if(fmMessage==null)return;
		if(string.IsNullOrEmpty(RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.name)){
			NotifyManager.Instance.Remove(fmMessage);
			Destroy(gameObject);
			notifyPage.grid.repositionNow = true;
			notifyPage.lblEmpty.gameObject.SetActive(NotifyManager.Instance.GetAllMessages().Count<=0); 
		}
	}
	void FamilyReject () {
		if(fmMessage==null)return;
		NotifyManager.Instance.Remove(fmMessage);
		Destroy(gameObject);
		notifyPage.grid.repositionNow = true;
		notifyPage.lblEmpty.gameObject.SetActive(NotifyManager.Instance.GetAllMessages().Count<=0); 
	}

	void OnDestroy(){
	}
}
