/*
 * Shows the player's friend list and acts as the hub for visiting friends and showing the player's
 * chosen character model. Opening the dialog waits 0.2 s, then rebuilds the grid: a self card, an
 * NPC card outside the market, then one card per friend from the server's "logic=Friend&type=2"
 * reply, sorted and tagged with steal flags and online data. The static friendInfoDic and Instance
 * are shared with other classes, so RefreshFriends only works while a dialog is alive.
 * VisitFriendHandle and VisitNPCHandle write a friend's blob to local storage before handing off
 * to NeighborVisitManager. The model area either loads the icon's model directly or shows a
 * placeholder that downloads a bundle first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using HTTP;
using CYRINO.Dravalin;

public class Haoyou : MonoBehaviour
{
    /// <summary>
    /// Keyed by FriendInfo.id and rebuilt on each refresh; other classes read it to tell whether a
    /// player is already a friend.
    /// </summary>
    public static Dictionary<string, FriendInfo> friendInfoDic = new Dictionary<string, FriendInfo>();

    public UIGrid itemGrid;
    public GameObject friendCardPrefab;
    public SVDialog tianjiahaoyoukPrefab;
    public UILabel friendNum;
    public GameObject ScrollableHitZone;
    public GameObject spinnerSun;
    public UILabel lblNetError;
    public TextAsset blob;
    public GameObject modelPos;
    public GameObject imposterprefab;
    public static Haoyou Instance;

    /// <summary>
    /// Cleared by OnDialogClosing.
    /// </summary>
    public bool IsKilling { get; set; }

    /// <summary>
    /// True from the moment a list request is sent until its reply arrives.
    /// </summary>
    public static bool isFresh = false;

    private List<FriendCard> friendCardList = new List<FriendCard>();
    /// <summary>
    /// Holds the uids from the reply's "canSteal" list; only key presence is read.
    /// </summary>
    private Dictionary<long, bool> stealFlags = new Dictionary<long, bool>();
    /// <summary>
    /// When false, OnDialogClosing skips the HUDTween reset outside the market. OnChangeRole clears
    /// it.
    /// </summary>
    private bool resetHud = false;

    private GameObject modelObject;
    private Icon _icon;

    /// <summary>
    /// Yields one frame at a time while socketState is 1, then reloads the list.
    /// </summary>
    IEnumerator TryRefreshFriends()
    {
        while (SocketManager.socketState == 1)
        {
            yield return null;
        }                       
        RefreshFriends();       
    }

    void OnApplicationFocus(bool isFocus)
    {
        // Reloads only when focus returns, the socket is offline and the device reports an open
        // network.
        if (isFocus && !SocketManager.IsOnline() && PaymentSDK.getInstance.IsNetworkOpen())
        {
            StartCoroutine(TryRefreshFriends());                     
        }
    }

    void Start()
    {
        Instance = this;
        
        //tween in after this Dialog is shown.
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        } 
        else
        {
            HUDTween.RaiseTween(HUDTweenType.disperse);
        }

        spinnerSun.gameObject.SetActive(true);
        // The first list load runs 0.2 s after opening, through OnFinishOpen.
        Invoke("OnFinishOpen", 0.2f);

        resetHud = true;

        // The icon id comes from PlayerPrefs "LtIconId" and defaults to 1. A null icon leaves the
        // model area empty.
        int curIconId = PlayerPrefs.GetInt("LtIconId", 1);
        _icon = IconManager.getIconById(curIconId);
        setCurModel();
    }

    void Update()
    {
    }

	void OnDestroy()
	{
        // Only outside visit mode at level 5: the quest is restarted unless it is missing or
        // already complete.
        if (!SVGameManager.VisitMode
                && !NeighborVisitManager.isGoVisit && SVLevelManager.CurLevel == 5)
        {      
            //HACK fix ftue again
            ProtoQuest quest = SVQuestManager.Instance.GetQuest("FTUE_Bear_01");
            if (quest != null &&
                    quest.runtimeState != ProtoQuestState.QUEST_STATE_COMPLETE)
            {
                SVQuestManager.Instance.StartQuest(quest);
            }
        }
        // Clearing Instance makes RefreshFriends and a late list reply do nothing once the dialog
        // is gone.
        Instance = null;
	}

    void OnFinishOpen()
    {
        RefreshFriends();
    }

    void OnDialogClosing()
    {
        //tween away this Dialog is closed.
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState && !MarketHud.isVisitFriendMarket)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        else if (resetHud && !(SVGameStateManager.Instance.CurrentState() is MarketHudState))
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
        IsKilling = false;

        spinnerSun.gameObject.SetActive(false);

		//HACK - force-complete the sell quest again.
		if (FTUEManager.IsFTUEActive())
		{
			string questName = "FTUE_MarketSell_02";
			ProtoQuest quest = SVQuestManager.Instance.GetQuest(questName);
			if (quest != null)
				SVQuestManager.Instance.CompleteQuest(quest);
		}

        if (FriendSellDialog.ForcedFlow)
        {
            BouncyArrow.RemoveArrow();
        }
    }

    /// <summary>
    /// Static entry point used by other dialogs, for example after a friend is added. It does
    /// nothing when no dialog is open.
    /// </summary>
    public static void RefreshFriends()
    {
        if (Instance == null)
            return;
        Instance.Request_GetMyFriendList();
    }

    public void SetFriendCardListAni()
    {
       // Switches every friend card into delete mode. The self card is not in friendCardList, so
       // it is left out.
       for (int i = 0; i < friendCardList.Count; i++)
       {
            friendCardList[i].SetDeleteStatus();
       }
    }

    public void DeleteFriendCard(string fuid)
    {
        // Removes only the first card whose id matches. The break is needed because the list
        // changes inside the loop. The grid is repositioned even when nothing matched.
        for (int i = 0; i < friendCardList.Count; i++)
        {
            FriendCard friendCard = friendCardList[i];
            if (friendCard.friendInfo.id.Equals(fuid))
            {
                friendInfoDic.Remove(friendCard.friendInfo.id);
                friendCardList.Remove(friendCard);
                NGUITools.Destroy(friendCard.gameObject);
                break;
            }
        }
        itemGrid.Reposition();

    }

    public void OpenAddFriendDialog(FriendTabName tab)
    {
        // The callback runs once the dialog object exists and picks the tab it opens on.
        SVUIManager.Instance.QueueOrOpenDialog(tianjiahaoyoukPrefab, false,
            (GameObject obj) =>
            {
                FriendSettingDialog dialog = obj.GetComponent<FriendSettingDialog>();
                dialog.SetDefaultTab(tab);
            }
        );
    }

    void Request_GetMyFriendList()
	{
        isFresh = true;

        Instance.spinnerSun.gameObject.SetActive(true);
        
        // Each child is unparented before Destroy, so childCount drops at once. Destroy removes
        // the object later, and without this the loop would keep finding child 0.
        while (itemGrid.transform.childCount > 0)
        {
            Transform child = itemGrid.transform.GetChild(0);
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        friendInfoDic.Clear();
        friendCardList.Clear();
        //Add PlayerInfo entry first
        FriendCard selfCard = NGUITools.AddChild(itemGrid.gameObject, friendCardPrefab.gameObject).GetComponent<FriendCard>();
        selfCard.Setup(null);

        // Outside the market the NPC card is placed right after the self card. In the market the
        // NPC is left out and the friend counter is hidden.
        if (!(SVGameStateManager.Instance.CurrentState() is MarketHudState))
        {
            FriendInfo fQiangGe = FriendInfo.GetNPCInfo();
            friendInfoDic.Add(fQiangGe.id, fQiangGe);

            GameObject npc = NGUITools.AddChild(itemGrid.gameObject, friendCardPrefab.gameObject);
            FriendCard card = npc.GetComponent<FriendCard>();
            fQiangGe.canSteal = MoneyTreeManager.Instance.CanStealQiang();
            card.Setup(fQiangGe);

            // Input on the card is forwarded to the scrollable hit zone behind it, so the grid can
            // still be dragged from a card.
            if (ScrollableHitZone != null)
            {
                UIForwardEvents forwarder = npc.gameObject.AddComponent<UIForwardEvents>();
                forwarder.onDrag = true;
                forwarder.onPress = true;
                forwarder.onClick = true;
                forwarder.target = ScrollableHitZone;
            }
            friendCardList.Add(card);

            itemGrid.Reposition();

            //force first friend to come up
            if (FriendSellDialog.ForcedFlow)
            {
                // friendCardList[0] is the NPC card here, since the self card is not in the list.
                BouncyArrow.AttachArrow(friendCardList[0].gameObject, BouncyArrow.ArrowDirection.Down, 0.1f);
            }
        }
        else
        {
            friendNum.gameObject.SetActive(false);
        }
        lblNetError.gameObject.SetActive(false);

        // The reply is handled by Response_GetMyFriendList.
        SocialNet.sendWithCheck(Response_GetMyFriendList, "logic=Friend&type=2");
    }

	void Response_GetMyFriendList(Request request)
	{
        // The reply can arrive after the dialog is destroyed, so it is dropped when Instance or
        // its spinner is gone.
        if (Instance == null || Instance.spinnerSun == null)
            return;
        isFresh = false;
        Instance.spinnerSun.gameObject.SetActive(false);
        if (lblNetError == null)
            return;

        // checkRequestForErrors returns true on failure. The error text is shown and the FTUE sell
        // quest is completed.
        if (SocialNet.checkRequestForErrors(request))
        {
            ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);

            		// **HACK - force-complete the sell quest again.
		    if (FTUEManager.IsFTUEActive())
            {
                string questName = "FTUE_MarketSell_02";
                ProtoQuest quest = SVQuestManager.Instance.GetQuest(questName);
                if (quest != null)
                    SVQuestManager.Instance.CompleteQuest(quest);
            }
            return;
        }

		Dictionary<string, object> dic = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(request.response.Text);
		// A reply that is not a JSON object is read as comma-separated text, and its second field
		// is shown. For example, "x,msg" shows "msg". With fewer than two fields nothing is shown.
		if (dic == null)
		{
            string[] result = request.response.Text.Split(',');
            if(result.Length >= 2)
            {
                ToasterHelper.ShowInfoToaster(result[1]);
            }
			return;
		}
		object objVal;
		// A JSON "error" key is shown as a toast, and the list is left with only the self and NPC
		// cards.
		if (dic.TryGetValue("error", out objVal))
		{
            ToasterHelper.ShowInfoToaster(objVal as string);
			return;
		}
        addFriendToList(dic);
    }

    /// <summary>
    /// Builds a list with a self card and one locally built NPC entry, without any server data.
    /// Because friendInfoDic is cleared first, the loop creates exactly one NPC card.
    /// </summary>
    void addQiangFriendToList()
    {
        GameObject selfInfo = NGUITools.AddChild(itemGrid.gameObject, friendCardPrefab.gameObject);
        //self info. send null
        FriendCard card = selfInfo.GetComponent<FriendCard>();
        card.Setup(null);

        friendInfoDic.Clear();
        friendCardList.Clear();

        Dictionary<string, object> qiangDic = new Dictionary<string, object>();
        qiangDic.Add("face", 0L);
        qiangDic.Add("faceType", 0L);
        qiangDic.Add("id", 0L);
        qiangDic.Add("isNpc", 1L);
        qiangDic.Add("level", 99L);
        qiangDic.Add("name", "强哥");
        qiangDic.Add("sex", 0L);
        qiangDic.Add("shopStatus", 1L);
        qiangDic.Add("status", 0L);
        qiangDic.Add("vip", 3L);
        

        FriendInfo newInfo = new FriendInfo(qiangDic);
        friendInfoDic.Add(newInfo.id, newInfo);//npc id=0 
        foreach (FriendInfo info in friendInfoDic.Values)
        {
            long tmpId = 0;
            // An id that fails to parse leaves tmpId at 0 and gets the NPC steal flag.
            long.TryParse(info.id, out tmpId);
            if(tmpId == 0)
            {
                info.canSteal = MoneyTreeManager.Instance.CanStealQiang();
            }
            else
            {
                info.canSteal = stealFlags.ContainsKey(tmpId);
            }
           
            GameObject obj = NGUITools.AddChild(itemGrid.gameObject, friendCardPrefab.gameObject);
            FriendCard newCard = obj.GetComponent<FriendCard>();

            newCard.Setup(info);

            //	Hack to make this work: if this friend card data card contains the drag scroll view,
            //	then we need a solution to make the whole card draggable even if it doesn't contain
            //	the drag scroll view.
            //	We can do that by putting a forwarder object down which forwards input events from
            //	the card itself to the hit-zone behind it which contains the drag scroll view.
            //	one of these is the Sprite_ScrollPane object, which has UIForwardEvents.cs attached.
            if (ScrollableHitZone != null)
            {
                UIForwardEvents forwarder = obj.gameObject.AddComponent<UIForwardEvents>();
                forwarder.onDrag = true;
                forwarder.onPress = true;
                forwarder.onClick = true;
                forwarder.target = ScrollableHitZone;
            }
            friendCardList.Add(newCard);
        }

        itemGrid.Reposition();
    }

	void addFriendToList (Dictionary<string, object> dic)
	{
        // Missing counts default to "-1". The shown count is curNum plus one: "4" and "50" give "4
        // + 1" → "5 / 50", and the defaults give "0 / -1".
        string curNum = dic.GetOrDefault("curNum","-1");
        string maxNum = dic.GetOrDefault("maxNum","-1");
        friendNum.text = Convert.ToInt32(curNum) + 1 + " / " + maxNum;

        // Both counts are saved as the raw strings from the reply.
        PlayerPrefs.SetString("friendCurNum",curNum);
        PlayerPrefs.SetString("friendMaxNum",maxNum);

        stealFlags.Clear();
        // A uid that appears twice in canSteal makes Dictionary.Add throw.
        List<long> stealTab = dic.GetList<long>("canSteal");
        foreach (long uid in stealTab)
        {
            stealFlags.Add(uid, true);
        }
		List<Dictionary<string, object>> userList = dic.GetList("userList");
        foreach (var item in userList)
        {
            FriendInfo newInfo = new FriendInfo(item);
            // The first entry for an id wins. An id already present, such as the NPC added before
            // the request, keeps its existing FriendInfo.
            if (!friendInfoDic.ContainsKey(newInfo.id))
            {
                friendInfoDic.Add(newInfo.id, newInfo);
            }
        }
        // Sorting happens before the friend cards are created.
        friendInfoDicSort();
        foreach (FriendInfo info in friendInfoDic.Values)
        {
            // The id "0" entry is skipped because its card was built before the request was sent.
            if (info.id.Equals("0"))//npc id=0 
            {
                continue;
            }
            long tmpId = 0;
            long.TryParse(info.id, out tmpId);
            // Only ids that fail to parse reach this branch, since "0" was skipped above.
            if (tmpId == 0)
            {
                info.canSteal = MoneyTreeManager.Instance.CanStealQiang();
            }
            else
            {
                info.canSteal = stealFlags.ContainsKey(tmpId);
            }
            GameObject obj = NGUITools.AddChild(itemGrid.gameObject, friendCardPrefab.gameObject);
            FriendCard friendCard = obj.GetComponent<FriendCard>();

            friendCard.Setup(info);
            if (ScrollableHitZone != null)
            {
                UIForwardEvents forwarder = obj.gameObject.AddComponent<UIForwardEvents>();
                forwarder.onDrag = true;
                forwarder.onPress = true;
                forwarder.onClick = true;
                forwarder.target = ScrollableHitZone;
            }
            friendCardList.Add(friendCard);
        }

        // The optional "online" list updates cid, eid and online on FriendInfo objects that
        // already have cards. Uids not in the dictionary are ignored.
        List<Dictionary<string, object>> onlineTab = dic.GetList("online");
        if(onlineTab != null)
        {
            foreach (var item in onlineTab)
            {
                long uid = item.GetOrDefault<long>("uid", 0);
                if (friendInfoDic.ContainsKey(uid.ToString()))
                {
                    FriendInfo info = friendInfoDic[uid.ToString()];
                    info.cid = item.GetOrDefault<uint>("cid", 0);
                    info.eid = item.GetOrDefault<uint>("eid", 0);
                    // online is true only when the value is exactly 1.
                    info.online = (item.GetOrDefault("online", 0) == 1) ? true : false;
                }
            }
        }
        

        itemGrid.Reposition();
    }

    /// <summary>
    /// Copies the pairs, sorts them in descending order (s2 is compared to s1, reversing CompareTo)
    /// and adds them back to the emptied dictionary in that order. An empty dictionary is left
    /// untouched.
    /// </summary>
    void friendInfoDicSort()
    {
        if (friendInfoDic.Count > 0)
        {
            List<KeyValuePair<string, FriendInfo>> sortedList = new List<KeyValuePair<string, FriendInfo>>(friendInfoDic);
            sortedList.Sort((KeyValuePair<string, FriendInfo> s1, KeyValuePair<string, FriendInfo> s2) =>
            {
                return s2.Value.CompareTo(s1.Value);
            });
            friendInfoDic.Clear();
            foreach (KeyValuePair<string, FriendInfo> pair in sortedList)
            {
                friendInfoDic.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Reply handler for a "logic=Access" visit request. On error it closes every dialog and shows
    /// a message box. Otherwise it stores the friend's blob and starts the visit.
    /// </summary>
    static public void VisitFriendHandle(Request obj)
    {
        if (SocialNet.checkRequestForErrors(obj, true))
        {
            UIRoot.yunDispear(true, 2.5f);
            if (FTUEManager.IsFTUEActive())
            {
                string questName = "FTUE_MarketSell_02";
                ProtoQuest quest = SVQuestManager.Instance.GetQuest(questName);
                if (quest != null)
                    SVQuestManager.Instance.CompleteQuest(quest);
            }
            SVUIManager.Instance.CloseAllDialogs();
            SVGenericDialog.Open(string.Empty, "没有网络连接，无法使用好友功能!", "确定");
            return;
        }

        byte[] byteReader = obj.response.Bytes;
        // The memoryLen header gives how many leading bytes of the body are the friend's blob. A
        // missing or empty header stops the visit with a toast.
        string memoryLen = obj.response.headers.Get("memoryLen");
        if (memoryLen == null || memoryLen == string.Empty)
        {
            ToasterHelper.ShowInfoToaster("好友没有上传数据");
            UIRoot.yunDispear(true, 2.5f);
            return;
        }
        int num = int.Parse(memoryLen);

        byte[] newBlob;
        // A length of 0 uses the blob bundled in the blob asset instead of the body. This needs a
        // live Instance.
        if (num == 0)
        {
            //NPC 
            newBlob = SVBlobIO.decodeCompressed(SVBlobIO.doDecode(Instance.blob.bytes));
        }
        else
        {
            newBlob = new byte[num];
            // For example, a 1000-byte body with memoryLen "800" copies bytes 0–799 as the blob.
            Array.Copy(byteReader, newBlob, num);
        }

        SVBlobIO fakeBlob = new SVBlobIO("FriendBlob", false);
        fakeBlob.CompressedContents = newBlob;
        fakeBlob.WriteContentsToLocalStorageImmediate();

        // num now holds the bytes left after the blob: 200 in the example above.
        num = byteReader.Length - num;
        //NPC
		if (num == 0 && NeighborVisitManager.curFriendInfo.id == "0")
        {
            SVUIManager.Instance.CloseAllDialogs();
            NeighborVisitManager.Instance.DelayedVisit();
            return;
        }
		else
        {
            SocialNet.friendEntityDic.Clear();

            SVUIManager.Instance.CloseAllDialogs();
            NeighborVisitManager.Instance.DelayedVisit();
        }
    }

    /// <summary>
    /// Same as the zero-length path of VisitFriendHandle, without a network reply: it decodes the
    /// bundled blob, stores it as "FriendBlob" and starts the visit.
    /// </summary>
    static public void VisitNPCHandle()
    {
        byte[] newBlob = SVBlobIO.decodeCompressed(SVBlobIO.doDecode(Instance.blob.bytes));

        SVBlobIO fakeBlob = new SVBlobIO("FriendBlob", false);
        fakeBlob.CompressedContents = newBlob;
        fakeBlob.WriteContentsToLocalStorageImmediate();

        SVUIManager.Instance.CloseAllDialogs();
        NeighborVisitManager.Instance.DelayedVisit();
    }

    void OnAdd()
    {
        // Adding friends is blocked while the FTUE is active.
        if (FTUEManager.IsFTUEActive())
        {
            return;
        }
        OpenAddFriendDialog(FriendTabName.NearbyTab);
    }

    void OnChangeRole()
    {
        // Clearing resetHud before closing stops OnDialogClosing from resetting the HUD tween,
        // because another dialog opens right after.
        resetHud = false;
        SVUIManager.Instance.CloseDialog(gameObject);
        IconManager.Instance.OpenRegisterDialog(37);
    }

    #region 设置Icon

    private void setCurModel()
    {
        if (_icon == null)
        {
            return;
        }
        string[] ti = _icon.modelUI.Split('/');
        int count = ti.Length;
        string model = ti[count - 1];
        model = "characters";
        // Whether the icon needs a download is decided by whether "characters.android.unity3d" is
        // in the local bundle cache.
        string modelbundle = model + ".android.unity3d";
        // There are three cases. If a download is needed and the bundle is not cached, a
        // placeholder is shown. If a download is needed and the bundle is cached, it loads from
        // the bundle now. If no download is needed, the model loads through SVAssetManager.
        if (_icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal(modelbundle))
        {
            modelObject = UnityEngine.Object.Instantiate(imposterprefab) as GameObject;
            modelObject.GetComponent<CreateCharacterDownload>().SetUpsprite(_icon.showposter);
            // The placeholder calls StartDownLoadAsset through this delegate when a download is
            // started from it.
            modelObject.GetComponent<CreateCharacterDownload>().StartLoadasset = new CreateCharacterDownload.StartLoadassetHander(StartDownLoadAsset);

            modelObject.transform.parent = gameObject.transform;
            modelObject.transform.localPosition = new Vector3(0f, 70f, -50f);
            modelObject.transform.localRotation = Quaternion.identity;
            modelObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            modelObject.GetComponent<CreateCharacterDownload>().downloadButton.gameObject.SetActive(false);
            Transform[] currentTransform = modelObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in currentTransform)
            {
                // Every child is moved to the "UI" layer so the whole model renders with the
                // interface.
                child.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            BuildingHero hero = modelObject.GetComponent<BuildingHero>();
            if (hero != null) hero.enabled = false;
        }
        else if (_icon.isneeddownload)
        {
            StartDownLoadAsset();
        }
        else
        {
            modelObject = UnityEngine.Object.Instantiate(SVAssetManager.Load<GameObject>(_icon.modelUI)) as GameObject;
            modelObject.transform.parent = modelPos.transform.parent;
            modelObject.transform.localPosition = modelPos.transform.localPosition;
            modelObject.transform.localRotation = modelPos.transform.localRotation;
            modelObject.transform.localScale = modelPos.transform.localScale;

            BuildingHero hero = modelObject.GetComponent<BuildingHero>();
            if (hero != null) hero.enabled = false;

            playAni();
        }
    }

    private void StartDownLoadAsset()
    {
        // Looks up the bundle record for the icon's modelUI and loads it through StartLoader.
        // Progress and completion come back through the two callbacks below.
        Bundle curbundledata = BundleDataManager.getBundleById(_icon.modelUI);
        StartLoader.Instance.LoadAssetFromLocal(curbundledata.assetname, curbundledata.androidbundle, new Action<float>(OnLoadassetProgress), new Action<GameObject>(OnLoadassetComplete), new Action<string>(OnLoadassetError));
    }

    private void OnLoadassetProgress(float value)
    {
        // Progress goes to the placeholder while modelObject still refers to it and has a
        // CreateCharacterDownload.
        if (modelObject != null)
        {
            CreateCharacterDownload download = modelObject.GetComponent<CreateCharacterDownload>();
            if (download != null)
            {
                download.SetDownloadProgress(value);
            }
        }
    }

    private void OnLoadassetComplete(GameObject go)
    {
        // modelObject is pointed at the loaded instance and placed at modelPos, like a directly
        // loaded model.
        modelObject = UnityEngine.Object.Instantiate(go) as GameObject;
        modelObject.transform.parent = modelPos.transform.parent;
        modelObject.transform.localPosition = modelPos.transform.localPosition;
        modelObject.transform.localRotation = modelPos.transform.localRotation;
        modelObject.transform.localScale = modelPos.transform.localScale;
        Transform[] currentTransform = modelObject.GetComponentsInChildren<Transform>();
        foreach (Transform child in currentTransform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        BuildingHero hero = modelObject.GetComponent<BuildingHero>();
        if (hero != null) hero.enabled = false;

        playAniforBundle();
    }

    private void OnLoadassetError(string str)
    {

    }

    private void playAni()
    {
        // Plays the icon's showani clip once and adds an event at the clip's end. The event calls
        // "randomAni" on modelObject's scripts with the icon id.
        if (_icon == null || modelObject == null)
        {
            return;
        }
        if (modelObject.GetComponent<Animation>() != null)
        {
            modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
            AnimationClip ani = modelObject.GetComponent<Animation>()[_icon.showani].clip;
            AnimationEvent evt = new AnimationEvent();
            evt.time = ani.length;
            evt.functionName = "randomAni";
            evt.intParameter = _icon.id;

            ani.AddEvent(evt);

            modelObject.GetComponent<Animation>().Play(_icon.showani);
        }
    }

    /// <summary>
    /// Works like playAni but the end event calls "randomAniforassetbundle", for models that come
    /// from a bundle.
    /// </summary>
    private void playAniforBundle()
    {
        if (_icon == null || modelObject == null)
        {
            return;
        }
        if (modelObject.GetComponent<Animation>() != null)
        {
            modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
            AnimationClip ani = modelObject.GetComponent<Animation>()[_icon.showani].clip;
            AnimationEvent evt = new AnimationEvent();
            evt.time = ani.length;
            evt.functionName = "randomAniforassetbundle";
            evt.intParameter = _icon.id;

            ani.AddEvent(evt);

            modelObject.GetComponent<Animation>().Play(_icon.showani);
        }
    }
    #endregion
}
