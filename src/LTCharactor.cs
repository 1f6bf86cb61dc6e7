/*
 * Runs the character creation screen. The chosen look is kept in a static list of suit configs,
 * one per kind. The current gender's model is built under roleParent, and the suit is reapplied to
 * it whenever a piece or the gender changes. The gender handlers persist gender and icon id to
 * PlayerPrefs, rebuild the model through SetUp and refresh the radio effects. EnterGame stores the
 * '|'-joined suit string and closes the dialog. The action manager is disabled while the screen is
 * enabled. Start and OnDestroy pair the HUD tween and the player-info subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using PlayerSuitClothHelper;

public class LTCharactor : MonoBehaviour
{
    public GameObject hair_btn;
    public GameObject face_btn;
    public GameObject dress_btn;

    public UIGrid grid;

    public LTCharactor.ItemType itemType;

    public GameObject m_RoleObj;

    private int countTime;
    public GameObject DollTab;
    public GameObject shoppingBth;
    public GameObject hitzone;

    public PlyerClothEnum state;


    public GameObject showSuitChild;

    public int lastClickType;

    public GameObject roleParent;
    public GameObject gender;
    public GameObject reName;
    public SVDialog buyDialog;
    public GameObject mask;


    public PlayerSuitClothPage pageGruop;



    /// <summary>
    /// Backing field is assigned in Start, so this is null until the screen has started.
    /// </summary>
    public static LTCharactor Instance
    {
        get
        {
            return LTCharactor.instance;
        }
        set
        {
            LTCharactor.instance = value;
        }
    }


    public enum RoleType
    {
        part,
        suit,
        None
    }

    public LTCharactor.RoleType curCreateRoleType = LTCharactor.RoleType.None;

    public ProtoHero heroData;

    public enum ItemType
    {
        Skill = 1,
        Cloth
    }

    private PlayerSuitCloth playerCloth;

    private string pre_name = "dao";

    /// <summary>
    /// Default for first-time players; Start overwrites it from PlayerPrefs for returning players.
    /// </summary>
    public Gender curGender = Gender.Female;

    /// <summary>
    /// Static, so it outlives the screen; Start clears it so a reopened screen starts empty.
    /// </summary>
    public static List<PlyerSuitClothConf> curSuitInfo;

    public System.Action<Gender> ChangeGenderCallback;

    public UnityEngine.Transform radioButtonRoot;

    public UICheckbox manCheckBox;
    public UICheckbox womanCheckBox;


    GenderCheck[] cbs;

    /// <summary>
    /// Static hook raised by EnterGame after the suit string has been stored.
    /// </summary>
    public static System.Action OnChangeSuitEvt;



    public GameObject nextDayRewardFlagObj;

    private void Start()
    {
        nextDayRewardFlagObj.SetActive(false);
        // Removed again in OnDestroy so the static event does not keep this destroyed screen
        // alive.
        GameRegister.UpdatePlayerInfo += new System.Action(this.OnConfirmPlayer);

        if (curSuitInfo == null)
        {
            curSuitInfo = new System.Collections.Generic.List<PlyerSuitClothConf>();
        }
        else
        {
            curSuitInfo.Clear();
        }
       
        if(SVBootstrap.Instance.IsFirstTime)
        {
            // 14 is the same icon id OnWoMenGender stores, matching the Female default gender.
            PlayerPrefs.SetInt("LtIconId",14);
            PlayerPrefs.Save();
        }
        else
        {
          // Reads back the value the gender handlers write: 0 after choosing man, 1 after choosing
          // woman, and 1 when the key is missing.
          curGender = (PlayerSuitClothHelper.Gender)PlayerPrefs.GetInt("LtSex",1);
        }
        
        this.womanCheckBox.isChecked = this.curGender == PlayerSuitClothHelper.Gender.Female ? true : false;
        this.manCheckBox.isChecked = this.curGender == PlayerSuitClothHelper.Gender.Man ? true : false;




        // instance is set before the tween call, so it stays set even if the tween throws and the
        // error is only logged.
        try
        {
            instance = this;
            HUDTween.RaiseTween(HUDTweenType.disperse);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("open jeuse jiemian LTCharactor yichang " + e.Message);
        }

    }
    static LTCharactor instance = null;



    void OnConfirmPlayer()
    {
    }

    void refreshNextDayFlag()
    {
        nextDayRewardFlagObj.SetActive(false);
    }

    void SetUp()
    {
        curSuitInfo.Clear();
        // Expects exactly five ids, e.g. "3|8|21|40|55" gives five configs; any other count leaves
        // the list empty, and a non-numeric part makes Convert.ToInt32 throw.
        string[] temArray = PlayerSuitClothConfManager.CurrentSuit.Split(new char[] { '|' });
        if (temArray.Length == 5)
        {
            foreach (string item in temArray)
            {
                curSuitInfo.Add(PlayerSuitClothConfManager.GetConfById(System.Convert.ToInt32(item)));
            }
        }

        // heroData must already be set, which the gender handlers do just before calling SetUp.
        GameObject guiPrefab = SVAssetManager.Load<GameObject>(heroData.visualUI);
        m_RoleObj = GameObject.Instantiate(guiPrefab) as GameObject;


        m_RoleObj.transform.parent = roleParent.transform;
        
        // Setting transform.parent keeps the world pose, so the local position and rotation are
        // reset and the prefab's own scale is copied.
        m_RoleObj.transform.localPosition = Vector3.zero;

        m_RoleObj.transform.localRotation = Quaternion.identity;

        m_RoleObj.transform.localScale = guiPrefab.transform.localScale;

        // After the old model is destroyed, Unity's overloaded null check treats its component as
        // null, so the new model's component is picked up.
        if (playerCloth == null)
        {
            playerCloth = m_RoleObj.GetComponent<PlayerSuitCloth>();
        }
        ChangeUIRoleSuit();

    }

    /// <summary>
    /// Joins the config ids in list order with '|' and no trailing separator, e.g. ids 3, 8 and 21
    /// give "3|8|21"; an empty list gives an empty string.
    /// </summary>
    public string curSuitStr
    {
        get
        {
            string temSuitStr = string.Empty;
            for (int i = 0; i < curSuitInfo.Count; i++)
            {
                if (i == curSuitInfo.Count - 1)
                {
                    temSuitStr += curSuitInfo[i].id.ToString();
                }
                else
                {
                    temSuitStr += curSuitInfo[i].id.ToString() + "|";
                }
            }
            return temSuitStr;
        }
    }

    void OnDisable()
    {
        // OnEnable/OnDisable switch the action manager off while this screen is active and back on
        // when it goes away.
        if (SVActionManager.Instance != null)
        {
            SVActionManager.Instance.enabled = true;
        }
    }
    void OnEnable()
    {
        if (SVActionManager.Instance != null)
        {
            SVActionManager.Instance.enabled = false;
        }
    }

    void OnDestroy()
    {
        UIRoot.SetFtueBg(false);

        HUDTween.RaiseReset(HUDTweenType.disperse);
        // A new delegate of the same method and target compares equal, so this removes the handler
        // added in Start.
        GameRegister.UpdatePlayerInfo -= new System.Action(this.OnConfirmPlayer);
        ChangeGenderCallback = null;
    }

    public bool IsClothed(int id)
    {

        // Reports every id as not worn.
        return false;
    }

    /// <summary>
    /// The part buttons only record which category is selected; nothing is rebuilt here.
    /// </summary>
    public  void OnHairClick(GameObject obj)
    {
        state = PlayerSuitClothHelper.PlyerClothEnum.Hair;
    }

    public  void OnFaceClick(GameObject obj)
    {
        state = PlayerSuitClothHelper.PlyerClothEnum.Face;
    }

    public void OnDressClick(GameObject obj)
    {
        state = PlayerSuitClothHelper.PlyerClothEnum.Body;
    }
     

    void OnItemPress(GameObject obj, bool state)
    {
        if (state)
        {
        }
        else
        {
        }
    }

    void onDragEnd(GameObject obj)
    {
    }

    void DisableRoleCollider()
    {
    }
    /// <summary>
    /// Replaces the first entry of the same kind; if none matches, the list is unchanged but the
    /// suit is still reapplied and the event still raised.
    /// </summary>
    public void ChangePlayerSuitCloth(PlyerSuitClothConf temConf)
    {
        for (int i = 0; i < curSuitInfo.Count; i++)
        {
            if (temConf.kind.Equals(curSuitInfo[i].kind))
            {
                curSuitInfo[i] = temConf;
                break;
            }
        }
        ChangeUIRoleSuit();
        SVEngineNotifications.RaisePlayerSuitClothChangEvent(curSuitStr);
    }


    public void OnMenGender(bool check)
    {
        if (check)
        {
            curGender = Gender.Man;
            PlayerSuitClothConfManager.CurGender = curGender;
            // Icon id 13 and LtSex 0 are what Start and the first-time path read back for a male
            // player.
            GameRegister.Instance.IconId = 13;
            PlayerPrefs.SetInt("LtSex", 0);
            PlayerPrefs.SetInt("LtIconId", 13);
            PlayerPrefs.Save();
            ProtoSetting temProtoSetting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("defaultMalePlayerId");
            heroData = HeroManager.Instance.GetProtoHero("owner_Player_Boy");
            // Destroyed immediately rather than at frame end, so SetUp's new model is the only
            // child under roleParent; LTItemModeMove finds the model via GetChild(0).
            UnityEngine.Object.DestroyImmediate(this.m_RoleObj);

            SetUp();



            if (this.ChangeGenderCallback != null)
            {
                this.ChangeGenderCallback(this.curGender);
            }
        }
        else
        {

        }
        // Runs for both checked and unchecked calls, so the radio effects follow whichever toggle
        // fired last.
        ChangeCheckBox();

    }


    /// <summary>
    /// Female counterpart of OnMenGender, storing icon id 14 and LtSex 1.
    /// </summary>
    public void OnWoMenGender(bool check)
    {
        if (check)
        {
            curGender = Gender.Female;
            PlayerSuitClothConfManager.CurGender = curGender;
            GameRegister.Instance.IconId = 14;
            PlayerPrefs.SetInt("LtSex", 1);
            PlayerPrefs.SetInt("LtIconId", 14);
            PlayerPrefs.Save();
            ProtoSetting temProtoSetting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("defaultFemalePlayerId");
            heroData = HeroManager.Instance.GetProtoHero("owner_Player_Girl");


            UnityEngine.Object.DestroyImmediate(this.m_RoleObj);
            SetUp();

            if (this.ChangeGenderCallback != null)
            {
                this.ChangeGenderCallback(this.curGender);
            }
        }
        else
        {

        }
        ChangeCheckBox();

    }

    void ChangeCheckBox()
    {
        if (cbs == null)
        {
            // Cached on first use; the true argument includes inactive options.
            cbs = this.radioButtonRoot.GetComponentsInChildren<GenderCheck>(true);
        }
        for (int i = 0; i < cbs.Length; i++)
        {
            // Each option's effect is shown only while its checkbox is checked.
            cbs[i].effect.SetActive(cbs[i].checkBox.isChecked);
        }
    }

    /// <summary>
    /// Alternates the two idle clips forever, cross-fading over 0.5 s and holding each for 5 s in
    /// ping-pong mode.
    /// </summary>
    System.Collections.IEnumerator PlayerUIRoleAnim()
    {
        while (true)
        {
            if (m_RoleObj == null)
            {
                yield return null;
            }
            Animation anim = m_RoleObj.GetComponent<Animation>();
            float temLength = anim[anim1].length;
            anim[anim1].wrapMode = WrapMode.PingPong;
            anim.CrossFade(anim1, 0.5f);
            yield return new WaitForSeconds(5f);
            // Checked after the wait because the screen or model may have been destroyed
            // meanwhile.
            if (this == null || m_RoleObj == null || anim == null) { break; }
            temLength = anim[anim2].length;
            anim[anim2].wrapMode = WrapMode.PingPong;
            anim.CrossFade(anim2, 0.5f);
            yield return new WaitForSeconds(5);
        }
    }
    string anim1 = "idle_char";
    string anim2 = "idle_char2";


    public void OnStartNewGame()
    {
        EnterGame();
    }

    public void EnterGame()
    {

        // Stores the suit in the same '|'-joined form that SetUp parses.
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ROLESUIT, curSuitStr);

        if (PlayerPrefs.GetInt("SVBootstrapFirstTime", 0) == 0)
        {
            PlayerPrefs.SetInt("SVBootstrapFirstTime", 1);
        }


        if (OnChangeSuitEvt != null)
        {
            OnChangeSuitEvt();
        }



        SVUIManager.Instance.CloseDialog(gameObject);
        if (MarketHud.Instance != null)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Rebuilds the suit with one random config per kind, in the order hair, face, body, hair
    /// color, face skin, for the current gender, giving the five entries SetUp expects.
    /// </summary>
    void RandomSelect()
    {
        curSuitInfo.Clear();
        List<PlyerSuitClothConf> temConfs = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.Hair, curGender);
        // The integer Random.Range excludes its max, so the index is always within 0..Count-1.
        PlyerSuitClothConf enumX1 = temConfs[UnityEngine.Random.Range(0, temConfs.Count)];

        curSuitInfo.Add(enumX1);
        temConfs = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.Face, curGender);
        PlyerSuitClothConf enumX2 = temConfs[UnityEngine.Random.Range(0, temConfs.Count)];

        curSuitInfo.Add(enumX2);
        temConfs = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.Body, curGender);
        PlyerSuitClothConf enumX3 = temConfs[UnityEngine.Random.Range(0, temConfs.Count)];

        curSuitInfo.Add(enumX3);
        temConfs = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.HairColor, curGender);
        PlyerSuitClothConf enumX4 = temConfs[UnityEngine.Random.Range(0, temConfs.Count)];

        curSuitInfo.Add(enumX4);
        temConfs = PlayerSuitClothConfManager.GetConfByType(PlyerClothConfEnum.FaceSkin, curGender);
        PlyerSuitClothConf enumX5 = temConfs[UnityEngine.Random.Range(0, temConfs.Count)];

        curSuitInfo.Add(enumX5);
        if (playerCloth == null)
        {
            playerCloth = m_RoleObj.GetComponent<PlayerSuitCloth>();
        }
        ChangeUIRoleSuit();
        SVEngineNotifications.RaisePlayerSuitClothChangEvent(curSuitStr);
    }


    void ChangeUIRoleSuit()
    {

        if (playerCloth == null)
        {
            playerCloth = m_RoleObj.GetComponent<PlayerSuitCloth>();
        }
        // Applies the current suit string to the model under the current user's id.
        playerCloth.SetCloth(SocialNet.UserID, curSuitStr);
    }
}
