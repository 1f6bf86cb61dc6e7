/*
 * Displays one entry in the friend list and handles what can be done with it. Setup with null
 * shows the add-friend panel; otherwise it keeps the FriendInfo, and finalize fills the panels,
 * icon, name, level and VIP badge, treating id "0" as an NPC. Holding a press for more than 2
 * seconds without dragging puts Haoyou into delete mode. A tap opens the find-friend tab, visits a
 * neighbour's market, visits the NPC or asks the server to visit the friend. Deleting sends a
 * single guarded request and, on success, removes the card through Haoyou.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;

public class FriendCard : MonoBehaviour 
{
	/// <summary>
	/// Stays null for an add-friend card; visit uses null to open the find-friend tab instead.
	/// </summary>
	public FriendInfo friendInfo{get;set;}
	
	public GameObject addPanel;
	
	public GameObject friendPanel;
	
	public GameObject tipsPanel; 	//顶上的小气泡
	
	//偷菜状态
	public GameObject stealObj;
	
	public GameObject shopObj;
	
	public GameObject normalPanel;
	
	public GameObject vipPanel;
	
	public GameObject npcPanel;
	
	public UISprite sprite_Icon;
	
	public UITexture texture_Icon;
	
	public UILabel label_name;
	
	public UILabel label_level;
	
	//进入好友的弹窗
	public SVDialog friendInfoDialogPrefab;
	
	public UISprite sprite_vip;
	
	//删除好友的按钮
	public GameObject deleteBtn;
		
	private bool connecting = false;
	
	public SVDialog privateChatPrefab;
	  
    /// <summary>
    /// Set only in Setup with real data, so add-friend cards and cards made during the tutorial
    /// never enter delete mode.
    /// </summary>
    private bool canbeKilled = false;
	private bool pressed = false;
	private float time = 0;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{	
        // time adds up frame by frame while the press lasts; OnPress release and OnDrag reset it.
        // A 2.1 s hold fires once, because pressed is cleared when it fires.
        if (pressed && canbeKilled)
        {  
            time += Time.deltaTime;    
            if (time > 2f) //按住2秒后进入删除状态，当前玩家可以删除自己的好友
            {
				pressed = false;
				time = 0 ;     
                Haoyou.Instance.IsKilling = true;
                Haoyou.Instance.SetFriendCardListAni();
			}
		}
	}
	
	public void Setup (FriendInfo fInfo) {
		if (fInfo == null) {
			addPanel.SetActive(true);
			friendPanel.SetActive(false);
			return;
		}
		
		friendInfo = fInfo;
		canbeKilled = !FTUEManager.IsFTUEActive(); 
		finalize ();
	}
	   
	private void finalize () {
		addPanel.SetActive(false);
		friendPanel.SetActive(true);
		
		// The shop icon needs both shopstatus 1 and the player's level to be at least 7.
		var canSeeShop = (friendInfo.shopstatus == 1) && SVLevelManager.Instance.Level >= 7;
		var canSteal = (friendInfo.status == 1);
		shopObj.SetActive( canSeeShop );
		stealObj.SetActive( canSteal );

		stealObj.SetActive (friendInfo.canSteal);

		// Exactly one of the three panels is shown: the NPC panel for id "0", otherwise the VIP
		// panel when vip > 0 and the normal panel when it is not.
		npcPanel.SetActive (friendInfo.id.Equals ("0"));
		normalPanel.SetActive (!friendInfo.id.Equals ("0") && friendInfo.vip<=0);
		vipPanel.SetActive (!friendInfo.id.Equals ("0") && friendInfo.vip>0);
		
		IconManager.Instance.PopulateFriendHead(friendInfo, sprite_Icon, texture_Icon);
		
		label_name.text = friendInfo.name;
		//如果是NPC，名字变紫色
		if(friendInfo.id.Equals("0"))
		{
			label_name.GetComponent<UILabel>().color = new Color(0.55f, 0.2f, 1f);
		}
		label_level.text = "等级." + friendInfo.level;
		
		// The sprite name comes from the VIP level, for example vip 3 gives "VIP3". It is shown at
		// 90% of native size and hidden at vip 0.
		sprite_vip.spriteName = "VIP" + friendInfo.vip;
		sprite_vip.MakePixelPerfect();
		sprite_vip.transform.localScale *= 0.9f;
		sprite_vip.gameObject.SetActive( friendInfo.vip > 0 );
	}

	public void SetDeleteStatus()
	{
		// The NPC card never gets a delete button.
		if(friendInfo.id.Equals("0")) 
		{
			return;
		}		
		deleteBtn.SetActive(true);
		//添加删除按钮后,隐藏右上角的按钮
		tipsPanel.SetActive(false);
		Animation anim = GetComponent<Animation>();
		if(anim!=null)
		{
			anim.Play();
		}
	}

	public void SetNormalStatus()
	{
		
	}
	
	private void visit () {
		if (friendInfo == null && Haoyou.Instance != null) {
			Haoyou.Instance.OpenAddFriendDialog(FriendTabName.FindFriendTab);
			return;
		}
		// In delete mode a tap does not visit.
		if (Haoyou.Instance.IsKilling) return;
		if (FTUEManager.IsFTUEActive()) {
			// During the tutorial this turns the dialog scrim's collider back on, advances the
			// forced quest and sets the sell dialog to forced mode.
			Haoyou.Instance.GetComponentInParent<SVDialog>().dialogScrim.GetComponent<Collider>().enabled = true;
			ForcedQuestFlowState.Instance.ActionSatisfied();
			FriendSellDialog.ForcedFlow = true;
		}
		NeighborVisitManager.curFriendInfo = friendInfo;
		
		// On market view it becomes a shortcut to visit a neighbor's market.
		if( SVGameStateManager.Instance.CurrentState() is MarketHudState )
		{
			MarketHudTween.RaiseTween(HUDTweenType.disperse);
			
			// If the id does not parse, TryParse sets otherId to 0. The list dialog is closed
			// without being disposed.
			long.TryParse(friendInfo.id, out MarketHud.otherId);
			MarketHud.VisiteFriendMarket();
			
			SVUIManager.Instance.CloseDialog(Haoyou.Instance.gameObject, dispose:false, tween:false);
			UIRoot.yunShow(false);
		}
		else
		{
			// The NPC is visited locally; any other friend goes through an Access request whose
			// response Haoyou handles.
			if (friendInfo.id.Equals ("0")) {
				visitNPC();
			} else {
				Request_Visit ();
			}
			UIRoot.yunShow();
		}
	}

	private void visitNPC () {
		Haoyou.VisitNPCHandle ();
	}

	private void Request_Visit () {
		SocialNet.sendWithCheck (Response_Visit, "logic=Access&fid={0}", friendInfo.id);
	}
	
	private void Response_Visit (HTTP.Request obj) {
		Haoyou.VisitFriendHandle (obj);
	}

	private void Request_DeleteFriend()
	{
		// connecting stops repeated delete requests; the spinner and isFresh belong to Haoyou.
		if (connecting) {
			return;
		}
		connecting = true;
		Haoyou.isFresh = true;				
		Haoyou.Instance.spinnerSun.gameObject.SetActive (true);							
		SocialNet.sendWithCheck(Response_DeleteFriend, "logic=Friend&type=4&fid={0}", friendInfo.id);	
	}

	IEnumerator RequestDeleteFriendTimeOut()
	{
		yield return new WaitForSeconds(6f);
		if(connecting) 
		{
			connecting = false;                                    
			Haoyou.isFresh = false;                                                       
			Haoyou.Instance.spinnerSun.gameObject.SetActive(false);                                
			ToasterHelper.ShowInfoToaster("连接超时，请稍后重试");
		}
	}
	
	private void Response_DeleteFriend(HTTP.Request obj) {
		
		// The flags are cleared before the error checks, so the spinner always stops.
		connecting = false;
		
		Haoyou.isFresh = false;		
		Haoyou.Instance.spinnerSun.gameObject.SetActive (false);
		
		if (SocialNet.checkRequestForErrors (obj))
		{
			ToasterHelper.ShowInfoToaster( SocialNet.sendWithCheckResult );
			return;
		}
		
		var dict = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
		object errorObj = null;
		if(dict!=null && dict.TryGetValue("error", out errorObj))
		{
			ToasterHelper.ShowInfoToaster( errorObj as string );
			return;
		}				
	
		ToasterHelper.ShowInfoToaster( "删除好友成功" );		
		// On success the card is removed by friend id and event 24 is logged.
		Haoyou.Instance.DeleteFriendCard(friendInfo.id);		
		SocialNet.log( 24, string.Empty );		
	}
	
	void OnPress(bool isPressed)
	{	
		if(isPressed)
		{	
			pressed = true;
		}
		else
		{
			pressed = false;
			time = 0;
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		// Dragging cancels the long press, so scrolling the list does not start delete mode.
		pressed = false;
		time = 0;
	}
	
	private void OnVisit () {
		visit ();
	}
	
	private void OnDelete () {
		// A friend who has a hero in HeroManager cannot be deleted.
		if(HeroManager.Instance.GetHero(friendInfo.id) != null)
		{
			ToasterHelper.ShowInfoToaster("好友被邀请无法删除");
			return;
		}
		Request_DeleteFriend();
	}
}
