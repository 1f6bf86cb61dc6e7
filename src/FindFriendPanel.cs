/*
 * Runs a friend-search panel and a strip of invite rewards. Start first loads each reward's claim
 * flag from PlayerPrefs, then shows the player ID and asks NearByManager for the invited count,
 * redrawing the reward slots when it arrives. The slots show one page of
 * IAPManager_New.Instance.InviteRewardList, picked from the first unclaimed entry. The OnReceive
 * handlers mark that slot's entry claimed, save it, redraw and spawn a doober at the slot. A
 * search checks the typed ID, sends one request at a time, and replaces any earlier result row
 * with one built from the response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;
using System;

public class FindFriendPanel : MonoBehaviour
{
	public UILabel label_input;
	
	public GameObject friendContent;
	
	public GameObject tianjiahaoyoutiaoPrefab;
	
	public UILabel label_myId;
	
	public GameObject[] rewardObjList;
	public UILabel label_inviteAmount;
	
	public GameObject inputInviteIdBtn;
	public SVDialog inputInviteIdDialogPrefab;
	
	public GameObject inviteBtn;
	
	//addfriend请求是否下去了
	private bool connecting = false;
	//搜索出来的结果
	private GameObject findResult = null;
	
	/// <summary>
	/// One flag per InviteRewardList entry: 0 means unclaimed and 1 means claimed, stored as a JSON
	/// array under "LtReceiveInvite".
	/// </summary>
	private int[] receiveInfo;
	
	/// <summary>
	/// Index in InviteRewardList of the reward shown in slot 0, always a multiple of
	/// rewardObjList.Length.
	/// </summary>
	private int first = 0;
	private int inviteFriendAmount = 0;
	
	void Start () {
		// This must run before setup, because finalizeRewards reads receiveInfo by reward index.
		getReceiveInfo();
		setup();
	}
	
	void Update () {
	}
	
	private void setup () {
		label_myId.text = SocialNet.UserID + "";
		// The first draw runs while inviteFriendAmount is still 0, so no reward can be claimed
		// until the server's count arrives.
		finalizeRewards ();
		
		// The handler is assigned before the request is sent, so the response finds it; it reads
		// "data" as the invited count and redraws.
		NearByManager.GetInviteFriendAmountHandler = (result) => {
			var dict = Json.Deserialize(result) as Dictionary<string, object>;
			inviteFriendAmount = dict.GetOrDefault("data", 0);
			label_inviteAmount.text = string.Format("已邀请: {0}人", inviteFriendAmount);
			finalizeRewards ();
		};
		NearByManager.Instance.GetInviteFriendAmount ();
		
		SetupWithInputInviteIdBtn ();

        if (!GameCenter.Instance.isShowWXShare)
        {
            inviteBtn.SetActive(false);
        }

	}
	
	public void SetupWithInputInviteIdBtn () {
		inputInviteIdBtn.SetActive (false);
	}
	
	/// <summary>
	/// Pages the slots by whole rows: with 3 slots and the first unclaimed id 4, line is 1 and
	/// first is 3, so the slots show ids 3 to 5. A slot whose id is past the end of the list is
	/// hidden.
	/// </summary>
	private void finalizeRewards () {
		var first_un_receive_id = getFirstUnReceiveId();
		var num = rewardObjList.Length;
		var line = first_un_receive_id / num;
		first = line * num;
		
		var list = IAPManager_New.Instance.InviteRewardList;
		for (int id = first; id < first+num; id ++) {
			var n = id - first;
			var rewardObj = rewardObjList [n];
			if (id < list.Count) {
				var reward = list[id];
				rewardObj.SetActive(true);
				// A slot is claimable only if it is unclaimed and the invited count has reached
				// its threshold. Its collider and particle follow this, so a click reaches
				// OnReceive only when claiming is allowed.
				var canReceive = receiveInfo[id] == 0 && inviteFriendAmount >= reward.invite;
				
				var title = rewardObj.transform.Find("title").GetComponent<UILabel>();
				title.text = string.Format ("累计邀请{0}个玩家", reward.invite);
				
				var icon = rewardObj.transform.Find("icon").GetComponent<UISprite>();
				var atlas = SVUIManager.Instance.GetAtlasForSpriteName(reward.spriteName);
				icon.atlas = atlas;
				icon.spriteName = reward.spriteName;				
				icon.MakePixelPerfect();
				// This fixed scale replaces the native size set by MakePixelPerfect, so every icon
				// has the same size.
				icon.transform.localScale = new Vector3(86,69,1);
				
				var amount = rewardObj.transform.Find("amount").GetComponent<UILabel>();
				amount.text = receiveInfo[id] == 0 ? "×"+reward.amount : "已领取";
				
				rewardObj.GetComponent<Collider>().enabled = canReceive;
				
				var particle = rewardObj.transform.Find("particle").gameObject;
				particle.SetActive(canReceive);
			} else {
				rewardObj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// index is the slot (0 to 2). The flag is saved before the redraw, so the slot loses its
	/// collider at once. The redraw may move to the next page, but the doober still uses this
	/// reward and this slot's position.
	/// </summary>
	private void receiveReward (int index) {
		var id = first + index;
		setReceiveInfo(id);
		finalizeRewards ();
		var reward = IAPManager_New.Instance.InviteRewardList [id];
		var rewardObj = rewardObjList[index];
		DooberReward (reward, rewardObj.transform.position);
	}
	
	private void DooberReward (InviteReward reward, Vector3 loc) {
		GameObject dooberObj = SVUIManager.Instance.CreateMyDoober(reward.itemId, reward.amount, loc);
		MyDoober InvitedDoober = dooberObj.GetComponent<MyDoober>();
		InvitedDoober.transform.position =new Vector3(loc.x,loc.y,-1);
		InvitedDoober.pauseTime = 1;
		InvitedDoober.textColor = new Color(1,1,1,0);
		InvitedDoober.enableDooberSize = false;
		InvitedDoober.flyPos = Vector3.zero;
		InvitedDoober.spriteName = reward.spriteName;
		InvitedDoober.showParticle = false;
	}
	
	IEnumerator Request_FrindFreindTimeOut()
	{
		yield return new WaitForSeconds(6f);
		if(connecting)
		{
			connecting = false;
			FriendSettingDialog.isFresh = false;
			FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(false);
			ToasterHelper.ShowInfoToaster("连接超时，请稍后重试");
		}
	}
	
	/// <summary>
	/// connecting blocks a second search while one is pending; isFresh and the spinner are shared
	/// with FriendSettingDialog.
	/// </summary>
	private void Request_FindFriend () {
		if (connecting)
			return;
		connecting = true;
		FriendSettingDialog.isFresh = true;
		FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(true);
		SocialNet.sendWithCheck (Response_FindFriend, "logic=Friend&type=3&fid={0}", label_input.text);
	}
	
	private void Response_FindFriend (HTTP.Request obj) {
		// The flags are cleared before the error checks, so a failed search can be retried.
		connecting = false;
		FriendSettingDialog.isFresh = false;
		FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(false);
		
		if (SocialNet.checkRequestForErrors (obj))
		{
			ToasterHelper.ShowInfoToaster( SocialNet.sendWithCheckResult );
			return;
		}
		
		var dict = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
		object errorObj = null;
		if(dict.TryGetValue("error", out errorObj))
		{
			ToasterHelper.ShowInfoToaster( errorObj as string );
			return;
		}
		
		// Only one search result row exists at a time; the previous one is destroyed.
		if (findResult != null) {
			Destroy (findResult);
			findResult = null;
		}
		
		var fInfo = new FriendInfo(dict);
		var go = NGUITools.AddChild(friendContent.gameObject, tianjiahaoyoutiaoPrefab.gameObject);
		var hd = go.GetComponent<Haoyoutiao>();
		hd.Setup(fInfo);
		findResult = go;
		IconManager.Instance.PopulateFriendHead(fInfo, hd.touXiang, hd.findFriendTouxiang, null, null);
	}
	
	/// <summary>
	/// A missing or unparsable save leaves every flag at 0. A shorter saved list is padded with 0
	/// and a longer one is cut to the reward count.
	/// </summary>
	private void getReceiveInfo () {
		receiveInfo = new int[IAPManager_New.Instance.InviteRewardList.Count];
		var str = PlayerPrefs.GetString("LtReceiveInvite", string.Empty);
		var list = Json.Deserialize(str) as List<object>;
		if (list != null && list.Count > 0) {
			for (int i = 0; i < receiveInfo.Length; i++) {
				var v = i < list.Count ? System.Convert.ToInt32(list[i]) : 0;
				receiveInfo[i] = v;
			}
		}
	}
	
	/// <summary>
	/// If every reward is claimed it returns the last index, so the final page stays visible.
	/// </summary>
	private int getFirstUnReceiveId () {
		var len = receiveInfo.Length;
		for (int i = 0; i < len; i++) {
			if (receiveInfo[i] == 0) {
				return i;
			}
		}
		return len-1;
	}
	
	/// <summary>
	/// Returns false for an out-of-range id or one already claimed, and then nothing is saved.
	/// </summary>
	private bool setReceiveInfo (int id) {
		if (id < receiveInfo.Length && receiveInfo[id] == 0) {
			receiveInfo[id] = 1;
			var str = Json.Serialize(receiveInfo);
			PlayerPrefs.SetString("LtReceiveInvite", str);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}
	
	private void OnFindFriend () {
		long track;
		// Only input that parses as a long, such as "123", is sent; "12a" shows a toast instead.
		if(!long.TryParse(label_input.text,out track))
		{
			ToasterHelper.ShowInfoToaster("请输入正确的ID");
			return;
		}
		
		if (FriendSettingDialog.isFresh) return;
		
		Request_FindFriend ();
	}
	
	private void OnInvite () {
		GameCenter.Instance.ShareToWX(true, 1, SocialNet.UserID + "");
	}
	
	/// <summary>
	/// The dialog gets this panel so it can call back into it.
	/// </summary>
	private void OnInputInviteId () {
		var popupGO = SVUIManager.Instance.OpenDialog(inputInviteIdDialogPrefab);
		var comp = popupGO.GetComponent<InputInviteIdDialog>();
		comp.Setup(this);
	}
	
	private void OnReceive1 () {
		receiveReward (0);
	}
	
	private void OnReceive2 () {
		receiveReward (1);
	}
	
	private void OnReceive3 () {
		receiveReward (2);
	}
}
