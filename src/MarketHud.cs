/*
 * Runs the heads-up layer over the supermarket scene. It opens the market dialog for the current
 * level, or a friend's market in visit mode, and mirrors prise, energy and currency into the HUD
 * displays. Button taps become dialogs, gated by prise-level unlocks and a shared click cooldown.
 * Awake migrates leftover PlayerPrefs values and opens the market, Start subscribes to game and
 * market notifications and calls Init, and OnDestroy removes those subscriptions. Static fields
 * such as Instance, cur_level, isVisitMode and the cur_ values are shared, so visit mode, the
 * burst overlay and the OnBack return path all read and write the same state. Update drives the
 * idle tip, the timed gift cycle, the robot timer, the mission badge refresh and the cooldown
 * countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

public class MarketHud : MonoBehaviour
{
    public GameObject btn_zhuangshi;
    public GameObject shuangshiyiUIaddTimePos;
    /// <summary>
    /// Read only by OnBack when it returns from a visit, as the own market dialog's position and
    /// the HUD camera size to restore. This class assigns them nothing beyond these defaults.
    /// </summary>
    public static Vector3 backMarketPos = Vector3.zero;
    public static float backCamSize = 1f;
    /// <summary>
    /// Prise level below which OpendFriendDialog and OnFriend show an unlock toaster instead of
    /// opening the friend dialog.
    /// </summary>
    public const int HaoYouUnlockLevel = 7;
    /// <summary>
    /// Set in Awake. Static helpers such as DisplayBurst and the Add...2Shelf methods reach the
    /// HUD's prefabs and widgets through it, so they need a live HUD. DisplayBurst returns early
    /// while it is null.
    /// </summary>
    public static MarketHud Instance;
    public SuperMarket cur_Market;
    public static bool upgrade = false;
    public GameObject levelUp;
    public Action OnOk;
    public SVDialog upgradeDialog;
    /// <summary>
    /// Level whose prefab OpenSuperMarket loads. Awake and Init refresh it from SuperMarketMgr only
    /// outside visit mode. OnBuid sets it to the next level before reopening the market.
    /// </summary>
    public static MarketLevel cur_level;
    /// <summary>
    /// In visit mode Init shows these values and the cur_Player labels for the visited player
    /// instead of reading SuperMarketMgr, so they must be filled before Init runs for a visit.
    /// </summary>
    public static int cur_Prise;
    public static int cur_Energy;
    public static string cur_PlayerName;
    public static string cur_PlayerLevel;
    public static string cur_PlayerVip;
    /// <summary>
    /// Chooses between own market and friend market. It decides OpenSuperMarket's target field,
    /// Init's widget layout, OnBack's return path and whether prise level-ups are celebrated.
    /// OnBack and OnDestroy reset it to false.
    /// </summary>
    public static bool isVisitMode = false;
    /// <summary>
    /// Set true after Awake. OnBack sets it false when leaving the own market, which tells OnEnable
    /// to undo the off-screen shift on the next entry.
    /// </summary>
    [HideInInspector] public static bool isCreateNew = true;
    /// <summary>
    /// Set true on each OnEnable and on returning from a visit. Set false in OnDisable outside the
    /// rails tutorial.
    /// </summary>
    public static bool showAllDoober = true;
    public static bool AtHome = true;
    public GameObject huojiaUI;
    public GameObject pickWindowSpeedSeed;
    public GameObject UiShowSkillInfoPrefab;
    public GameObject hotsellGo;
    public SVDialog goodDialog;
    public SVDialog shelfUpgradeDialog;
    public GameObject btn_Work;
    public SVDialog settingDialog;
    public SVDialog starNpcDialog;
    public GameObject btnHaoyou;
    public GameObject hotsellQipao;
    public GameObject hotsellEffect;
    public GameObject upgradeSpeedEffect;
    public GameObject upgradeSpeedEffect2;
    public GameObject guitarPickProgresaMarket;
    public GameObject shangxintip;
    public UISlider progress;
    public UITexture burstTex;
    public UISlider burstCounDown;
    public GameObject burstEffectBg;
    public GameObject burstEffect;
    /// <summary>
    /// Last state passed to ActiveBurstTexture. Because it is static, repeated calls with the same
    /// value return at once without restarting or killing the flashing tween.
    /// </summary>
    private static bool burstTexActive = false;
    public UISlider normalEnergyProgress;
    public GameObject energyThumb;
    public GameObject energyCdTips;
    public GameObject topRight;
    public GameObject upGrade;
    public GameObject otherPerson;
    public UILabel otherName;
    public UILabel otherLevel;
    public UILabel otherVip;
    public GameObject RankBtn;
    public GameObject HoayouBtn;
    public GameObject marketArrow;
    public GameObject Firework_Effect;
    /// <summary>
    /// Prise level already celebrated. Init seeds it from the stored prise, so only an increase
    /// seen later by OnPraiseChange plays the level-up show.
    /// </summary>
    private int cur_Prise_Level;
    /// <summary>
    /// Looping alpha tween on burstTex, kept so ActiveBurstTexture can kill it when the overlay
    /// turns off.
    /// </summary>
    private Tweener tween;
    public GameObject LevelUpShow;
    public SVDialog offlineRewardsDialog;
    public GameObject offlineRewardsDialogUIGroupGP;
    public GameObject offlineRewardsDialogUIGroupIOS;
    private DateTime Enter_Time;
    private DateTime Exit_Time;
    [HideInInspector] public SuperMarket friend_Market;
    public GameObject MarketHudGameObject;
    public UISprite playerIconSprite;
    /// <summary>
    /// Seconds since the last tap, counted in Update outside the rails tutorial. At 10 or more the
    /// back-home tip shows.
    /// </summary>
    [HideInInspector] public float noOperationTimer;
    public GameObject backHomeTips;
    private bool leaveMarketRewards;

    public UILabel label_userName;

    public GameObject btn_MonthCardMarket;

    public SVDialog CharacterDialog;

    public SVDialog MarketSkillDialog;
    public VertTween vertTween;
    public GameObject buttonVideo;
    public GameObject energyVideo;
    public SVDialog DecorateDialog;
    public SVDialog WelfareDialog;
    public SVDialog MissionDialog;
    public GameObject MaskObj;

    public MarketHudButton[] ArrButtons;

    public GameObject btnMission;
    public GameObject MissionAlert;
    /// <summary>
    /// Update adds frame time to this timer and refreshes the mission badge each time it reaches
    /// misAlertDuration, then restarts it from zero.
    /// </summary>
    private float misAlertTimer = 0;
    private float misAlertDuration = 3f;
    public UILabel lblMisNum;

    [SerializeField]
    private GameObject redPacketTitle;
    private RedPacketInfo redPacketInfo;
    [SerializeField]
    private UILabel lblRPTitle;
    public SVDialog everydayWrokDialogPrefab;
    public StarNpcIncommingShow starIncomming_Cn;
    public StarNpcIncommingShow starIncomming_En;
    public GameObject[] AndoridHide;
    public SVDialog MarketJzUpGradeDialog;
    public UILabel lblRobotTime;
    public GameObject robotBubble;

    /// <summary>
    /// Shared debounce for most HUD buttons. A guarded handler returns at once while this is above
    /// zero; otherwise it sets it to ClickCDTimeIterval, and Update counts it down. One tap
    /// therefore blocks every other guarded button for the same time, not just itself.
    /// </summary>
    [CNName("不同按钮之间点击的CD时间", false)]
    public float clickCDTime;

    /// <summary>
    /// Prise levels the buttons need. They are compared with a strict less-than against
    /// SuperMarketMgr.curPriseLevel, so reaching the level exactly unlocks the feature. Below it,
    /// the handler shows an unlock toaster for that level and opens nothing.
    /// </summary>
    private int DecorateUnlockLevel = 6;
    private int SkillUnlockLevel = 5;
    private int BuildPriceUnloclLevel = 4;
    private int StarNpcPriceUnlockLevel = 3;
    private int JzUnlockLevel = 7;
    private int FactoryUnlockLevel = 7;
    private string PriceUnlockNeddTip = "PriceUnlockNeedTip";
    /// <summary>
    /// Tab remembered by OpenStorePanel so StorePanelOpen can select it once the store dialog has
    /// finished opening.
    /// </summary>
    private TabType storeTabtype = TabType.duanxin;
    private bool needResetUICamera = true;
    [HideInInspector]
    public float cur_camera_orthographicSize = 1f;

    /// <summary>
    /// Sums the rewards ready to claim across main, daily, achievement and everyday-work missions.
    /// The badge shows when the total is above zero and the label shows the total; for example 2 +
    /// 0 + 1 + 0 gives a visible badge reading 3. Either widget may be unassigned and is then
    /// skipped.
    /// </summary>
    private void updateMissionAlert()
    {
        int ableEarnsMain = MarketMissionManager.instance.MainMissionAbleEarns();
        int ableEarnsDaily = MarketMissionManager.instance.DailyMissionAbleEarns();
        int ableEarnsAchi = MarketMissionManager.instance.AchievementMissionAbleEarns();
        int ableEarnsWork = EverydayWorkManager.instance.GetRewardAbleEarns();

        if (MissionAlert != null)
        {
            MissionAlert.SetActive(ableEarnsMain + ableEarnsDaily + ableEarnsAchi + ableEarnsWork > 0);
        }
        if (lblMisNum != null)
        {
            lblMisNum.text = (ableEarnsMain + ableEarnsDaily + ableEarnsAchi + ableEarnsWork).ToString();
        }
    }

    public int enrneyFull = 10;

    /// <summary>
    /// Runs once, before OnEnable and Start. It first moves values left under old PlayerPrefs keys
    /// into SuperMarketMgr and the currency inventory, deleting each key after use so the move
    /// happens only once. It then sets Instance, opens the market dialog, and wires the video
    /// buttons and the quit handler.
    /// </summary>
    private void Awake()
    {
        if ((PlayerPrefs.HasKey("oldmarketLevel")))
        {
            // The stored int is cast to MarketLevel. A value matching Market_LV_2 becomes
            // Market_LV_5, Market_LV_3 becomes Market_LV_9, and any other value is kept as cast.
            LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel = (MarketLevel)PlayerPrefs.GetInt("oldmarketLevel", 1);
            if (LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel == MarketLevel.Market_LV_2)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel = MarketLevel.Market_LV_5;

            }

            if (LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel == MarketLevel.Market_LV_3)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel = MarketLevel.Market_LV_9;
            }

            PlayerPrefs.DeleteKey("oldmarketLevel");
        }

        // This block must run after the level migration above. For a market now at level 5 or 9,
        // the stored prise is replaced by the configured prise for that level, so prise and level
        // match.
        if (PlayerPrefs.HasKey("oldprise"))
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = PlayerPrefs.GetInt("oldprise", 0);
            if (LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel == MarketLevel.Market_LV_5)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = MarketConfManager.instance.GetPriseByLevel(MarketLevel.Market_LV_5);
            }
            if (LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel == MarketLevel.Market_LV_9)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = MarketConfManager.instance.GetPriseByLevel(MarketLevel.Market_LV_9);
            }
            PlayerPrefs.DeleteKey("oldprise");
        }

        // Leftover coin and key balances are added to the current currency inventory rather than
        // written over it.
        if (PlayerPrefs.HasKey("oldmarketcoin"))
        {
            InventoryHelper.Currency.Add("coin", PlayerPrefs.GetInt("oldmarketcoin", 0), string.Empty, false);
            PlayerPrefs.DeleteKey("oldmarketcoin");
        }

        if (PlayerPrefs.HasKey("oldmarketkey"))
        {
            InventoryHelper.Currency.Add("key", PlayerPrefs.GetInt("oldmarketkey", 0), string.Empty, false);
            PlayerPrefs.DeleteKey("oldmarketkey");
        }

        // Writes the key deletions out at once, so a restart does not find the old keys again.
        PlayerPrefs.Save();


        // Captures the icon's scene scale before anything changes it. UpdatePlayerIcon restores
        // this value whenever the HUD is enabled or the icon changes.
        touxiangIconScale = playerIconSprite.transform.localScale;
        HideOnAndorid();
        // Instance must be set before OpenSuperMarket and before any static helper that reads it.
        Instance = this;
        // In visit mode cur_level keeps the visited market's level, so OpenSuperMarket opens that
        // market's prefab.
        if (!isVisitMode)
        {
            cur_level = LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel;
        }
        OpenSuperMarket(cur_level);
        isCreateNew = true;
        SVUIManager.Instance.CurrentMarketHud = GetComponent<SVHud>();
        SVEngineNotifications.GiftState += GiftStateCallback;
        // Both video buttons show only when the ad SDK reports a video for the HUD position.
        // GMGSDKAssist_OnVideoSuccess and VideoEnergySuccess refresh them later.
        buttonVideo.SetActive(GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_HUD));
        energyVideo.SetActive(GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_HUD));
        StoreHouseManager.freeItem();

        // QuitRestartGame runs on the plugin's quit event. OnDestroy removes the handler.
        SVPlugin.Quit += QuitRestartGame;
        if (!MarketConst.RobotSysUnlock)
        {
            btnRobot.SetActive(false);
        }
        updateWheelButton();
        // Per-country module setting, cached in a public static field.
        firebase_newHand = ModuleConfigByCountryAssistant.GetModuleConfig(ModuleKey.firebase_newHand);
    }

    public static int firebase_newHand = 0;

    /// <summary>
    /// Upgrades the market building by one level. After the cooldown and unlock checks, and a
    /// toaster at Market_LV_10, it opens the upgrade dialog and hands it an action for the confirm
    /// button. Nothing changes until the player confirms.
    /// </summary>
    public void OnBuid()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < BuildPriceUnloclLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(BuildPriceUnloclLevel, 1.5f);
            return;
        }

        if (SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_10)
        {
            if (InfoToaster.Instance == null)
            {
                // The max-level toaster is skipped while another info toaster is on screen, but
                // the method returns either way.
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZMarketMaxLevel"),
                                 1.5f);
            }
            return;
        }

        // On confirm, this returns Baijian decorations to storage, settles the market, fades to
        // white over the dialog's close time and closes the current market dialog. The new level
        // opens from the close delegate, so it appears only after the old dialog has closed.
        System.Action action = () =>
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.DecorateTypeBackStorage(DecorateType.Baijian);
            SuperMarket.Instance.SettleAccounts(true);
            SVDialog marketDialog = cur_Market.GetComponent<SVDialog>();
            CameraFade.StartAlphaFade(Color.white, true, marketDialog.closeDuration, 0f);
            MarketLevel level = MarketLevel.Market_LV_2;
            int marketlevel = (int)SuperMarket.Instance.marketLevel;
            // The next level is the current enum value plus one; for example, 4 gives 5. The
            // Market_LV_2 default applies only to values of 10 or more.
            if (marketlevel < 10)
            {
                level = (MarketLevel)(marketlevel + 1);
            }
            cur_level = level;
            // Runs when the old market dialog finishes closing. It stops that market's coroutines,
            // opens the new level's prefab, forces Normal mode and returns the energy widgets to
            // their non-burst look.
            cur_Market.GetComponent<SVDialog>().CloseDelegate = () =>
            {

                GameCenter.Instance.SendPageTypeLog(2, 11.ToString(), "超市等级：" + (int)level + "级", string.Empty);
                cur_Market.StopAllCoroutines();
                OpenSuperMarket(level);
                cur_Market.ChangeMode(MarketMode.Normal, false);
                energyCdTips.SetActive(false);

                normalEnergyProgress.GetComponent<HudEnergyDisplay>().AmountLabel.gameObject.SetActive(true);
                energyThumb.SetActive(false);
            };
            SVUIManager.Instance.CloseDialog(Instance.cur_Market.gameObject);
            // Saves and plays the fireworks right after the close request, while the close
            // delegate is still pending. The self-market buyer count starts again from zero.
            SVGameManager.Instance.SaveUserBlob(true, false);
            StartCoroutine(playLevelUpEffect());
            MarketTools.NpcBuyerNumber_SelfMarket = 0;
        };
        SVDialog dialog = SVUIManager.Instance.OpenDialog(upgradeDialog).GetComponent<SVDialog>();
        dialog.GetComponent<UpgradeMarket>().onConfirm = action;
        SetCurHudCamera(dialog);
    }
    /// <summary>
    /// Opens the storehouse panel. If neither storehouse tutorial quest is complete, it first makes
    /// the second one the active guided quest.
    /// </summary>
    public void OnStoreHouse()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        ProtoQuest quest1 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_1");
        ProtoQuest quest2 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_2");

        if (!MarketGuideManager.IsQuestCompleted(quest2) && !MarketGuideManager.IsQuestCompleted(quest1))
        {
            SuperMarket.Instance._quest = quest2;
            LocalMonitor.cur_quest = quest2;
            MarketGuideManager.StartQuest(quest2);
        }
        StoreHouseManager.ShowStoreHousePanel();

    }
    /// <summary>
    /// Same tutorial check as the parameterless overload, but without the cooldown. In the tutorial
    /// case the panel opens without the preselected good; otherwise it opens on conf.
    /// </summary>
    public void OnStoreHouse(MarketGoodConf conf)
    {
        ProtoQuest quest1 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_1");
        ProtoQuest quest2 = SVQuestManager.Instance.GetQuest("QST_FTUE_StorageHouse_2");

        if (!MarketGuideManager.IsQuestCompleted(quest2) && !MarketGuideManager.IsQuestCompleted(quest1))
        {
            SuperMarket.Instance._quest = quest2;
            LocalMonitor.cur_quest = quest2;
            MarketGuideManager.StartQuest(quest2);
            StoreHouseManager.ShowStoreHousePanel();
        }
        else
        {
            StoreHouseManager.ShowStoreHousePanel(conf);
        }

    }

    private void GMGSDKAssist_OnVideoSuccess()
    {
        buttonVideo.SetActive(GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_HUD));
    }

    /// <summary>
    /// On re-entry to the own market after OnBack hid it (isCreateNew false, not visiting, not on
    /// rails), this reverses OnBack. It turns the scrim back on, moves the dialog container back by
    /// 3000, moves the HUD from x 3000 to 0, restores the active dialog count and freezes the UI
    /// again. The physics step is 0.025 s while inside; OnBack sets 0.020 s on leaving.
    /// </summary>
    private void OnEnable()
    {
        UpdatePlayerIcon();

        if (!isCreateNew && !isVisitMode && !FTUEManager.IsOnRails() && Instance.cur_Market != null)
        {
            var s = Instance.cur_Market.GetComponent<SVDialog>();
            s.dialogScrim.SetActive(true);
            Instance.cur_Market.GetComponent<SVDialog>().dialogContainer.transform.localPosition +=
                new Vector3(-3000, 0);
            transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
            SVUIManager.Instance._activeDialogCount++;
            SVEngineNotifications.RaiseUIFrozen(true);
            SVEngineNotifications.RaiseEnterSuperMarket(true);
        }
        UnityEngine.Time.fixedDeltaTime = 0.025f;

        noOperationTimer = 0f; //每次进入超市，将不操作计数器归零

        showAllDoober = true;

        // The entry time is logged only outside the rails tutorial.
        if (!FTUEManager.IsOnRails())
        {
            Enter_Time = UnbiasedTime.Instance.Now();
            GameCenter.Instance.SendPageTypeLog(2, 10.ToString(), "进超市时间：" + Enter_Time.ToLongTimeString(), string.Empty);
        }

    }

    /// <summary>
    /// Outside the rails tutorial, leaving resets the HUD camera size and time scale to 1 and
    /// reports leaving the market. On rails it reports still being in the market instead.
    /// LevelUpShow is hidden in both cases.
    /// </summary>
    private void OnDisable()
    {
        if (!FTUEManager.IsOnRails())
        {
            showAllDoober = false;
            SVUIManager.Instance.HudCamera.orthographicSize = 1.0f;
            Time.timeScale = 1;
            if (!isVisitMode)
            {
                HUDTween.RaiseReset(HUDTweenType.disperse);
            }
            SVEngineNotifications.RaiseEnterSuperMarket(false);
        }
        else
        {
            SVEngineNotifications.RaiseEnterSuperMarket(true);
        }
        LevelUpShow.SetActive(false);
    }

    /// <summary>
    /// Subscribes the handlers that live as long as the HUD; each has a matching removal in
    /// OnDestroy. Init then builds the widget state and ComputeClickCDTime sets the cooldown
    /// length. Before Start, ClickCDTimeIterval is 0, so taps then impose no wait.
    /// </summary>
    private void Start()
    {
        SVEngineNotifications.EnteredSuperMarket += IsEnable;
        UIRoot.YunDispearCallback += YunDispearCallback;
        GiveNameDialog.UpdatePlayerName += UpdateUserInfo;
        GiftPackageDialog_Small.PaySucceedCallback += payGiftCallback;
        SVEntityChunkManager.LoadAddedEntitiesComplete += EntitiesLoaded;
        SVEngineNotifications.NeedMorePremiumCurrency += OnNeedMorePremiumCurrency;

        MarketNotifications.LimitBuyed += LimitBuyedCallback;
        MarketNotifications.LimitChange += LimitChangeCallback;
        MarketNotifications.MarketMask += MarketMaskCallback;
        MarketNotifications.BuyRobot += BuyRobotCallback;
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;
        SVQuestManager.QuestStartEvent += QuestStartEventCallback;
        SVQuestManager.QuestCompeleEvent += QuestCompleteEventCallback;
        MarketIconManager.IconUsed += IconUsedCallback;
        MarketIconManager.IconSigned += IconSignedCallback;
        MarketNotifications.MarketPriseLevel += MarketPriseLevelCallback;


        Init();
        ComputeClickCDTime();
    }

    /// <summary>
    /// After any quest completes, the burst button comes back if energy has reached burstNeedEnergy
    /// in Normal mode, undoing QuestStartEventCallback. The blob is saved on every call, including
    /// ones with a null or empty id.
    /// </summary>
    private void QuestCompleteEventCallback(string QuestId)
    {
        if (!string.IsNullOrEmpty(QuestId) && LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy >= MarketConst.burstNeedEnergy)
        {
            if (SuperMarket.Mode() == MarketMode.Normal)
            {
                burstEffectBg.SetActive(true);
                energyThumb.SetActive(true);
            }
        }
        SVGameManager.Instance.SaveUserBlob(true, false);
    }

    /// <summary>
    /// Hides the burst controls while a quest runs. QST_FTUE_SuperMarket_07 is excluded, because
    /// MarketPopularityChange completes that quest through the burst energy flow.
    /// </summary>
    private void QuestStartEventCallback(string QuestId)
    {
        if (!string.IsNullOrEmpty(QuestId) && QuestId != "QST_FTUE_SuperMarket_07")
        {
            // 正在进行的任务，关掉爆发能量UI
            burstEffectBg.SetActive(false);
            energyThumb.SetActive(false);
        }
    }

    /// <summary>
    /// Entering decoration edit mode hides the star NPC banner. Leaving edit mode changes nothing
    /// here.
    /// </summary>
    private void DecorateEditorModeCallback(bool editMode)
    {
        if (editMode)
        {
            starIncomming.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the object named Camera to depth 3 while a gift is open and back to 2 after.
    /// GameObject.Find runs on every call.
    /// </summary>
    private void GiftStateCallback(bool open)
    {
        if (open)
        {
            GameObject.Find("Camera").GetComponent<Camera>().depth = 3;
        }
        else
        {
            GameObject.Find("Camera").GetComponent<Camera>().depth = 2;
        }
    }

    private void YunDispearCallback()
    {
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
        {
        }
    }
    /// <summary>
    /// Answers the EnteredSuperMarket query with InSupermarket.
    /// </summary>
    public bool IsEnable()
    {
        return InSupermarket;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the HUD object is active, or when on
    /// rails with SuperMarket's current quest in the RUNNING state.
    /// </summary>
    public bool InSupermarket
    {
        get
        {
            return gameObject.activeSelf || FTUEManager.IsOnRails() && SuperMarket.Instance._quest != null && SuperMarket.Instance._quest.runtimeState == ProtoQuestState.RUNNING;
        }
    }

    /// <summary>
    /// Sets the HUD up for the own or the visited market. It pushes current prise and energy
    /// through the same handlers that live changes use. Own mode reads values from SuperMarketMgr
    /// and removes, then re-adds, four handlers, so repeated calls such as OnBack's do not stack
    /// duplicates. Visit mode shows the cur_Player labels and points MarketDragBg at the friend
    /// market.
    /// </summary>
    public void Init()
    {
        if (starIncomming != null)
        {
            starIncomming.gameObject.SetActive(false);
        }

        if (!isVisitMode)
        {
            topRight.SetActive(true);
            upGrade.SetActive(true);
            energyThumb.SetActive(false);
            otherPerson.SetActive(false);
            RankBtn.SetActive(true);
            HoayouBtn.SetActive(false);
            progress.gameObject.SetActive(SuperMarket.Mode() == MarketMode.Normal);
            cur_Prise = LTComm.Singleton<SuperMarketMgr>.Instance.mPrise;
            cur_Energy = LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy;
            cur_Prise_Level = MarketConfManager.instance.GetPriseLevel(cur_Prise);
            cur_level = LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel;
            otherPerson.SetActive(false);
            SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
            SetResourceAmount("coin", inventory.GetCount("coin"));
            SetResourceAmount("key", inventory.GetCount("key"));

            MarketDragBg.instance = cur_Market.transform.GetComponentInChildren<MarketDragBg>();
            SVEngineNotifications.ResourceChanged -= OnResourceChanged;
            MarketNotifications.MarketPraise -= OnPraiseChange;
            MarketNotifications.MarketLevelUp -= MarketLevelUp;
            MarketNotifications.MarketPopularityChange -= MarketPopularityChange;
            SVEngineNotifications.ResourceChanged += OnResourceChanged;
            MarketNotifications.MarketPraise += OnPraiseChange;
            MarketNotifications.MarketLevelUp += MarketLevelUp;
            MarketNotifications.MarketPopularityChange += MarketPopularityChange;
        }
        else
        {
            topRight.SetActive(false);
            upGrade.SetActive(false);
            energyThumb.SetActive(false);
            RankBtn.SetActive(false);
            HoayouBtn.SetActive(false);
            otherName.text = cur_PlayerName;
            otherLevel.text = cur_PlayerLevel;
            otherVip.text = cur_PlayerVip;
            progress.gameObject.SetActive(false);
            MarketDragBg.instance = friend_Market.transform.GetComponentInChildren<MarketDragBg>();
        }
        // The direct OnPraiseChange and MarketPopularityChange calls update the HUD in visit mode
        // too, where those handlers are not subscribed.
        MarketNotifications.RaiseMarketPraise(cur_Prise);
        OnPraiseChange(cur_Prise);
        MarketPopularityChange(cur_Energy);
        SetResourceAmount("market_prise", cur_Prise);
        SetResourceAmount("market_energy", cur_Energy);
        // Uses float division: 30 energy against a threshold of 100 gives 0.3, where integer
        // division would give 0.
        progress.sliderValue = (float)cur_Energy / (float)MarketConst.burstNeedEnergy;
        gameObject.layer = LayerMask.NameToLayer("MarketHud");
        // Moves the HUD 200 units along negative z from its current position.
        transform.localPosition = transform.localPosition + new Vector3(0f, 0f, -200f);
        UpdateUserInfo();
        UpdateMonthCardIconVisual();

        // Waits 0.3 s, then sizes the burst background particles to the HUD's x scale.
        StartCoroutine(setBurstEffectBgSizeDelay());

        // Without the network module, the ranking button is hidden and the robot button moves 100
        // units left.
        if (!GameCenter.NeedOpenNetModule)
        {
            btnRobot.transform.localPosition += new Vector3(-100, 0, 0);
            RankBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the captured scale before MarketIconManager sets the user's icon on the sprite.
    /// </summary>
    void UpdatePlayerIcon()
    {
        playerIconSprite.transform.localScale = touxiangIconScale;
        MarketIconManager.SetUserIcon(playerIconSprite);
    }

    IEnumerator setBurstEffectBgSizeDelay()
    {
        yield return new WaitForSeconds(0.3f);
        burstEffectBg.GetComponent<MParticleScaler>().particleScale = MarketHudGameObject.transform.localScale.x;
    }

    /// <summary>
    /// Removes the subscriptions made in Awake, Start and Init. It resets camera size and time
    /// scale, clears visit mode so the next HUD starts in own mode, and logs the prise level
    /// derived from SuperMarketMgr's stored prise.
    /// </summary>
    private void OnDestroy()
    {
        SVUIManager.Instance.HudCamera.orthographicSize = 1.0f;
        MarketNotifications.MarketPraise -= OnPraiseChange;
        MarketNotifications.MarketLevelUp -= MarketLevelUp;
        SVEngineNotifications.ResourceChanged -= OnResourceChanged;
        MarketNotifications.MarketPopularityChange -= MarketPopularityChange;
        SVEngineNotifications.EnteredSuperMarket -= IsEnable;
        UIRoot.YunDispearCallback -= YunDispearCallback;
        SVEngineNotifications.GiftState -= GiftStateCallback;
        GiveNameDialog.UpdatePlayerName -= UpdateUserInfo;
        GiftPackageDialog_Small.PaySucceedCallback -= payGiftCallback;
        SVEntityChunkManager.LoadAddedEntitiesComplete -= EntitiesLoaded;
        SVEngineNotifications.NeedMorePremiumCurrency -= OnNeedMorePremiumCurrency;

        MarketNotifications.LimitBuyed -= LimitBuyedCallback;
        MarketNotifications.LimitChange -= LimitChangeCallback;
        MarketNotifications.MarketMask -= MarketMaskCallback;
        MarketNotifications.BuyRobot -= BuyRobotCallback;
        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;

        SVQuestManager.QuestStartEvent -= QuestStartEventCallback;
        SVQuestManager.QuestCompeleEvent -= QuestCompleteEventCallback;
        MarketIconManager.IconUsed -= IconUsedCallback;
        MarketIconManager.IconSigned -= IconSignedCallback;
        MarketNotifications.MarketPriseLevel -= MarketPriseLevelCallback;


        Time.timeScale = 1;
        if (!isVisitMode)
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
        isVisitMode = false;
        int cur_prise = LTComm.Singleton<SuperMarketMgr>.Instance.mPrise;
        int level = MarketConfManager.instance.GetPriseLevel(cur_prise);
        GameCenter.Instance.SendPageTypeLog(2, 10.ToString(), "超市等级:" + level, string.Empty);

        SVPlugin.Quit -= QuitRestartGame;

    }

    /// <summary>
    /// Runs when the added entity chunks finish loading. It starts the delayed auto-gift chain,
    /// clears the loading mask, sets the car and friend buttons from MarketConst switches,
    /// refreshes the robot state and marks the market as entered.
    /// </summary>
    void EntitiesLoaded()
    {
        StartCoroutine(AutoGiftDelay());

        if (MaskObj != null)
        {
            MaskObj.SetActive(false);
        }

        if (BtnCar != null)
        {
            BtnCar.SetActive(MarketConst.ParkOpen);
        }
        if (btnHaoyou != null)
        {
            btnHaoyou.SetActive(MarketConst.FriendOpen);
        }

        updateRobotMsg();
        SuperMarket.Instance.InSupermarket = true;
        if (MarketMissionManager.instance != null)
        {
            MarketMissionManager.instance.OnMissionLogInGame();
        }

        // MissionOrdersData is cleared only if MissionOrdersLogic returns normally. An exception
        // is logged and leaves the data in place.
        try
        {
            GameCenter.Instance.MissionOrdersLogic();
            GameCenter.Instance.MissionOrdersData = string.Empty;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        // Started by name, so the coroutine can restart itself the same way.
        StartCoroutine("HudButtonAnim");
        updateIconTips();
        if (RandomMissionManager.instance != null)
        {
            RandomMissionManager.instance.InitDailyMissionsList();
        }
    }

    /// <summary>
    /// Reacts to energy changes. At or above burstNeedEnergy in Normal mode it shows the burst
    /// button and its collider and, while QST_FTUE_SuperMarket_07 is unfinished, runs that teaching
    /// step. Below the threshold, or in another mode, the burst background and collider are hidden.
    /// The shown amount updates only for values up to the threshold in Normal mode, so a larger
    /// value leaves the last number on screen.
    /// </summary>
    private void MarketPopularityChange(int value)
    {
        if (value >= MarketConst.burstNeedEnergy && SuperMarket.Mode() == MarketMode.Normal)
        {
            burstEffectBg.SetActive(true);
            energyThumb.SetActive(true);
            normalEnergyProgress.GetComponent<HudEnergyDisplay>().boxCollider.SetActive(true);

            ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_07");
            if (quest != null && quest.runtimeState != ProtoQuestState.COMPLETE)
            {
                // The teaching step is skipped while dialogs are queued, during another FTUE, or
                // on a visit.
                if (!DialogManager.Instance.AnyQueuedDialogs() && !FTUEManager.IsFTUEActive() && !isVisitMode)
                {
                    // Fills the bar and shows the tutor bubble as a modal dialog. Its scrim gets a
                    // full-screen collider 200 units larger each way, so a tap anywhere dismisses
                    // it. The step then completes the quest and tucks the HUD away; dismissing
                    // brings the HUD back.
                    System.Action func =
                        delegate
                        {
                            normalEnergyProgress.sliderValue = 1;
                            MarketFTUENotifDialog.ShowDialog("Quest", "MarketFtueSpeechBubble_7_1", "teacher");
                            SVDialog dialog = MarketFTUENotifDialog._instance.GetComponent<SVDialog>();
                            dialog.isModal = true;
                            BoxCollider collider = dialog.dialogScrim.AddComponent<BoxCollider>();
                            collider.center = Vector3.zero;
                            collider.size = SVUIManager.Instance.FullScreenDimensions + new Vector3(200, 200, 1);
                            SVDismissDialogOnTap tap = dialog.dialogScrim.AddComponent<SVDismissDialogOnTap>();
                            tap.OnClickCallback = delegate { MarketHudTween.RaiseReset(HUDTweenType.disperse); };

                            tap.Dialog = dialog.gameObject;
                            tap.SVDialog = dialog;
                            SVQuestManager.Instance.CompleteQuest(quest, true);
                            MarketHudTween.RaiseTween(HUDTweenType.disperse);
                            SetCurHudCamera(dialog);
                        };
                    // Runs on the shared CoroutineHelper rather than this component, so the wait
                    // continues even if this HUD is disabled.
                    LTComm.UnitySingleton<CoroutineHelper>.Instance.StartCoroutine(waitAllDialogClose(func));
                }
            }
        }
        else
        {
            burstEffectBg.SetActive(false);
            normalEnergyProgress.GetComponent<HudEnergyDisplay>().boxCollider.SetActive(false);
        }

        if (value <= MarketConst.burstNeedEnergy)
        {
            if (SuperMarket.Mode() == MarketMode.Normal)
            {
                SetResourceAmount("market_energy", value);
            }
        }
    }

    /// <summary>
    /// Polls once per frame until DialogManager has no queued dialogs, then runs the action. A null
    /// action simply ends the wait.
    /// </summary>
    IEnumerator waitAllDialogClose(System.Action action)
    {
        while (DialogManager.Instance.AnyQueuedDialogs())
        {
            yield return null;
        }
        if (action != null)
        {
            action();
        }
    }

    private void MarketLevelUp(MarketLevel level)
    {

    }

    /// <summary>
    /// Updates the prise display. Outside visit mode it celebrates when the prise level rises above
    /// cur_Prise_Level: level-up show, fireworks, save, user info and log sends, and a
    /// MarketPriseLevel notification. A lower level is not recorded, so the next rise is measured
    /// from the highest level seen. The mission manager receives the level on every call.
    /// </summary>
    private void OnPraiseChange(int value)
    {
        int level = MarketConfManager.instance.GetPriseLevel(value);
        SetResourceAmount("market_prise", value);
        if (!isVisitMode)
        {
            if (level > cur_Prise_Level)
            {
                cur_Prise_Level = level;
                LevelUpShow.SetActive(true);
                MarketLevelUpShow showLevelUp = LevelUpShow.GetComponent<MarketLevelUpShow>();

                showLevelUp.SetUp(TrucksEffectType.LevelUp);
                StartCoroutine(playLevelUpEffect());
                SVGameManager.Instance.SaveUserBlob(true);
                SocialNet.SendUserInfo();
                GameCenter.Instance.SendDeathTypeLog();
                MarketNotifications.RaiseMarketPriseLevel(level);
                // At prise levels 4, 9 and 17 the comment prompt opens as well.
                if (level == 4 || level == 9 || level == 17)//4 9 17
                {
                    ScratchManager.Instance.OpenGoogleComment();
                }
            }
        }
        MarketMissionManager.instance.OnMissionPriseChange(12, level);
    }

    /// <summary>
    /// Plays the fireworks, child systems included, for 2 s and then stops them.
    /// </summary>
    public System.Collections.IEnumerator playLevelUpEffect()
    {
        Firework_Effect.GetComponent<ParticleSystem>().Play(true);
        yield return new WaitForSeconds(2f);
        Firework_Effect.GetComponent<ParticleSystem>().Stop(true);
    }

    void OnSetting()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;

        SVDialog dialog = SVUIManager.Instance.OpenDialog(settingDialog).GetComponent<SVDialog>();
        SetCurHudCamera(dialog);
    }

    /// <summary>
    /// Blocked during FTUE and by the cooldown. Otherwise it opens the ranking dialog from
    /// Resources.
    /// </summary>
    void OnPaimingClick()
    {
        if (FTUEManager.IsFTUEActive())
        {
            return;
        }
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;

        GameCenter.Instance.SendPageTypeLog(2, 0.ToString(), "排行榜ui", "点排行榜按钮");
        GameObject go = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui-prefabs-f2m/family/paihangbang/UI_Rakinglists"));

        // One-shot hook: SetRankListPanel removes itself on the next DialogFinishOpening.
        SVDialog.DialogFinishOpening += SetRankListPanel;
        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    private void SetRankListPanel()
    {
        SVDialog.DialogFinishOpening -= SetRankListPanel;
    }

    /// <summary>
    /// Starts burst mode when the burst button is showing in Normal mode. The end and remaining
    /// times are the per-level lead time plus the skill bonus; index is enum value minus one. For
    /// example, enum value 3 reads arrBurstAheadTime[2], and with 60 there and a 10 s skill the
    /// burst ends 70 s from now. The burst also counts for the mission, everyday-work and random
    /// daily mission trackers.
    /// </summary>
    void OnThumbClick()
    {
        if (Instance.energyThumb.activeSelf && SuperMarket.Mode() == MarketMode.Normal)
        {
            ShowSkillInfoTips(shuangshiyiUIaddTimePos, SkillEffectType.Shuangshiyishijian, Vector3.zero);
            int SkillTime = MarketSkillManager.Instance.GetRate(SkillEffectType.Shuangshiyishijian);
            LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime = SVTime.CurrentUnix() + MarketConst.arrBurstAheadTime[(int)SuperMarket.Instance.marketLevel - 1] + SkillTime;
            LTComm.Singleton<SuperMarketMgr>.Instance.mBurstRemainTime = MarketConst.arrBurstAheadTime[(int)SuperMarket.Instance.marketLevel - 1] + SkillTime;
            SuperMarket.Instance.ChangeMode(MarketMode.Burst, true, SkillTime);
            burstEffect.SetActive(true);
            burstEffectBg.SetActive(false);
            MarketMissionManager.instance.OnMissionProcessChanged(8, 1);//爆发一次
            EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.超市双十一);
            // Only the first daily mission of type 2 is incremented. When none exists, nothing
            // changes.
            var list = RandomMissionManager.instance.dailyMissionDatas.Find(v => v.missionType == 2);
            if (list != null)
                list.completeNum = list.completeNum + 1;
        }
    }

    /// <summary>
    /// In visit mode it works behind a cloud transition. It closes the friend's market, moves the
    /// own market dialog back by 3000, restores its position and camera size from backMarketPos and
    /// backCamSize, rebuilds the HUD with Init, and sends a request once the clouds clear. In own
    /// mode it pops the market state and hides both market and HUD by shifting them 3000 units
    /// aside instead of closing them; OnEnable reverses this later.
    /// </summary>
    public void OnBack()
    {
        if (isVisitMode)
        {
            UIRoot.yunShow(false, null, 1f);
            if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
            {
                MarketHudTween.RaiseTween(HUDTweenType.disperse);
            }
            isVisitMode = false;
            AtHome = true;
            SVUIManager.Instance.CloseDialog(friend_Market.gameObject);
            SVDialog dialog = Instance.cur_Market.GetComponent<SVDialog>();
            dialog.dialogScrim.SetActive(true);
            dialog.dialogContainer.transform.localPosition -= new Vector3(3000, 0);
            dialog.transform.localPosition = backMarketPos;
            SVUIManager.Instance.HudCamera.orthographicSize = backCamSize;
            Instance.Init();

            showAllDoober = true;

            isVisitFriendMarket = false;

            UIRoot.yunDispear(false, 1.5f, delegate
            {
                AlnoLor.FmRequest.Send(657777, "l", SocialNet.UserID);
                MarketHudTween.RaiseReset(HUDTweenType.disperse);
            }
            );
        }
        else
        {
            SVGameStateManager.Instance.PopGameState(MarketHudState.Instance);
            SVDialog dialog = Instance.cur_Market.GetComponent<SVDialog>();
            dialog.dialogScrim.SetActive(false);
            dialog.dialogContainer.transform.localPosition += new Vector3(3000, 0);
            // isCreateNew set to false is what makes the next OnEnable undo this shift.
            isCreateNew = false;
            transform.localPosition = new Vector3(3000f, 0f, transform.localPosition.z);
            // Matches the increment in OnEnable.
            SVUIManager.Instance._activeDialogCount--;
            SVEngineNotifications.RaiseUIFrozen(false);
            UnityEngine.Time.fixedDeltaTime = 0.020f;
        }

    }

    /// <summary>
    /// Prise level gate, then the friend dialog. No cooldown is applied.
    /// </summary>
    public void OpendFriendDialog()
    {
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < HaoYouUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(HaoYouUnlockLevel, 1.5f);
            return;
        }

        FriendSystemManager.OpendFriendDialog();
    }

    /// <summary>
    /// The cooldown is spent before the open-store check, so a tap while the store is already open
    /// still starts the cooldown.
    /// </summary>
    public void OnShopCoinButtonClick()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (StorePanel.Instance != null)
        {
            return;
        }
        OpenStorePanel(TabType.Coin, true);
    }

    public void OnShopKeyButtonClick()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (StorePanel.Instance != null)
        {
            return;
        }
        OpenStorePanel(TabType.duanxin, true);
    }

    /// <summary>
    /// Opens the store through the shop dialog, switches its currency tab with ChangeTabCurrency(6)
    /// and selects duanxinTab.
    /// </summary>
    private void StoreShopBuyCurrency()
    {
        SVUIManager.Instance.OpenShopDialog();
        StorePanel.Instance.ChangeTabCurrency(6, false);
        StorePanel.Instance.duanxinTab.Select();
    }

    // Too little of a currency for what the player tapped: the store opens on that currency's tab (the caller's callback
    // first, which makes way for it), unless the player is in it already.
    private void OnNeedMorePremiumCurrency(string source, string action, int amount, Action callback, bool showDialog, string currency)
    {
        if (StorePanel.Instance != null) return;
        if (callback != null) callback();
        OpenStorePanel(currency == "coin" ? TabType.Coin : TabType.duanxin);
    }

    /// <summary>
    /// Opens the store, switches its currency to the tab's enum value and remembers the tab.
    /// StorePanelOpen selects that tab after the open finishes and then unsubscribes itself.
    /// </summary>
    public void OpenStorePanel(TabType tabType, bool needResetUICamera = true)
    {
        SVUIManager.Instance.OpenShopDialog();
        StorePanel.Instance.ChangeTabCurrency((int)tabType, false);
        SetCurHudCamera(StorePanel.Instance.GetComponent<SVDialog>());
        storeTabtype = tabType;
        SVDialog.DialogFinishOpening += StorePanelOpen;
    }

    /// <summary>
    /// Coin selects coinTab and duanxin selects diamondTab. Any other tab only unsubscribes.
    /// </summary>
    public void StorePanelOpen()
    {
        if (storeTabtype == TabType.Coin)
        {
            StorePanel.Instance.coinTab.Select();
        }
        if (storeTabtype == TabType.duanxin)
        {
            StorePanel.Instance.diamondTab.Select();
        }
        SVDialog.DialogFinishOpening -= StorePanelOpen;
    }

    public static void SetCurHudCamera(SVDialog dialog)
    {
    }

    /// <summary>
    /// Only changes in the currency inventory, or ones with a null inventory name, reach the HUD
    /// displays.
    /// </summary>
    private void OnResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow = false)
    {
        if (inventoryName == null || inventoryName.Equals("currency"))
        {
            SetResourceAmount(itemName, amount, delta);
        }
    }

    /// <summary>
    /// Goes through Instance rather than this, so the call updates the HUD registered in Awake.
    /// </summary>
    public void SetResourceAmount(string resourceName, int amount, int delta = 0)
    {
        Instance.GetComponent<SVHud>().UpdateHudResources(resourceName, amount, delta);
    }

    /// <summary>
    /// Loads the prefab path configured for the level and opens it as a dialog with IgnoreOpen set.
    /// The result is stored in cur_Market for the own market, or in friend_Market while visiting.
    /// ShiftUI is hooked for one DialogFinishOpening.
    /// </summary>
    public void OpenSuperMarket(MarketLevel level)
    {
        if (!isVisitMode)
        {
            cur_Market = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>(MarketConfManager.instance.GetMarketPrebpath(level))).GetComponent<SuperMarket>();
            SVDialog dialog = cur_Market.GetComponent<SVDialog>();
            dialog.IgnoreOpen = true;
        }
        else
        {
            friend_Market = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>(MarketConfManager.instance.GetMarketPrebpath(level))).GetComponent<SuperMarket>();
            SVDialog dialog = friend_Market.GetComponent<SVDialog>();
            dialog.IgnoreOpen = true;
        }
        SVDialog.DialogFinishOpening += ShiftUI;
    }

    private void ShiftUI()
    {
        SVDialog.DialogFinishOpening -= ShiftUI;
    }

    int priseValue = 10000;

    /// <summary>
    /// Editor context-menu helper. It flies priseValue (10000) prise from the ShouYinTai target
    /// point and adds it when the doober arrives.
    /// </summary>
    [ContextMenu("增加好评值")]
    public void AddPriseValue()
    {
        Vector3 pos =
            MarketPathMgr.Instance.targetPoints.Find(v => v.Location == MarketLocation.ShouYinTai).transform.position;
        MyDoober doober = DooberReward(new Vector3(pos.x, pos.y, -1), "market_prise", priseValue);

        doober.ReachOutCallback = delegate
        {
            SuperMarketMgr.AddPrise(priseValue);
        };
    }

    // 好评值 和 金币 飞出来
    protected MyDoober DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0, System.Action action = null)
    {
        // Creates the flying reward at loc with a 1 s pause before it moves. A given action
        // becomes ReachOutCallback and runs on arrival. Callers may replace the callback on the
        // returned doober, as AddPriseValue does.
        GameObject obj = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount, index, false);
        MyDoober doober = obj.GetComponent<MyDoober>();
        doober.transform.position = loc;
        doober.pauseTime = 1f;

        doober.enableDooberSize = true;
        doober.ReachOutCallback = action;
        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;

        return doober;
    }

    /// <summary>
    /// These static helpers add one of the HUD's prefabs as a child of a shelf's parent object, so
    /// they need Instance to be set first.
    /// </summary>
    public static GameObject AddShanxing2Shelf(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.huojiaUI);
    }
    public static GameObject AddHotsell2Shelf(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.hotsellGo);
    }

    public static GameObject AddHotsellQipao2Shelf(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.hotsellQipao);
    }

    /// <summary>
    /// Picks the upgrade effect prefab by shelf kind; any kind not listed gets the lingshi effect.
    /// The instance then copies the prefab's own local position and scale.
    /// </summary>
    public static GameObject AddUpgradeEffect2Shelf(GameObject parent, MarketShelf shelf)
    {
        GameObject upEffectTexGo = null;
        GameObject singleEffectGo = null;
        if (shelf.Kind == MarketShelfType.Freezer)
        {
            upEffectTexGo = SVAssetManager.Load<GameObject>("ui/prefabs/gift_binggui_up");
            singleEffectGo = NGUITools.AddChildT(parent, upEffectTexGo);
        }
        else if (shelf.Kind == MarketShelfType.Drink)
        {
            upEffectTexGo = SVAssetManager.Load<GameObject>("ui/prefabs/gift_bingxiang_up");
            singleEffectGo = NGUITools.AddChildT(parent, upEffectTexGo);
        }
        else if (shelf.Kind == MarketShelfType.Fruits)
        {
            upEffectTexGo = SVAssetManager.Load<GameObject>("ui/prefabs/gift_shuiguo_up");
            singleEffectGo = NGUITools.AddChildT(parent, upEffectTexGo);
        }
        else if (shelf.Kind == MarketShelfType.DailyUse)
        {
            upEffectTexGo = SVAssetManager.Load<GameObject>("ui/prefabs/gift_riyongpin_up");
            singleEffectGo = NGUITools.AddChildT(parent, upEffectTexGo);
        }
        else
        {
            upEffectTexGo = SVAssetManager.Load<GameObject>("ui/prefabs/gift_lingshi_up");
            singleEffectGo = NGUITools.AddChildT(parent, upEffectTexGo);
        }
        singleEffectGo.transform.localPosition = upEffectTexGo.transform.localPosition;
        singleEffectGo.transform.localScale = upEffectTexGo.transform.localScale;
        return singleEffectGo;
    }

    public static GameObject AddPickWindow2Shelf(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.pickWindowSpeedSeed);
    }

    public static GameObject AddUISHowSkillInfo(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.UiShowSkillInfoPrefab);
    }

    public static GameObject AddHotSellEffect(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.hotsellEffect);
    }

    /// <summary>
    /// Opens the restock dialog from the HUD's serialized prefab and returns its panel component.
    /// OpenUpradePanel does the same for shelf upgrades.
    /// </summary>
    public static MarketRestockPanel OpenGoodPanel()
    {
        return SVUIManager.Instance.OpenDialog(Instance.goodDialog).GetComponent<MarketRestockPanel>();
    }

    public static MarketUpgradepanel OpenUpradePanel()
    {
        return SVUIManager.Instance.OpenDialog(Instance.shelfUpgradeDialog).GetComponent<MarketUpgradepanel>();
    }

    public static MarketGuitarPick AddGuitarPick2Shelf(GameObject parent)
    {
        return NGUITools.AddChildT(parent, Instance.guitarPickProgresaMarket).GetComponent<MarketGuitarPick>();
    }

    /// <summary>
    /// Editor context-menu test that switches the burst display on.
    /// </summary>
    [ContextMenu("开启")]
    public void Qidong()
    {
        DisplayBurst(true);
    }

    /// <summary>
    /// Swaps the energy bar for the burst countdown during a burst. Turning it off sets energy to
    /// zero in SuperMarketMgr, the notification, the slider, the display's tweened amount and the
    /// label, so the next fill starts from empty. Both directions then toggle the flashing overlay.
    /// </summary>
    public static void DisplayBurst(bool enable)
    {
        if (Instance == null)
        {
            return;
        }
        if (enable)
        {
            Instance.burstCounDown.gameObject.SetActive(true);
            Instance.normalEnergyProgress.gameObject.SetActive(false);
            Instance.energyThumb.SetActive(false);
            Instance.GetComponent<SVHud>().GetHudDisplayForResourceName("market_energy").StopAllCoroutines();
        }
        else
        {
            Instance.burstCounDown.gameObject.SetActive(false);
            Instance.normalEnergyProgress.gameObject.SetActive(true);
            LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = 0;
            MarketNotifications.RaisePopularityChange(0);
            Instance.normalEnergyProgress.sliderValue = 0;
            Instance.GetComponent<SVHud>().GetHudDisplayForResourceName("market_energy").tweenedAmount = 0;

            Instance.SetResourceAmount("market_energy", 0);
        }
        ActiveBurstTexture(enable);
    }

    /// <summary>
    /// Turns the full-screen flashing overlay on or off; a call matching the current state does
    /// nothing. On: the texture is scaled to the screen plus 800 by 200, and its alpha tweens to 0
    /// and back every 0.5 s with endless Yoyo loops. Off: alpha returns to 1 before hiding, so the
    /// next start begins fully opaque, and the tween is killed.
    /// </summary>
    public static void ActiveBurstTexture(bool enable)
    {
        if (burstTexActive == enable)
        {
            return;
        }

        burstTexActive = enable;

        Color originColor = Instance.burstTex.color;
        if (!enable)
        {
            Instance.burstTex.color = new Color(originColor.r, originColor.g, originColor.b, 1);
            Instance.burstTex.gameObject.SetActive(false);
            if (Instance.tween != null)
            {
                HOTween.Kill(Instance.tween);
            }
            return;
        }
        Instance.burstTex.gameObject.SetActive(true);
        Vector3 screenSize = SVUIManager.Instance.FullScreenDimensions;
        Instance.burstTex.gameObject.transform.localScale = new Vector3(screenSize.x + 800, screenSize.y + 200, 1);
        TweenParms parms = new TweenParms();
        parms = parms.Prop("color", new Color(originColor.r, originColor.g, originColor.b, 0))
            .Loops(-1, LoopType.Yoyo)
            .Ease(EaseType.Linear);
        Instance.tween = HOTween.To(Instance.burstTex, 0.5f, parms);
    }

    void Update()
    {
        if (!FTUEManager.IsOnRails())
        {
            noOperationTimer += Time.deltaTime;
            if (noOperationTimer >= 10)
            {
                backHomeTips.SetActive(true);
            }
            else
            {
                backHomeTips.SetActive(false);
            }

            if (Application.platform == RuntimePlatform.WindowsEditor && Input.GetKeyDown(KeyCode.Mouse0))
            {
                noOperationTimer = 0;
            }

            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                noOperationTimer = 0;
            }
        }

        // The timed gift cycle runs only after QST_FTUE_SuperMarket_05 is complete. libaoRefresh
        // then runs every frame.
        if (useLimit)
        {
            ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_05");
            if (MarketGuideManager.IsQuestCompleted(quest))
            {
                libaoRefresh();
            }
        }

        // BuyDuration accumulates frame time while DebugStart is set.
        if (DebugStart)
        {
            BuyDuration += Time.deltaTime;
        }

        updateRobotTime();
        // Only while MarketConst.MissionOpen: once the timer reaches misAlertDuration the badge
        // refreshes and the timer restarts. At 60 frames per second that is about every 180
        // frames.
        if (misAlertTimer <= misAlertDuration && MarketConst.MissionOpen)
        {
            misAlertTimer += Time.deltaTime;
            if (misAlertTimer >= misAlertDuration)
            {
                updateMissionAlert();
                misAlertTimer = 0;
            }
        }

        // Counts the shared button cooldown down. It can end slightly below zero, which the > 0
        // checks treat as ready.
        if (clickCDTime > 0)
        {
            clickCDTime -= Time.deltaTime;
        }

    }

    public static bool isVisitFriendMarket = false;
    /// <summary>
    /// Id that VisiteFriendMarket looks up and requests.
    /// </summary>
    public static long otherId = 10380030197;

    public static FriendInfo curFriendInfo;



    /// <summary>
    /// Resolves curFriendInfo from Haoyou.friendInfoDic by otherId. When the id is missing and no
    /// earlier info exists, it builds a minimal non-NPC entry with face 0; when the id is missing
    /// but curFriendInfo is already set, that earlier info is kept. It then sends the access
    /// request, which Response_Visit answers.
    /// </summary>
    public static void VisiteFriendMarket()
    {
        if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.ContainsKey(otherId.ToString()))
        {
            curFriendInfo = Haoyou.friendInfoDic[otherId.ToString()];
        }

        if (curFriendInfo == null)
        {
            curFriendInfo = new FriendInfo();
            curFriendInfo.id = otherId.ToString();
            curFriendInfo.faceType = 0;
            curFriendInfo.isNpc = false;
        }

        isVisitFriendMarket = true;

        SocialNet.sendWithCheck(Response_Visit, "logic=Access&fid={0}", curFriendInfo.id);
    }

    static void Response_Visit(HTTP.Request obj)
    {
        VisitFriendHandle(obj);
    }

    /// <summary>
    /// Handles the visit reply. On a request error it ends the visit FTUE, closes all dialogs and
    /// shows the no-network dialog. Otherwise it reads the friend blob size from the memoryLen
    /// header, builds the compressed blob bytes, writes them to local storage as FriendBlob and has
    /// MarketDataManager load them.
    /// </summary>
    public static void VisitFriendHandle(HTTP.Request obj)
    {
        if (SocialNet.checkRequestForErrors(obj, true))
        {
            UIRoot.yunDispear(false, 1.0f, null);

            // 结束FTUE
            if (FTUEManager.IsFTUEActive())
            {
                string questId = "FTUE_MarketSell_02";
                ProtoQuest quest = SVQuestManager.Instance.GetQuest(questId);
                if (quest != null)
                {
                    SVQuestManager.Instance.CompleteQuest(quest, true);
                }
            }

            SVUIManager.Instance.CloseAllDialogs();

            SVGenericDialog.Open(string.Empty, "没有网络连接，无法使用好友功能!",
                                 "确定", null);
            return;
        }

        byte[] memory = obj.response.Bytes;
        string memoryLen = obj.response.headers.Get("memoryLen");
        if (memoryLen == null || memoryLen == string.Empty)
        {
            ToasterHelper.ShowInfoToaster("好友没有上传数据");
            UIRoot.yunDispear(false, 1.0f);
            return;
        }

        int len;
        // Rejects a non-numeric or negative length, or a positive length larger than the bytes
        // received. For example, memoryLen 512 with 400 bytes shows the toaster.
        if (!int.TryParse(memoryLen, out len) || len < 0 || (len > 0 && (memory == null || len > memory.Length)))
        {
            ToasterHelper.ShowInfoToaster("好友没有上传数据");
            UIRoot.yunDispear(false, 1.0f);
            return;
        }
        byte[] data;

        int compressLen;
        // With length 0 the data comes from Haoyou.Instance.blob, decoded and decompressed,
        // instead of the response.
        if (len == 0)
        {
            data =
                SVBlobIO.decodeCompressed(
                    SVBlobIO.doDecode(Haoyou.Instance.blob.bytes));
            compressLen = 0;
        }
        else
        {
            // Only the first len bytes are copied, so trailing response bytes are ignored.
            data = new byte[len];
            Array.Copy(memory, data, len);
            compressLen = data.Length;
        }
        SVBlobIO blob = new SVBlobIO("FriendBlob", false);
        blob.CompressedContents = data;
        blob.WriteContentsToLocalStorageImmediate();
        MarketDataManager.Instance.LoadFriendBlob("FriendBlob");
    }

    /// <summary>
    /// Writes prise or energy into SuperMarketMgr and raises the matching notification so the HUD
    /// handlers update. Any other resource name is ignored.
    /// </summary>
    public static void SetResourcesNum(string resourceType, int num)
    {
        switch (resourceType)
        {
            case "market_prise":
                LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = num;
                MarketNotifications.RaiseMarketPraise(num);
                break;
            case "market_energy":
                LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = num;
                MarketNotifications.RaisePopularityChange(num);
                break;
        }
    }

    public void ShowOffLineSoldCollect()
    {
        StartCoroutine(offlineSoldCollect());
    }

    /// <summary>
    /// There is no yield before the work, so everything runs in the first step of StartCoroutine.
    /// With offline prise above zero, it shows the offline rewards dialog only when no other dialog
    /// is open, reusing one that already exists. It then flies prise and coins from the ShouYinTai
    /// point.
    /// </summary>
    public IEnumerator offlineSoldCollect()
    {
        if (MarketDataManager.Instance.offline_prise > 0)
        {
            if (!SVUIManager.Instance.AnyOpenDialogs())
            {
                GameObject go = null;
                if (MarketOfflineRewards.instance == null)
                {
                    go = SVUIManager.Instance.OpenDialog(offlineRewardsDialog);
                    SetCurHudCamera(go.GetComponent<SVDialog>());
                }
                else
                {
                    go = MarketOfflineRewards.instance.gameObject;
                }
                go.GetComponent<MarketOfflineRewards>().SetUp(
                    MarketDataManager.Instance.offline_prise,
                    MarketDataManager.Instance.offline_coins, 0, null, null, MarketRewardType.OFFLINE);
            }
            // Amounts are copied to locals before the stored totals are zeroed, so the prise
            // callback adds the original amount on arrival. Coins are credited at once through
            // AddIncome; prise is credited only when its doober arrives. Zeroing the totals keeps
            // a second call from paying again.
            System.Action act = delegate
            {
                Vector3 pos =
                        MarketPathMgr.Instance.targetPoints.Find(v => v.Location == MarketLocation.ShouYinTai).transform.
                            position;
                pos.z = -1;
                int priseNum = MarketDataManager.Instance.offline_prise;
                int coins = MarketDataManager.Instance.offline_coins;
                DooberReward(pos, "market_prise", priseNum, 2, 0,
                             delegate
                             {
                                 SuperMarketMgr.AddPrise(priseNum);
                                 GameCenter.Instance.SendPageTypeLog(2, 9.ToString(), "离线获" + priseNum + "好评",
                                                                     string.Empty);
                             });
                MarketDataManager.Instance.offline_prise = 0;
                DooberReward(pos, "coin", coins, 2, 1);
                MarketDataManager.Instance.offline_coins = 0;
                SuperMarketMgr.AddIncome(coins);

                GameCenter.Instance.SendPageTypeLog(2, 9.ToString(), "离线收入" + coins + "金币", string.Empty);
            };
            act();
            act = null;

        }
        yield break;
    }

    public void VisitFriendSoldCollect()
    {
    }

    public static Camera HudCamera
    {
        // Camera on the dialog panel, looked up on each access.
        get { return SVUIManager.Instance._OtherDialogPanel.GetComponent<Camera>(); }
    }

    private void UpdateUserInfo()
    {
        if (label_userName != null)
        {
            label_userName.text = GameRegister.getPlayerName();
        }
    }

    public void UpdateMonthCardIconVisual()
    {

    }

    /// <summary>
    /// Only a purchase whose currency id is 6 refreshes the month-card icon.
    /// </summary>
    void payGiftCallback(Currency currency)
    {
        if (currency.id == 6)
        {
            UpdateMonthCardIconVisual();
        }
    }

    /// <summary>
    /// Tucks the HUD away when an instance exists, then opens the gift dialog from IAPManager_New.
    /// </summary>
    public void OnMonthCard()
    {
        if (Instance != null)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }
        SetCurHudCamera(IAPManager_New.Instance.OpenGiftDialog(6, 49, false, false, false, true).GetComponent<SVDialog>());
    }

    public GameObject btnRobot;

    /// <summary>
    /// Cooldown and unlock gate, then the star NPC dialog.
    /// </summary>
    public void OnStarNpcClick()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < StarNpcPriceUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(StarNpcPriceUnlockLevel, 1.5f);
            return;
        }
        SVUIManager.Instance.OpenDialog(starNpcDialog);
    }

    void GiveName()
    {

    }

    /// <summary>
    /// Opens the character dialog and tucks the HUD away, with no cooldown.
    /// </summary>
    void OnChangeRole()
    {
        SVUIManager.Instance.OpenDialog(CharacterDialog);
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }

    /// <summary>
    /// Cooldown and unlock gate, then the skill dialog, with SetSkillPanel hooked for one open.
    /// </summary>
    void OnSkill()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < SkillUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(SkillUnlockLevel, 1.5f);
            return;
        }
        GameObject go = SVUIManager.Instance.OpenDialog(MarketSkillDialog);
        SVDialog.DialogFinishOpening += SetSkillPanel;

        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    /// <summary>
    /// One-shot hook: after the open finishes, moves the skill panel's scrim to z 30, then
    /// unsubscribes.
    /// </summary>
    private void SetSkillPanel()
    {
        MarketSkillPanel.Instance.GetComponent<SVDialog>().dialogScrim.transform.localPosition = new Vector3(0, 0, 30);
        SVDialog.DialogFinishOpening -= SetSkillPanel;
    }

    /// <summary>
    /// Shows a rewarded video with VideoSuccessIOS as its completion. When GoogleSymble.isGoogle is
    /// set, a second video within 120 s of the last is refused and the time left is shown; for
    /// example, 45.7 s elapsed shows 120 - 45 = 75 s. On Android, shouldHaveVideo must hold, and
    /// devices with 2048 MB or less collect garbage first. Other non-iOS platforms grant the reward
    /// directly.
    /// </summary>
    private void OnVideoGift()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (GoogleSymble.isGoogle && !string.IsNullOrEmpty(FreeVideoManager.LastVideoTime))
        {
            string lastVideoTime = FreeVideoManager.LastVideoTime;
            // Abs makes the gap positive however SecondsUntil signs it.
            float secondsUntil = Mathf.Abs(SVTime.SecondsUntil(SVTime.getTimestamp(lastVideoTime)));
            if (secondsUntil <= 120)
            {
                string timestr = SVTime.SecondsAsFormattedStringNew(120 - (int)Math.Floor(secondsUntil),
                                                                    LanguageMgr.Instance.CurLanguageType);
                MarketTools.ShowMarketToaster(
                    string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HFreeVideoCD"), timestr), 1.5f);
                return;
            }
        }

        string toastr = string.Empty;

        toastr = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZGotCash"), GameCenter.Instance.video_reward_key);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSSDKExction.ShowCommonDomobVideo(-1, VideoSuccessIOS, toastr);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (GMGSDKAssist.shouldHaveVideo())
            {
                if (SystemInfo.systemMemorySize <= 2048)
                {
                    GC.Collect();
                }
                GMGSDKAssist.ShowCommonDomobVideo(-7, VideoSuccessIOS, toastr);
            }
        }
        else
        {
            VideoSuccessIOS();
            if (!GoogleSymble.isGoogle)
            {
                MarketTools.ShowMarketToaster(toastr, 1.5f);
            }


        }
    }
    /// <summary>
    /// Same wait check and platform split as OnVideoGift, but completion is VideoEnergySuccess and
    /// the toaster text is empty. Non-mobile platforms fill energy directly.
    /// </summary>
    private void OnVideoEnergy()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (GoogleSymble.isGoogle && !string.IsNullOrEmpty(FreeVideoManager.LastVideoTime))
        {
            string lastVideoTime = FreeVideoManager.LastVideoTime;
            float secondsUntil = Mathf.Abs(SVTime.SecondsUntil(SVTime.getTimestamp(lastVideoTime)));
            if (secondsUntil <= 120)
            {
                string timestr = SVTime.SecondsAsFormattedStringNew(120 - (int)Math.Floor(secondsUntil),
                                                                    LanguageMgr.Instance.CurLanguageType);
                MarketTools.ShowMarketToaster(
                    string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("HFreeVideoCD"), timestr), 1.5f);
                return;
            }
        }
        string toastr = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSSDKExction.ShowCommonDomobVideo(-1, VideoEnergySuccess, toastr);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (GMGSDKAssist.shouldHaveVideo())
            {
                if (SystemInfo.systemMemorySize <= 2048)
                {
                    GC.Collect();
                }
                GMGSDKAssist.ShowCommonDomobVideo(-7, VideoEnergySuccess, toastr);
            }
        }
        else
        {
            VideoEnergySuccess();
        }
    }

    /// <summary>
    /// Completion for the gift video on every platform, despite the name. With
    /// GoogleSymble.isGoogle it opens the free video dialog and stores the time as yyyy-MM-dd
    /// HH:mm:ss, which the video handlers parse for the 120 s wait. Otherwise it flies
    /// video_reward_key keys from the screen centre. VideoNum rises in both cases.
    /// </summary>
    private readonly System.Action VideoSuccessIOS = () =>
    {
        if (GoogleSymble.isGoogle)
        {
            SVUIManager.Instance.OpenDialog(SVAssetManager.Load<SVDialog>("FreeVideoDialog/FreeVideoDialog"));
            FreeVideoManager.LastVideoTime = UnbiasedTime.Instance.Now().ToString("yyyy-MM-dd HH:mm:ss");
        }
        else
        {
            var doober = SVUIManager.Instance.CreateDooberForResource("key", GameCenter.Instance.video_reward_key, Vector3.zero).GetComponent<SVDoober>();
            doober.transform.position = new Vector3(0, 0, -5);
            doober.PauseTime = 1;
            doober.DisperseOnMap = false;
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        }
        LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum++;
        GC.Collect();
    };

    /// <summary>
    /// When energy may be added, adds exactly the shortfall to burstNeedEnergy, so energy lands on
    /// the threshold; for example, 100 - 35 = 65. Otherwise it shows the failure toaster. It reads
    /// Instance, so it needs a live HUD.
    /// </summary>
    private readonly System.Action VideoEnergySuccess = () =>
    {
        if (SuperMarket.CanAddEnergy())
        {
            SuperMarketMgr.AddEnergy(MarketConst.burstNeedEnergy - LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy);
            MarketTools.ShowMarketToaster(
                    LanguageConfManager.Instance.GetLanguageStrByKey("ZGotEnergy"), 1.5f);
        }
        else
        {
            MarketTools.ShowMarketToaster(
                LanguageConfManager.Instance.GetLanguageStrByKey("ZEnergyFail"), 1.5f);
        }
        LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum++;
        GC.Collect();
        Instance.energyVideo.SetActive(GMGSDKAssist.HasPosVideo(GMGSDKAssist.GPADPosition.Video_HUD));
    };

    /// <summary>
    /// Reads the red packet fields in a fixed order: id, type byte, uid, level, face, icon, name.
    /// The order must match how the stream was written.
    /// </summary>
    public void SGotRedPacket(LTNet.DataStream reader)
    {
        RedPacketInfo info = new RedPacketInfo();
        info.id = reader.ReadString16();
        info.type = reader.ReadByte();
        info.uid = reader.ReadInt64();
        info.level = reader.ReadInt32();
        info.face = reader.ReadInt32();
        info.icon = reader.ReadString16();
        info.name = reader.ReadString16();
        GotRedPacket(info);
    }

    /// <summary>
    /// Keeps the packet and shows its title banner with the sender's name.
    /// </summary>
    private void GotRedPacket(RedPacketInfo rpi)
    {
        redPacketInfo = rpi;
        redPacketTitle.SetActive(true);
        lblRPTitle.text = string.Format("{0}发了一个红包，快来抢啊!", redPacketInfo.name);
    }

    private void OnRush()
    {
    }

    private void OpenXianJin()
    {
        MarketGiftManager.Instance.OpenMarketGift(MarketGiftType.Xianjin);
    }

    private void OnEverydayWork()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        GameObject go = SVUIManager.Instance.OpenDialog(everydayWrokDialogPrefab);
        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    /// <summary>
    /// Chinese languages use starIncomming_Cn. Other languages use starIncomming_En when it is
    /// assigned, and fall back to starIncomming_Cn otherwise.
    /// </summary>
    public StarNpcIncommingShow starIncomming
    {
        get
        {
            SystemLanguage language = LanguageMgr.Instance.CurLanguageType;
            if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
            {
                return starIncomming_Cn;
            }
            if (starIncomming_En != null)
            {
                return starIncomming_En;
            }
            return starIncomming_Cn;
        }
    }

    /// <summary>
    /// The four Show methods activate the current banner and pass a different mode value to Setup;
    /// only the buy-success one passes a good. They do nothing when no banner is assigned.
    /// </summary>
    public void ShowStarNpcIncomming(MarketStarNpcTaskItem item)
    {
        if (starIncomming != null)
        {
            starIncomming.gameObject.SetActive(true);
            starIncomming.Setup(item.npcConfig, 0, null);
        }
    }

    public void ShowStarNpcRelation(MarketStarNpcConf _config)
    {
        if (starIncomming != null)
        {
            starIncomming.gameObject.SetActive(true);
            starIncomming.Setup(_config, 3, null);
        }
    }

    public void ShowStarNpcUnlock(MarketStarNpcConf _config)
    {
        if (starIncomming != null)
        {
            starIncomming.gameObject.SetActive(true);
            starIncomming.Setup(_config, 1, null);
        }
    }

    public void ShowStarNpcBuySuccess(MarketStarNpcConf _config, MarketGoodConf good)
    {
        if (starIncomming != null)
        {
            starIncomming.gameObject.SetActive(true);
            starIncomming.Setup(_config, 2, good);
        }
    }

    /// <summary>
    /// Moves the banner and its children to the named layer. Unlike the Show methods, it does not
    /// check for a missing banner.
    /// </summary>
    internal void SetStarNpcIncommingLayer(string p)
    {
        NGUITools.SetLayer(starIncomming.gameObject, LayerMask.NameToLayer(p));
    }

    /// <summary>
    /// Called from Awake on every platform. Null entries in AndoridHide are skipped.
    /// </summary>
    private void HideOnAndorid()
    {
        foreach (GameObject go in AndoridHide)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Cooldown and unlock gate, then the decorate dialog.
    /// </summary>
    public void OpenDecorateDialog()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < DecorateUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(DecorateUnlockLevel, 1.5f);
            return;
        }
        GameObject go = SVUIManager.Instance.OpenDialog(DecorateDialog);
        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    /// <summary>
    /// No cooldown or unlock check; opens straight onto the tab for conf.
    /// </summary>
    public void OpenDecorateDialog(MarketDecorateConf conf)
    {
        GameObject go = SVUIManager.Instance.OpenDialog(DecorateDialog);
        go.GetComponent<MarketDecoratePanel>().SetDefaultTab(conf);
    }

    /// <summary>
    /// Opens the welfare dialog and calls Init on it; OpenWelfare skips the cooldown and Init and
    /// returns the dialog.
    /// </summary>
    public void OpenWelfareDialog()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        GameObject go = SVUIManager.Instance.OpenDialog(this.WelfareDialog);
        go.GetComponent<WelfareDialog>().Init();
        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    public void OpenMissionDialog()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        GameObject go = SVUIManager.Instance.OpenDialog(MissionDialog);
    }

    public GameObject OpenWelfare()
    {
        GameObject go = SVUIManager.Instance.OpenDialog(this.WelfareDialog);
        SetCurHudCamera(go.GetComponent<SVDialog>());
        return go;
    }

    /// <summary>
    /// Shows a skill bonus tip under _Parent, only when the skill counts as levelled up and exists.
    /// It sets the icon and fills the text per skill type. Types not listed in the switch get no
    /// detail text.
    /// </summary>
    public void ShowSkillInfoTips(GameObject _Parent, SkillEffectType skilltype, Vector3 InfoPos = default(Vector3), float data = 0f)
    {
        if (!MarketSkillManager.Instance.JudgeSkillIsLevelUp(skilltype))
        {
            return;
        }
        MarketSkill skill = MarketSkillManager.Instance.GetMarketSkill((int)skilltype);
        if (skill != null)
        {
            GameObject infoGo = Instantiate<GameObject>(UiShowSkillInfoPrefab);
            infoGo.transform.SetParent(_Parent.transform);
            infoGo.transform.localScale = Vector3.one;
            infoGo.transform.localPosition = InfoPos;
            infoGo.transform.GetComponentInChildren<UISprite>().SetSprite(skill.icon, true, false, false, null);
            UIShowSkillInfo skillInfo = infoGo.transform.GetComponent<UIShowSkillInfo>();
            string nameKey = string.Empty;
            switch (skilltype)
            {
                case SkillEffectType.JiezhangShijian:
                    nameKey = "SkillAdditionDesc_1";
                    // Shows the cut from a 5 s checkout with one decimal: a CashierTime of 3.5
                    // gives -1.5.
                    skillInfo.SkillInfo.text = "-" + (5f - MarketConst.CashierTime).ToString("F1") + LanguageConfManager.Instance.GetLanguageStrByKey("Second");
                    break;
                case SkillEffectType.JinhuoShijian:
                    nameKey = "SkillAdditionDesc_0";
                    // The rate is a percentage of the stocked good's time: a rate of 20 on 30 s
                    // gives -6. This case reads StoreHousePanel.instance, so the storehouse panel
                    // must be open.
                    skillInfo.SkillInfo.text = "-" + (MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian) / 100f * StoreHousePanel.instance.stockGoodConf.timeConsuming) + LanguageConfManager.Instance.GetLanguageStrByKey("Second");
                    break;
                case SkillEffectType.Shuangshiyishijian:
                    nameKey = "SkillAdditionDesc_2";
                    skillInfo.SkillInfo.text = MarketSkillManager.Instance.GetDesc(SkillEffectType.Shuangshiyishijian) + LanguageConfManager.Instance.GetLanguageStrByKey("Second");
                    break;
                case SkillEffectType.JinhuoShuliang:
                    nameKey = "SkillAdditionDesc_3";
                    skillInfo.SkillInfo.text = "+" + MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShuliang);
                    break;
            }
            skillInfo.skillname.text = LanguageConfManager.Instance.GetLanguageStrByKey(nameKey);
        }
    }

    /// <summary>
    /// Cooldown and unlock gate, then the Jz upgrade dialog with the HUD tucked away.
    /// </summary>
    public void OnJz()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < JzUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(JzUnlockLevel, 1.5f);
            return;
        }
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        SVUIManager.Instance.OpenDialog(MarketJzUpGradeDialog);
    }

    /// <summary>
    /// No gate; opens the Jz dialog and sets it up on the category.
    /// </summary>
    public void OnJz(MarketJzCategory category)
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        SVUIManager.Instance.OpenDialog(MarketJzUpGradeDialog).GetComponent<MarketJzUpGradePanel>().SetUp(category);
    }

    /// <summary>
    /// The panel's SetUp&lt;T&gt; receives data. SetMask clears the market mask once the dialog has
    /// opened, then unsubscribes.
    /// </summary>
    public void OpenJzPanel<T>(MarketJzCategory category, T data)
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        GameObject go = SVUIManager.Instance.OpenDialog(MarketJzUpGradeDialog);
        SVDialog.DialogFinishOpening += SetMask;
        go.GetComponent<MarketJzUpGradePanel>().SetUp<T>(category, data);
    }

    private void SetMask()
    {
        MarketNotifications.RaiseMarketMask(false);
        SVDialog.DialogFinishOpening -= SetMask;
    }

    /// <summary>
    /// Shows or hides the loading mask on request; an unassigned mask is skipped.
    /// </summary>
    private void MarketMaskCallback(bool mask)
    {
        if (MaskObj != null)
        {
            MaskObj.SetActive(mask);
        }
    }

    private void BuyRobotCallback()
    {
        updateRobotMsg();
    }

    /// <summary>
    /// True while the robot is treated as expired. updateRobotTime raises RobotExpire only on the
    /// change from bought to not bought, and updateRobotMsg sets it false after a purchase.
    /// </summary>
    private bool robotOvertime = true;

    /// <summary>
    /// When the robot system is unlocked or a robot is bought: a bought robot hides the bubble and
    /// shows the button; otherwise the bubble shows.
    /// </summary>
    void updateRobotMsg()
    {
        if (LTComm.Singleton<SuperMarketMgr>.Instance != null && robotBubble != null)
        {
            if (MarketConst.RobotSysUnlock || LTComm.Singleton<SuperMarketMgr>.Instance.RobotAlreadyBuy)
            {
                if (LTComm.Singleton<SuperMarketMgr>.Instance.RobotAlreadyBuy)
                {
                    robotOvertime = false;
                    robotBubble.SetActive(false);
                    btnRobot.SetActive(true);
                }
                else
                {
                    robotOvertime = true;
                    robotBubble.SetActive(true);
                }
            }
        }
    }

    public SVDialog CarDialog;
    /// <summary>
    /// Cooldown, then the welfare dialog opened on its Robot tab.
    /// </summary>
    public void OpenWelfareRobotDialog()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        GameObject go = SVUIManager.Instance.OpenDialog(this.WelfareDialog);
        go.GetComponent<WelfareDialog>().SetTab(EnumTabType.Robot);
    }

    /// <summary>
    /// Runs each frame while the robot system is unlocked or a robot is bought. A bought robot
    /// shows RobotEndTime - now - 1 seconds; for example, end 1000 and now 940 shows 59. Once no
    /// longer bought, it hides the label and raises RobotExpire once.
    /// </summary>
    void updateRobotTime()
    {
        if (lblRobotTime == null)
        {
            return;
        }
        if (!MarketConst.RobotSysUnlock && !LTComm.Singleton<SuperMarketMgr>.Instance.RobotAlreadyBuy)
        {
            return;
        }
        if (LTComm.Singleton<SuperMarketMgr>.Instance.RobotAlreadyBuy)
        {
            lblRobotTime.gameObject.SetActive(true);
            long timestamp = LTComm.Singleton<SuperMarketMgr>.Instance.RobotEndTime - SVTime.CurrentUnix() - 1;
            lblRobotTime.text = SVTime.SecondsAsFormattedNormal((int)timestamp);
        }
        else
        {
            lblRobotTime.gameObject.SetActive(false);
            if (!robotOvertime)
            {
                robotOvertime = true;
                MarketNotifications.RaiseRobotExpire();
            }
        }
    }

    void RobotExpireCallback()
    {

    }

    /// <summary>
    /// Waits duration (0.5 s by default), runs act, then makes quest the active guided quest when
    /// one is given.
    /// </summary>
    IEnumerator GuideDelay(ProtoQuest quest, System.Action act = null, float duration = 0.5f)
    {
        yield return new WaitForSeconds(duration);

        if (act != null)
        {
            act();
        }

        if (quest != null)
        {
            SuperMarket.Instance._quest = quest;
            LocalMonitor.cur_quest = quest;
            MarketGuideManager.StartQuest(quest);
        }
    }

    /// <summary>
    /// Prise level 7 reveals the robot button. Every level change re-applies the friend and car
    /// switches.
    /// </summary>
    void MarketPriseLevelCallback(int priseLevel)
    {
        if (priseLevel == 7)
        {
            btnRobot.SetActive(true);
        }

        btnHaoyou.SetActive(MarketConst.FriendOpen);
        BtnCar.SetActive(MarketConst.ParkOpen);
    }

    public SVDialog GoodsUpGradeDialog;

    /// <summary>
    /// Cooldown and unlock gate, then the goods upgrade dialog with the HUD tucked away.
    /// </summary>
    public void OnFactory()
    {
        if (clickCDTime > 0)
        {
            return;
        }
        clickCDTime = ClickCDTimeIterval;
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < FactoryUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(FactoryUnlockLevel, 1.5f);
            return;
        }

        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        GameObject dialog = SVUIManager.Instance.OpenDialog(GoodsUpGradeDialog);
        SetCurHudCamera(dialog.GetComponent<SVDialog>());
    }

    /// <summary>
    /// No gate; opens the goods upgrade dialog on the tab for conf's kind.
    /// </summary>
    public void OnFactory(MarketGoodConf conf)
    {
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        GameObject dialog = SVUIManager.Instance.OpenDialog(GoodsUpGradeDialog);
        dialog.GetComponent<MarketGoodsUpGradePanel>().SetDefaultTab((MarketGoodsKind)conf.kind);
    }

    private bool libaoOpened;
    public GameObject BtnLibao;
    public SVDialog GiftLimitDialog;
    public UILabel LibaoTimeLabel;
    private bool useLimit = true;
    public UIPanel dialogBasePanel;
    public int BuyerNum = 0;
    public float BuyDuration = 0;
    public bool DebugStart = false;

    void LimitBuyedCallback(LimitType type)
    {
        TimeLimitCD();
    }

    void LimitChangeCallback(LimitType type)
    {
        TimeLimitCD();
    }

    /// <summary>
    /// Buying or changing the limited gift hides its button, clears the end time, schedules the
    /// next start 7200 s (two hours) from now, and saves.
    /// </summary>
    void TimeLimitCD()
    {
        BtnLibao.SetActive(false);
        LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = 0;
        LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime = SVTime.CurrentUnix() + 7200;
        SVGameManager.Instance.SaveUserBlob(true);
    }

    public string ProgressStr(int time)
    {
        return LocaleFormatter.formatDuration(time, true, true);
    }

    public void OnGiftLimit()
    {
        GameObject go = SVUIManager.Instance.OpenDialog(GiftLimitDialog);
        SetCurHudCamera(go.GetComponent<SVDialog>());
    }

    public GameObject iconTips;
    public SVDialog GiftTeHuiDialog;
    public GameObject btnTeHui;

    /// <summary>
    /// Offers the limited gift when off the rails, not yet opened and inside an active window. When
    /// GoogleSymble.isGoogle or ScratchShow is set and no comment was given, the Scratch prompt is
    /// chained to the gift manager's teardown. Otherwise the HUD is only reset.
    /// </summary>
    public void OpenGiftLimit()
    {
        if (!FTUEManager.IsOnRails() && !libaoOpened && canOpen())
        {
            GameObject go = SVUIManager.Instance.OpenDialog(GiftLimitDialog);
            SetCurHudCamera(go.GetComponent<SVDialog>());

            if (LTComm.Singleton<SuperMarketMgr>.Instance.ScratchShow || GoogleSymble.isGoogle)
            {
                if (TimeLimitMgr.Instance != null
                    && !LTComm.Singleton<SuperMarketMgr>.Instance.Comment)
                {
                    TimeLimitMgr.Instance.DestoryAction += ScratchManager.Instance.Show;
                }
            }
        }
        else
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// True only while a limited gift window has an end time in the future.
    /// </summary>
    bool canOpen()
    {
        return LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime != 0 && LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime > SVTime.CurrentUnix();
    }

    /// <summary>
    /// Drives the limited gift cycle from two stored times: a non-zero end time marks an open
    /// window, and a non-zero start time marks a wait. Each phase change saves. Both blocks can act
    /// in one call: when the first block closes a window, the second finds the new start in the
    /// future and shows its countdown.
    /// </summary>
    void libaoRefresh()
    {
        if (LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime != 0)
        {
            if (LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime > SVTime.CurrentUnix())
            {
                LibaoTimeLabel.text = SVTime.SecondsAsFormattedNormal((int)(LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime - SVTime.CurrentUnix()));
                BtnLibao.SetActive(true);
            }
            else
            {
                // When the window has ended, the next gift in order is chosen and a new start is
                // set two hours later.
                GameCenter.Instance.CurLimit = GameCenter.Instance.GetNextLimit(GameCenter.Instance.CurLimit);
                BtnLibao.SetActive(false);
                LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = 0;
                LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime = SVTime.CurrentUnix() + 7200;
                SVGameManager.Instance.SaveUserBlob(true);
            }
        }

        if (LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime != 0)
        {
            if (LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime > SVTime.CurrentUnix())
            {
                LibaoTimeLabel.text = SVTime.SecondsAsFormattedNormal((int)(LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime - SVTime.CurrentUnix()));
                BtnLibao.SetActive(false);
            }
            else
            {
                BtnLibao.SetActive(true);
                LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime = 0;
                // When the start time passes, the button shows and the window stays open for 21600
                // s (six hours).
                LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = SVTime.CurrentUnix() + 21600;
                SVGameManager.Instance.SaveUserBlob(true);
            }
        }
    }

    /// <summary>
    /// Waits 1 s, then waits until any offline rewards dialog has closed before offering gifts.
    /// </summary>
    IEnumerator AutoGiftDelay()
    {
        yield return new WaitForSeconds(1);
        while (MarketOfflineRewards.instance != null)
        {
            yield return null;
        }
        AutoGift();
    }

    static bool enteredGame = false;

    /// <summary>
    /// Runs once while the app runs (static enteredGame) and never on rails. If either the
    /// Chengzhang or the Xinshou welfare gift is unbought, the welfare dialog opens, with the
    /// Scratch prompt chained to its close under the listed conditions. Otherwise the Scratch
    /// prompt is shown or hidden and the limited gift is offered.
    /// </summary>
    public void AutoGift()
    {
        if (FTUEManager.IsOnRails() || enteredGame)
            return;
        enteredGame = true;

        if (!WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Chengzhang) || !WelfareGiftManager.Instance.GiftBuyed(WelfareGiftType.Xinshou))
        {
            GameObject go = Instance.OpenWelfare();
            WelfareDialog dlg = go.GetComponent<WelfareDialog>();

            dlg.Init();
            if (!GoogleSymble.isGoogle &&
                                    LTComm.Singleton<SuperMarketMgr>.Instance.ScratchShow &&
                                    !LTComm.Singleton<SuperMarketMgr>.Instance.Comment)
                dlg.DestoryAction += ScratchManager.Instance.Show;
        }
        else
        {
            if (!FTUEManager.IsOnRails())
            {
                if (LTComm.Singleton<SuperMarketMgr>.Instance.ScratchShow || GoogleSymble.isGoogle)
                {
                    ScratchManager.Instance.Show();
                }
                else
                {
                    ScratchManager.Instance.HideThis();
                }
            }

            OpenGiftLimit();
        }
    }

    /// <summary>
    /// Every 8 s plays the icon animation of one random button whose red point is active. When none
    /// has one, the loop ends until it is started again.
    /// </summary>
    IEnumerator HudButtonAnim()
    {
        List<MarketHudButton> list = new List<MarketHudButton>();
        for (int i = 0; i < ArrButtons.Length; i++)
        {
            if (ArrButtons[i].redPoint.active)
            {
                list.Add(ArrButtons[i]);
            }
        }
        if (list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            list[index].PlayIconAnim();
            yield return new WaitForSeconds(8);
            StartCoroutine("HudButtonAnim");
        }
        else
        {
            yield return null;
        }
    }

    private void IconSignedCallback(UserIcon userIcon)
    {
        if (userIcon != null)
        {
            updateIconTips();
        }
    }

    private void UnlockIconCallback(UserIcon userIcon)
    {
        if (userIcon != null)
        {
            updateIconTips();
        }
    }

    /// <summary>
    /// Shows the icon tip while MarketIconManager reports any red-point icons.
    /// </summary>
    void updateIconTips()
    {
        if (iconTips != null)
        {
            int iconRedPointTipNums = MarketIconManager.GetIconRedPointTipNums();
            iconTips.SetActive(iconRedPointTipNums > 0);
        }
    }

    Vector3 touxiangIconScale = Vector3.zero;

    void IconUsedCallback()
    {
        UpdatePlayerIcon();
    }

    void OnGiftTeHuiClick()
    {
        SVUIManager.Instance.OpenDialog(GiftTeHuiDialog);
    }

    /// <summary>
    /// Length of the shared button cooldown. It stays 0 until ComputeClickCDTime runs in Start.
    /// </summary>
    float ClickCDTimeIterval = 0;

    /// <summary>
    /// Sets the cooldown to 1.5 s.
    /// </summary>
    void ComputeClickCDTime()
    {
        if (SystemInfo.systemMemorySize < 2048)
        {
            ClickCDTimeIterval = 1.5f;
        }
        else
        {
            ClickCDTimeIterval = 1.5f;
        }
    }

    public void OnFriend()
    {
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < HaoYouUnlockLevel)
        {
            ToasterHelper.ShowUnockInfoToaster(HaoYouUnlockLevel, 1.5f);
            return;
        }
        FriendSystemManager.OpendFriendDialog();
    }

    /// <summary>
    /// Needs prise level 8; there is no cooldown check.
    /// </summary>
    public void OpenCarDialog()
    {

        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < 8)
        {
            ToasterHelper.ShowUnockInfoToaster(8, 1.5f);
            return;
        }
        GameObject go = SVUIManager.Instance.OpenDialog(CarDialog);
    }

    public GameObject BtnCar;

    /// <summary>
    /// Handler for the plugin's quit event. It turns off blob saving first, then wipes PlayerPrefs
    /// and the files under persistentDataPath around the call to Application.Quit. Any exception is
    /// shown as a toaster.
    /// </summary>
    public static void QuitRestartGame()
    {
        SVGameManager.shouldSaveBlob = false;

        try
        {
            clearAll();
            Application.Quit();
            clearAll();
        }
        catch (Exception ex)
        {
            ToasterHelper.ShowInfoToaster(ex.ToString());
        }
    }

    /// <summary>
    /// Deletes all PlayerPrefs, then every top-level file in persistentDataPath except those whose
    /// extension contains rar; subdirectories are left alone. CreateDirectory returns the existing
    /// folder when it already exists.
    /// </summary>
    static void clearAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        string platformDataPathDir = Application.persistentDataPath;

        System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(platformDataPathDir);
        System.IO.FileInfo[] fis = di.GetFiles();
        foreach (System.IO.FileInfo info in fis)
        {
            if (info.Extension.Contains("rar"))
            {
                continue;
            }

            if (System.IO.File.Exists(info.FullName))
            {
                System.IO.File.Delete(info.FullName);
            }

        }

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public GameObject btnWheel;

    /// <summary>
    /// The wheel button shows only when the per-country wheel setting equals 1.
    /// </summary>
    void updateWheelButton()
    {
        bool wheelopen = ModuleConfigByCountryAssistant.GetModuleConfig(
            ModuleKey.firebase_wheel).Equals(1);
        btnWheel.SetActive(wheelopen);
    }

    /// <summary>
    /// Opens the daily bonus dialog, passing whether its status is anything other than Locked.
    /// </summary>
    void OnWheel()
    {
        SocialDailyBonusManager_New.Instance.BringUpDialog(!(SocialDailyBonusManager_New.Instance.SDBStatus == SocialDailyBonusStatus.Locked));
    }

    /// <summary>
    /// Opens the group dialog only when FacebookGroupManager.validate is set.
    /// </summary>
    public void TryOpenFacebookDialog()
    {
        if (FacebookGroupManager.validate)
        {
            SVUIManager.Instance.OpenCustomDialog<FacebookGroupDialog>();
        }
    }
}
