/*
 * Shows a red-packet dialog in one of three modes and handles claiming it. The Setup overloads
 * fill the title and reward labels from a local chat message, a family-member RedPacketInfo, or
 * the family chat's current packet, and set localRP to choose the claim path. For a local packet
 * the chat content holds the amount as digits, and a trailing "#" marks it claimed. OnOpen parses
 * that amount, spawns a reward doober, appends the marker, saves the chat and opens the list
 * dialog with a single record. A static instance, set in Start and cleared in OnDestroy, lets
 * SOpen and SList reach the open dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using RalmeBex;

public class OpenRedPacket : MonoBehaviour {
	public UISprite playerIcon;
	public UILabel lblTitle;
	public UISprite diamondIcon;
	public UILabel lblReward;
	public UILabel lblDesc;
	public GameObject listBtn;
	public GameObject openBtn;
	
	public SVDialog redPacketListDialog;

	private bool localRP;
	private ChatMsgData chatMsgData;
	private ChatMsgContent chatMsgContent;
	
	private RedPacketInfo redPacketInfo;

	void Start(){
		instance = this;
	}

	void OnDestroy(){
		instance = null;
	}
	
	void Update(){
		
	}
	
	
	/// <summary>
	/// Used for a packet stored in a private chat message, whose content is either the amount, such
	/// as "120", or, once claimed, "120#".
	/// </summary>
	public void Setup(ChatMsgData cmd, ChatMsgContent cmc){
		// 本地红包	
		localRP = true;
		chatMsgContent = cmc;
		chatMsgData = cmd;
		
		lblTitle.text = chatMsgData.name + "的红包";
		
		string content = chatMsgContent.content;
		// A "#" means the packet was already claimed, so the label shows the content without its
		// last character ("120#" shows "120") and the open button is hidden.
		if (content.Contains("#")){
			lblReward.text = content.Substring(0, content.Length - 1);
			openBtn.gameObject.SetActive(false);
			lblReward.gameObject.SetActive(true);
			diamondIcon.gameObject.SetActive(true);
		}	
	}
	
	/// <summary>
	/// For a family member's packet. When valide is false the packet is shown as already settled,
	/// with its diamond count and no open button.
	/// </summary>
	public void Setup(RedPacketInfo rpi){
		// 家族成员红包
		localRP = false;			
		redPacketInfo = rpi;
		
		lblTitle.text = redPacketInfo.name + "的红包";		
		if (redPacketInfo.valide){

		}else{
			lblReward.text =redPacketInfo.diamond.ToString();
			openBtn.gameObject.SetActive(false);
			lblReward.gameObject.SetActive(true);
			diamondIcon.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reads the packet held by FamilyChatScript.instance, which must be non-null with
	/// mRedPacketInfo set. A joyId of zero selects a fixed fallback title instead of the sender's
	/// name. The label shows maxGold, and type 1 swaps the icon sprite.
	/// </summary>
	public void Setup()
	{
		FamilyRedPack msg = FamilyChatScript.instance.mRedPacketInfo;		
		localRP = false;
		if (msg.joyId!=Convert.ToUInt64(0)) {
			lblTitle.text = FamilyChatScript.instance.mRedPacketInfo.name + "的红包";
		}else{
			lblTitle.text = "光头强的红包";
		}
		lblReward.text = FamilyChatScript.instance.mRedPacketInfo.maxGold.ToString();
		openBtn.gameObject.SetActive(false);
		lblReward.gameObject.SetActive(true);
		diamondIcon.gameObject.SetActive(true);
		
		if(msg.type==1)
			diamondIcon.spriteName="currency-soft-001";
	}
	
	/// <summary>
	/// Spawns a reward doober for num, using "coin" when isMoney is true and "key" otherwise; every
	/// caller here passes false. It places the doober slightly right of and below the dialog at z
	/// -0.1 and logs the consumption through GameCenter before returning it.
	/// </summary>
	private SVDoober createDoober(int num, bool isMoney){
		var dooberObj = SVUIManager.Instance.CreateDooberForResource( isMoney ? "coin" : "key",  num);
		var doober = dooberObj.GetComponent<SVDoober>();
		var pos = transform.position;
		pos.z = -0.1f;
		pos.x += 0.2f;
		pos.y -= 0.1f;
		doober.transform.position = pos;
		doober.PauseTime = 1.0f;
		doober.DisperseOnMap = false;
		doober.EnableDooberSize = true;
		GameCenter.Instance.SendConsumeTypeLog(119, num, 0, 55, -9999);
		return doober;
	}
	
	void DrawRedPackResponse( int _id )
	{
	}
	
	/// <summary>
	/// Returns at once while a family packet is loaded in FamilyChatScript, so only local packets
	/// are claimed here.
	/// </summary>
	void OnOpen() {
		if( FamilyChatScript.instance != null && FamilyChatScript.instance.mRedPacketInfo != null )
		{
			return;
		}
		if (localRP){
			string content = chatMsgContent.content;
			if (!content.Contains("#")){
				int diamond = 0;
				// If the content isn't a valid integer, TryParse leaves diamond at 0 and the claim
				// still goes ahead with a zero reward.
				int.TryParse(content, out diamond);
				
				createDoober(diamond, false);
				// Appending "#" before SaveChat stores the claimed state, so a later Setup or
				// OnOpen for the same message treats it as claimed and doesn't pay again.
				chatMsgContent.content += "#";
				ChatManager.Instance.SaveChat(chatMsgData);
				
				
				// 领取记录
				List<RedPacketInfo> records = new List<RedPacketInfo>();
				RedPacketInfo info = new RedPacketInfo();
				info.id = string.Empty;
				info.type = 1;
				info.uid = (long)SocialNet.UserID;
				info.level = SVLevelManager.Instance.Level;
				info.face = PlayerPrefs.GetInt("LtIconId", 14);
				info.icon = string.Empty;
				info.name = GameRegister.getPlayerName();
				info.diamond = diamond;
				records.Add(info);
				
				GameObject go = SVUIManager.Instance.OpenDialog(redPacketListDialog);
				RedPacketList rpl = go.GetComponent<RedPacketList>();
				rpl.Setup(diamond, diamond, 1, records, 0);
				SVUIManager.Instance.CloseDialog(gameObject);
			}
		}else{
		}
	}
	
	private bool Hasgeted()
	{
		// True only when hasGetted has an entry for the current packet and that entry is true; a
		// missing key counts as not claimed.
		return FamilyChatScript.instance.hasGetted.ContainsKey(FamilyChatScript.instance.mRedPacketInfo) && FamilyChatScript.instance.hasGetted[FamilyChatScript.instance.mRedPacketInfo];
	}
	
	void ViewRedPackResponse( int _id )
	{
	}
	
	private void SendViewRedpack()
	{
	}
	
	/// <summary>
	/// Applies a claim result. Result 1 pays out diamond, rewrites the content to, for example,
	/// "280#", saves it and shows the amount. Any other result hides the open button and shows the
	/// too-late message. It uses chatMsgContent, so the local Setup must run first.
	/// </summary>
	public void Open(byte result, int diamond) {
		if (result == 1){	
			createDoober(diamond, false);
			chatMsgContent.content = diamond + "#";
			ChatManager.Instance.SaveChat(chatMsgData);
			
			lblReward.text = diamond.ToString();			
			openBtn.gameObject.SetActive(false);
			lblReward.gameObject.SetActive(true);
			diamondIcon.gameObject.SetActive(true);
		}else{
			openBtn.gameObject.SetActive(false);
			lblDesc.gameObject.SetActive(true);
			lblDesc.text = "你慢了，红包已经被抢完了";
		}
	}
	
	/// <summary>
	/// Closes the open dialog only when result is 0, and does nothing if no dialog instance exists.
	/// </summary>
	public static void SOpen(byte result) {
		if (instance == null) {
			return;
		}
		if (result == 0) {
			SVUIManager.Instance.CloseDialog(instance.gameObject);
		}
	}
	
	void OnList() {
		if (localRP){
			
		}else{
			
		}
	}
	
	public void List() {
		SVUIManager.Instance.CloseDialog(gameObject);		
	}
	
	public static OpenRedPacket Instance(){
		return instance;
	}
	
	/// <summary>
	/// Static entry that closes the current dialog through List, or does nothing when none is open.
	/// </summary>
	public static void SList(){
		if (instance == null) {
			return;
		}
		instance.List();
	}
	
	/// <summary>
	/// A click on this object goes straight to OnOpen.
	/// </summary>
	void OnClick() {
		OnOpen();
	}
	
	/// <summary>
	/// Set in Start and cleared in OnDestroy; static callers check it for null before using it.
	/// </summary>
	private static OpenRedPacket instance = null;

}
