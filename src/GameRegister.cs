/*
 * Runs the character-select and registration screen. Setup reads the saved sex, icon type, icon id
 * and name from PlayerPrefs, builds one grid of CharacterCard objects per sex, and selects a
 * starting card. Each selection passes through OnIconSelected into updateIcon, which rebuilds the
 * preview model, the start and pay labels and the role-name animation. Locked cards lead to
 * payment, and unlocked ones to OnStartGame, which saves the prefs, posts a register or change
 * form to the server and closes the screen. The static Instance, _curSex, _iconId, _iconType and
 * selectCard are shared with the asset-load callbacks and the static OpenDialog helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// Awake publishes the component as the static Instance and OnDestroy clears it, so at most one
/// registration screen is reachable through Instance at a time.
/// </summary>
public class GameRegister : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key names. Prefs already saved under a key are read back by that exact string,
    /// so renaming a value loses the stored data for that key.
    /// </summary>
    public const string PLAYERKEY_SEX = "LtSex";
    public const string PLAYERKEY_ICON_TYPE = "LtIconType";
    public const string PLAYERKEY_ICON_ID = "LtIconId";
    public const string PLAYERKEY_NAME = "LtName";
    public const string PLAYERKEY_REGISTER = "LtRegister";
    public const string PLAYERKEY_VIP = "LtVip";
    public const string PLAYERKEY_RECHARGE = "LtRecharge";
    public const string PLAYERKEY_RECHARGE_New = "LtRechargenew";
    public const string PLAYERKEY_ADDRESSKEY = "LtAddressKey";
    public const string PLAYERKEY_UUID = "LtUuid";
    public const string PLAYERKEY_UPLOADID = "LtUpLoadId";
    public const string PLAYERKEY_GIFTTIME = "LtGiftTime";
    public const string PLAYERKEY_GIFTID = "LtGiftId";
    public const string PLAYERKEY_FIRSTPAY = "LtFirstPay";
    public const string PLAYERKEY_XINSHOUPAY = "LtXinShowPay";
    public const string PLAYERKEY_FIRSTDAILY = "LtFirstDaily";
    public const string PLAYERKEY_RECEIVEINVITE = "LtReceiveInvite";
    public const string PLAYERKEY_MYQRCODEPATH = "LtMyQrCodePath";
    public const string PLAYERKEY_INPUTINVITEID = "LtInputInviteId";
    public const string PLAYERKEY_DAYCHARGE = "LtDayCharge";
    public const string PLAYERKEY_AGEGROUP = "LtAgeGroup";
    public static string PLAYERKEY_ROLESUIT = "LtRoleSuit";
    public const string PLAYERKEY_NETFAILE = "网络连接错误, 如果选择确定将使用默认角色作为你的形象";
    /// <summary>
    /// Text shown in the netNameObj label by OnLoadassetError when a character asset fails to load.
    /// </summary>
    public const string PLAYERKEY_NETFAILE_DOWNERROR = "下载没有成功, 请检查网络连接状况, 稍后下载";

    public const string PLAYERKEY_HADNAMEED = "LtHadNamed";
    public const string PLAYERKEY_BIRTHDAY = "LtBirthday";
    public const string PLAYER_GEXING_SIGN = "player_sign";//玩家个性签名
    public const string PLAYER_CITY = "player_city";

    public const string ConstructionMatketlevel = "constructMarketLevel";

    public const string PLAYERKEY_UID = "LtUid";

    /// <summary>
    /// Not assigned, so it defaults to 0. It is the default icon type whenever PLAYERKEY_ICON_TYPE
    /// has never been saved. ICON_TYPE_UPLOAD (1) marks an uploaded face.
    /// </summary>
    public static int ICON_TYPE_SYSTEM;
    public static int ICON_TYPE_UPLOAD = 1;

    /// <summary>
    /// Value written to PLAYERKEY_REGISTER once the server returns a positive player id.
    /// REGISTER_FAIL is left at the default 0.
    /// </summary>
    public static int REGISTER_CUCCESS = 1;
    public static int REGISTER_FAIL;

    public const string PLAYER_SERVERREGISTER = "LTServerRegister";

    public UISprite IconSprite;

    /// <summary>
    /// One grid per sex, indexed by _curSex. Index 0 is filled from IconManager.maleIconList, and
    /// every other index from femaleIconList.
    /// </summary>
    public UIGrid[] iconGridList;
    public GameObject iconPrefab;

    public GameObject scrollableHitZone;

    public GameObject sexObject;
    public GameObject noneSexObject;
    /// <summary>
    /// Checkbox i stands for sex i; OnActivate compares the checked index with _curSex.
    /// </summary>
    public UICheckbox[] sexCheckboxList;

    public Transform plusPanel;
    public UITexture texture_uploadIcon;

    public Transform selectUploadPanel;
    public GameObject uploadPrefab;

    public GameObject modelPos;
    public Transform characterContainer;
    public Transform petContainer;

    public GameObject confirmPrefab;
    public SVDialog renamePrefab;

    public GameObject startBtn;
    public GameObject startPayObj;
    public GameObject startOkObj;

    public GameObject nonePrefab;
    public GameObject imposterprefab;
    public UILabel costLabel;
    public UILabel[] label_start;
    public UILabel[] label_paydesc;
    public UILabel[] label_payDesc_extral;

    public UILabel label_roleName;
    public GameObject roleNameObj;

    public UILabel label_playerId;
    public UILabel label_DeaultName;
    public GameObject netNameObj;
    public GameObject nextBtnObj;

    /// <summary>
    /// Multiplier applied to the horizontal drag delta in OnDrag to get the rotation angle.
    /// </summary>
    public float modelRspeed = 0.3f;

    CharacterCard selectCard;
    /// <summary>
    /// 0 picks the male icon list and any other value the female list, as in randomLockCharacter,
    /// PopulateIcon and OnActivate.
    /// </summary>
    int _curSex = 0;

    public CharacterCard currentSelectCard { get { return selectCard; } set { selectCard = value; } }

    /// <summary>
    /// In-memory copies of the selection. They are loaded from prefs in Setup, changed by the UI,
    /// and written back only by saveData.
    /// </summary>
    int _iconType;
    int _iconId;
    string _name;

    GameObject modelObject = null;
    GameObject petObject = null;
    GameObject modelParticle = null;
    /// <summary>
    /// Makes the upload-confirmation dialog in OnIconSelected open once per Setup. Later selections
    /// skip the dialog.
    /// </summary>
    bool hasTiped = false;
    /// <summary>
    /// Set from outside through setConfirmType. OnIconSelected compares it with ICON_TYPE_UPLOAD to
    /// decide whether to fall back to system icons.
    /// </summary>
    int confirmType;
    List<GameObject> disGameobjectList;

    /// <summary>
    /// Static callback raised by close when the screen finishes, so other screens can refresh
    /// player info.
    /// </summary>
    public static Action UpdatePlayerInfo = null;

    public GameObject currentModelObject { get { return modelObject; } set { modelObject = value; } }

    public List<AnimationClip> clips;

    public static GameRegister Instance;

    public HttpConnectManager httpmanager;

    void Awake()
    {
        Instance = this;

        // A manager is added only when none is assigned in the inspector. Its connection is
        // started everywhere except the Windows editor.
        if (httpmanager == null)
        {
            httpmanager = gameObject.AddComponent<HttpConnectManager>();
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                httpmanager.StartConnect();
            }
        }
    }

    void Start()
    {
        if (SVBootstrap.Instance != null && SVBootstrap.Instance.IsFirstTime)
        {

        }

        // In start-game mode the rename event is subscribed (close removes it). Tap-to-dismiss on
        // the dialog scrim is disabled so the screen cannot be closed by tapping outside it. This
        // needs an SVDialog on the same object.
        if (SVBootstrap.Instance.ToStartGame)
        {
            GiveNameDialog.UpdatePlayerName += updateName;
            SVDismissDialogOnTap dissmisstap = this.gameObject.GetComponent<SVDialog>().dialogScrim.GetComponent<SVDismissDialogOnTap>();
            if (dissmisstap != null)
            {
                dissmisstap.enabled = false;
            }
        }
        else
        {

        }
        Setup();
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Reset to true so the next screen's OnDialogClosing restores the HUD again.
        needResetHud = true;
        Instance = null;
        StopAllCoroutines();
    }

    public void Setup()
    {
        // The defaults when nothing is saved are sex 0, ICON_TYPE_SYSTEM and icon id 1.
        _curSex = PlayerPrefs.GetInt(PLAYERKEY_SEX, 0);
        _iconType = PlayerPrefs.GetInt(PLAYERKEY_ICON_TYPE, ICON_TYPE_SYSTEM);
        _iconId = PlayerPrefs.GetInt(PLAYERKEY_ICON_ID, 1);
        _name = getPlayerName();
        hasTiped = false;

        if (label_playerId != null)
        {
            // A UserID of -1 is shown as a fixed unregistered text instead of the number.
            string uid = SocialNet.UserID.ToString();
            label_playerId.text = "农场号: \n\n" + (uid.Equals("-1") ? "未注册" : uid);
        }

        if (sexObject != null && noneSexObject != null)
        {
            // The sex picker is shown only on the first run; otherwise the alternative object is
            // shown.
            sexObject.SetActive(SVBootstrap.Instance.IsFirstTime);
            noneSexObject.SetActive(!SVBootstrap.Instance.IsFirstTime);
        }

        // This has to run before PopulateIcon. randomLockCharacter may replace _iconId, and
        // changeSex, called at the end of PopulateIcon, picks the initial card from that id.
        randomLockCharacter();

        setMode();
        PopulateIcon();
    }


    /// <summary>
    /// Preselects a random locked icon of the current sex to show the player a purchasable role. It
    /// does nothing in start-game mode, when ShowBtUI is 1, when IsCP() is true, or when no icon is
    /// locked.
    /// </summary>
    void randomLockCharacter()
    {
        if (SVBootstrap.Instance.ToStartGame)
        {
            return;
        }

        if (GameCenter.Instance.ShowBtUI == 1 || PaymentSDK.getInstance.IsCP())
        {
            return;
        }

        List<Icon> iconList = _curSex == 0 ? IconManager.maleIconList : IconManager.femaleIconList;
        List<Icon> lockIconList = new List<Icon>();
        foreach (Icon icon in iconList)
        {
            if (icon.IsLock)
            {
                lockIconList.Add(icon);
            }
        }

        if (lockIconList.Count <= 0)
            return;

        // The int overload of Range excludes the upper bound. With 3 locked icons it returns 0, 1
        // or 2, so the index is always valid.
        int randomIndex = UnityEngine.Random.Range(0, lockIconList.Count);
        _iconId = lockIconList[randomIndex].id;
    }


    void setMode()
    {
        if (SVBootstrap.Instance.ToStartGame)
        {
            HUDTween.RaiseTween(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Builds one card per icon for each grid. The number of sexes handled is iconGridList.Length.
    /// characterCardList is rebuilt here, so it is null before the first Setup.
    /// </summary>
    void PopulateIcon()
    {
        characterCardList = new List<List<CharacterCard>>();

        for (int sex = 0; sex < iconGridList.Length; sex++)
        {
            List<CharacterCard> list = new List<CharacterCard>();
            List<Icon> iconList = sex == 0 ? IconManager.maleIconList : IconManager.femaleIconList;
            for (int i = 0; i < iconList.Count; i++)
            {
                GameObject go = NGUITools.AddChild(iconGridList[sex].gameObject, iconPrefab);
                // Every card forwards drag, press, click and scroll to the hit zone, so dragging
                // on a card still scrolls the list behind it.
                if (scrollableHitZone != null)
                {
                    UIForwardEvents forward = go.AddComponent<UIForwardEvents>();
                    forward.onDrag = true;
                    forward.onPress = true;
                    forward.onClick = true;
                    forward.onScroll = true;
                    forward.target = scrollableHitZone;
                }

                CharacterCard card = go.GetComponent<CharacterCard>();
                card.Setup(gameObject, iconList[i]);
                list.Add(card);
            }

            characterCardList.Add(list);

            // Repositions the grid once, after all of its children are added.
            UIHelper.ForceRepositionGrid(gameObject, iconGridList[sex]);
        }

        // changeSex runs last because selecting a card calls updateIcon, which needs the grids and
        // cards built above.
        setUploadIcon();
        changeSex();
    }

    /// <summary>
    /// Refreshes the lock state of every card in both grids, for example after a role has been
    /// bought.
    /// </summary>
    public void UpdateCharacterCardList()
    {
        foreach (List<CharacterCard> characterCards in characterCardList)
        {
            foreach (CharacterCard card in characterCards)
            {
                card.UpdateLock();
            }
        }
    }
    /// <summary>
    /// Plays the card's UIButtonPlayAnimation clip on each card in the current grid whose icon
    /// index is 1, if its Animation contains that clip.
    /// </summary>
    public void PlayAnimation()
    {
        CharacterCard[] cards = iconGridList[_curSex].GetComponentsInChildren<CharacterCard>();
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i]._icon.index == 1)
            {
                string clipname = cards[i].GetComponent<UIButtonPlayAnimation>().clipName;
                if (cards[i].GetComponent<Animation>()[clipname] != null)
                {
                    cards[i].GetComponent<Animation>().Play(clipname);
                }
            }
        }
    }

    /// <summary>
    /// Selects the first card in the current grid that matches. A card matches when its id equals
    /// the saved icon id and the saved sex equals _curSex, or when its id equals _iconId. Example:
    /// saved sex 0 with id 3, _curSex 1 and _iconId 7 selects the card with id 7. If no card
    /// matches, the selection is left unchanged.
    /// </summary>
    void changeSex()
    {
        CharacterCard[] cards = iconGridList[_curSex].GetComponentsInChildren<CharacterCard>();
        for (int i = 0; i < cards.Length; i++)
        {
            if ((cards[i]._icon.id == PlayerPrefs.GetInt(PLAYERKEY_ICON_ID, 1)
                && PlayerPrefs.GetInt(PLAYERKEY_SEX, 0) == _curSex)
                || cards[i]._icon.id == _iconId)
            {
                OnIconSelected(cards[i], false);
                break;
            }
        }
    }

    /// <summary>
    /// When IconSprite is assigned, it shows the saved icon's atlas sprite and returns without
    /// touching the upload texture. Otherwise it applies IconManager.uploadTexture, if one exists,
    /// to texture_uploadIcon and plusPanel.
    /// </summary>
    public void setUploadIcon()
    {
        if (IconSprite != null)
        {
            Icon icon = IconManager.getIconById(PlayerPrefs.GetInt(PLAYERKEY_ICON_ID, 1));
            if (icon != null)
            {
                IconSprite.atlas = SVAssetManager.Load<UIAtlas>(icon.iconatlas);
                IconSprite.spriteName = icon.iconname;

                IconSprite.MakePixelPerfect();
            }
            return;
        }
        if (IconManager.uploadTexture == null)
        {
            return;
        }
        IconManager.setUploadTexture(texture_uploadIcon, IconManager.uploadTexture, plusPanel.gameObject);
    }

    /// <summary>
    /// Syncs _iconId with the selected card, rebuilds the preview model, and toggles the start, pay
    /// and next controls from the icon's use and IsLock flags.
    /// </summary>
    public void updateIcon(bool checkConfirm)
    {
        _iconId = selectCard._icon.id;

        setCurModel();
        setPetModel();

        // The card shows its selected state only while the icon type is not an upload.
        selectCard.Selected(_iconType != ICON_TYPE_UPLOAD);

        selectUploadPanel.gameObject.SetActive(_iconType == ICON_TYPE_UPLOAD);

        startBtn.SetActive(selectCard._icon.use);

        if (startPayObj != null)
        {
            startPayObj.SetActive(selectCard._icon.IsLock);
        }

        if (startOkObj != null)
        {
            startOkObj.SetActive(!selectCard._icon.IsLock);
        }

        // Button text for an unlocked card depends on whether the screen is in start-game mode.
        string str = SVBootstrap.Instance.ToStartGame ? "确定" : "继续";
        if (selectCard._icon.IsLock)
        {
            // Element 1 of the pay info is divided by 100 with integer division, so 650 is shown
            // as 6.
            int[] tempPayInfo = PayConstant.GetPayByRole(selectCard._icon);
            for (int i = 0; i < label_start.Length; i++)
            {
                label_start[i].text = "购买";
            }

            for (int i = 0; i < label_paydesc.Length; i++)
            {

                costLabel.text = "本次需支付资费" + tempPayInfo[1] / 100 + "元，是否确认支付";
                startBtn.GetComponent<ShowOrHideUI>().Setup(1);
                // When ShowBtUI is 1 the label shows the price and the extra label is shown.
                // Otherwise it shows an unlock text and the extra label is hidden. The label is
                // moved to a different x position in each case.
                if (GameCenter.Instance.ShowBtUI == 1)
                {
                    label_paydesc[i].text = string.Format("{0}元", tempPayInfo[1] / 100);
                    label_paydesc[i].gameObject.transform.localPosition = new Vector3(-26.5f, 0f, -10f);
                    label_payDesc_extral[i].gameObject.SetActive(true);
                }
                else
                {
                    label_paydesc[i].text = string.Format("{0}", "解锁");
                    label_paydesc[i].gameObject.transform.localPosition = new Vector3(25f, 0f, -10f);
                    label_payDesc_extral[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < label_start.Length; i++)
            {
                label_start[i].text = str;
            }

            for (int i = 0; i < label_paydesc.Length; i++)
            {
                label_paydesc[i].text = string.Empty;
                label_payDesc_extral[i].gameObject.SetActive(true);
            }

            costLabel.text = string.Empty;
            startBtn.GetComponent<ShowOrHideUI>().Setup(2);
        }

        // Swaps the role-name label with its out/in animation. The label text changes after the
        // out animation.
        StartCoroutine(playRoleNameAni());

        if (nextBtnObj != null)
        {
            // The next button appears only for a locked icon while ShowBtUI is 0; OnNext handles
            // it.
            nextBtnObj.SetActive(selectCard._icon.IsLock && GameCenter.Instance.ShowBtUI == 0);
        }

    }
    /// <summary>
    /// Destroys the previous model and particle first, so only the new preview stays under the
    /// container's parent. A card not in use gets nonePrefab. An icon that needs a download and is
    /// not cached locally gets imposterprefab. A downloadable but cached icon is loaded through
    /// StartDownLoadAsset. Any other icon is loaded directly from SVAssetManager.
    /// </summary>
    private void setCurModel()
    {
        if (modelObject != null)
        {
            GameObject.DestroyObject(modelObject);
        }
        if (modelParticle != null)
        {
            GameObject.DestroyObject(modelParticle);
        }

        if (!selectCard._icon.use)
        {
            modelObject = (GameObject)Instantiate(nonePrefab);
            modelObject.transform.parent = this.petContainer.transform.parent;
            modelObject.transform.localPosition = Vector3.zero;
            modelObject.transform.localRotation = Quaternion.identity;
            modelObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            // The modelPos parent is hidden in every branch of this method.
            modelPos.transform.parent.gameObject.SetActive(false);
            return;
        }

        Transform container = null;

        container = characterContainer;
        modelPos.transform.parent.gameObject.SetActive(false);
        string[] strarr = selectCard._icon.modelUI.Split(new char[] { '/' });
        int arrindex = strarr.Length;
        string str = strarr[arrindex - 1];
        str = "characters";

        // This bundle file name is the key checked against the local cache here and in
        // OnStartGame.
        string bundlename = str + ".android.unity3d";
        if (selectCard._icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal(bundlename))
        {
            modelObject = (GameObject)Instantiate(imposterprefab);
            CreateCharacterDownload downloadscript = modelObject.GetComponent<CreateCharacterDownload>();
            downloadscript.SetUpsprite(selectCard._icon.showposter);
            // The imposter calls StartDownLoadAsset through this delegate. The real model then
            // replaces it in OnLoadassetComplete.
            downloadscript.StartLoadasset = StartDownLoadAsset;
            modelObject.transform.parent = container.parent;
            modelObject.transform.localPosition = new Vector3(0f, 80f, -150f);
            modelObject.transform.localRotation = Quaternion.identity;
            modelObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            string url = AssetBundleManager.Intance.serverUrl + bundlename;
            if (ResourceUpdater.Instance.InDownLoading(url))
            {
            }
            return;
        }

        // Already cached: the load goes straight through StartLoader, and modelObject is set later
        // in OnLoadassetComplete.
        if (selectCard._icon.isneeddownload)
        {
            StartDownLoadAsset();
            return;
        }

        modelObject = (GameObject)Instantiate(SVAssetManager.Load<GameObject>(selectCard._icon.modelUI));
        modelObject.transform.parent = container.parent;
        modelObject.transform.localPosition = container.localPosition;
        modelObject.transform.localRotation = container.localRotation;
        modelObject.transform.localScale = container.localScale;
        // WrapMode.Once stops the show animation at its end. The event placed at the clip's length
        // calls randomAni on the model with the icon id as its parameter.
        modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
        AnimationClip clip = modelObject.GetComponent<Animation>()[selectCard._icon.showani].clip;
        AnimationEvent evt = new AnimationEvent();
        evt.time = clip.length;
        evt.functionName = "randomAni";
        evt.intParameter = selectCard._icon.id;
        clip.AddEvent(evt);
        modelObject.GetComponent<Animation>().Play(selectCard._icon.showani);

        // The particle is optional; it is created only when the icon's particle path loads a
        // prefab.
        GameObject prefab = SVAssetManager.Load<GameObject>(selectCard._icon.particle);
        if (prefab != null)
        {
            modelParticle = (GameObject)Instantiate(prefab);
            modelParticle.transform.parent = container.parent;
            modelParticle.transform.localPosition = Vector3.zero;
            modelParticle.transform.localScale = new Vector3(360f, 360f, 360f);
        }

        // The model's BuildingHero component, if it has one, is disabled on this preview copy.
        BuildingHero hero = modelObject.GetComponent<BuildingHero>();
        if (hero != null)
        {
            hero.enabled = false;
        }
    }

    /// <summary>
    /// The pet container is hidden every time an icon is selected.
    /// </summary>
    private void setPetModel()
    {
        petContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the Bundle registered for the selected icon's modelUI and loads its asset and
    /// Android bundle, reporting progress, completion and errors to the callbacks below.
    /// </summary>
    void StartDownLoadAsset()
    {
        Bundle bundle = BundleDataManager.getBundleById(selectCard._icon.modelUI);

        StartLoader.Instance.LoadAssetbyName(bundle.assetname, bundle.androidbundle
            , OnLoadassetProgress
            , OnLoadassetComplete
            , OnLoadassetError);
    }

    /// <summary>
    /// Overload for a plain model name. The bundle file name is that name with ".android.unity3d"
    /// appended, e.g. "hero" loads "hero.android.unity3d".
    /// </summary>
    public void StartDownLoadAsset(string modelUIname)
    {
        StartLoader.Instance.LoadAssetbyName(modelUIname, modelUIname + ".android.unity3d"
          , OnLoadassetProgress
          , OnLoadassetComplete
          , OnLoadassetError);
    }

    /// <summary>
    /// Progress is forwarded only while the current model is the imposter, meaning it carries a
    /// CreateCharacterDownload.
    /// </summary>
    void OnLoadassetProgress(float value)
    {
        if (modelObject != null)
        {
            CreateCharacterDownload download = modelObject.GetComponent<CreateCharacterDownload>();
            if (download != null)
            {
                download.SetDownloadProgress(value);
            }
        }
    }

    /// <summary>
    /// Works through the static Instance rather than this, and returns at once if the screen was
    /// destroyed before loading finished. It repeats the model setup of setCurModel, but the
    /// end-of-clip event calls randomAniforassetbundle.
    /// </summary>
    void OnLoadassetComplete(GameObject go)
    {
        if (Instance == null)
        {
            return;
        }
        if (Instance.modelObject != null)
        {
            Destroy(Instance.modelObject);
        }

        Transform container = Instance.characterContainer;

        Instance.modelObject = (GameObject)Instantiate(go);
        Instance.modelObject.transform.parent = container.parent;
        Instance.modelObject.transform.localPosition = container.localPosition;
        Instance.modelObject.transform.localRotation = container.localRotation;
        Instance.modelObject.transform.localScale = container.localScale;
        Instance.modelObject.GetComponent<Animation>().wrapMode = WrapMode.Once;

        AnimationClip clip = Instance.modelObject.GetComponent<Animation>()[Instance.selectCard._icon.showani].clip;

        AnimationEvent evt = new AnimationEvent();
        evt.time = clip.length;
        evt.functionName = "randomAniforassetbundle";
        evt.intParameter = Instance.selectCard._icon.id;
        clip.AddEvent(evt);
        Instance.modelObject.GetComponent<Animation>().Play(Instance.selectCard._icon.showani);

        if (Instance.modelParticle != null)
        {
            GameObject.DestroyObject(Instance.modelParticle);
        }

        GameObject prefab = SVAssetManager.Load<GameObject>(Instance.selectCard._icon.particle);
        if (prefab != null)
        {
            Instance.modelParticle = (GameObject)Instantiate(prefab);
            Instance.modelParticle.transform.parent = container.parent;
            Instance.modelParticle.transform.localPosition = Vector3.zero;
            Instance.modelParticle.transform.localScale = new Vector3(360f, 360f, 360f);
        }

        BuildingHero hero = Instance.modelObject.GetComponent<BuildingHero>();
        if (hero != null)
        {
            hero.enabled = false;
        }
    }

    /// <summary>
    /// Shows the download-failure message for 3 seconds in addition to the in-animation length.
    /// </summary>
    void OnLoadassetError(string str)
    {
        Instance.StartCoroutine(Instance.playNetNameAni(PLAYERKEY_NETFAILE_DOWNERROR, 3f));
    }

    void OnLoadassetPayProgress(float value)
    {

    }

    /// <summary>
    /// Once the pay asset has loaded, it hands over to the selected card's purchase flow.
    /// </summary>
    void OnLoadassetPayComplete(GameObject go)
    {
        selectCard.PayRole();
    }

    void OnBack()
    {
        close();
    }

    /// <summary>
    /// The rename dialog raises GiveNameDialog.UpdatePlayerName, which refreshes _name through
    /// updateName.
    /// </summary>
    void OnRename()
    {
        SVUIManager.Instance.OpenDialog(renamePrefab).GetComponent<GiveNameDialog>().Setup(this.gameObject, false);
    }

    /// <summary>
    /// Rotates the preview about the vertical axis. A delta.x of 10 at speed 0.3 turns it 3
    /// degrees. The imposter model is not rotated; petObject is rotated instead if it exists.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (selectCard != null && selectCard._icon.use)
        {
            if (modelObject != null && modelObject.GetComponent<CreateCharacterDownload>() == null)
            {
                modelObject.transform.Rotate(Vector3.down * delta.x * modelRspeed);
            }
            else if (petObject != null)
            {
                petObject.transform.Rotate(Vector3.down * delta.x * modelRspeed);
            }
        }
    }

    /// <summary>
    /// Moves to the card whose icon index is one lower, stopping at 0. At index 0 it reselects the
    /// same card.
    /// </summary>
    public void OnArrowLeft()
    {
        int index = selectCard._icon.index;
        if (index != 0)
        {
            index -= 1;
        }
        CharacterCard[] cards = iconGridList[_curSex].GetComponentsInChildren<CharacterCard>();
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i]._icon.index == index)
            {
                OnIconSelected(cards[i], false);
                break;
            }
        }
    }

    /// <summary>
    /// Moves to the card whose icon index is one higher, stopping at 5. If no card has the new
    /// index, nothing is selected.
    /// </summary>
    public void OnArrowRight()
    {
        int index = selectCard._icon.index;
        if (index != 5)
        {
            index += 1;
        }
        CharacterCard[] cards = iconGridList[_curSex].GetComponentsInChildren<CharacterCard>();
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i]._icon.index == index)
            {
                OnIconSelected(cards[i], false);
                break;
            }
        }
    }

    void OnSubmit()
    {
    }

    /// <summary>
    /// Finds the first checked box whose index differs from _curSex. It switches to that sex, sets
    /// _iconId to the first icon of the new list and reselects a card. The new list must not be
    /// empty.
    /// </summary>
    void OnActivate()
    {
        if (sexCheckboxList == null)
        {
            return;
        }

        for (int i = 0; i < sexCheckboxList.Length; i++)
        {
            if (sexCheckboxList[i].isChecked && _curSex != i)
            {
                _curSex = i;
                List<Icon> iconList = _curSex == 0 ? IconManager.maleIconList : IconManager.femaleIconList;
                _iconId = iconList[0].id;
                changeSex();
                break;
            }
        }
    }

    /// <summary>
    /// Opens the upload dialog and passes it this screen and the current icon type.
    /// </summary>
    void OnUploadIcon()
    {
        GameObject go = OpenDialog(uploadPrefab);
        CharacterHead head = go.GetComponent<CharacterHead>();
        head.Setup(this.gameObject, _iconType, null);
    }

    void updateName()
    {
        _name = getPlayerName();
    }

    /// <summary>
    /// Writes the in-memory selection back to prefs. The name is URL-escaped here, and
    /// getPlayerName unescapes it. FirstLoginData_Day is recorded only when the run is not the
    /// first.
    /// </summary>
    public void saveData()
    {
        PlayerPrefs.SetInt(PLAYERKEY_SEX, _curSex);
        PlayerPrefs.SetInt(PLAYERKEY_ICON_TYPE, _iconType);
        PlayerPrefs.SetInt(PLAYERKEY_ICON_ID, _iconId);
        PlayerPrefs.SetString(PLAYERKEY_NAME, WWW.EscapeURL(_name));
        // Set to 1 on every save, whatever the first-run flag currently is.
        PlayerPrefs.SetInt("SVBootstrapFirstTime", 1);
        if (!SVBootstrap.Instance.IsFirstTime)
        {
            PlayerPrefs.SetString("FirstLoginData_Day", "" + DateTime.Now.Date.ToString());
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Registers the player using values that are already saved in prefs. An empty address key
    /// skips the request and calls the callback at once. A missing key defaults to "-1", which is
    /// not empty, so that case is still sent. After a request, the callback runs whether or not
    /// registration succeeded.
    /// </summary>
    public static void PlayerRegister(Action callback = null)
    {
        int sexTemp = PlayerPrefs.GetInt(PLAYERKEY_SEX, 0);
        int icontypeTemp = PlayerPrefs.GetInt(PLAYERKEY_ICON_TYPE, ICON_TYPE_SYSTEM);
        int iconidTemp = PlayerPrefs.GetInt(PLAYERKEY_ICON_ID, 1);
        string addressKey = PlayerPrefs.GetString(PLAYERKEY_ADDRESSKEY, "-1");
        string uaa = PlayerPrefs.GetString(PLAYERKEY_UUID, string.Empty);
        string nameTemp = getPlayerName();
        int playerageGroup = PlayerPrefs.GetInt(PLAYERKEY_AGEGROUP, 0);

        if (addressKey.Equals(string.Empty))
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        WWWForm form = new WWWForm();

        form.AddField("logic", "Regist");
        form.AddField("setUid,String", addressKey);
        form.AddField("setUuid,String", uaa);
        form.AddField("setName,String", nameTemp);
        form.AddField("setSex,byte", sexTemp.ToString());
        form.AddField("setFace,int", iconidTemp);
        form.AddField("setFaceType,byte", icontypeTemp);
        form.AddField("setAgeGroup,int", playerageGroup);
        // An empty byte array is sent as the face data, and the upload id is sent as the face
        // name.
        form.AddBinaryData("setFaceData", new byte[0], string.Empty, "application/octet-stream");
        form.AddField("setFaceName,String", PlayerPrefs.GetInt(PLAYERKEY_UPLOADID, 0));
        form.AddField("setChannelId,String", NearByManager.Instance == null ? string.Empty : NearByManager.Instance.ChannelId);

        LtLog.Info("net", "GameRegist.PlayerRegister: uid=" + addressKey + " uuid="
            + uaa + " name=" + nameTemp);

        // The response text is parsed as a long. If parsing fails, serverPlayerId stays 0 and is
        // not treated as a success.
        new HTTP.Request(string.Format("{0}/BearFarm/Bear", SocialNet.ip), form).Send((obj) =>
        {
            if (obj.response != null)
            {
                LtLog.Info("net", "GameRegist.PlayerRegister response=" + obj.response.Text);
                long serverPlayerId;
                Int64.TryParse(obj.response.Text, out serverPlayerId);
                // Only a positive id counts as registered. It marks the flag, stores the id under
                // the player key and WebRegistId, sends the user blob, logs, and uploads the icon.
                if (serverPlayerId > 0)
                {
                    PlayerPrefs.SetInt(PLAYERKEY_REGISTER, REGISTER_CUCCESS);
                    PlayerPrefs.SetString(SocialNet.playerKey, serverPlayerId.ToString());
                    SocialNet.sendUserBlob();
                    SocialNet.log(47, string.Empty);
                    PlayerPrefs.SetString("WebRegistId", serverPlayerId.ToString());
                    IconManager.UpLoadIconToServer();
                }
            }
            else
            {
                LtLog.Info("net", "GameRegist.PlayerRegister response=null");
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// With an uploaded icon and checkConfirm set, the first call opens a confirmation for the card
    /// and returns without selecting it. Later calls fall back to system icons unless confirmType
    /// is ICON_TYPE_UPLOAD. After that the previous card is deselected, the new one plays its
    /// animation, and updateIcon refreshes the screen.
    /// </summary>
    public void OnIconSelected(CharacterCard card, bool checkConfirm)
    {
        if (_iconType == ICON_TYPE_UPLOAD && checkConfirm)
        {
            if (!hasTiped)
            {
                hasTiped = true;
                GameObject go = OpenDialog(confirmPrefab);
                CharacterConfirm confirm = go.GetComponent<CharacterConfirm>();
                confirm.Setup(gameObject, card, 1, string.Empty, string.Empty, null, null, false);
                return;
            }
            else
            {
                if (confirmType != ICON_TYPE_UPLOAD)
                {
                    setIconType(ICON_TYPE_SYSTEM);
                }
            }
        }

        if (selectCard != null)
        {
            selectCard.Selected(false);
        }

        selectCard = card;

        selectCard.PlayAni();

        updateIcon(checkConfirm);
    }

    /// <summary>
    /// Sends the same register form as PlayerRegister, but without the empty-address check and
    /// without a callback. Its fields come from prefs, so saveData has to run first; OnStartGame
    /// calls them in that order.
    /// </summary>
    public void requestRegist()
    {
        long playerId = SocialNet.createUserID();
        string addressKey = PlayerPrefs.GetString(PLAYERKEY_ADDRESSKEY, "-1");
        string uaa = PlayerPrefs.GetString(PLAYERKEY_UUID, string.Empty);

        int sexTemp = PlayerPrefs.GetInt(PLAYERKEY_SEX, 0);
        int icontypeTemp = PlayerPrefs.GetInt(PLAYERKEY_ICON_TYPE, ICON_TYPE_SYSTEM);
        int iconidTemp = PlayerPrefs.GetInt(PLAYERKEY_ICON_ID, 1);
        string nameTemp = getPlayerName();

        int playerageGroup = PlayerPrefs.GetInt(PLAYERKEY_AGEGROUP, 0);

        WWWForm form = new WWWForm();

        form.AddField("logic", "Regist");
        form.AddField("setUid,String", addressKey);
        form.AddField("setUuid,String", uaa);
        form.AddField("setName,String", nameTemp);
        form.AddField("setSex,byte", sexTemp.ToString());
        form.AddField("setFace,int", iconidTemp);
        form.AddField("setFaceType,byte", icontypeTemp);
        form.AddField("setAgeGroup,int", playerageGroup);
        form.AddBinaryData("setFaceData", new byte[0], string.Empty, "application/octet-stream");
        form.AddField("setFaceName,String", PlayerPrefs.GetInt(PLAYERKEY_UPLOADID, 0));
        form.AddField("setChannelId,String", NearByManager.Instance == null ? string.Empty : NearByManager.Instance.ChannelId);

        LtLog.Info("net", "GameRegist.PlayerRegister: uid=" + addressKey + " uuid="
            + uaa+" name="+ nameTemp);

        new HTTP.Request(string.Format("{0}/BearFarm/Bear", SocialNet.ip), form).Send((obj) =>
        {
            if (obj.response != null)
            {
                LtLog.Info("net", "GameRegist.PlayerRegister response=" + obj.response.Text);
                long serverPlayerId;
                Int64.TryParse(obj.response.Text, out serverPlayerId);
                if (serverPlayerId > 0)
                {
                    PlayerPrefs.SetInt(PLAYERKEY_REGISTER, REGISTER_CUCCESS);
                    PlayerPrefs.SetString(SocialNet.playerKey, serverPlayerId.ToString());
                    SocialNet.sendUserBlob();
                    SocialNet.log(47, string.Empty);
                    PlayerPrefs.SetString("WebRegistId", serverPlayerId.ToString());
                    IconManager.UpLoadIconToServer();
                }
            }
            else
            {
                LtLog.Info("net", "GameRegist.PlayerRegister response=null");
            }

        });
    }

    /// <summary>
    /// Sends the current in-memory name and icon for the existing UserID. The icon upload follows
    /// any non-null response.
    /// </summary>
    public void requestChange()
    {
        WWWForm form = new WWWForm();

        form.AddField("logic", "Change");
        string pid = SocialNet.UserID.ToString();
        form.AddField("setId,long", pid);
        form.AddField("setName,String", _name);
        form.AddField("setFace,int", _iconId.ToString());
        form.AddField("setFaceType,byte", _iconType.ToString());
        form.AddBinaryData("setFaceData", new byte[0], string.Empty, "application/octet-stream");
        form.AddField("setFaceName,String", PlayerPrefs.GetInt(PLAYERKEY_UPLOADID, 0));
        new HTTP.Request(string.Format("{0}/BearFarm/Bear", SocialNet.ip), form).Send((obj) =>
        {
            if (obj.response != null)
            {
                long id;
                Int64.TryParse(obj.response.Text, out id);
                IconManager.UpLoadIconToServer();
            }

        });
    }

    /// <summary>
    /// Restores the HUD that setMode dispersed, unless needResetHud has been cleared.
    /// </summary>
    private void OnDialogClosing()
    {
        if (needResetHud)
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Outside start-game mode: if GameCenter.isClear or IsCP() is true, it switches to start-game
    /// mode, destroys this screen and notifies UpdatePlayerInfo; otherwise it shows the pet
    /// purchase object. In start-game mode it closes only once all entities are loaded. It then
    /// stops the register music, reapplies the saved mute state and unsubscribes from rename
    /// events.
    /// </summary>
    public void close()
    {
        if (!SVBootstrap.Instance.ToStartGame)
        {
            if (GameCenter.isClear || PaymentSDK.getInstance.IsCP())
            {
                SVBootstrap.Instance.ToStartGame = true;
                Destroy(this.gameObject);
                if (UpdatePlayerInfo != null)
                {
                    UpdatePlayerInfo();
                }
            }
            else
            {
                buyPetObj.SetActive(true);
            }
        }
        else
        {
            if (SVEntityChunkManager.AllEntitiesLoaded)
            {
                if (UpdatePlayerInfo != null)
                {
                    UpdatePlayerInfo();
                }
                SVUIManager.Instance.CloseDialog(this.gameObject, false, false);

                SVSoundManager.Instance.StopLoopingSound(ProtoSoundGroup.ProtoSoundGroup_Music, "registerMusic");

                if (SVSoundManager.Instance.musicSoundEventId != null)
                {
                    // A nonzero mutemusic pref means the music is muted.
                    bool isMuted = PlayerPrefs.GetInt("mutemusic", 0) == 0 ? false : true;
                    SVSoundManager.Instance.SetSoundMute(ProtoSoundGroup.ProtoSoundGroup_Music, SVSoundManager.Instance.musicSoundEventId, isMuted);
                }

                GiveNameDialog.UpdatePlayerName -= updateName;
            }
        }

    }

    void OnGiftBtnClick()
    {
        IAPManager_New.Instance.OpenGiftDialog(110, 47, false, false, false, true);
    }

    /// <summary>
    /// A locked card starts the purchase, and the card's confirm callback refreshes the screen. A
    /// card whose bundle is not cached opens confirmation type 6, whose callback selects the grid's
    /// first card and retries. A non-null result from the name check stops here. Otherwise the data
    /// is saved, a register or change request is sent, and the screen closes.
    /// </summary>
    void OnStartGame()
    {
        if (selectCard._icon.IsLock)
        {
            CharacterConfirm.CallFunc = () =>
            {
                updateIcon(false);
            };
            selectCard.PayRole();
            return;
        }

        string[] strarr = selectCard._icon.modelUI.Split(new char[] { '/' });
        int arrindex = strarr.Length;
        string str = strarr[arrindex - 1];
        str = "characters";
        string bundlename = string.Empty;

        bundlename = str + ".android.unity3d";
        if (selectCard._icon.isneeddownload && !AssetBundleManager.Intance.CheckIsCachInLocal(bundlename))
        {
            GameObject go = OpenDialog(Instance.confirmPrefab);
            CharacterConfirm confirm = go.GetComponent<CharacterConfirm>();
            confirm.Setup(this.gameObject, null, 6, string.Empty, string.Empty, () =>
            {
                // GetChild(0) is the first card in the current grid, so the retry uses that card's
                // model.
                Instance.OnIconSelected(Instance.iconGridList[_curSex].transform.GetChild(0).GetComponent<CharacterCard>(), false);
                OnStartGame();
            }, null, false);
            return;
        }


        if (NameManager.Instance.checkRightful(_name) != null)
        {
            return;
        }

        saveData();
        if (SVBootstrap.Instance.IsFirstTime)
        {
            requestRegist();
        }
        else
        {
            requestChange();
        }
        close();
        if (!SVBootstrap.Instance.IsFirstTime)
        {
            GameCenter.Instance.SendPageTypeLog(2, 1.ToString(), "进游戏", string.Empty);
        }


        if (SVEntityChunkManager.AllEntitiesLoaded)
        {

        }
    }

    /// <summary>
    /// 点击进入游戏
    /// </summary>
    void OnNext()
    {
        // Only for locked cards. Confirming the price calls OnStartGame, which starts the
        // purchase. Cancelling selects the first unlocked card of the current sex, or keeps the
        // current one if every card is locked.
        if (!selectCard._icon.IsLock)
            return;

        int[] payinfo = PayConstant.GetPayByRole(selectCard._icon);
        // Same integer division as in updateIcon: a price value of 1800 shows as 18.
        int price = payinfo[1] / 100;
        string str = string.Format("是否花费{0}元购买{1}？", price, selectCard._icon.name);
        PaymentSDK.getInstance.PaymentSecondComfirm(4, str, string.Empty, callback: () =>
        {
            OnStartGame();
        }, cancelCallback: () =>
        {
            CharacterCard card = null;
            foreach (CharacterCard characterCard in characterCardList[_curSex])
            {
                if (!characterCard._icon.IsLock)
                {
                    card = characterCard;
                    break;
                }
            }
            if (card != null)
            {
                OnIconSelected(card, false);
            }
        });
    }



    public void setIconType(int type)
    {
        _iconType = type;
    }

    public void setConfirmType(int type)
    {
        confirmType = type;
    }

    /// <summary>
    /// Plays the out animation and waits its length (0 if the clip is missing), then plays the in
    /// animation and sets the text, so the name changes while it is hidden.
    /// </summary>
    private IEnumerator playRoleNameAni()
    {
        float time = 0f;
        string inAni = "fccmname_in";
        string outAni = "fccmname_out";

        if (roleNameObj.GetComponent<Animation>()[outAni] != null)
        {
            time = roleNameObj.GetComponent<Animation>()[outAni].length;
            roleNameObj.GetComponent<Animation>().Play(outAni);
        }

        yield return new WaitForSeconds(time);

        if (roleNameObj.GetComponent<Animation>()[inAni] != null)
        {
            roleNameObj.GetComponent<Animation>().Play(inAni);
        }

        label_roleName.text = selectCard._icon.name;
    }

    /// <summary>
    /// Activates the label, plays the in animation and sets the text. It waits for the in length
    /// plus showtime, then plays the out animation; the object itself stays active.
    /// </summary>
    public IEnumerator playNetNameAni(string showinfo, float showtime)
    {
        netNameObj.SetActive(true);
        float time = 0f;
        string inAni = "fccmname_in";
        string outAni = "fccmname_out";

        if (netNameObj.GetComponent<Animation>()[inAni] != null)
        {
            time = netNameObj.GetComponent<Animation>()[inAni].length;
            netNameObj.GetComponent<Animation>().Play(inAni);
        }

        label_DeaultName.text = showinfo;

        yield return new WaitForSeconds(time + showtime);

        if (netNameObj.GetComponent<Animation>()[outAni] != null)
        {
            netNameObj.GetComponent<Animation>().Play(outAni);
        }
    }

    /// <summary>
    /// Tints every child sprite and label gray or white and toggles the Animation and Collider,
    /// both of which the object must have.
    /// </summary>
    private void setGray(GameObject obj, bool gray)
    {
        foreach (UISprite s in obj.GetComponentsInChildren<UISprite>())
        {
            s.color = gray ? Color.gray : Color.white;
        }

        foreach (UILabel l in obj.GetComponentsInChildren<UILabel>())
        {
            l.color = gray ? Color.gray : Color.white;
        }

        obj.GetComponent<Animation>().enabled = !gray;
        obj.GetComponent<Collider>().enabled = !gray;
    }

    public static string isBuyedXSA = "isBuyedXSA";

    public static bool needResetHud = true;

    /// <summary>
    /// The fallback name depends on the game language. Stored names are URL-escaped by saveData, so
    /// the value is unescaped before it is returned.
    /// </summary>
    public static string getPlayerName()
    {
        string str = string.Empty;
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
            str = PlayerPrefs.GetString(PLAYERKEY_NAME, "游客");
        }
        else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
        {
            str = PlayerPrefs.GetString(PLAYERKEY_NAME, "観光客");
        }
        else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
        {
            str = PlayerPrefs.GetString(PLAYERKEY_NAME, "여행객");
        }
        else
        {
            str = PlayerPrefs.GetString(PLAYERKEY_NAME, "Visitor");
        }

        return WWW.UnEscapeURL(str);
    }

    /// <summary>
    /// 获得玩家生日
    /// </summary>
    public static string PlayerBirthday
    {
        get
        {
            // Returns the stored birthday string, or a fixed default when none is stored. The
            // setter saves prefs immediately.
            return PlayerPrefs.GetString(PLAYERKEY_BIRTHDAY, "1990-1-1");
        }
        set
        {
            PlayerPrefs.SetString(PLAYERKEY_BIRTHDAY, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获得玩家城市
    /// </summary>
    public static string PlayerCity
    {
        get
        {
            // The fallback city comes from the language config key "Earth". Values are stored
            // URL-escaped and unescaped on read.
            return WWW.UnEscapeURL(PlayerPrefs.GetString(PLAYER_CITY, LanguageConfManager.Instance.GetLanguageStrByKey("Earth")));
        }
        set
        {
            PlayerPrefs.SetString(PLAYER_CITY, WWW.EscapeURL(value));
            PlayerPrefs.Save();
        }
    }

    public static string PlayerStrSign
    {
        get
        {
            // With no stored signature, GetString returns an empty string, which unescapes to
            // empty.
            return WWW.UnEscapeURL(PlayerPrefs.GetString(PLAYER_GEXING_SIGN));
        }
        set
        {
            PlayerPrefs.SetString(PLAYER_GEXING_SIGN, WWW.EscapeURL(value));
            PlayerPrefs.Save();
        }
    }

    public static int NextConstructMarketLevel
    {
        get
        {
            // Defaults to 2. Unlike the other setters here, this setter does not call
            // PlayerPrefs.Save.
            return PlayerPrefs.GetInt(ConstructionMatketlevel, 2);
        }
        set
        {
            PlayerPrefs.SetInt(ConstructionMatketlevel, value);
        }
    }

    /// <summary>
    /// Before start-game mode, while an Instance exists, the prefab is instantiated directly and
    /// its scale is tweened from near zero to this screen's scale over 0.5 seconds with
    /// EaseOutBack. Otherwise SVUIManager opens it, which needs an SVDialog on the prefab.
    /// </summary>
    public static GameObject OpenDialog(GameObject dialogPrefab)
    {
        GameObject dialog;
        if (!SVBootstrap.Instance.ToStartGame && Instance != null)
        {
            dialog = (GameObject)UnityEngine.GameObject.Instantiate(dialogPrefab);
            dialog.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
            TweenParms tp = new TweenParms();
            tp = tp.Prop("localScale", Instance.gameObject.transform.localScale);
            tp = tp.Ease(EaseType.EaseOutBack);
            HOTween.To(dialog.transform, 0.5f, tp);
        }
        else
        {
            dialog = SVUIManager.Instance.OpenDialog(dialogPrefab.GetComponent<SVDialog>());
        }
        return dialog;
    }

    /// <summary>
    /// Same as the overload above, but tweens to a uniform targetScale instead of this screen's
    /// scale.
    /// </summary>
    public static GameObject OpenDialog(GameObject dialogPrefab, float targetScale)
    {
        GameObject dialog;
        if (!SVBootstrap.Instance.ToStartGame && Instance != null)
        {
            dialog = (GameObject)UnityEngine.GameObject.Instantiate(dialogPrefab);
            dialog.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
            TweenParms tp = new TweenParms();
            tp = tp.Prop("localScale", new Vector3(targetScale, targetScale, targetScale));
            tp = tp.Ease(EaseType.EaseOutBack);
            HOTween.To(dialog.transform, 0.5f, tp);
        }
        else
        {
            dialog = SVUIManager.Instance.OpenDialog(dialogPrefab.GetComponent<SVDialog>());
        }
        return dialog;
    }

    public int OpenPos { get; set; }
    /// <summary>
    /// Hides the unlock toast one second after the coroutine starts.
    /// </summary>
    private IEnumerator hideTips()
    {
        yield return new WaitForSeconds(1.0f);
        BuyoutToasterunlock.SetActive(false);
    }

    /// <summary>
    /// Indexed as [sex][card], in the same order as iconGridList and the icon lists; null until
    /// PopulateIcon runs.
    /// </summary>
    List<List<CharacterCard>> characterCardList;
    public List<List<CharacterCard>> CharacterCardList { get { return characterCardList; } }

    public GameObject BuyoutToasterunlock;
    public GameObject buyRoleObj, buyPetObj;

    public int IconId
    {
        get { return _iconId; }
        set { _iconId = value; }
    }

    public float RestoreTimeSurplus; // 恢复剩余时间;
}
