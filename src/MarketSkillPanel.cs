/*
 * Drives the market profile dialog: a grid of skill rows, a character model, name, icon, age and
 * constellation, plus friend and visit buttons. The chatMsgData field switches all of it between
 * the local player's profile and another player's profile taken from a chat message. SetUp must
 * run before Start, because Start builds the rows, model and labels from that field once.
 * RoleInfoEditor uses the static Instance to refresh the labels after an edit. Icon events are
 * subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

using System.Collections.Generic;

public class MarketSkillPanel : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; other code reaches the open panel through it.
    /// </summary>
    public static MarketSkillPanel Instance;
    public GameObject SkillItemPrefab;
    public GameObject SkillItemContainer;
    public Transform PlayerParent;
    public UILabel label_userName;
    public UISprite playerIconSprite;
    public GameObject iconTips;
    public UILabel playerAgeLable;
    public UILabel playerconstellationLable;
    public SVDialog RoleInfoEditorPanel;
    private ChatMsgData chatMsgData;
    private bool marketHudReset = true;
    /// <summary>
    /// This and PlayerPosition are the local scale and position that LoadHero gives the model.
    /// </summary>
    public Vector3 PlayerScale;
    public Vector3 PlayerPosition;

    public LTItemModeMove _ltItemModeMove;
    public GameObject btnModifyData;//编辑资料按钮
    public SVDialog iconDialog;

    public GameObject btnAddFriend;
    public GameObject btnSent;
    public GameObject btnVisit;

	void Awake(){
        Instance = this;

        // When the banner flag is set, a banner is requested. On success the first child is scaled
        // to 0.7 and moved to y 41.
        if (GoogleSymble.isGoogle) {
            GMGSDK.ShowBanner (0, true, (_result) => {
                if (_result) {
                    Debug.Log("Banner is Success");
                    this.transform.GetChild(0).localScale = Vector3.one * 0.7f;
                    this.transform.GetChild(0).localPosition = new Vector3(0,41,0);
                    
                } else {
                    Debug.Log("Banner is Failed");
                }
            });
       } 
    }

	/// <summary>
	/// A null msgData keeps any earlier value. Nothing is redrawn here; Start reads the field
	/// later.
	/// </summary>
	public void SetUp(ChatMsgData msgData)
    {
        if (msgData != null)
            this.chatMsgData = msgData;
	}
	
	void Start () 
    {
        // The HUD disperse tween runs only for the local player's own profile.
        if (chatMsgData == null)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);           
        }


        // Builds the skill rows first, then the character model, then the text labels and icon
        // tip.
        Init();
        CreatPlayerDisplay();
        InitPlayerInfomation();

        updateIconTips();
        MarketIconManager.IconUsed += IconUsedCallback;
        MarketIconManager.IconSigned += IconSignedCallback;
        // After 0.3 seconds the dialog scrim is moved to z 30.
        CoroutineHelper.StartYieldWaitSecondsCallback(0.3f, delegate {
            Instance.GetComponent<SVDialog>().dialogScrim.transform.localPosition = new Vector3(0f, 0f, 30f);
        });

        // Hides add-friend and sent for a player already in the friend list. setButtons has
        // already made a similar check through isFriend.
        if (chatMsgData != null && FriendSystemManager.FriendList.Find(v => v.uid == chatMsgData.otherId) != null)
        {
            btnAddFriend.SetActive(false);
            btnSent.SetActive(false);
        }


    }

    /// <summary>
    /// Public so RoleInfoEditor can refresh it after saving. The birthday is the local one unless a
    /// chat message supplies it. The age and constellation labels are optional.
    /// </summary>
    public void InitPlayerInfomation()
    {
        if (chatMsgData == null)
        {
            label_userName.text = GameRegister.getPlayerName();
            MarketIconManager.SetUserIcon(playerIconSprite);
            setButtons(true);
        }
        else
        {
            label_userName.text = chatMsgData.name;
            MarketIconManager.SetUserIcon(chatMsgData.face, playerIconSprite);
            setButtons(false);
        }

        string birthday = GameRegister.PlayerBirthday;
        if(chatMsgData != null)
        {
            birthday = chatMsgData.birthday;
        }
       
        if (playerAgeLable != null)
        {
            playerAgeLable.text = MarketTools.GetAgeByBirthday(birthday).ToString();
        }
        if (playerconstellationLable != null)
        {
            playerconstellationLable.text = MarketTools.GetConstellByBirthday(birthday);
        }


    }

    /// <summary>
    /// Creates one row per loaded skill and passes each the panel's chat data. The UIGrid
    /// reposition then lays out the new children.
    /// </summary>
    void Init()
    {
        List<MarketSkill> skillList = MarketSkillManager.Instance.MarketSkillList;
        for (int i = 0; i < skillList.Count; i++)
        {
            GameObject objItem = NGUITools.AddChild(this.SkillItemContainer, this.SkillItemPrefab);
            MarketSkillItem item = objItem.GetComponent<MarketSkillItem>();
            if (item != null)
            {
                item.SetUp(skillList[i], this, chatMsgData);
            }
        }

        SkillItemContainer.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Both branches load a cashier prefab chosen by gender. The local view uses the saved gender
    /// (default 1) and worn suit; the other view uses the message's sex. The model is then turned
    /// 180 degrees and loops idle_char, so the prefab must carry that animation.
    /// </summary>
    void CreatPlayerDisplay()
    {
        GameObject humanObj = null;
        string heroPrefab = string.Empty;
        

        if(chatMsgData == null)
        {
            int gender = PlayerPrefs.GetInt("LtSex", 1);
            string suitWeared = PlayerPrefs.GetString(GameRegister.PLAYERKEY_ROLESUIT);
            heroPrefab = MarketTools.GetCashierPrefabByGender(gender);


            humanObj = LoadHero(humanObj, heroPrefab, this.PlayerParent, this.PlayerScale, this.PlayerPosition);
            _ltItemModeMove.m_TargetItem = humanObj;
            PlayerSuitClothHelper.PlayerSuitCloth clothHelper = humanObj.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
            if (clothHelper != null)
            {
                clothHelper.SetCloth(SocialNet.UserID, suitWeared);
            }
        }
        else
        {           
            //创建prefab
            int gender = chatMsgData.sex;
            heroPrefab = MarketTools.GetCashierPrefabByGender(gender);      

            humanObj = LoadHero(humanObj, heroPrefab, this.PlayerParent, this.PlayerScale, this.PlayerPosition);
            _ltItemModeMove.m_TargetItem = humanObj;
            PlayerSuitClothHelper.PlayerSuitCloth clothHelper = humanObj.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
            if (clothHelper != null)
            {

                // Gender 1 gets an empty suit string; any other gender gets a fixed suit string.
                clothHelper.SetCloth(chatMsgData.otherId, gender == 1 ? string.Empty : "2001|4001|6001|8002|10001");
            }
        }

        // reposition        
        humanObj.transform.localEulerAngles = new Vector3(0, 180, 0);
        Animation anim = humanObj.GetComponent<Animation>();
        humanObj.GetComponent<Animation>().CrossFade("idle_char");
        anim["idle_char"].wrapMode = WrapMode.Loop;
    }

    /// <summary>
    /// The obj argument is overwritten, so its incoming value is ignored. Every child, inactive
    /// ones included, is moved to the MarketHud layer.
    /// </summary>
    private GameObject LoadHero(GameObject obj, string heroPrefab, Transform parent, Vector3 scale, Vector3 position)
    {
        obj = (GameObject)GameObject.Instantiate(SVAssetManager.Load<GameObject>("prefabs/characters/" + heroPrefab));
        obj.transform.parent = parent;
        obj.transform.localPosition = position;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = scale;

        Transform[] transforms = obj.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform item in transforms)
        {
            item.gameObject.layer = LayerMask.NameToLayer("MarketHud");
        }
        return obj;
    }

    private void OpenInfoEditor()
    {
        GameObject RoleInfoEditorPanelDialog = SVUIManager.Instance.OpenDialog(RoleInfoEditorPanel);
    }

    void OnClose()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }

    /// <summary>
    /// Unsubscribes the icon events. The disperse reset runs only when DialogManager exists and has
    /// no queued dialogs, and the banner is hidden when the banner flag is set.
    /// </summary>
    private void OnDestroy()
    {
        MarketIconManager.IconUsed -= IconUsedCallback;
        MarketIconManager.IconSigned -= IconSignedCallback;

        // whether the followed dialog is last one.

        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        if(GoogleSymble.isGoogle) {
            GMGSDK.HideBanner();
        }
    }

    void close()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }



    /// <summary>
    /// Null icons are ignored.
    /// </summary>
    private void IconSignedCallback(UserIcon userIcon)
    {
        if (userIcon != null)
        {
            updateIconTips();
        }
    }

    /// <summary>
    /// Always shows the local player's icon, even on another player's profile.
    /// </summary>
    private void IconUsedCallback()
    {
        MarketIconManager.SetUserIcon(playerIconSprite);
    }

    /// <summary>
    /// Opens the icon dialog only when missions are open and the profile is the local player's.
    /// </summary>
    private void OnIconClick()
    {
        if (MarketConst.MissionOpen && chatMsgData == null)
        {
            SVUIManager.Instance.OpenDialog(iconDialog);
        }
    }

    /// <summary>
    /// The tip shows when the local player has at least one red-point icon, and is hidden on other
    /// players' profiles.
    /// </summary>
    private void updateIconTips()
    {
        if (iconTips != null)
        {
            if (chatMsgData == null)
            {
                int num = MarketIconManager.GetIconRedPointTipNums();
                iconTips.SetActive(num > 0);

            }
            else
            {
                iconTips.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works only on another player's profile. The request carries the other player's id, and on
    /// success the add button is swapped for the sent button.
    /// </summary>
    private void OnAddFriend()
    {
        if (chatMsgData == null)
            return;

        AlnoLor.FmRequest.SendWithReconnect(657667u, 657667, (int p) =>
        {
            LtLog.Error("OnSendSuccess" + chatMsgData.otherId);
            btnAddFriend.SetActive(false);
            btnSent.SetActive(true);
        }, null, "lw", new object[] { chatMsgData.otherId, "AddQuestMsg" });
    }

    /// <summary>
    /// After the visit callback fires, it caches the other player's name and face, closes this
    /// dialog, and closes the chat dialog if one is open.
    /// </summary>
    private void OnVisit()
    {
        MarketVisitOthersManager.Instance.Visit(this.chatMsgData.otherId, VisitFocusArea.Market, () => {

            MarketVisitOthersManager.Instance.UpdateOthersInofDic(this.chatMsgData.otherId, new OthersInfo(this.chatMsgData.name, this.chatMsgData.face));
            SVUIManager.Instance.CloseDialog(this.gameObject);

            if (NewChatDialog.instance != null)
            {
                SVUIManager.Instance.CloseDialog(NewChatDialog.instance.gameObject);
            }
        });
    }

    /// <summary>
    /// Your own profile shows only the edit button. Another player's profile shows visit, plus
    /// add-friend unless you are already friends. The sent button always starts hidden.
    /// </summary>
    private void setButtons(bool selfInfo)
    {
        if (selfInfo)
        {
            this.btnModifyData.SetActive(true);
            this.btnAddFriend.SetActive(false);
            this.btnSent.SetActive(false);
            this.btnVisit.SetActive(false);
        }
        else
        {
            this.btnModifyData.SetActive(false);
            this.btnVisit.SetActive(true);
            if (FriendSystemManager.isFriend(this.chatMsgData.otherId))
            {
                this.btnAddFriend.SetActive(false);
                this.btnSent.SetActive(false);
            }
            else
            {
                this.btnAddFriend.SetActive(true);
                this.btnSent.SetActive(false);
            }
        }
    }
}
