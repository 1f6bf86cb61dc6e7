/*
 * Runs a one-to-one chat window with a friend. Setup loads or creates the stored conversation,
 * builds one item per message and fills a reusable ChatMsg template with sender and receiver
 * details. Text, red-packet and big-face sends all reuse that template, going over the network
 * when the friend is online and into local history otherwise. ChatManager then calls AfterAddMsg
 * to append the new item. A shared chatCD flag, cleared one second after a text or face send,
 * limits those sends. Big faces with index 9 or more instead queue an entrance show, and queued
 * shows play one at a time.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PrivateChatDialog : MonoBehaviour {
	
	public GameObject enterShowObj;
	public GameObject showAnim;//公告跑马灯动画
	public UILabel showLabel;//公告跑马灯
	public GameObject spinnerSun;
	public UILabel lblNetError;
	public UILabel lblCDTips;
	public UIInput msgInput;
	public UITable grid;
	public GameObject ScrollableHitZone;
	public GameObject chatItemPrefab;
	public SVDialog selectRedPacketPrefab;
	public SVDialog selectBigFaceDialog;
	
	/// <summary>
	/// Fetched in Setup; AfterAddMsg uses it to scroll to the newest item.
	/// </summary>
	private SVSnappedPanel snappedPanel;
	
	FriendInfo friendInfo;
	ChatMsgData chatMsgData;
	ChatMsg chatMsg;
	private static PrivateChatDialog instance = null;
	/// <summary>
	/// True for one second after a send; while it is set, further sends only show the cooldown tip.
	/// </summary>
	bool chatCD = false;
	
	public PrivateChatDialog () { }

	// Use this for initialization
	void Start () {
		instance = this;
		// When offline, shows the spinner while SocketManager tries to reconnect. An empty result
		// string means success; anything else is shown as a toast and in the error label.
		if (!SocketManager.IsOnline()){
			spinnerSun.SetActive(true);
			SocketManager.Instance.TrySend(delegate(string result) { 
				spinnerSun.SetActive(false);
				if (result == string.Empty){
					
				}else{
					ToasterHelper.ShowInfoToaster(result);	
					lblNetError.gameObject.SetActive(true);
					lblNetError.text = result;
				}
			});
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClose(){
		SVUIManager.Instance.CloseDialog(gameObject);
	}
	
	void OnSend(){
		// The input is cleared before any check, so the text is discarded even if the send is then
		// refused for being offline or in cooldown.
		string content = msgInput.text.Trim();
		msgInput.text = string.Empty;
		if (content == string.Empty){
			return;
		}
		if (!SocketManager.IsOnline()){
			ToasterHelper.ShowInfoToaster("联网失败");
			return;
		}
		if (chatCD){
			ShowCDTips();
			return;
		}
		chatCD = true;
		Invoke("ChatCDCall", 1f);
		
		// Disallowed words are replaced before the text goes into the shared ChatMsg, which keeps
		// its last msg and type until the next send overwrites them.
		content = NameManager.Instance.ReplaceDisallowStrs(content);
		chatMsg.msg = content;
		chatMsg.type = ChatManager.CHAT_TYPE_NORMAL;
		// Online friends get the message over the network; for offline friends it is only added to
		// the local chat history.
		if (friendInfo.online){
			ChatManager.Instance.SendPrivateChat(chatMsg);
		}else{			
			ChatManager.Instance.AddChat(chatMsg);
		}
	}
	
	void ChatCDCall(){
		chatCD = false;
	}
	
	void ShowCDTips(){
		// Skips while the tip is already showing, so repeated taps don't stack tweens.
		if (lblCDTips.gameObject.activeSelf){
			return;
		}
		lblCDTips.gameObject.SetActive(true);
		lblCDTips.alpha = 0f;
		float dy = 50;
		Vector3 pos = lblCDTips.gameObject.transform.localPosition;
		pos.y += dy;
		// The sequence raises the tip 50 units over 0.6s while fading it in during the first 0.2s,
		// fades it out over 1.2s, then hides it and restores its position.
		Sequence seq = new Sequence(new SequenceParms());
		seq.Append(HOTween.To(lblCDTips.gameObject.transform, 0.6f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear)));
		seq.Insert(0f, HOTween.To(lblCDTips, 0.2f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInQuad) ));
		seq.Append(HOTween.To(lblCDTips, 1.2f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInQuad)));
		seq.AppendCallback( delegate(){
			lblCDTips.gameObject.SetActive(false);
			// pos still holds the raised position, so subtracting dy puts the tip back where it
			// started.
			pos.y -= dy;
			lblCDTips.gameObject.transform.localPosition = pos;
		});
		seq.Play();
	}
	
	/// <summary>
	/// Called by ChatMsgData after each added message. It clears the unread count and builds an
	/// item only for the last message, so with 5 messages it builds index 4.
	/// </summary>
	public void AfterAddMsg(ChatMsgData cmd){
		chatMsgData.ZeroUnReadNum();
		
		GameObject select = null;
		if (chatMsgData.msgs.Count > 0){
			GameObject go = NGUITools.AddChild(grid.gameObject, chatItemPrefab);
			ChatItemScript cis = go.GetComponent<ChatItemScript>();
			cis.Setup(chatMsgData, chatMsgData.msgs.Count - 1, ScrollableHitZone);
			select = go;
		}
		grid.Reposition();
		snappedPanel.SelectedItem = select.transform;
	}
	
	public void Setup(FriendInfo fi){		
		// Removes items from any earlier Setup, so reopening the dialog for another friend doesn't
		// mix conversations.
		foreach (Transform child in grid.gameObject.transform) {
			GameObject.Destroy(child.gameObject);
		}
		friendInfo = fi;
		
		chatMsgData = ChatManager.Instance.GetMsgData(fi.Uid);
		if (chatMsgData == null){
			chatMsgData = ChatManager.Instance.CreateChatMsgData(fi);
		}
		// Hooked here and unhooked in OnDestroy, so the stored conversation stops calling back
		// once the dialog is gone.
		chatMsgData.AddMsgCall = AfterAddMsg;
		
		// The template is built once per Setup; later sends overwrite only msg, type and, for
		// faces, srcIcon.
		chatMsg = new ChatMsg();
		chatMsg.srcUserId = SocialNet.UserID;
		chatMsg.dstUserId = friendInfo.Uid;
		chatMsg.cid = friendInfo.cid;
		chatMsg.eid = friendInfo.eid;
		chatMsg.srcLevel = SVLevelManager.Instance.Level;
		chatMsg.srcIcon = string.Empty;
		chatMsg.srcName = GameRegister.getPlayerName();
		chatMsg.srcFace = PlayerPrefs.GetInt("LtIconId", 1);
		chatMsg.vip = friendInfo.vip;
		
		GameObject lastGo = null; // 最新的消息
		var datas = chatMsgData.msgs;
		for(int i = 0 ; i < datas.Count ; ++i ) {
			GameObject go = NGUITools.AddChild(grid.gameObject, chatItemPrefab.gameObject);
			ChatItemScript cis = go.GetComponent<ChatItemScript>();
			cis.Setup(chatMsgData, i, ScrollableHitZone);			
			lastGo = go;
		}
		grid.Reposition();
		
		snappedPanel = ScrollableHitZone.GetComponent<SVSnappedPanel>();
		// Selecting the last item scrolls to the newest message; an empty conversation leaves the
		// selection unchanged.
		if (lastGo != null){
			snappedPanel.SelectedItem = lastGo.transform;
		}
	}
	
	void OnDestroy(){
		chatMsgData.AddMsgCall = null;
		instance = null;
	}
	
	/// <summary>
	/// Maps the chosen option to an amount: 1 gives 120, 2 gives 280, and anything else gives 666.
	/// The amount is sent as plain digits with the red-packet type, which is the content
	/// OpenRedPacket later parses.
	/// </summary>
	void OnRedPacketConfirm(int index){
		int money;
		if (index == 1){
			money = 120;
		}else if (index == 2){
			money = 280;
		}else{
			money = 666;
		}		
		chatMsg.msg = money.ToString();
		chatMsg.type = ChatManager.CHAT_TYPE_RED_PACKET;
		if (friendInfo.online){
			ChatManager.Instance.SendPrivateChat(chatMsg);
		}else{			
			ChatManager.Instance.AddChat(chatMsg);
		}
	}
	
	void OnRedPacket(){
		if (!SocketManager.IsOnline()){
			ToasterHelper.ShowInfoToaster("联网失败");
			return;
		}
		GameObject go = SVUIManager.Instance.OpenDialog(selectRedPacketPrefab);
		SelectRedPacketScript srp = go.GetComponent<SelectRedPacketScript>();
		srp.confirmCall = OnRedPacketConfirm;
	}
	
	/// <summary>
	/// Lets other code open the red-packet picker on the current dialog; returns false when no
	/// dialog exists.
	/// </summary>
	public static bool SOnRedPacket(){
		if (instance != null){
			instance.OnRedPacket();			
			return true;
		}
		return false;
	}
	
	void OnActivity(){
		GameCenter.Instance.ShowActivityPage();
	}
	void OnBigFace(){
		// Hides any running entrance show before the face picker opens; EnterShowOver also
		// schedules the next queued show one second later.
		EnterShowOver();
		GameObject go = SVUIManager.Instance.OpenDialog(selectBigFaceDialog);
		SelectBigFace sbf = go.GetComponent<SelectBigFace>();
		sbf.Setup(OnBigFaceSelected);
	}
	public bool OnBigFaceSelected(int index){
		// An index of 9 or more plays a local entrance show, queued as "name#index", and bypasses
		// the cooldown. Lower indices are sent as a face message whose srcIcon carries the index.
		if(index >= 9){
			string name = GameRegister.getPlayerName();
			string id = index.ToString();
			enterShowQueue.Enqueue(name + "#" + id);
			PlayEnterShow();
			return true;
		}
		if (chatCD){
			ShowCDTips();
			// This is the only path that returns false: the cooldown blocked the send.
			return false;
		}
		chatCD = true;
		Invoke("ChatCDCall", 1f);
		chatMsg.msg = "[表情]";
		chatMsg.srcIcon = index.ToString();
		chatMsg.type = ChatManager.CHAT_TYPE_NORMAL;
		if (friendInfo.online){
			ChatManager.Instance.SendPrivateChat(chatMsg);
		}else{			
			ChatManager.Instance.AddChat(chatMsg);
		}
		return true;
	}
	
	public System.Collections.Generic.Queue<string> enterShowQueue = new System.Collections.Generic.Queue<string>();//入场秀队列
	void PlayEnterShow(){
		// Plays only when something is queued and no show is active. The entry is split on "#"
		// back into name and id, so "abc#12" gives "abc" and "12".
		if(enterShowQueue.Count > 0 && !enterShowObj.activeSelf){
			string str = enterShowQueue.Dequeue();
			string[] nameAndId = str.Split('#');
			string name = nameAndId[0];
			string id = nameAndId[1];				
			enterShowObj.SetActive(true);
			EnterShowScript enterScript = enterShowObj.GetComponent<EnterShowScript>();
			enterScript.Setup(name,id,true);			
		}
	}
	
	/// <summary>
	/// Hides the current show, and Invoke starts the next queued one a second later.
	/// </summary>
	public void EnterShowOver(){
		enterShowObj.SetActive(false);
		Invoke("PlayEnterShow",1f);
	}
}
