/*
 * A row in the friend invitation list that shows a friend's name, level, VIP level and head, with
 * an invite button that spawns that friend as a hero. Invites are capped by HeroManager's friend
 * hero count. A successful invite refreshes the owning dialog's cells and advances
 * FriendInvitationDialog's tutorial flow.
 */
using UnityEngine;

public class FriendInvitationCell : MonoBehaviour 
{
	public UILabel label_name;
	public UILabel label_level;
	public GameObject panel_vipbg;
	public UILabel label_viplevel;
	public UISprite sprite_icon;
	public UITexture texture_icon;
	public GameObject normalFrame;
	public GameObject vipFrame;
	public GameObject addfriendPanel;
	public GameObject invitationPanel;
	public GameObject addfriendBtn;
	public GameObject invitationBtn;
	private FriendInvitationDialog _parent;
	private FriendInfo _friInfo;
    public FriendInfo FriInfo
	{
		get{ return _friInfo; }
	}
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void Setup (FriendInvitationDialog parent, FriendInfo info)
	{
		_parent = parent;
		_friInfo = info;
		
		addfriendPanel.SetActive (false);
		invitationPanel.SetActive (true);
		
		label_name.text = _friInfo.name;
		label_level.text = "LV." + _friInfo.level.ToString ();
		label_viplevel.text = "VIP" + _friInfo.vip.ToString ();
        GetComponent<Haoyoutiao>().@where.gameObject.SetActive(false);
		
		IconManager.Instance.PopulateFriendHead (_friInfo, sprite_icon, texture_icon
		                                         ,normalFrame, vipFrame);
		
		// The invite panel is hidden when HeroManager already has a hero for this friend id.
		if (HeroManager.Instance.GetHero(_friInfo.id))
		{
			invitationPanel.SetActive (false);
		}
	}
	
	void OnInvitation ()
	{
		// With 8 or more friend heroes the invite is refused. The log call records the count
		// before the new hero is added.
		if (HeroManager.Instance.FriHeroList.Count >= 8)
		{
			ToasterHelper.ShowInfoToaster ("已达到邀请上限！");
			return;
		}
		
		SocialNet.log(27 , HeroManager.Instance.FriHeroList.Count + "" );
		HeroManager.Instance.SpawnAndIntroduceFriend (_friInfo);
		// The grandparent dialog is refreshed as a FarmSceneDialog if it has one, otherwise as a
		// PrizedAnimalDialog.
		FarmSceneDialog fsd = _parent._parent.GetComponent<FarmSceneDialog> ();
		PrizedAnimalDialog pad = _parent._parent.GetComponent<PrizedAnimalDialog> ();
		
		if (fsd != null)
		{
			fsd.PopulateCell ();	
		}
		else if (pad != null)
		{
			pad.PopulateCell (); 		
		}
		invitationPanel.SetActive (false);
		FriendInvitationDialog.Instance.UpdateFlow ();
	}
}
