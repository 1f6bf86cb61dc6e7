/*
 * Shows another player's profile card (name, level, gender marker and a 3D character model) and
 * offers add or remove friend, private chat, visit and family invite actions. Each of the three
 * Setup overloads fills the card from a FriendInfo, a chat message or a family member, resolves a
 * FriendInfo, and then calls setCurModel. setCurModel either instantiates the model prefab
 * directly or shows a placeholder that starts a local bundle load. That load's completion callback
 * instantiates the model and plays its show animation. Friend actions send requests through
 * SocialNet and keep the shared Haoyou.friendInfoDic and the button label in step with the server
 * reply.
 */
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using LTComm;
using RalmeBex;
using HTTP;
using UnityEngine;

public class FriendInfoDialogScript : MonoBehaviour
{
	public UILabel lblName;

	public UILabel lblLevel;

	public GameObject maleGO;

	public GameObject femaleGO;

	public GameObject imposterprefab;

	public GameObject modelPos;

	public UILabel friendBtnLabel;

	public SVDialog messageDialog;

	private GameObject modelObject;

	private ChatMsgData chatMsgData;

	/// <summary>
	/// Profile used by every action. The chat and family overloads fill it from
	/// Haoyou.friendInfoDic or build a fallback.
	/// </summary>
	private FriendInfo friendInfo;

	/// <summary>
	/// Written by the Setup overloads and the add and remove responses to record whether the shown
	/// player counts as a friend.
	/// </summary>
	private bool fromFriend;

	private RalmeBex.FamilyMember familyMember;

	public void Setup(FriendInfo fi)
	{
		fromFriend = true;
		friendInfo = fi;
		lblName.text = friendInfo.name;
		lblLevel.text = friendInfo.level + "级";
		// The button text reflects membership in Haoyou.friendInfoDic when the card opens: members
		// get the remove-friend text, others get the add-friend text.
		friendBtnLabel.text = ((!Haoyou.friendInfoDic.ContainsKey(friendInfo.id)) ? "加为好友" : "删除好友");
		setCurModel();
	}

	public void Setup(ChatMsgData cmd)
	{
		fromFriend = false;
		chatMsgData = cmd;
		// Prefers the cached friend entry keyed by the sender id as a string, so a known friend
		// keeps its full data, including its icon.
		if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.ContainsKey(chatMsgData.otherId.ToString()))
		{
			friendInfo = Haoyou.friendInfoDic[chatMsgData.otherId.ToString()];
		}
		// A FriendInfo is built from the message fields, with faceType 0 and isNpc false, only
		// when none is held yet.
		if (friendInfo == null)
		{
			friendInfo = new FriendInfo();
			friendInfo.id = cmd.otherId.ToString();
			friendInfo.name = cmd.name;
			friendInfo.face = cmd.face;
			friendInfo.level = cmd.level;
			friendInfo.faceType = 0;
			friendInfo.isNpc = false;
			friendInfo.vip = cmd.vip;
		}
		lblName.text = chatMsgData.name;
		lblLevel.text = chatMsgData.level + "级";
		// Exactly one gender marker is active: sex 0 shows the male object and any other value
		// shows the female one.
		maleGO.SetActive(chatMsgData._icon.sex == 0);
		femaleGO.SetActive(!(chatMsgData._icon.sex == 0));
		friendBtnLabel.text = ((!Haoyou.friendInfoDic.ContainsKey(friendInfo.id)) ? "加为好友" : "删除好友");
		setCurModel();
	}

	public void Setup(RalmeBex.FamilyMember role)
	{
		fromFriend = false;
		if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.ContainsKey(role.id.ToString()))
		{
			friendInfo = Haoyou.friendInfoDic[role.id.ToString()];
		}
		if (friendInfo == null)
		{
			friendInfo = new FriendInfo();
			friendInfo.id = role.id.ToString();
			friendInfo.name = role.name;
			friendInfo.face = role.faceIcon;
			friendInfo.level = role.level;
			friendInfo.faceType = 0;
			friendInfo.isNpc = false;
			friendInfo.vip = role.vip;
		}
		lblName.text = role.name;
		lblLevel.text = role.level + "级";
		// The gender comes from looking up the member's faceIcon in IconManager, not from an icon
		// object as in the chat overload.
		Icon iconById = IconManager.getIconById(role.faceIcon);
		maleGO.SetActive(iconById.sex == 0);
		femaleGO.SetActive(!(iconById.sex == 0));
		friendBtnLabel.text = ((!Haoyou.friendInfoDic.ContainsKey(friendInfo.id)) ? "加为好友" : "删除好友");
		setCurModel();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// A held chat message's icon takes priority; otherwise the FriendInfo's icon is used.
	/// StartDownLoadAsset and playAni repeat the same choice.
	/// </summary>
	private void setCurModel()
	{
		Icon icon;
		if (chatMsgData == null)
		{
			icon = friendInfo._icon;
		}
		else
		{
			icon = chatMsgData._icon;
		}
		// A missing icon, or one still flagged for download, is replaced by icon 1. If that lookup
		// also yields nothing, no model is shown.
		if (icon == null || icon.isneeddownload)
		{
			icon = IconManager.getIconById(1);
		}
		if (icon == null)
		{
			return;
		}
		string[] array = icon.modelUI.Split('/');
		int num = array.Length;
		string text = array[num - 1];
		text = "characters";
		// The cache key checked below is always "characters.android.unity3d", because text is set
		// to "characters" after the path split.
		string androidsceneassetname = text + ".android.unity3d";
		// There are three outcomes. A flagged icon whose bundle is not cached gets a placeholder.
		// A flagged icon whose bundle is cached starts loading at once. Any other icon loads its
		// modelUI prefab directly.
		if (icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal(androidsceneassetname))
		{
			// The placeholder is parented to this dialog at local (0, 70, -50). Like loaded
			// models, it is moved to the UI layer and its BuildingHero is disabled.
			modelObject = UnityEngine.Object.Instantiate(imposterprefab);
			modelObject.GetComponent<CreateCharacterDownload>().SetUpsprite(icon.showposter);
			// Gives the placeholder StartDownLoadAsset as its StartLoadasset delegate; the
			// placeholder's own download button is hidden a few lines below.
			modelObject.GetComponent<CreateCharacterDownload>().StartLoadasset = StartDownLoadAsset;
			modelObject.transform.parent = base.gameObject.transform;
			modelObject.transform.localPosition = new Vector3(0f, 70f, -50f);
			modelObject.transform.localRotation = Quaternion.identity;
			modelObject.transform.localScale = new Vector3(1f, 1f, 1f);
			string name = modelObject.GetComponent<CreateCharacterDownload>().sprite.gameObject.name;
			modelObject.GetComponent<CreateCharacterDownload>().downloadButton.gameObject.SetActive(false);
			Transform[] componentsInChildren = modelObject.GetComponentsInChildren<Transform>();
			foreach (Transform transform in componentsInChildren)
			{
				transform.gameObject.layer = LayerMask.NameToLayer("UI");
			}
			BuildingHero component = modelObject.GetComponent<BuildingHero>();
			if (component != null)
			{
				component.enabled = false;
			}
		}
		else if (icon.isneeddownload)
		{
			StartDownLoadAsset();
		}
		else
		{
			// Directly loaded models copy modelPos's parent and local transform, so modelPos marks
			// where the model stands.
			modelObject = UnityEngine.Object.Instantiate(SVAssetManager.Load<GameObject>(icon.modelUI));
			modelObject.transform.parent = modelPos.transform.parent;
			modelObject.transform.localPosition = modelPos.transform.localPosition;
			modelObject.transform.localRotation = modelPos.transform.localRotation;
			modelObject.transform.localScale = modelPos.transform.localScale;
			BuildingHero component2 = modelObject.GetComponent<BuildingHero>();
			if (component2 != null)
			{
				component2.enabled = false;
			}
			playAni();
		}
	}

	/// <summary>
	/// Reads the icon again without the icon-1 fallback, maps its modelUI to a Bundle entry, and
	/// loads that bundle locally, reporting through the three callbacks below.
	/// </summary>
	private void StartDownLoadAsset()
	{
		Icon icon;
		if (chatMsgData == null)
		{
			icon = friendInfo._icon;
		}
		else
		{
			icon = chatMsgData._icon;
		}
		Bundle bundleById = BundleDataManager.getBundleById(icon.modelUI);
		StartLoader.Instance.LoadAssetFromLocal(bundleById.assetname, bundleById.androidbundle, OnLoadassetProgress, OnLoadassetComplete, OnLoadassetError);
	}

	private void OnLoadassetProgress(float value)
	{
		// Progress is forwarded only while a model object exists and carries a
		// CreateCharacterDownload component.
		if (modelObject != null)
		{
			CreateCharacterDownload component = modelObject.GetComponent<CreateCharacterDownload>();
			if (component != null)
			{
				component.SetDownloadProgress(value);
			}
		}
	}

	private void OnLoadassetComplete(GameObject go)
	{
		// The loaded asset is placed at modelPos like a direct load, then moved to the UI layer
		// with BuildingHero disabled before the show animation plays.
		modelObject = UnityEngine.Object.Instantiate(go);
		modelObject.transform.parent = modelPos.transform.parent;
		modelObject.transform.localPosition = modelPos.transform.localPosition;
		modelObject.transform.localRotation = modelPos.transform.localRotation;
		modelObject.transform.localScale = modelPos.transform.localScale;
		Transform[] componentsInChildren = modelObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			transform.gameObject.layer = LayerMask.NameToLayer("UI");
		}
		BuildingHero component = modelObject.GetComponent<BuildingHero>();
		if (component != null)
		{
			component.enabled = false;
		}
		playAni();
	}

	private void OnLoadassetError(string str)
	{
	}

	/// <summary>
	/// Plays the icon's showani state once and adds an AnimationEvent at the clip's end that calls
	/// randomAni with the icon id; Unity dispatches it to scripts on the model object. Nothing
	/// plays if the icon, the model, its Animation component or the named state is missing.
	/// </summary>
	private void playAni()
	{
		Icon icon;
		if (chatMsgData == null)
		{
			icon = friendInfo._icon;
		}
		else
		{
			icon = chatMsgData._icon;
		}
		if (icon != null && !(modelObject == null) && !(modelObject.GetComponent<Animation>() == null) && !(modelObject.GetComponent<Animation>()[icon.showani] == null))
		{
			modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
			AnimationClip clip = modelObject.GetComponent<Animation>()[icon.showani].clip;
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.time = clip.length;
			animationEvent.functionName = "randomAni";
			animationEvent.intParameter = icon.id;
			clip.AddEvent(animationEvent);
			modelObject.GetComponent<Animation>().Play(icon.showani);
		}
	}

	private void OnClose()
	{
		SVUIManager.Instance.CloseDialog(base.gameObject);
	}

	private void OnPrivateChat()
	{
		// The profile is passed on through the static ChatHistoryScript.friendInfo before all
		// dialogs close and messageDialog opens.
		ChatHistoryScript.friendInfo = friendInfo;
		SVUIManager.Instance.CloseAllDialogs(false);
		SVUIManager.Instance.OpenDialog(messageDialog);
	}

	private void OnAddFriend()
	{
		// The player's own id is ignored. Otherwise the dictionary decides the request: a known
		// friend gets type=4 (remove) and anyone else type=1 (add), with the id sent as fid.
		if (!(friendInfo.id == SocialNet.UserID.ToString()))
		{
			if (Haoyou.friendInfoDic.ContainsKey(friendInfo.id))
			{
				SocialNet.sendWithCheck(delFriendResponse, "logic=Friend&type=4&fid={0}", friendInfo.id);
			}
			else
			{
				SocialNet.sendWithCheck(addFriendResponse, "logic=Friend&type=1&fid={0}", friendInfo.id);
			}
		}
	}

	private void delFriendResponse(Request obj)
	{
		// A transport failure shows SocialNet.sendWithCheckResult, and a JSON "error" field shows
		// its text. In both cases the label and the cache stay unchanged.
		if (SocialNet.checkRequestForErrors(obj))
		{
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}
		Dictionary<string, object> dictionary = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
		object value = null;
		if (dictionary != null && dictionary.TryGetValue("error", out value))
		{
			ToasterHelper.ShowInfoToaster(value as string);
			return;
		}
		// On success, the visit state, label and shared cache all switch to non-friend, and an
		// open ChatHistoryScript is asked to refetch its friend list.
		fromFriend = false;
		ToasterHelper.ShowInfoToaster("删除好友成功");
		NeighborVisitManager.isFriend = false;
		friendBtnLabel.text = "加为好友";
		if (ChatHistoryScript.Instance() != null)
		{
			ChatHistoryScript.Instance().Request_GetMyFriendList();
		}
		if (Haoyou.friendInfoDic.ContainsKey(friendInfo.id))
		{
			Haoyou.friendInfoDic.Remove(friendInfo.id);
		}
	}

	private void addFriendResponse(Request obj)
	{
		if (SocialNet.checkRequestForErrors(obj))
		{
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}
		Dictionary<string, object> dictionary = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
		object value = null;
		if (dictionary.TryGetValue("error", out value))
		{
			ToasterHelper.ShowInfoToaster(value as string);
			return;
		}
		fromFriend = true;
		ToasterHelper.ShowInfoToaster("添加好友成功");
		NeighborVisitManager.isFriend = true;
		friendBtnLabel.text = "删除好友";
		// The id is added only if absent, because Dictionary.Add throws on a duplicate key.
		if (!Haoyou.friendInfoDic.ContainsKey(friendInfo.id))
		{
			Haoyou.friendInfoDic.Add(friendInfo.id, friendInfo);
		}
	}

	private void OnVisit()
	{
		// Visiting yourself is blocked. Chat-based cards compare the numeric otherId with UserID;
		// other cards compare friendInfo.id with UserID as a string.
		if (chatMsgData == null)
		{
			if (friendInfo.id == SocialNet.UserID.ToString())
			{
				return;
			}
		}
		else if (chatMsgData.otherId == SocialNet.UserID)
		{
			return;
		}
		Request_Visit();
	}

	private void Request_Visit()
	{
		// Without a profile, the find-friend tab of Haoyou's add-friend dialog opens instead of a
		// visit.
		if (friendInfo == null && Haoyou.Instance != null)
		{
			Haoyou.Instance.OpenAddFriendDialog(FriendTabName.FindFriendTab);
			return;
		}
		// During the first-time tutorial, this re-enables the collider on Haoyou's dialog scrim,
		// reports the forced quest action as satisfied, and sets FriendSellDialog.ForcedFlow
		// before the visit request goes out.
		if (FTUEManager.IsFTUEActive())
		{
			Haoyou.Instance.GetComponentInParent<SVDialog>().dialogScrim.GetComponent<Collider>().enabled = true;
			ForcedQuestFlowState.Instance.ActionSatisfied();
			FriendSellDialog.ForcedFlow = true;
		}
		// Stores the visited profile in NeighborVisitManager.curFriendInfo, sends the Access
		// request and calls UIRoot.yunShow(true); the reply goes to Haoyou.VisitFriendHandle.
		NeighborVisitManager.curFriendInfo = friendInfo;
		SocialNet.sendWithCheck(Response_Visit, "logic=Access&fid={0}", friendInfo.id);
		UIRoot.yunShow(true);
	}

	private void Response_Visit(Request obj)
	{
		Haoyou.VisitFriendHandle(obj);
	}

	private void OnTry()
	{
		GameRegister.needResetHud = false;
		IconManager.Instance.OpenRegisterDialog(38, false);
	}

	public void OnInvite()
	{
		// With no family or an empty family name, the not-created toast shows. Job 2 or higher
		// gets the no-permission toast, and job 0 or 1 gets the invite-sent toast. Only a negative
		// job reaches the last toast, and this method sends no request.
		if (Singleton<FamilyInfoMgr>.Instance.mFamilyInfo == null || string.IsNullOrEmpty(Singleton<FamilyInfoMgr>.Instance.mFamilyInfo.name))
		{
			ToasterHelper.ShowInfoToaster("您当前未创建家族", 1.5f);
		}
		else if (Singleton<FamilyInfoMgr>.Instance.mSelf.job > 1)
		{
			ToasterHelper.ShowInfoToaster("您当前无权限进行此操作", 1.5f);
		}
		else if (Singleton<FamilyInfoMgr>.Instance.mSelf.job == 1 || Singleton<FamilyInfoMgr>.Instance.mSelf.job == 0)
		{
			ToasterHelper.ShowInfoToaster("邀请已发出", 1.5f);
		}
		else
		{
			ToasterHelper.ShowInfoToaster("请努力提升职位，再操作", 1.5f);
		}
	}
}
