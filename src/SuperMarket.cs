/*
 * Runs one market scene as a gesture-listening MonoBehaviour singleton. Awake records the level,
 * swaps new-build shelves for gift objects and gathers the child shelves. Start waits for entities
 * to load, starts the guide-quest loop, then launches either the owner logic or the lighter
 * visitor logic. The owner setup waits until no scripted tutorial runs, sizes NPC caps from the
 * stock on the shelves, and starts looping coroutines that reuse pooled buyers, pedestrians,
 * trucks and rubbish at random intervals. ChangeMode switches every pooled character between
 * Normal and Burst speeds, while the pay queue, offline sales and energy cooldown share the same
 * shelf list and SuperMarketMgr state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlnoLor;
using RalmeBex;

/// <summary>
/// Registered with MarketHudState in Awake and removed in OnDestroy, so HandleGesture receives
/// pinch and drag events only while this object lives.
/// </summary>
public class SuperMarket : MonoBehaviour, IGestureListener {

	/// <summary>
	/// Compared with SuperMarketMgr's stored level in Awake to detect an upgrade. It is also turned
	/// into an index with (int)marketLevel - 1 for the MarketConst per-level arrays, so its enum
	/// value must be at least 1.
	/// </summary>
	public MarketLevel marketLevel = MarketLevel.Market_LV_1;

    public MarketDragBg Bg;

    [CNName("顾客出生点", false)]
    public List<MarketWaypoint> BornPos = new List<MarketWaypoint>();
    [CNName("顾客近距离直接出生点", false)]
    public List<MarketWaypoint> NearBornPos = new List<MarketWaypoint>();
    [CNName("顾客暴走模式近距离直接出生点", false)]
    public List<MarketWaypoint> BurstBornPos = new List<MarketWaypoint>();
    [CNName("顾客返回的终点", false)]
    public List<MarketWaypoint> BackPos = new List<MarketWaypoint>();
    public List<MarketWaypoint> mPedestrianPos = new List<MarketWaypoint>();
    /// <summary>
    /// Rebuilt in StartAllLogic from every child waypoint, inactive ones included, whose type is
    /// Pedestrian and whose location is Out.
    /// </summary>
    [HideInInspector] public List<MarketWaypoint> PedestrianPos = new List<MarketWaypoint>();
    /// <summary>
    /// Hidden while this level is still being constructed and shown otherwise. AddedConstructLiwu
    /// below follows the opposite rule.
    /// </summary>
    public MarketShelf[] AddedConstructMarketshelf;
    public GameObject[] AddedConstructLiwu;

    /// <summary>
    /// Holds every buyer this market has spawned. Buyers whose GameObject is inactive are treated
    /// as free and reused by TryGetOneBuyer instead of being instantiated again.
    /// </summary>
    [HideInInspector] public List<MarketNpcBuyer> buyersPool = new List<MarketNpcBuyer>();
    /// <summary>
    /// Ordered checkout line. Index 0 is the buyer allowed to pay, and later entries are placed
    /// behind it in steps of 40 units.
    /// </summary>
    [HideInInspector] public List<MarketNpcBuyer> buyersPayQueue = new List<MarketNpcBuyer>();
    [HideInInspector] public List<MarketNpcPedestrain> PedestriansPool = new List<MarketNpcPedestrain>();
    /// <summary>
    /// Seconds spent away, overwritten by HandleOfflineSold. Any offline type other than QUIT or
    /// HOME reuses whatever value the field already holds.
    /// </summary>
    private int offlineTimes = 30;

    /// <summary>
    /// Set in Awake only outside visit mode. The static helpers below all go through it.
    /// </summary>
    public static SuperMarket Instance;
    public Transform gongchang;
    /// <summary>
    /// Filled once in Awake from child shelves. Spawning, offline selling and restocking all read
    /// from this list.
    /// </summary>
    public List<MarketShelf> shelfList = new List<MarketShelf>();
    public MarketRubbish rubbish;
    /// <summary>
    /// Rubbish slots. A slot counts as occupied while it has a child transform.
    /// </summary>
    public List<Transform> poses = new List<Transform>();
    public GameObject buyer;
    public GameObject Pedestrian;
    /// <summary>
    /// False while EnergyTimeDowmDelay counts down, and CanAddEnergy refuses energy until it turns
    /// true again.
    /// </summary>
    [HideInInspector] public bool energyCdComplete = true;
    public MarketWaypoint robotBornPos;


    public int cur_npcNum = 0;
    /// <summary>
    /// Both caps are recalculated every frame by InspectorNpcBuyer once the owner logic runs. Any
    /// value written elsewhere lasts at most until the next frame.
    /// </summary>
    public int normal_npc_num;
    public int burst_npc_num;
    public MarketMode mode = MarketMode.Normal;

    /// <summary>
    /// Rubbish currently spawned, checked against rubbish_Num, the per-level limit taken from
    /// MarketConst.arrRubbishNum.
    /// </summary>
    public int cur_RubbishNum = 0;
    public int rubbish_Num;
    /// <summary>
    /// Seconds left in the energy cooldown, reduced by one each second.
    /// </summary>
    private float energyCdTime;

    private bool showLiyiGirl;
    [SerializeField]
    private Transform m_LiyiParent;
    private GameObject m_LiyiGirlObj;
    [HideInInspector] public int prevShelfGroupIndex = -1;
    [HideInInspector] public int BuyerIndex = 0;
    [HideInInspector] public MarketShelfSelectConf    CurrShelfSelectConf = null;
    [HideInInspector] public int npcPedestrainNumber = 0;
    [HideInInspector] public List<MarketTruckMove> TruckPool = new List<MarketTruckMove>();
    public DecorateMode curDecorateMode = DecorateMode.None;
    public GameObject[] arryEditorHideObj;
    /// <summary>
    /// LateUpdate sets this true once the current Unix time reaches a non-zero autoRestockTime.
    /// setAutoRestockTime stores the current time, so the flag turns true on the next LateUpdate
    /// after the logic starts or the player acts.
    /// </summary>
    [HideInInspector] public bool allowRestock = false;
    [HideInInspector] public long autoRestockTime = 0;
    private bool updateRestockTime = false;
    [HideInInspector] public bool InSupermarket = false;
    /// <summary>
    /// Rebuilt by InitAutoRestockDetails: one entry per empty, idle shelf that has matching goods
    /// in storage.
    /// </summary>
    public List<AutoRestockDetail> autoRestockDetails = new List<AutoRestockDetail>();
    public MarketPathMgr PathMgr;

    /// <summary>
    /// Wallets are reused the same way as buyers: an inactive wallet in this list is free.
    /// </summary>
    [HideInInspector] public List<MarketNpcWallet> walletsPool = new List<MarketNpcWallet>();

    public MarketShopsManager ShopsManager;
    /// <summary>
    /// When true, leaving decorate mode skips the HUD reset tween.
    /// </summary>
    public static bool notRaiseReset = false;

    /// <summary>
    /// Guide quest now being driven by AdvanceQuest and ProcessQuest, or null when none is running.
    /// </summary>
    [HideInInspector] public ProtoQuest _quest;
    private bool outFromFtue = false;

    private Camera huCamera;
    /// <summary>
    /// zoomTarget is the per-frame size multiplier asked for by a pinch, and zoomRatio is its
    /// smoothed value. A value of 1 leaves the camera unchanged.
    /// </summary>
    private float zoomTarget = 1.0f;
    private float zoomRatio = 1f;
    public float smoothZoom = 0.05f;
    private float zoomVelocity = 0f;

    [HideInInspector] public bool isDragging = false;
    private bool isDragCancelled = false;

    /// <summary>
    /// Raised with the new orthographic size and the 1.1 and 2.8 clamp bounds.
    /// </summary>
    public static event System.Action<float, float, float> CameraPinchEvent;

    /// <summary>
    /// While false, ensureTargetBuy counts ensureTargetRemain down from 20 seconds and then sets
    /// the flag back to true.
    /// </summary>
    private static bool shouldEnsureTarget = false;
    private static float ensureTargetRemain = 20f;

    public GameObject NpcRobot;
    private GameObject Robot;

    /// <summary>
    /// Trucks run only when truckPrefab and TruckParent are set and at least one path exists.
    /// </summary>
    public CTruckPath[] truckpath;
    public GameObject[] truckPrefab;
    public Transform TruckParent;
    void Awake() {

        // In visit mode the stored market level and Instance are left as they are, so only the
        // shelf and gift toggling below runs.
        if (!MarketHud.isVisitMode) {

            Instance = this;
            // A stored level different from this scene's level marks an upgrade. Employees are
            // cleared and the request below is sent before the new level is stored.
            if (SuperMarketMgr.Instance.mMarketLevel != marketLevel) {
                MarketHud.upgrade = true;
                if (EmployeeManager.Instance != null) {
                    EmployeeManager.Instance.Clear();
                }
                if (!MarketHud.isVisitMode) {
                    FmRequest.Send(657777u, "l", new object[] { SocialNet.UserID });
                }
            }

            SuperMarketMgr.Instance.mMarketLevel = marketLevel;


        }
        //初始化新货架
        if (marketLevel == (MarketLevel)GameRegister.NextConstructMarketLevel || MarketHud.upgrade)
        {
            // This branch runs when this level is the next one to construct, or when an upgrade is
            // flagged. New shelves are hidden and gift objects shown until construction finishes.
            foreach (MarketShelf tempShelf in AddedConstructMarketshelf)
            {
                tempShelf.gameObject.SetActive(false);
            }
            foreach (GameObject gameo in AddedConstructLiwu)
            {
                gameo.gameObject.SetActive(true);
            }
            // Moving the counter on means a later Awake at this same level takes the else branch,
            // unless MarketHud.upgrade is still set.
            GameRegister.NextConstructMarketLevel++;//下一级要显示的礼物数量。

            if (MarketHud.upgrade)
            {
                // After an upgrade the player data is saved and user info is sent at once, so the
                // new level is stored even if the scene is left right away.
                SVGameManager.Instance.SaveUserBlob(true, false);
                SocialNet.SendUserInfo();
            }
        }
        else
        {
            // An already built level shows its extra shelves and hides the gift placeholders.
            foreach (MarketShelf tempShelf in AddedConstructMarketshelf)
            {
                tempShelf.gameObject.SetActive(true);
            }
            foreach (GameObject gameo in AddedConstructLiwu)
            {
                gameo.gameObject.SetActive(false);
            }
        }


        // 获取所有货架信息
        shelfList.AddRange(this.GetComponentsInChildren<MarketShelf>());

        // shelfList was just filled by GetComponentsInChildren without includeInactive, so shelves
        // hidden in the construction branch above are not part of the list.
        MarketHudState.Instance.AddListener(this);
    }

    /// <summary>
    /// Returns the first shelf whose offer has conf.kind, idle state NONE and no goods (cur_goodId
    /// -1). It returns null in visit mode or when no shelf matches.
    /// </summary>
    public MarketShelf GetShelfEmpty(MarketGoodConf conf) {
        if (MarketHud.isVisitMode) {
            return null;
        }
        MarketShelf _shelf = null;
        if (shelfList != null && shelfList.Count > 0) {
            for (int i = 0; i < shelfList.Count; i++) {
                MarketShelfData offer = shelfList[i].shelfOffer;
                if (offer != null && offer.kind.Equals(conf.kind) && offer.state == MarketShelfState.NONE && offer.cur_goodId == -1) {
                    _shelf = shelfList[i];
                    break;
                }
            }
        }
        return _shelf;
    }

	void OnEnable(){
		// These handlers are removed in OnDestroy, not in OnDisable.
		MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;
		MarketNotifications.PlayerControl += PlayerControlCallback;
		MarketNotifications.BuyRobot += BuyRobotCallback;
		MarketNotifications.RobotExpire += RobotExpireCallback;
	}

    /// <summary>
    /// Entering decorate mode sets Time.timeScale to 0. This stalls every WaitForSeconds spawner
    /// and the deltaTime-based countdowns until the mode is left and the scale is set back to 1.
    /// </summary>
    void DecorateEditorModeCallback(bool isEditor) {
        if (isEditor) {
            curDecorateMode = DecorateMode.Decorate;
        }
        else {
            curDecorateMode = DecorateMode.None;

            if (!notRaiseReset) {
                MarketHudTween.RaiseReset(HUDTweenType.disperse);
            }
        }
        if (isEditor) {
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
        }

        // Objects listed in arryEditorHideObj are hidden while editing and shown again when
        // editing ends.
        for (int i = 0; i < arryEditorHideObj.Length; ++i) {
            arryEditorHideObj[i].SetActive(!isEditor);
        }
    }

    /// <summary>
    /// Waits one frame at a time while the current quest is unfinished. Once the quest is null or
    /// completed, ProcessQuest picks the next one in the same frame, and the loop waits a frame
    /// when nothing is found.
    /// </summary>
    private IEnumerator AdvanceQuest() {
        while (true) {
            if ((_quest != null) && (_quest.runtimeState != ProtoQuestState.Completed)) {
			
				yield return null;
            }
        
            if ((_quest == null) || (_quest.runtimeState == ProtoQuestState.Completed)) {			
                if (!ProcessQuest()) {
				
					yield return null;			
                }
            }
        }
    }

    /// <summary>
    /// Returns false and turns tutorial rails off when no uncompleted quest remains. Otherwise it
    /// runs the start actions of an accomplished quest or starts an uncompleted one, then turns
    /// rails on and publishes the quest to LocalMonitor.
    /// </summary>
    private bool ProcessQuest() {
	
        bool found = false;
        _quest = MarketGuideManager.GetUnConmletedQuest();
        if (_quest == null) {

            FTUEManager.SetOnRails(false);
            return found;
        }
        else if (_quest.runtimeState == ProtoQuestState.Accomplished) {

            _quest.onStartActionSequence = SVActionManager.Instance.Execute(_quest.onStartActions, _quest.id);	
            FTUEManager.SetOnRails(true);
        }
        else if (_quest.runtimeState == ProtoQuestState.Uncompleted) {
            // The robot-end step is dropped when the robot is already bought or the player is not
            // in the market. _quest is cleared so AdvanceQuest asks again next frame.
            if (_quest.id == "QST_FTUE_SuperMarket_RobotEnd") {
                if (SuperMarketMgr.Instance.RobotAlreadyBuy
                    || !Instance.InSupermarket) {
                    _quest = null;
                    FTUEManager.SetOnRails(false);

                    found = false;
                    return found;
                }
                else {
                    MarketGuideManager.StartQuest(_quest);
                }
            }
            else {
                MarketGuideManager.StartQuest(_quest);
            }	
			
			
        }
        FTUEManager.SetOnRails(true);
        LocalMonitor.cur_quest = _quest;
        found = true;
        return found;
    }

    void OnDisable() {
        if (!MarketHud.isVisitMode) {
            // Stopping by name works only because Start launched AdvanceQuest by the same string.
            StopCoroutine("AdvanceQuest");
        }
    }
	
    /// <summary>
    /// Runs as a coroutine: it waits for every entity chunk to load, then one extra frame after
    /// starting the quest loop, before activating spawning.
    /// </summary>
    IEnumerator Start() {

        while (!SVEntityChunkManager.AllEntitiesLoaded)
            yield return null;
        // The dialog scrim is hidden here so the market stays visible.
        this.GetComponent<SVDialog>().dialogScrim.SetActive(false);//让scrim遮罩不显示

        if (showLiyiGirl) {
            InitLiyiGirl();
        }

        if (!MarketHud.isVisitMode) {
            StartCoroutine("AdvanceQuest");
        }

        yield return null;


        if (!MarketHud.isVisitMode) {
            ActivateAllLogic();
        }
        else {
            ActivateAllLogic_Ohters();
        }
		
    }

    public void ActivateAllLogic() {

        StartCoroutine (StartAllLogic ());
    }

    public void ActivateAllLogic_Ohters() {

        StartCoroutine (StartAllLogic_Others ());
    }

    /// <summary>
    /// Among shelves that can upgrade, it prefers the first one whose level is targetLevel - 1 and
    /// otherwise returns the first upgradable shelf. For example, targetLevel 3 picks a level-2
    /// shelf if one exists. It returns null in visit mode or when nothing can upgrade.
    /// </summary>
    public MarketShelf GetShelfUpGrade(int targetLevel) {
        if (MarketHud.isVisitMode) {
            return null;
        }
        MarketShelf _shelf = null;
        List<MarketShelf> lstShelf = new List<MarketShelf>();
        if (shelfList != null && shelfList.Count > 0) {
            for (int i = 0; i < shelfList.Count; i++) {
                if (shelfList[i].CanUpGrade()) {
                    lstShelf.Add(shelfList[i]);
                }
            }
        }
        if (lstShelf != null && lstShelf.Count > 0) {
            for (int j = 0; j < lstShelf.Count; j++) {
                if ((int)lstShelf[j].shelfOffer.level == targetLevel - 1) {
                    _shelf = lstShelf[j];
                    break;
                }
            }
            if (_shelf == null)
                _shelf = lstShelf[0];
        }
        return _shelf;
    }

    public IEnumerator StartAllLogic() {
        while (true) {
            // Each frame is skipped while visiting or while a tutorial holds the rails.
            // outFromFtue records that a tutorial was seen before setup ran.
            if (MarketHud.isVisitMode || FTUEManager.IsOnRails()) {
                if (FTUEManager.IsOnRails()) {
                    outFromFtue = true;
                }
                yield return null;
            }
            else {
                // The stock left on all shelves sets the NPC caps. For example, shelves holding 5
                // and 7 items pass 12 to the config lookup, and MarketConst.AddNum is then added
                // to both results.
                int marketShelfGoodNum = 0;
                foreach (MarketShelf shelf in shelfList) {
                    if (shelf.cur_GoodsOffer != null) {//货架上可以卖出的最大数量。
                        marketShelfGoodNum += shelf.cur_GoodsOffer.remainNum;
                    }
                }
                MarketConfManager.instance.GetNoramlNpcNumByGoodsNum(marketShelfGoodNum, SuperMarketMgr.Instance.mMarketLevel,
                    out normal_npc_num, out burst_npc_num);
                normal_npc_num += MarketConst.AddNum;
                burst_npc_num += MarketConst.AddNum;
                // The rubbish limit is read by level index, so Market_LV_1 reads element 0.
                rubbish_Num = MarketConst.arrRubbishNum[(int)marketLevel - 1];
                yield return null;

                // The HUD tween is raised only when no dialog is waiting, so it does not play
                // under a queued popup.
                if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs()) {
                    MarketHudTween.RaiseTween();
                }
                // Called directly with 751, the only id GetServerDate accepts. Shelf timers are
                // refreshed and an unfinished burst is resumed before any NPC spawns.
                GetServerDate (751);
                setAutoRestockTime();
                // From here on LateUpdate keeps allowRestock in step with autoRestockTime.
                updateRestockTime = true;
                if (SuperMarketMgr.Instance.RobotAlreadyBuy) {
                    RobotLoad();
                }
                // The first buyers are placed at once at the near spawn points, before the timed
                // spawners start.
                GenNpcImmediately();
                //随机显示垃圾
                StartCoroutine(DisplayRubbish());
                //以一定间隔生成Npc
                StartCoroutine(GenNpcBuyerRandomly());
                StartCoroutine(InspectorNpcBuyer());
                StartCoroutine(ensureTargetBuy());

				// The true argument also collects inactive waypoints.
				List<MarketWaypoint> poss = new List<MarketWaypoint>();
				poss.AddRange(this.transform.GetComponentsInChildren<MarketWaypoint> (true));

				PedestrianPos = poss.FindAll (delegate(MarketWaypoint v) {
					return v.posType == MarketWaypointType.Pedestrian && v.Location == MarketLocation.Out;
				});


                StartCoroutine (DisPlayPedestrians ());
				//创建卡车
				if (truckPrefab != null && TruckParent != null && truckpath.Length != 0) {
					// Trucks start only when all truck inputs are present, because GenerateTruck
					// indexes both arrays at random.
					StartCoroutine (DisPlayTruck ());
				}

                SendMarketPriseToServer();
                // Only on an upgrade, and only when both flags in this condition hold, does
                // MarketHud offer its dialog.
                if (GoogleSymble.isGoogle && MarketHud.upgrade)
                {
                    if (FacebookGroupManager.group_display_page_list.Contains(FacebookGroupPage.Market_Levelup))
                    {
                        MarketHud.Instance.TryOpenFacebookDialog();
                    }
                }
                // Setup runs once. The started coroutines keep running until StopAllCoroutines in
                // OnDestroy.
                yield break;
            }
        }

    }

    /// <summary>
    /// A visited market uses fixed caps of 20 normal and 25 burst buyers and only the visitor buyer
    /// spawner. The loop body runs once.
    /// </summary>
    public IEnumerator StartAllLogic_Others() {
        while (true) {
            normal_npc_num = 20;
            burst_npc_num = 25;
            yield return null;

            //以一定间隔生成Npc
            StartCoroutine(GenNpcBuyerRandomly_Others());
            yield break;
        }
    }
    /// <summary>
    /// Counts visitors against MarketTools.NpcBuyerNumber_OthersMarket. Each new buyer is marked as
    /// not in the owner's market and bound to this market, and a tick always waits 2 to 4 seconds,
    /// even in Burst.
    /// </summary>
    IEnumerator GenNpcBuyerRandomly_Others() {

        while (true) {
            if (mode == MarketMode.Normal && MarketTools.NpcBuyerNumber_OthersMarket < normal_npc_num) {

                MarketNpcBuyer one = TryGetOneBuyer();
                if (one == null) {
                    MarketNpcBuyer newBuyer = this.GenNpc<MarketNpcBuyer>(buyer);
                    newBuyer.InMarket_Self = false;
                    newBuyer.CurMarket = this;
                    buyersPool.Add(newBuyer);
                }
                else {

                    one.PopOutPool();
                }
            }
            if (mode == MarketMode.Burst && MarketTools.NpcBuyerNumber_OthersMarket < burst_npc_num) {

                MarketNpcBuyer one = TryGetOneBuyer();
                if (one == null) {
                    MarketNpcBuyer newBuyer = this.GenNpc<MarketNpcBuyer>(buyer);
                    newBuyer.InMarket_Self = false;
                    newBuyer.CurMarket = this;
                    buyersPool.Add(newBuyer);
                }
                else {

                    one.PopOutPool();
                }
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
        }
    }
    /// <summary>
    /// Picks a random prefab and a random path, then places the truck at the local position of the
    /// path's first item, so each path needs at least one item.
    /// </summary>
    MarketTruckMove GenerateTruck() {
		MarketTruckMove _truck = Instantiate (truckPrefab [UnityEngine.Random.Range (0, truckPrefab.Length)]).GetComponent<MarketTruckMove> ();

		GameObject[] _path = truckpath [UnityEngine.Random.Range (0, truckpath.Length)].pathitems;

		_truck.Setup (_path);
		_truck.transform.SetParent (TruckParent);
		_truck.transform.localScale = Vector3.one;
		_truck.transform.localPosition = _path [0].transform.localPosition;
		return _truck;
	}
    /// <summary>
    /// Unlike StartAllLogic, this lookup adds no AddNum. The caps written here hold only until
    /// InspectorNpcBuyer recomputes them the next frame.
    /// </summary>
    void GenNpcImmediately()
    {
        int marketShelfGoodNum = 0;
        foreach (MarketShelf shelf in shelfList)
        {
            if (shelf.cur_GoodsOffer != null)
            {
                marketShelfGoodNum += shelf.cur_GoodsOffer.remainNum;
            }
        }
        MarketConfManager.instance.GetNoramlNpcNumByGoodsNum(marketShelfGoodNum, SuperMarketMgr.Instance.mMarketLevel,
            out normal_npc_num, out burst_npc_num);//获取最大数量

        if (mode == MarketMode.Normal)
        {
            // The clamp writes into the static MarketConst.immediatelyGenNpcNum, so it stays
            // lowered for later calls. For example, a value of 5 with a normal cap of 3 becomes 3,
            // and three buyers spawn at NearBornPos[0] to [2].
            if (MarketConst.immediatelyGenNpcNum > normal_npc_num)
            {
                MarketConst.immediatelyGenNpcNum = normal_npc_num;
            }
        }
        else
        {
            if (MarketConst.immediatelyGenNpcNum > burst_npc_num)
            {
                MarketConst.immediatelyGenNpcNum = burst_npc_num;
            }
        }

        for (int i = 0; i < MarketConst.immediatelyGenNpcNum; ++i)
        {
            // The buyer counter is raised by hand here because these buyers are set up directly,
            // not popped from the pool.
            ++MarketNpcBuyer.npcBuyerNumber;
            MarketNpcBuyer newBuyer = this.GenNpc<MarketNpcBuyer>(buyer);
            newBuyer.currentPoint = NearBornPos[i];
            newBuyer.BornPoint = NearBornPos[i];
            newBuyer.transform.position = newBuyer.currentPoint.transform.position;
            buyersPool.Add(newBuyer);
        }
    }

    void GetServerDate(int protoId) {

        // Any other protocol id returns at once without refreshing shelves.
        if (protoId != 751) {
            return;
        }

        RalmeBex.FamilyNetTip.Close();

        foreach (MarketShelf shelf in shelfList) {
            shelf.RefreshUpgradeOrRestokTime();

        }
        // A stored burst end time is turned into remaining seconds. For example, an end time of
        // 1000 with the current time at 940 leaves 60, so Burst resumes. An end time already in
        // the past leaves the mode unchanged.
        if (SuperMarketMgr.Instance.mBurstEndTime > 0) {
            SuperMarketMgr.Instance.mBurstRemainTime = SuperMarketMgr.Instance.mBurstEndTime - SVTime.CurrentUnix();
            if (SuperMarketMgr.Instance.mBurstRemainTime > 0) {
                ChangeMode(MarketMode.Burst,true);
            }
        }

        if (DialogManager.Instance != null && !DialogManager.Instance.AnyQueuedDialogs()) {
            MarketHudTween.RaiseReset();
        }
        // Also cleared by GetServerFall. It starts as true.
        reEnter = false;
    }
    void SendMarketPriseToServer() {

        // The config flag decides whether the prise value goes through the rank API or through a
        // direct request.
        if (GlobalConfigSingleton.config.UseNewRank) {
            GameCenter.Instance.SetRanksT(RankType.MARKETLEVEL, SuperMarketMgr.Instance.mPrise);
        } else {
            FmRequest.Send(657196u, "iw", new object[] { SuperMarketMgr.Instance.mPrise, GameRegister.getPlayerName () });
        }
    }
    /// <summary>
    /// Does the same reEnter and HUD reset as GetServerDate, but without refreshing shelves or
    /// resuming a burst.
    /// </summary>
    void GetServerFall() {
        reEnter = false;
        MarketHudTween.RaiseReset();
    }

    void OnDialogClosing() {
    }

    /// <summary>
    /// Undoes Awake's listener and OnEnable's subscriptions and ends every coroutine this component
    /// started.
    /// </summary>
    void OnDestroy() {
        if (MarketHudState.Instance != null) {
            MarketHudState.Instance.RemoveListener(this);
        }

        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
        MarketNotifications.PlayerControl -= PlayerControlCallback;
        MarketNotifications.BuyRobot -= BuyRobotCallback;
        MarketNotifications.RobotExpire -= RobotExpireCallback;

        StopAllCoroutines();
    }

    void OnApplicationQuit() {
        // The caps and the owner-market buyer count are zeroed before the final settlement.
        normal_npc_num = 0;
        burst_npc_num = 0;
        MarketTools.NpcBuyerNumber_SelfMarket = 0;
        SettleAccounts(false);

    }

    /// <summary>
    /// Only sold units with star below 0 pay out: each adds its reward prise, one energy and twice
    /// its restock price in coins. For example, two such units with restock prices 10 and 15 give
    /// 50 coins and 2 energy. The whole list is cleared afterwards, including units that paid
    /// nothing.
    /// </summary>
    public void SettleAccounts(bool neadCallback = false) {

        int addPrise = 0;
        int addEnergy = 0;
        int coins = 0;
        foreach (MarketSoldUnit unit in SuperMarketMgr.Instance.soldUnitDatas) {
            if (unit.star < 0) {
                MarketGoodConf conf = MarketConfManager.instance.GetGoodDataById(unit.sold_goods_Id);
                addPrise += conf.rewardPrise;
                addEnergy++;
                coins += conf.restockPrice * 2;

            }
        }

        SuperMarketMgr.Instance.soldUnitDatas.Clear();
        if (!neadCallback) {
            LtLog.Info("退出游戏结算 好评 : " + addPrise);
            
        }
        SuperMarketMgr.AddPrise(addPrise,neadCallback);
        // Energy is given only in Normal mode, below the burst threshold and outside the cooldown.
        // Prise and coins are always given.
        if (CanAddEnergy()) {
            SuperMarketMgr.AddEnergy(addEnergy,neadCallback);
        }
		InventoryHelper.AddItem("currency", "coin", coins, "SaleGoods");

        SuperMarketMgr.AddIncome(coins);
        SendMarketPriseToServer();
        // Saved at once so the settlement survives an application quit.
        SVGameManager.Instance.SaveUserBlob (true, false);
    }

    //新手关卡禁用手势处理

    public static bool reEnter = true;
    private static bool _handleGesture = true;
    public static bool canPinch = true;
    /// <summary>
    /// Gestures pass only when the flag is set, no FamilyNetTip.instance is present, a
    /// DialogManager exists and it has no queued dialogs. A missing DialogManager therefore blocks
    /// every gesture.
    /// </summary>
    public static bool handleGesture {
        get {
            return _handleGesture
                && ((!FamilyNetTip.instance) && ((DialogManager.Instance != null)
                && !DialogManager.Instance.AnyQueuedDialogs()));
        }
        set {
            _handleGesture = value;
        }
    }

    void LateUpdate () {

        float dt = Time.deltaTime;
        // Clamping the step to 0.1 seconds stops a long frame, such as one after a load, from
        // jumping the zoom.
        if (dt > 0.1f)
            dt = 0.1f;
        zoomRatio = Mathf.SmoothDamp (zoomRatio, zoomTarget, ref zoomVelocity, smoothZoom, float.PositiveInfinity, dt);

        // The ratio multiplies the current size each frame. For example, a ratio of 1.05 turns a
        // size of 2.0 into 2.1, which is then clamped to the 1.1 to 2.8 range. Inside 0.001 of 1
        // the velocity is zeroed so the damping settles.
        if (Mathf.Abs (1 - zoomRatio) > 0.001f) {
            if (huCamera == null) {
                huCamera = SVUIManager.Instance.HudCamera;
            }
            huCamera.orthographicSize = Mathf.Clamp (huCamera.orthographicSize * zoomRatio, 1.1f, 2.8f);
            if (CameraPinchEvent != null) {
                CameraPinchEvent (huCamera.orthographicSize, 1.1f, 2.8f);
            }

        } else {
            zoomVelocity = 0;
        }

        // The target decays back to 1, by about a sixth of the gap per frame at 60 fps, so a pinch
        // acts as a short zoom push, not a lasting zoom level.
        zoomTarget = Mathf.Lerp (zoomTarget, 1.0f, dt *10);
        if (updateRestockTime) {
            // A zero autoRestockTime never allows restocking.
            if (SVTime.CurrentUnix () >= autoRestockTime && autoRestockTime != 0) {
                if (!allowRestock) {
                    allowRestock = true;
                }
            } else {
                if (allowRestock) {
                    allowRestock = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns true without routing when gestures are blocked. A release clears both drag flags and
    /// returns true only for a drag. Pinches and drags in other phases go to their handlers, and
    /// anything else returns false.
    /// </summary>
    public bool HandleGesture(SVGestureEvent gesture) {
        if (!handleGesture)
            return true;

        if (gesture.Phase == GesturePhase.RELEASE) {
            isDragging = false;
            isDragCancelled = false;
            if (gesture is SVDragEvent)
                return true;
        }
        else {


            if (gesture is SVPinchEvent) {
                return HandlePinch(gesture as SVPinchEvent);
            }

            if (gesture is SVDragEvent) {
                return HandleDrag(gesture as SVDragEvent);
            }
        }


        return false;
    }

    /// <summary>
    /// The slower 0.45 smoothing makes the move gradual. Even so, LateUpdate still pulls zoomTarget
    /// back toward 1 each frame.
    /// </summary>
    public void setZoom(float z) {
        zoomTarget = z;
        smoothZoom = 0.45f;
    }
	
    /// <summary>
    /// Target is (CurrentDistance - DistanceDelta) / CurrentDistance, clamped to 0.85 to 1.15. For
    /// example, a current distance of 110 and a delta of 10 give 100 / 110 ≈ 0.91, which shrinks
    /// the orthographic size. smoothZoom is reset to the fast 0.05 in case setZoom changed it.
    /// </summary>
    private bool HandlePinch(SVPinchEvent gesture) {
        float zoomIn = gesture.CurrentDistance - gesture.DistanceDelta;

        // refresh smoothZoom
        smoothZoom = 0.05f;
        zoomTarget = Mathf.Clamp(zoomIn / gesture.CurrentDistance, 0.85f, 1.15f);
        return true;
    }

    private bool HandleDrag(SVDragEvent gesture) {
        isDragging = true;
        return true;
    }

    private void BgOnTouch() {
        MarketNotifications.RaiseClickNewOperation();
    }

    #region 离开货架后显示补货提示

    /// <summary>
    /// Every 10 to 14 seconds (the integer Range excludes 15) a random shelf with no goods in state
    /// NONE gets a pick icon. The icon is created once per shelf and tweened in again on later
    /// passes.
    /// </summary>
    IEnumerator DisplayRestockTip() {
        while (true) {
            int index = UnityEngine.Random.Range(0, shelfList.Count);

            List<MarketShelf> empties = shelfList.FindAll(delegate(MarketShelf v) {
                return v.shelfOffer.cur_goodId == -1 && v.ShelfState() == MarketShelfState.NONE;
            });
            if (empties != null && empties.Count > 0) {
                MarketShelf tempShelf = empties[UnityEngine.Random.Range(0, empties.Count)];
                if (tempShelf.cur_emptyPick == null) {
                    tempShelf.cur_emptyPick = MarketHud.AddGuitarPick2Shelf(tempShelf.shanXingPos.gameObject);
                    tempShelf.cur_emptyPick.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    tempShelf.cur_emptyPick.transform.localPosition = new Vector3(0, -100, -200);
                    tempShelf.cur_emptyPick.SetItemIcon("huoche");
                    tempShelf.cur_emptyPick.Tip.text = "货架上没有商品";
                    tempShelf.cur_emptyPick.Icon.transform.localScale = new Vector3(55, 54, 1);
                }
                tempShelf.cur_emptyPick.cur_shelf = tempShelf;
                MarketTools.TweenIn(tempShelf.cur_emptyPick.gameObject, Vector3.zero, new Vector3(0.7f, 0.7f, 0.7f), 0.3f, null, null); 
            }
            int seconds = UnityEngine.Random.Range(10, 15);
            yield return new WaitForSeconds(seconds);
        }
    }
    

    #endregion

    #region 随机生成垃圾
    public List<MarketRubbish> marketRubbishPool = new List<MarketRubbish>();
    /// <summary>
    /// Every 10 seconds there is a 70% chance (a roll from 0 to 69 out of 0 to 99) to add one
    /// rubbish object. This happens only while under the level limit and while at least one slot is
    /// free.
    /// </summary>
    IEnumerator DisplayRubbish() {
        while (true) {
            int odds = UnityEngine.Random.Range(0, 100);
            if (odds < 70) {
                if (cur_RubbishNum < rubbish_Num && !rubsRootFull()) {
                    int id = UnityEngine.Random.Range(0, poses.Count);
                    // The retry loop ends because rubsRootFull just showed that a free slot
                    // exists.
                    while (poses[id].transform.childCount > 0) {
                        id = UnityEngine.Random.Range(0, poses.Count);
                    }

                    GameObject obj = Instantiate<GameObject>(rubbish.gameObject);
                    // Parenting to the slot marks it occupied for later passes. The robot's target
                    // waypoint and facing are copied from the slot's container.
                    obj.transform.parent = poses[id];
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;

                    ++cur_RubbishNum;
                    MarketRubbish rb = obj.GetComponent<MarketRubbish>();
                    if (rb != null) {
                        rb.wayPoint = poses[id].gameObject.GetComponent<MarketRubbishContainer>().wayPoint;
                        rb.robotDir = poses[id].gameObject.GetComponent<MarketRubbishContainer>().dir;
                        marketRubbishPool.Add(rb);
                    }

                }
            }
            yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// Returns true when every slot has a child, and also when the poses list is empty.
    /// </summary>
    bool rubsRootFull() {

        for (int index = 0; index < poses.Count; index++) {
            if (poses[index].transform.childCount.Equals(0)) {
                return false;
            }
        }
        return true;

    }

    #endregion

    /// <summary>
    /// Restores only saved buyers whose star is -1. Shelf and goods are looked up by id, and the
    /// current waypoint by GameObject name, so the saved waypoint name must exist in the scene. A
    /// buyer saved in state None stays inactive and is not counted.
    /// </summary>
    void RestoreNpcFromBlob() {
        foreach (MarketNpcBuyerUnit npcUnit in SuperMarketMgr.Instance.npcBuyerUnitDatas) {
            if (npcUnit.star != -1) {
                continue;
            }
            string roleBuyerPrefabStr = npcUnit.roleBuyerPrefabStr;

            MarketNpcBuyer newBuyer = this.GenNpc<MarketNpcBuyer>(buyer);
            buyersPool.Add(newBuyer);
            newBuyer.RoleBuyerPrefab = roleBuyerPrefabStr;

            newBuyer.targetShelf = SuperMarket.Instance.shelfList.Find(delegate(MarketShelf v) {
                return v.shelfId == npcUnit.target_shelf_Id;
            });
            newBuyer.targetBuy = MarketConfManager.instance.markeGoods.Find(delegate(MarketGoodConf v) {
                return v.id == npcUnit.target_goods_Id;
            });
            if (newBuyer.targetShelf != null) {
                newBuyer.targetPoint = newBuyer.targetShelf.wayPoint;
            }

            newBuyer.currentPoint = GameObject.Find(npcUnit.quitWayPoint).GetComponent<MarketPathWaypoint>();
            newBuyer.transform.localPosition = npcUnit.localPos;
            newBuyer.startState = npcUnit.buyerState;
            newBuyer.hasPay = npcUnit.hasPay;
            if (newBuyer.startState == BuyerState.None) {
                newBuyer.gameObject.SetActive(false);
            }
            else {
                newBuyer.gameObject.SetActive(true);
                MarketTools.NpcBuyerNumber_SelfMarket++;
            }

        }

    }

    #region 随机生成Npc

    /// <summary>
    /// Each tick adds at most one buyer, and only while the owner-market count is under the cap for
    /// the current mode. An inactive pooled buyer is reused before a new one is made. Burst ticks
    /// every 0.5 to 1 seconds, Normal every 2 to 4.
    /// </summary>
    IEnumerator GenNpcBuyerRandomly() {

		while (true) {
			if (mode == MarketMode.Normal && MarketTools.NpcBuyerNumber_SelfMarket < normal_npc_num) {

				MarketNpcBuyer one = TryGetOneBuyer();
				if (one == null) {
					buyersPool.Add(this.GenNpc<MarketNpcBuyer> (buyer));
				} else {
					one.PopOutPool();
				}
			} 
			if (mode == MarketMode.Burst&& MarketTools.NpcBuyerNumber_SelfMarket < burst_npc_num) {
					
				MarketNpcBuyer one = TryGetOneBuyer();
				if (one == null) {
					buyersPool.Add(this.GenNpc<MarketNpcBuyer> (buyer));
				} else {
					one.PopOutPool();
				}
			}
                
                
			if (mode == MarketMode.Burst) {
				yield return new WaitForSeconds (UnityEngine.Random.Range (0.5f, 1f));
			} else {
				yield return new WaitForSeconds (UnityEngine.Random.Range (2f, 4f));			
			}
		}
    }
    //找出一个可以复用的npc
    MarketNpcBuyer TryGetOneBuyer() {
        if (buyersPool.Count == 0) {
            return null;
        }
        else {
            return buyersPool.Find(delegate(MarketNpcBuyer v) {
                return !v.gameObject.activeSelf;
            });
        }

    }
    //得到一个可以复用的行人
	MarketNpcPedestrain TryGetOnePedestrain() {
		if (PedestriansPool.Count == 0) {
			return null;
		}else{
			return PedestriansPool.Find(delegate(MarketNpcPedestrain v) {
				return !v.gameObject.activeSelf;
			});			
		}
	}
	/// <summary>
	/// Same reuse rule as buyers and pedestrians, applied to trucks.
	/// </summary>
	MarketTruckMove TryGetOneTruck() {
		if (TruckPool.Count == 0) {
			return null;
		}else{
			return TruckPool.Find(delegate(MarketTruckMove v) {
				return !v.gameObject.activeSelf;
			});			
		}
	}
    /// <summary>
    /// Recomputes the caps every frame from the stock on the shelves. For example, a config result
    /// of 8 with AddNum 2 and House_AddNum 3 gives a cap of 13. This also overwrites the values set
    /// by GenNpcImmediately.
    /// </summary>
    IEnumerator InspectorNpcBuyer() {
        while (true) 
        {
            int marketShelfGoodNum = 0;
            foreach(MarketShelf shelf in shelfList)
            {
                if (shelf.cur_GoodsOffer != null)
                {
                    marketShelfGoodNum += shelf.cur_GoodsOffer.remainNum;
                }
            }
            MarketConfManager.instance.GetNoramlNpcNumByGoodsNum(marketShelfGoodNum, SuperMarketMgr.Instance.mMarketLevel,
                out normal_npc_num,out burst_npc_num);//获取最大数量
            normal_npc_num += MarketConst.AddNum;
            burst_npc_num += MarketConst.AddNum;

            normal_npc_num += MarketConst.House_AddNum;
            burst_npc_num += MarketConst.House_AddNum;
            yield return null;
        }
    }

    /// <summary>
    /// Setting false restarts the 20-second countdown that ensureTargetBuy runs.
    /// </summary>
    public static bool ShouldEnsureTarget {
        get {
            return shouldEnsureTarget;
        }
        set {
            shouldEnsureTarget = value;
            if (!shouldEnsureTarget) {
                ensureTargetRemain = 20f;
            }
        }
    }

    /// <summary>
    /// Uses scaled deltaTime, so the countdown pauses while Time.timeScale is 0 in decorate mode.
    /// About 20 seconds after the flag goes false, it sets the flag back to true.
    /// </summary>
    IEnumerator ensureTargetBuy() {
        
        while (true) {
            if (!ShouldEnsureTarget) {
                if (ensureTargetRemain > 0f) {
                    ensureTargetRemain -= Time.deltaTime;
                }
                else if (ensureTargetRemain <= 0f) {
                    ShouldEnsureTarget = true;
                }
            }
            yield return null;
        }
    }


    #endregion

    #region 生成Burst时间条，处理Burst倒计时
    /// <summary>
    /// burstTime is the full length, and the remaining time comes from SuperMarketMgr. For example,
    /// a 60-second burst resumed with 30 seconds left shows a half-full slider. The effect's x is
    /// the foreground x plus its x scale times the ratio, minus 15.
    /// </summary>
    IEnumerator GoAheadBurstTime(float burstTime) {
        while (true) {
            float remainTime = SuperMarketMgr.Instance.mBurstRemainTime;
            if (remainTime > 0 && MarketHud.Instance != null) {
                float ratio = remainTime / burstTime;
                UISlider burstSlider = MarketHud.Instance.burstCounDown;
                burstSlider.sliderValue = ratio;
                Transform burstEffect = MarketHud.Instance.burstEffect.transform;
                burstEffect.localPosition = new Vector3(burstSlider.foreground.localPosition.x + burstSlider.foreground.localScale.x * ratio - 15, burstEffect.localPosition.y, burstEffect.localPosition.z);
                // Time left is reduced by smoothDeltaTime each frame.
                SuperMarketMgr.Instance.mBurstRemainTime -= Time.smoothDeltaTime;
                if (MarketHud.Instance.burstCounDown != null && !MarketHud.Instance.burstCounDown.gameObject.activeSelf) {
                    MarketHud.Instance.burstCounDown.gameObject.SetActive(true);
                }
            }
            else {
                // When time runs out, the slider is hidden, the energy cooldown starts and the
                // mode goes back to Normal, which ends this coroutine.
                if (MarketHud.Instance.burstCounDown != null) {
                    MarketHud.Instance.burstCounDown.gameObject.SetActive(false);
                }
                Instance.ShowEnergyCdTips();
                ChangeMode(MarketMode.Normal,true);
                yield break;
            }
            yield return null;
        }
    }
	 
    #endregion

	/// <summary>
	/// The pedestrian cap is read once when the coroutine starts. One pedestrian is added or reused
	/// every 4 to 8 seconds while under it.
	/// </summary>
	IEnumerator DisPlayPedestrians(){
		int PedestrainNum = PedestrianNum();
		while (true) {	
			if (MarketNpcPedestrain.npcPedestrainrNumber < PedestrainNum) 
			{
				MarketNpcPedestrain onePedestrain = TryGetOnePedestrain ();
				if (onePedestrain == null) {
					PedestriansPool.Add (this.GenNpc<MarketNpcPedestrain> (Pedestrian));
				} else {
					onePedestrain.PopOutPool ();
				}
			}
			yield return new WaitForSeconds (UnityEngine.Random.Range(4f, 8f));
		}
	}
	int PedestrianNum(){
		return 10;
	}



    /// <summary>
    /// Burst starts a countdown of the level's burst length plus addTimes and zeroes energy
    /// everywhere it is shown. It then speeds up every character and sends buyers toward random
    /// stocked shelves. Normal sets absolute walking values back and clears the stored end time.
    /// </summary>
    public void ChangeMode(MarketMode _mode,bool autoChange=true,int addTimes = 0) {
        mode = _mode;
        if (mode == MarketMode.Burst) {
            StartCoroutine(GoAheadBurstTime(MarketConst.arrBurstAheadTime[(int)Instance.marketLevel - 1]+addTimes));
            MarketHud.DisplayBurst(true);
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZBlackFridayStart"), 1.5f, false);
            SuperMarketMgr.Instance.mEnergy = 0;
            MarketNotifications.RaisePopularityChange(0);
            MarketHud.Instance.normalEnergyProgress.sliderValue = 0;

            SVHud _hud = MarketHud.Instance.GetComponent<SVHud>();
            _hud.GetHudDisplayForResourceName("market_energy").tweenedAmount = 0;

            MarketHud.Instance.SetResourceAmount("market_energy", 0, 0);

			foreach (MarketNpcBuyer _buyer in buyersPool) {
				SetBuyerBurst (_buyer);
			}
			if (MarketStarNpcBuyer.instance != null) {
				SetBuyerBurst (MarketStarNpcBuyer.instance);
			}
			List<MarketStarNpcFans> list = MarketStarNpcManager.instance.GetStarNpcs ();
			foreach (MarketStarNpcFans _buyer in list) {
				SetBuyerBurst (_buyer);
			}

			foreach (MarketNpcPedestrain onePedestrain in PedestriansPool) {
				// The animation speed is multiplied relative to its current value, while the
				// Normal branch sets an absolute 1.
				onePedestrain.animSpeed = onePedestrain.animSpeed * 4;
				SetCurrentPlayingAnimationClip (onePedestrain.Anim, onePedestrain.animSpeed);
				onePedestrain.speed = 312;
			}
			if (Robot != null) {
                MarketNpcRobot _robot = Robot.GetComponent<MarketNpcRobot>();
                if (_robot != null) {
					_robot.animSpeed = 2.0f;
					SetCurrentPlayingAnimationClip (_robot.CurAnim, _robot.animSpeed);
                    _robot.speed = 200;
                }
            }

			List<MarketShelf> lstMarketShelf = Instance.shelfList.FindAll (delegate(MarketShelf v) {
				return v.shelfOffer.cur_goodId != -1 && v.cur_GoodsOffer != null && v.cur_GoodsOffer.remainNum > 0;
			});

			// Only shelves holding goods with stock left are passed, so buyers are not sent to
			// empty shelves.
			NotiFyAllBuyerBurst (lstMarketShelf,true);
			
		} else {
			MarketHud.DisplayBurst (false);

			foreach (MarketNpcBuyer _buyer in buyersPool) {
				SetBuyerUnburst (_buyer);
			}
			if (MarketStarNpcBuyer.instance != null) {
				SetBuyerUnburst (MarketStarNpcBuyer.instance);
			}
			List<MarketStarNpcFans> list = MarketStarNpcManager.instance.GetStarNpcs ();
			foreach (MarketStarNpcFans _buyer in list) {
				SetBuyerUnburst (_buyer);
			}
            foreach (MarketNpcPedestrain onePedestrain in PedestriansPool) {
                onePedestrain.animSpeed = onePedestrain.gender == 0 ? 1.0f : 1.0f;
                SetCurrentPlayingAnimationClip(onePedestrain.Anim, onePedestrain.animSpeed);
                onePedestrain.speed = 78;
            }
            if (Robot != null) {
                MarketNpcRobot _robot = Robot.GetComponent<MarketNpcRobot>();
                if (_robot != null) {
                    _robot.animSpeed = 1.0f;
                    SetCurrentPlayingAnimationClip(_robot.CurAnim, _robot.animSpeed);
                    _robot.speed = 100;
                }
            }
            SuperMarketMgr.Instance.mBurstEndTime = 0;
            // The end toast is shown only when autoChange is true.
            if (autoChange)
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZBlackFridayEnd"), 1.5f, false);

            MarketHud.Instance.normalEnergyProgress.GetComponent<HudEnergyDisplay>().boxCollider.SetActive(false);


        }
        // Runs for both modes: ambience pitch is 1.2 in Burst and 1.0 in Normal.
        SetBGMusicPitch(_mode);
    }

    /// <summary>
    /// Gives the Normal values: animation speed 1 and move speed 78.
    /// </summary>
    private static void SetBuyerUnburst(MarketNpcBuyer buyer) {
        buyer.animSpeed = buyer.gender == 0 ? 1.0f : 1.0f;
        SetCurrentPlayingAnimationClip(buyer.Anim, buyer.animSpeed);
        buyer.speed = 78;
    }

    /// <summary>
    /// Gives the Burst values: animation speed times 4 and move speed 312, four times the Normal
    /// 78.
    /// </summary>
    private static void SetBuyerBurst(MarketNpcBuyer buyer) {
        buyer.animSpeed = buyer.animSpeed * 4;
        SetCurrentPlayingAnimationClip(buyer.Anim, buyer.animSpeed);
        buyer.speed = 312;
    }

    /// <summary>
    /// Sets the speed of every state in the Animation, not only the one playing. A null Animation
    /// is skipped.
    /// </summary>
    public static void SetCurrentPlayingAnimationClip(Animation ani, float animSpeed = 1) {
        if (ani != null) {
            foreach (AnimationState state in ani) {
                state.speed = animSpeed;
            }
        }
    }


    /// <summary>
    /// Returns the front buyer's position plus cashierQueueDirection × 40 × index. For example,
    /// index 2 is 80 units behind the front. A lone buyer keeps its own position.
    /// </summary>
    public Vector3 ComputePositionInQueue(MarketNpcBuyer buyer) {
        if (Instance.buyersPayQueue.Count == 1)
            return buyer.transform.localPosition;

        Vector3 targetPos = Vector3.zero;
        int index = buyersPayQueue.IndexOf(buyer);
        targetPos = (Instance.buyersPayQueue[0].transform.localPosition + MarketConst.cashierQueueDirection * 40 * (float)index);

        return targetPos;
    }
    public void PushNpcInPayQueue(MarketNpcBuyer buyer) {

        buyersPayQueue.Add(buyer);
    }

    /// <summary>
    /// Returns the front buyer and removes it, or returns null without removing anything when the
    /// queue is empty or the front is null.
    /// </summary>
    public MarketNpcBuyer PopNpcFromPayQueue() {

        if (buyersPayQueue.Count == 0)
            return null;

        MarketNpcBuyer buyer = buyersPayQueue[0];
        if (buyer == null) {
            return null;
        }

        // This runs before the removal, so each remaining buyer at index k targets the slot k - 1
        // it will hold once the front leaves. For example, index 2 moves to 40 units behind the
        // front.
        RepositionPayQueue();

        buyersPayQueue.Remove(buyer);
        return buyer;
    }
    public void RepositionPayQueue() {
        foreach (MarketNpcBuyer buyer in buyersPayQueue) {
            int index = buyersPayQueue.IndexOf(buyer);
            if (index == 0)
                continue;
            (buyer.cur_State as BuyerPayQueue).queueTargetPosition = Instance.buyersPayQueue[0].transform.localPosition + MarketConst.cashierQueueDirection * 40 * (float)(index - 1);
        }

    }

    /// <summary>
    /// With an empty queue anyone may pay. Otherwise only the front buyer may.
    /// </summary>
    public bool canPayFromPayQueue(MarketNpcBuyer buyer) {
        if (buyersPayQueue.Count == 0) {
            return true;
        }
        return buyersPayQueue.IndexOf(buyer) == 0;
    }

    /// <summary>
    /// Returns the first inactive wallet, or null when all are in use. New wallets join through
    /// PushOneWllet.
    /// </summary>
    public static MarketNpcWallet GetOneWllet() {


        return Instance.walletsPool.Find(delegate(MarketNpcWallet v) {
            return !v.gameObject.activeSelf;
        });
    }

    public static void PushOneWllet(MarketNpcWallet wallet) {

        Instance.walletsPool.Add(wallet);
    }

    /// <summary>
    /// Assignment continues while the count is at most the stock left, so up to one more buyer than
    /// the stock is sent. For example, 2 items left send 3 buyers. Only buyers whose path to the
    /// shelf can be recomputed are counted.
    /// </summary>
    public static void NotiFyAllBuyerHotSell(MarketShelf hotSellShlef) {

        int goodsRemainNum = hotSellShlef.cur_GoodsOffer.remainNum;
        int assignBuyerNum = 0;
        foreach (MarketNpcBuyer _buyer in Instance.buyersPool) {
            if (_buyer.ReComputePath(hotSellShlef.wayPoint) && assignBuyerNum <= goodsRemainNum) {
                _buyer.targetShelf = hotSellShlef;
                _buyer.targetBuy = hotSellShlef.cur_GoodsConf;
                assignBuyerNum++;
            }
            if (assignBuyerNum > goodsRemainNum) {
                break;
            }
        }
    }

	/// <summary>
	/// With burst true and at least one shelf, each pooled buyer is sent to a random listed shelf
	/// if a path exists. Otherwise nothing changes.
	/// </summary>
	public static void NotiFyAllBuyerBurst(List<MarketShelf> lstMarketShelf,bool burst) {
		if (burst && lstMarketShelf != null && lstMarketShelf.Count > 0) {
			foreach (MarketNpcBuyer _buyer in Instance.buyersPool) {
				int index = UnityEngine.Random.Range (0,lstMarketShelf.Count);
				MarketShelf singleShlef = lstMarketShelf [index];
				if (_buyer.ReComputePath (singleShlef.wayPoint)) {
					_buyer.targetShelf = singleShlef;
					_buyer.targetBuy = singleShlef.cur_GoodsConf;
				}
			}
		} 
    }
    #region 处理离线卖出


    public void HandleOfflineSold(OfflineType type) {
        if (shelfList == null) {
            return;
        }


        // QUIT measures from mOfflineTime and HOME from mPauseTime. A non-positive stamp means
        // nothing to settle, and each stamp is cleared so the same absence is not counted twice.
        if (type == OfflineType.QUIT) {
            if (SuperMarketMgr.Instance.mOfflineTime <= 0)
                return;
            offlineTimes = (int)(SVTime.CurrentUnix() - SuperMarketMgr.Instance.mOfflineTime);
            LtLog.Info("离线时间QUIT：" + offlineTimes);
            SuperMarketMgr.Instance.mOfflineTime = 0;
        }
        else if (type == OfflineType.HOME) {
            if (SuperMarketMgr.Instance.mPauseTime <= 0)
                return;
            offlineTimes = (int)(SVTime.CurrentUnix() - SuperMarketMgr.Instance.mPauseTime);
            LtLog.Info("离线时间HOME：" + offlineTimes);
            SuperMarketMgr.Instance.mPauseTime = 0;
        }

        // 在线时间内不计算离线销售
        if (MarketOfflineManager.Instance != null && offlineTimes > MarketOfflineManager.Instance.offlineTimeMin) {

            // Time beyond offlineTimeMin is split into sale attempts. For example, 1000 seconds
            // away with a minimum of 300 and a duration of 70 gives 700 / 70 = 10 attempts. The
            // loop stops at the first attempt that sells nothing.
            int realOfflineTime = offlineTimes - MarketOfflineManager.Instance.offlineTimeMin;
            int count = realOfflineTime / MarketOfflineManager.Instance.sellDuration;
            if (count > 0) {
                for (int i = 0; i < count; ++i) {
                    if (!OfflineSellByTime()) {
                        break;
                    }
                }
            }
        }
    }

    public bool OfflineSellByTime() {
        bool sellOne = false;
        // A roll from 60 to 99, 40% of attempts, sells nothing but returns true so the loop goes
        // on.
        if (UnityEngine.Random.Range(0, 100) >= 60) {
            return true;
        }
        List<MarketShelf> lstMarketShelf = new List<MarketShelf>();
        List<MarketGoodConf> lstMarketGoodConf = new List<MarketGoodConf>();
        MarketShelf _marketShelf = null;
        MarketGoodConf _marketGoodConf = null;
        foreach (MarketShelf shelf in shelfList) {
            if (shelf.shelfOffer.cur_goodId != -1 && shelf.cur_GoodsOffer != null && shelf.cur_GoodsOffer.remainNum > 0) {
				lstMarketShelf.Add (shelf);
				lstMarketGoodConf.Add (MarketConfManager.instance.GetGoodDataById (shelf.shelfOffer.cur_goodId));
			}
        }
        
        if (lstMarketGoodConf.Count > 0) {
            int sum = 0;
            int sum1 = 0;
            int caculateValue = 0;
            foreach (MarketGoodConf markConf in lstMarketGoodConf) {
                sum += markConf.categoryRate;
            }
            // A weighted pick by categoryRate. For example, rates 10 and 30 give sum 40, and a
            // roll of 25 passes the first total of 10 and lands on the second good. If the sum is
            // 0, Range(0, 0) returns 0, nothing is picked, and the attempt counts as a skip.
            caculateValue = UnityEngine.Random.Range(0, sum);
            foreach (MarketGoodConf markConf in lstMarketGoodConf) {
                sum1 += markConf.categoryRate;
                if (caculateValue < sum1) {
                    _marketGoodConf = markConf;
                    break;
                }
            }
            if (_marketGoodConf == null) {
                return true;
            }
            List<MarketShelf> lstMarketShelfTo = lstMarketShelf.FindAll(delegate(MarketShelf v) {
                return v.shelfOffer.cur_goodId == _marketGoodConf.id;
            });
            // One of the shelves holding the picked good is chosen at random. Prise and sell price
            // go into the offline totals.
            _marketShelf = lstMarketShelfTo[UnityEngine.Random.Range(0, lstMarketShelfTo.Count)];
            _marketShelf.cur_GoodsOffer.remainNum--;
            _marketShelf.RefreshGoodsNum();

            MarketDataManager.Instance.offline_prise += _marketShelf.cur_GoodsConf.rewardPrise;
            MarketDataManager.Instance.offline_coins += _marketShelf.cur_GoodsConf.sellPrice;

            // A shelf that runs out is reset to idle with no goods, and its hot-sell effects are
            // removed.
            if (_marketShelf.cur_GoodsOffer.remainNum == 0) {
                _marketShelf.shelfOffer.state = MarketShelfState.NONE;
               
                if (_marketShelf.cur_HotsellQipao != null) {
                    GameObject.DestroyImmediate(_marketShelf.cur_HotsellQipao);
                }
                if (_marketShelf.cur_HotsellEffect != null) {
                    GameObject.DestroyImmediate(_marketShelf.cur_HotsellEffect);
                }
                _marketShelf.cur_GoodsOffer.sellingPrice = 0;
                _marketShelf.shelfOffer.cur_goodId = -1;
            }
            sellOne = true;

        }
        else if (SuperMarketMgr.Instance.RobotAlreadyBuy) {
            //货架上没有可卖的商品，就从仓库中取商品出售
            for (int j = 0; j < shelfList.Count; j++) {
                // With no stocked shelf and the robot bought, one unit is taken from the storage
                // of the first shelf that has stock there.
                MarketGoodConf goodConfData = shelfList[j].GetGoodsHaveStorage();
                if (goodConfData != null) {
                    StoreHouseManager.removeFromStorage(goodConfData, 1);
                    MarketDataManager.Instance.offline_prise += goodConfData.rewardPrise;
                    MarketDataManager.Instance.offline_coins += goodConfData.sellPrice;
                    sellOne = true;
                    break;
                }
            }
        }
        return sellOne;
    }

    #endregion

    /// <summary>
    /// NGUITools parents the instance under this object, then it is moved under PathMgr.Huojia.
    /// Every child goes on the UI layer and the scale is reset to one.
    /// </summary>
    public T GenNpc<T>(GameObject prefab) where T : MonoBehaviour {
		
        T component = default(T);
        component = NGUITools.AddChild(this.gameObject, prefab).GetComponent<T>();


        Transform[] trans = component.GetComponentsInChildren<Transform>();
        component.transform.parent = PathMgr.Huojia;
        foreach (var item in trans) {
            item.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        component.transform.localScale = Vector3.one;


        return component;
    }

    public static MarketMode Mode() {
        return Instance.mode;
    }

    #region 控制能量生成冷却时间

    /// <summary>
    /// All three conditions must hold: Normal mode, energy below burstNeedEnergy, and the cooldown
    /// finished.
    /// </summary>
    public static bool CanAddEnergy() {
        return Instance.mode == MarketMode.Normal &&
            SuperMarketMgr.Instance.mEnergy < MarketConst.burstNeedEnergy && Instance.energyCdComplete;
    }

    public void ShowEnergyCdTips() {
        // The cooldown length comes from the level array. The countdown runs in whole seconds.
        energyCdTime = MarketConst.arrEnergyCdTime[(int)marketLevel - 1];
        StartCoroutine(EnergyTimeDowmDelay());
    }

    IEnumerator EnergyTimeDowmDelay() {
        // For example, a length of 5 shows 5, 4, 3, 2 and 1 a second apart. The energy amount
        // label stays hidden until the loop ends.
        while (energyCdTime > 0) {
            energyCdComplete = false;
            MarketHud.Instance.energyCdTips.SetActive(true);
            MarketHud.Instance.normalEnergyProgress.gameObject.GetComponent<HudEnergyDisplay>().AmountLabel.gameObject.SetActive(false);
            MarketHud.Instance.energyCdTips.transform.Find("label").gameObject.GetComponent<UILabel>().text = 
                string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZSecondRefill"), energyCdTime);
            MarketHud.Instance.energyCdTips.transform.Find("label_tips").gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
            energyCdTime--;
        }
        energyCdComplete = true;
        MarketHud.Instance.energyCdTips.SetActive(false);
        MarketHud.Instance.normalEnergyProgress.gameObject.GetComponent<HudEnergyDisplay>().AmountLabel.gameObject.SetActive(true);
    }

    #endregion
	
    #region 声音播放
    /// <summary>
    /// A clip missing at the Resources path is ignored.
    /// </summary>
    public void PlaySound(string soundName, string path = "Sounds/TinyFarmSound/") {
        AudioClip sound = Resources.Load(path + soundName) as AudioClip;
        if (sound != null) {
            NGUITools.PlaySound(sound);
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, then plays five coin sounds 0.2 seconds apart, the last at 1.5 seconds.
    /// </summary>
    public IEnumerator PlayCoinSoundDealy() {
        yield return new WaitForSeconds(0.5f);
        int i = 0;
        while (i < 5) {
            yield return new WaitForSeconds(0.2f);
            PlaySound("jinbi", "Sounds/TinyFarmSound/");
            i++;
        }
    }
    public void PlayCoinSound() {
        StartCoroutine(PlayCoinSoundDealy());
    }
    private Dictionary<int, GameObject> soundManagerPool = new Dictionary<int, GameObject>();
    /// <summary>
    /// The SoundManager object is found once and cached under key 0. Only the named ambience clip's
    /// pitch is changed.
    /// </summary>
    private void SetBGMusicPitch(MarketMode marketMode) {
        GameObject getGb = null;
        if (soundManagerPool.Count > 0) {

            getGb = soundManagerPool[0];
        }
        else {
            getGb = GameObject.Find("SoundManager").gameObject;
            soundManagerPool.Add(0, getGb);
        }
        List<AudioSource> lstAudioSource= new List<AudioSource>();
        lstAudioSource.AddRange (getGb.GetComponents<AudioSource> ());
        if (lstAudioSource == null || lstAudioSource.Count == 0) {
            return;
        }
        foreach (AudioSource single in lstAudioSource) {
            if (single.clip != null && single.clip.name.Equals("FV2M_Music_Ambience_Short_Mono")) {
                single.pitch = marketMode == MarketMode.Normal ? 1.0f : 1.2f;
            }
        }
    }

    #endregion

    /// <summary>
    /// Nothing happens when no parent is set. The instance keeps the prefab's own scale.
    /// </summary>
    private void InitLiyiGirl() {
        if (m_LiyiParent == null) {
            return;
        }

        GameObject pe = SVAssetManager.Load<GameObject>("prefabs/characters/Role_Liyi_Girl");
        m_LiyiGirlObj = GameObject.Instantiate(pe) as GameObject;

        m_LiyiGirlObj.transform.parent = m_LiyiParent;
        m_LiyiGirlObj.transform.localPosition = Vector3.zero;
        m_LiyiGirlObj.transform.localScale = pe.transform.localScale;
        m_LiyiGirlObj.transform.localRotation = Quaternion.identity;
        m_LiyiGirlObj.SetActive(true);
    }

    #region Robot

    /// <summary>
    /// Creates at most one robot, placed the same way as GenNpc places NPCs.
    /// </summary>
    public void RobotLoad() {
		
        if (Robot != null) {
            return;
        }
        Robot = NGUITools.AddChild(this.gameObject, NpcRobot);
        Robot.transform.parent = PathMgr.Huojia;
        Transform[] trans = Robot.GetComponentsInChildren<Transform>();
        foreach (var item in trans) {
            item.gameObject.layer = LayerMask.NameToLayer("UI");
        }
        Robot.transform.localScale = Vector3.one;
        
    }

    /// <summary>
    /// Rebuilds the restock list even when no robot exists.
    /// </summary>
    public void RobotRestock() {
        InitAutoRestockDetails();
        if (Robot == null) {
            return;
        }  
    }

    /// <summary>
    /// Returns a random entry, or null when the list is empty.
    /// </summary>
    public AutoRestockDetail GetAutoRestockDetail() {
        if (autoRestockDetails == null || autoRestockDetails.Count == 0) {
            return null;
        }
        return autoRestockDetails[UnityEngine.Random.Range(0, autoRestockDetails.Count)];
    }

    /// <summary>
    /// Compares path node counts from currentPoint, and a tie moves to the later entry. Shelf
    /// waypoints must be MarketPathWaypoint for the casts to hold.
    /// </summary>
    public AutoRestockDetail GetAutoRestockDetailNear(ICharacter character, MarketPathWaypoint currentPoint) {
        if (autoRestockDetails == null || autoRestockDetails.Count == 0) {
            return null;
        }
        AutoRestockDetail resultDetail = autoRestockDetails[0];
        for (int i = 0; i < autoRestockDetails.Count; i++) {
            var nodesOne = MarketPathFinder.GetPathNodes(character, currentPoint, (MarketPathWaypoint)resultDetail.TargetShelf.wayPoint, true);
            var nodestwo = MarketPathFinder.GetPathNodes(character, currentPoint, (MarketPathWaypoint)autoRestockDetails[i].TargetShelf.wayPoint, true);
            if (nodestwo.Count <= nodesOne.Count) {
                resultDetail = autoRestockDetails[i];
            }
        }
        return resultDetail;
    }

    /// <summary>
    /// Fills both the field and the returned list with the same entries.
    /// </summary>
    public List<AutoRestockDetail> InitAutoRestockDetails() {
        
		
        autoRestockDetails.Clear();
        List<AutoRestockDetail> _autoRestockDetails = new List<AutoRestockDetail>();

        if (shelfList != null && shelfList.Count > 0) {
            for (int i = 0; i < shelfList.Count; i++) {
                if (shelfList[i].shelfOffer != null && shelfList[i].shelfOffer.cur_goodId == -1
                    && shelfList[i].shelfOffer.state == MarketShelfState.NONE) {
                    MarketGoodConf conf = shelfList[i].GetGoodsHaveStorage();
                    if (conf != null) {
                        AutoRestockDetail detail = new AutoRestockDetail();
                        detail.TargetShelf = shelfList[i];
                        detail.TargetGoods = conf;
                        autoRestockDetails.Add(detail);
                        _autoRestockDetails.Add(detail);
                    }
                }
            }
        }
        return _autoRestockDetails;
    }

    private void setAutoRestockTime() {
        autoRestockTime = SVTime.CurrentUnix();
    }

    private void PlayerControlCallback() {
        setAutoRestockTime();
    }

    /// <summary>
    /// Buying loads the robot at once, and RobotLoad ignores repeat calls.
    /// </summary>
    private void BuyRobotCallback() {
        RobotLoad();
    }

    /// <summary>
    /// After Destroy, Unity's null check reports Robot as null, so RobotLoad can create a new one
    /// later.
    /// </summary>
    private void RobotExpireCallback() {
        if (Robot != null) {
            Destroy(Robot);
        }
    }

    #endregion

    #region robot walk way points
    public List<MarketWaypoint> robotWalkWayPoints = new List<MarketWaypoint>();

    /// <summary>
    /// Returns a random walk point, or null when none are set.
    /// </summary>
    public MarketWaypoint GetRobotWalkWayPoint() {
        if (robotWalkWayPoints != null && robotWalkWayPoints.Count > 0) {
            return robotWalkWayPoints[UnityEngine.Random.Range(0, robotWalkWayPoints.Count)];
        }
        return null;
    }

    #endregion

    #region 摄像头效果

    /// <summary>
    /// Camera Follow the target
    /// </summary>
    /// <param name="target">GameObject to be follow</param>
    /// <param name="second">animation's time</param>
    /// <param name="lockTarget">rely to lock the target,when the camera is focus on it</param>
    /// <param name="callback">callback when camera has followed the target</param>
    public void CameraFollow(GameObject target, float second = 0.5f, bool lockTarget = false, Action callback = null,
        bool changeCameraSize = false, float oldCameraSize = 2f, float targetCameraSize = 1.1f) {

        // A spring component is added to the drag background the first time it is needed, then the
        // follow is handed to it and the market mask is raised.
        if (MarketSpringBg.instance == null) {
            MarketDragBg dragBg = FindObjectOfType<MarketDragBg>();
            if (dragBg != null) {
                dragBg.gameObject.AddComponent<MarketSpringBg>();
            }
        }

        if (MarketSpringBg.instance != null) {
            MarketSpringBg.instance.DoAction(target, second, lockTarget, callback, changeCameraSize,
                oldCameraSize, targetCameraSize);
        }

        MarketNotifications.RaiseMarketMask(true);
    }

    #endregion

    #region 随机获取顾客出生点
    /// <summary>
    /// A roll under 80, or the lack of any built house (level above 0), gives a market spawn point.
    /// Otherwise a built house's waypoint is used, so houses get about 20% of spawns.
    /// </summary>
    public MarketWaypoint GetBornPoint() {
        MarketWaypoint returnValue = null;

        List<MarketWaypoint> lstMarketWaypointMarket = new List<MarketWaypoint>();

        List<MarketWaypoint> lstMarketWaypointHouse = new List<MarketWaypoint>();

        for (int i = 0; i < BornPos.Count; ++i) {
            lstMarketWaypointMarket.Add(BornPos[i]);
        }

        if (MarketHousesManager.Instance != null) {
            List<MarketHouseControl> lstMarketHouse = MarketHousesManager.Instance.GetMarketHouses();
            if (lstMarketHouse != null && lstMarketHouse.Count > 0) {
                for (int j = 0; j < lstMarketHouse.Count; j++) {
                    if (lstMarketHouse[j].HouseData.level > 0) {
                        lstMarketWaypointHouse.Add(lstMarketHouse[j].wayPoint);
                    }
                }
            }
        }

        if (UnityEngine.Random.Range(0, 100) < 80 || lstMarketWaypointHouse.Count == 0) {
            returnValue = lstMarketWaypointMarket[UnityEngine.Random.Range(0, lstMarketWaypointMarket.Count)];
        } else {
            returnValue = lstMarketWaypointHouse[UnityEngine.Random.Range(0, lstMarketWaypointHouse.Count)];
        }
        return returnValue;
    }

    #endregion

    #region 随机获取有效的店铺出生点
    /// <summary>
    /// Only waypoints of houses with level above 0 are used, and callers need at least one such
    /// house.
    /// </summary>
    public MarketWaypoint GetBornPointOnlyHouse() {
        MarketWaypoint returnValue = null;
        List<MarketWaypoint> lstMarketWaypointHouse = new List<MarketWaypoint>();

        if (MarketHousesManager.Instance != null) {
            List<MarketHouseControl> lstMarketHouse = MarketHousesManager.Instance.GetMarketHouses();
            if (lstMarketHouse != null && lstMarketHouse.Count > 0) {
                for (int j = 0; j < lstMarketHouse.Count; j++) {
                    if (lstMarketHouse[j].HouseData.level > 0) {
                        lstMarketWaypointHouse.Add(lstMarketHouse[j].wayPoint);
                    }
                }
            }
        }

        returnValue = lstMarketWaypointHouse[UnityEngine.Random.Range(0, lstMarketWaypointHouse.Count)];

        return returnValue;
    }

    #endregion

    public void DestroyMarket(float duration) {
        StartCoroutine(destroyMarketDelay(duration));
    }

    /// <summary>
    /// The wait uses scaled time, so decorate mode delays the close.
    /// </summary>
    IEnumerator destroyMarketDelay(float duration) {
        yield return new WaitForSeconds(duration);
        SVUIManager.Instance.CloseDialog(this.gameObject,false,false);
    }

	/// <summary>
	/// Every 14 to 18 seconds an inactive truck is reused on a new random path, or a new truck
	/// joins the pool.
	/// </summary>
	private IEnumerator DisPlayTruck(){
		while (true) {
			MarketTruckMove enableTruck = TryGetOneTruck ();
			if (enableTruck == null) {
				TruckPool.Add (GenerateTruck ());
			} else {
				GameObject[] _path = truckpath [UnityEngine.Random.Range (0, truckpath.Length)].pathitems;

				enableTruck.popTruck (_path);
			}
            yield return new WaitForSeconds(UnityEngine.Random.Range(14f, 18f));
        }
		
	}
}
