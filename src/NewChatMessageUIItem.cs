/*
 * Renders one chat row from a ChatMsgData entry. Setup stores the message, fills name, level, VIP,
 * alliance and icon widgets, then for normal-type messages chooses a layout by content markers: a
 * farm-share marker, a "[Hide]" prefix followed by a Trade, Employee or PilotOrderHelp tag, or
 * plain text. Tagged messages carry their parameters in an "[args=...]" block that getArgs splits;
 * the share layout wires a button to a handler that reuses those parameters. Any parse or lookup
 * failure in a tagged branch destroys the row instead of showing it.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MiniJSON;

public class NewChatMessageUIItem  : MonoBehaviour {
	public SystemLanguage targetLan = SystemLanguage.English;
	
	public UILabel NameText;
	public UILabel MessageText;
	public UISprite spriteIcon; 
	public UITexture TextureIcon;
	public UILabel AllyText;
	public GameObject AllyObject;
	public UILabel LevelText;
	public GameObject VIPTip;
    public UISprite VIPSp;

	[Space(20)]
	public GameObject ShareContent;
	public UILabel ShareLabel;
	public UISprite ShareSprite;
	public UIEventListener ShareBtn;
	public UILabel ShareBtnText;
	
	private ChatMsgContent cmc;
	private ChatMsgData cmd;

	[Space(10)]
	public SVDialog playerInfoDialog;
    public RankOperation rankOperationPrefab;
	
	void Start () {
		// Overrides the inspector default with the device language.
		targetLan = Application.systemLanguage;
	}
	private bool registered = false;
	public GameObject TranslateBtn;
	public string roleJoyid, roleName;
	/// <summary>
	/// index selects which entry of cmd.msgs this row shows; cmd keeps a reference back to this
	/// row's GameObject.
	/// </summary>
	public void Setup(ChatMsgData cmd, int index) {
		this.cmd = cmd; cmd.chatItem = gameObject;
		cmc = cmd.msgs [index];
		if (TranslateBtn != null) {
			TranslateBtn.SetActive (false);
		}

		// Sender id 0 marks a system message; a fixed name is replaced in both its content and the
		// sender name before display.
		if(cmc.srcUserId.Equals(0)){
			cmc.content = cmc.content.Replace("阿福","梦幻小镇");
			cmd.name = cmd.name.Replace("阿福","梦幻小镇");
		}

		roleJoyid = cmc.srcUserId.ToString();
		roleName = cmd.name;
		
		if (NameText!=null) {
			NameText.text = cmd.name;
		}

		if(LevelText!=null)
			LevelText.text = string.Format ("{0}.{1}", LanguageConfManager.Instance.GetLanguageStrByKey ("CLvtitle"), cmd.level);
		
		int _vip = cmd.vip;
		if (VIPTip!=null)
		{
            VIPTip.SetActive (_vip>0);
            // The sprite name is built from the level, so vip 3 uses "vip3"; the tip stays hidden
            // at 0 or below.
            VIPSp.spriteName = "vip" + _vip;
		}

		if (AllyObject!=null && AllyText!=null) 
		{
			AllyObject.SetActive(!string.IsNullOrEmpty(cmd.allyName));
			AllyText.text = cmd.allyName;
		}
		
		if (spriteIcon!=null) {
			// The local player's own icon follows later head-icon changes through the registered
			// callback; other senders get a one-time icon set from their face id.
			if(cmc.srcUserId == SocialNet.UserID){
				UpdatePlayerIcon();
				RegisterChangeCall();
			} else {
                MarketIconManager.SetUserIcon(cmd.face, spriteIcon);
			}
		}
		if(cmc.type == ChatManager.CHAT_TYPE_NORMAL){
			if(CheckTinyFarmShare()) {
				try {
					// str drops only the marker to form the shown text, while animalName drops the
					// marker plus the fixed phrase so only the animal name is left for the
					// category lookup.
					string str = cmc.content.Replace("123456789",string.Empty);
					string animalName = cmc.content.Replace("123456789我培养出了",string.Empty);
					var cats = TinyFarmManager.GetCategoryByName(animalName);
					if(cats != null){
						UIAtlas atlas = Resources.Load<UIAtlas>(cats.atlas);
						setMessageSpriteShareWithButton(str,atlas,"zxxz01",LanguageConfManager.Instance.GetLanguageStrByKey("ZEnterRanch"),(go)=>{QianWangButtonClick(cmd);},
						new Vector3(250,33,0),"zxdj1_",3);
					}else{
						Destroy(gameObject);
					}
				}catch(Exception) {Destroy(gameObject);}
			}else if(CheckHide()){
				// Tags are tested in order Trade, Employee, PilotOrderHelp, so content with
				// several tags takes the first match; a "[Hide]" message with none of them is
				// destroyed.
				if(IsTrade()){
					try{
						// Expects "[args=x|itemId]"; the second field is the item id. No args
						// block gives an empty array, so indexing throws and the catch removes the
						// row.
						string[] _temp = getArgs();
						string msg = _temp[0];
						string handbagItemId = _temp[1];
						msg = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZSelling"),ProtoExtensions.GetItemName(handbagItemId));
						
						ProtoInventoryItem c2coin =  ItemManager.Instance.GetItem(handbagItemId);
						UIAtlas at = SVUIManager.Instance.GetAtlasForSpriteName(c2coin.icon);
						setMessageSpriteShareWithButton(msg,at,c2coin.icon,LanguageConfManager.Instance.GetLanguageStrByKey("ZEnterStall"),go=>{GOTradeButtonClick(cmd);},Vector3.zero);
					}catch(Exception) {
						LtLog.Info(cmc.content);
						Destroy(gameObject);
					}
				}else if(IsEmployee())
				{
                    //关闭聊天加载助手功能
                    if (!MarketConst.EmployeeOpen)
                        Destroy(gameObject);

					try{
						string[] _temp = getArgs();
						string msg = LanguageConfManager.Instance.GetLanguageStrByKey(_temp[0]);
						// A non-numeric user id or job number throws here and the row is destroyed
						// by the catch.
						long UserId = long.Parse(_temp[1]);
						int jobNumber = int.Parse(_temp[2]);
						LtLog.Info("socket",msg);
						UIAtlas at = SVUIManager.Instance.Atlases.Find(v=>v.name == "chaoshiUI");
						setMessageSpriteShareWithButton(msg,null,string.Empty,LanguageConfManager.Instance.GetLanguageStrByKey("WorkForMoney"),go=>{
							if(UserId == (long)SocialNet.UserID){
								ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("CannotWorkSelf"));
								return;
							}
							ulong visitId = (ulong)UserId;
							MarketVisitOthersManager.Instance.Visit(visitId,VisitFocusArea.Shops,()=>{
								MarketVisitOthersManager.Instance.UpdateOthersInofDic(visitId,new OthersInfo(cmd.name,cmd.face));
								SVUIManager.Instance.CloseDialog(this.gameObject);
							});
							// The chat dialog closes right after the visit starts; the callback
							// only runs once the visit completes.
							NewChatDialog.instance.OnCloseWithoutDisperse();
						},Vector3.zero);
					}catch(Exception) {
						LtLog.Info(cmc.content);
						Destroy(gameObject);
					}
				}else if(IsPilotHelp())
				{
					try{
						// Pilot help args are '#'-separated: help id, item kind, place, pilot
						// name.
						string[] _temp = getArgs('#');
						string helpid = _temp[0];
						string itemKind = _temp[1];
						string place = _temp[2];
						string pilotNameWithID = _temp[3];

						string msg = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZPilotHelp"),ProtoExtensions.GetItemName(itemKind),pilotNameWithID,place);
						ProtoInventoryItem item =  ItemManager.Instance.GetItem(itemKind);
						UIAtlas at = SVUIManager.Instance.GetAtlasForSpriteName(item.icon);
						setMessageSpriteShareWithButton(msg,at,item.icon,LanguageConfManager.Instance.GetLanguageStrByKey("ZPilotHelpBtn"),go=>{GOPilotHelpButtonClick(cmd);},Vector3.zero);
						LtLog.Info(cmc.content);

						// The button is hidden when the first message in this group came from the
						// local player, since a player does not answer their own request.
						if(cmd.msgs[0].srcUserId == SocialNet.UserID)
						{
							ShareBtn.transform.parent.gameObject.SetActive(false);	
						}
					}catch(Exception) {
						LtLog.Info(cmc.content);
						Destroy(gameObject);
					}
				}
				else{
					Destroy(gameObject);
				}
			}else{
				TextMessage();
			}
		}
	}
	
	void GOPilotHelpButtonClick(ChatMsgData cmd)
	{
		string[] _temp = getArgs('#');
		string helpid = _temp[0];
		string itemKind = _temp[1];
		string place = _temp[2];
		string pilotNameWithID = _temp[3];

		// Helping needs at least one of the requested item; the full held count is what gets
		// submitted.
		if(InventoryHelper.Currency.GetCount(itemKind) <= 0)
		{
			ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("PilotTipOtherItemNeed"));
			return;
		}
		OnTrySubmitHelp(cmd.otherId,Convert.ToInt64(helpid),itemKind,InventoryHelper.Currency.GetCount(itemKind));
	}

	void OnTrySubmitHelp(ulong uid, long id, string item, int submitCount)
	{
	}

	bool IsPilotHelp()
	{
		return cmc.content.Contains("[PilotOrderHelp]");
	}
	void GOTradeButtonClick(ChatMsgData cmd)
	{
		// Stalls open at town level 7; below that only a toaster is shown.
		if(SVLevelManager.Instance.Level < 7)
		{
			ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZToaster_TownLevel"),1.5f);
			return;
		}

		SVUIManager.Instance.CloseAllDialogs(false);
		// For the player's own listing, the seafarer view opens and the sell tab is selected 0.3
		// seconds later, once CommunityDialog exists; for another player the stall owner is looked
		// up by id.
		if(cmd.otherId == SocialNet.UserID)
		{
			TapOpenSeafarer.Instance.GetComponent<TapOpenSeafarer>().TapAction();
			
			CoroutineHelper.StartYieldWaitSecondsCallback(.3f,()=>{
				if(CommunityDialog.Instance != null)
					CommunityDialog.Instance.TradeSellTab.Select();
			});
		}
		else
		{
			SeafarerManager_New.Instance.Request_GetExactID(cmd.otherId.ToString(),cmd.name);
		}
	}
	/// <summary>
	/// The separator is placed inside the character class, so captured text may contain word
	/// characters, '?', '&lt;', '&gt;' and that separator. Only the first match is used:
	/// "[Hide][Trade][args=a|b]" returns {"a","b"}.
	/// </summary>
	private string[] getArgs(char sp = '|') {
		MatchCollection mc = Regex.Matches(cmc.content,@"[[]args=([?<args>\w\d" + sp +@"]*)[]]");
		foreach(Match m in mc)
		{
			GroupCollection gcol = m.Groups;
			return gcol[1].Value.Split(new char[]{sp});
		}
		return new string[0];
	}
	bool IsTrade(){
		return cmc.content.Contains("[Trade]");
	}
	bool IsEmployee(){
		return cmc.content.Contains("[Employee]");
	}
	bool CheckHide(){
		return cmc.content.StartsWith("[Hide]");
	}
	void QianWangButtonClick(ChatMsgData chatMsgData)
	{FriendInfo info = null;
		// Prefers cached friend data; otherwise a FriendInfo is assembled from the message's
		// sender fields so strangers can be visited too.
		if(Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.ContainsKey(chatMsgData.otherId.ToString()))
		{
			info = Haoyou.friendInfoDic[chatMsgData.otherId.ToString()];
		}
		if(info == null){
			info = new FriendInfo();
			info.id = chatMsgData.otherId.ToString();
			info.name = chatMsgData.name;
			info.face = chatMsgData.face;
			info.level = chatMsgData.level;
			info.faceType = 0;
			info.isNpc = false;
			info.vip = chatMsgData.vip;
		}
		
		TinyFarm.curFriendInfo = info;
		SocialNet.sendWithCheck(Response_Visit,"logic=Access&fid={0}",info.id);
	}
	void	Response_Visit(HTTP.Request obj)
	{
		VisitFriendHandle(obj);
	}
	
	public static void VisitFriendHandle(HTTP.Request obj){
		// A true result here is the error path: a no-connection dialog is shown and nothing is
		// stored.
		if (SocialNet.checkRequestForErrors (obj)) {
			UIRoot.yunDispear(true,2.5f,null);
			if(FTUEManager.IsFTUEActive()){
				var qid = "FTUE_MarketSell_02";
				var quest = SVQuestManager.Instance.GetQuest(qid);
				if(quest != null)
				{
					SVQuestManager.Instance.CompleteQuest(quest);
				}
			}
			SVUIManager.Instance.CloseAllDialogs (false);
			SVGenericDialog.Open(string.Empty,LanguageConfManager.Instance.GetLanguageStrByKey("NoNetConnetForFriend"),LanguageConfManager.Instance.GetLanguageStrByKey("OK"), null, null);
			return;
		}
		
		byte[] byte_str = obj.response.Bytes;
		string strLen = obj.response.headers.Get("memoryLen");
		// The memoryLen header gives how many response bytes hold the farm record; without it the
		// visit is abandoned with a notice.
		if(strLen == null || strLen == string.Empty){
			ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice50"));
			UIRoot.yunDispear(true,2.5f,null);
			return;
		}
		SVUIManager.Instance.CloseAllDialogs (false);
		
		int len = int.Parse (strLen);
		byte[] result;
		int resultSize;
		// A length of 0 falls back to the decoded and decompressed blob from Haoyou; otherwise the
		// first len response bytes are copied, and a len larger than the response makes Array.Copy
		// throw.
		if (len == 0) {
			result = SVBlobIO.decodeCompressed (SVBlobIO.doDecode (Haoyou.Instance.blob.bytes));
			resultSize = 0;
		} else {
			result = new byte[ len ];
			Array.Copy (byte_str, result, len);
			resultSize = result.Length;
		}
		// The record is written to local storage under "FriendRecord" before the farm manager
		// reloads it from there.
		SVBlobIO _io = new SVBlobIO ("FriendRecord"); 
		_io.CompressedContents = result;
		_io.WriteContentsToLocalStorageImmediate ();
		
		TinyFarmManager.Instance.LoadFriendBlob ();
	}
	void TextMessage(){
		if(ShareContent != null) ShareContent.SetActive(false);
		MessageText.gameObject.SetActive(true);
		MessageText.text = cmc.content;
	}
	bool CheckQB(){
		return cmc.content.Contains("恭喜玩家") && cmc.content.Contains("抢宝中获得奖品");
	}
	bool CheckMarket(){
		return cmc.content.Contains("123456789我的超市");
	}
	bool CheckTinyFarmShare(){
		return cmc.content.Contains("123456789我培养出了");
	}
	/// <summary>
	/// A zero OverriveSpPos keeps the sprite's current position, a null atlas hides the sprite, and
	/// a non-empty aniPrefix adds a frame animation and turns off size fitting so the animation's
	/// frames keep their own size.
	/// </summary>
	void setMessageSpriteShareWithButton(string message, UIAtlas atlas, string sp, string btnText, UIEventListener.VoidDelegate click,Vector3 OverriveSpPos, string aniPrefix = "", int aniFrameRate = 0){
		if(ShareContent != null) ShareContent.SetActive(true);
		MessageText.gameObject.SetActive(false);
		
		ShareLabel.text = message;
		// The click handler is added to, not replacing, any handler already on the button.
		if(ShareBtn != null) ShareBtn.onClick += click;
		if(OverriveSpPos != Vector3.zero){
			ShareSprite.transform.localPosition = OverriveSpPos;
		}
		if(atlas == null){
			ShareSprite.gameObject.SetActive(false);
		}else{
			ShareSprite.atlas = atlas;
			ShareSprite.spriteName = sp;
			ShareSprite.MakePixelPerfect();
		}
		ShareBtnText.text = btnText;
		if(!string.IsNullOrEmpty(aniPrefix)){
			var an = ShareSprite.gameObject.AddComponent<UISpriteAnimation>();
			an.namePrefix = aniPrefix;
			an.framesPerSecond = aniFrameRate;
			UISpriteSizeFit f = ShareSprite.gameObject.GetComponent<UISpriteSizeFit>();
			if(f != null) f.enabled = false;
		}
			
	}
	
	void OnIconSpClicked()
	{
		// Own messages and system messages (sender 0) open no panel.
		if(cmc.srcUserId == SocialNet.UserID || cmc.srcUserId == 0)
		{
			return;
		}
		else
		{
			// With at most one entry in the friend list, a request is sent first and the panel
			// opens from its callback.
			if(FriendSystemManager.FriendList.Count <= 1)
			{
				AlnoLor.FmRequest.SendWithReconnect(657665u,657665,(p)=>{OpenSkillPanel();});
			}
			else
			{
				OpenSkillPanel();
			}
			
		}
	}
	
	void OpenSkillPanel()
	{
		GameObject go = SVUIManager.Instance.OpenDialog(playerInfoDialog);		
		go.GetComponent<MarketSkillPanel>().SetUp(cmd);
	}
	
	public void OnDestroy(){
		UnRegisterChangeCall();
	}
	
	void UpdatePlayerIcon(){
		IconManager.UpdatePlayerIcon(spriteIcon,TextureIcon,true);
	}

    public static void LoadCachedFriendTexture(ulong uid,UITexture texture,UISprite sp){
		var array = System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath+"/Heads/", uid+"_*.jpg",System.IO.SearchOption.TopDirectoryOnly);

		foreach(var t in array)
		{
			if(System.IO.File.Exists(t))
			{
				break;
			}
		}
	}
	
	void Response_FriendHeadIcon(HTTP.Request obj)
	{
		if (SocialNet.checkRequestForErrors (obj,false)) {
			LtLog.Error(SocialNet.sendWithCheckResult);
			return;
		}
		// The response is a JSON object; an "error" key is logged with the sender id and the head
		// icon is left unchanged.
		var json = (Dictionary<string, object>)Json.Deserialize(obj.response.Text);
		object err = null;
		if(json.TryGetValue("error",out err))
		{
			LtLog.Error(err.ToString()+"_ID:"+cmc.srcUserId);
			return;
		}
		FriendInfo friend = new FriendInfo(json);
		IconManager.Instance.PopulateFriendHead(friend,spriteIcon,TextureIcon);
	}
	
	
	void RegisterChangeCall(){
		// The flag stops a second subscription when Setup runs again for the player's own message.
		if(!registered){
			registered = true;
			IconManager.OnHeadIconChanged += UpdatePlayerIcon;
		}
	}
	
	void UnRegisterChangeCall(){
		if(registered){
			IconManager.OnHeadIconChanged -= UpdatePlayerIcon;
		}
	}

	void Translate(){
	}

	void TranslateCallback(string str){
		// Appends the translation in brackets after the original text, so the original stays
		// visible.
		MessageText.text += string.Format (" [{0}]", str);
		cmc.translated = true;
		TranslateBtn.SetActive (false);
	}
}
