#define LOCAL_SYSTEM_FROZEN

using UnityEngine;
using System.Collections.Generic;
using System;
using Framework;
using LTUnityPlugin;
using JsonNodeObject = LTUnityPlugin.SimpleMyJson.JsonNodeObject;
using RalmeBex;
using CYRINO.Dravalin.ZLocalization;

public class MoneyTreeScript : SVTouchBehavior, IToolInteractDelegate {

	public static int UnLockLevel = 5;
	
	public static MoneyTreeScript instance;

	public delegate void MoneyTreeStateChangedHandler (MoneyTreeState state);

	public static event MoneyTreeStateChangedHandler MoneyTreeStateChangedEvent;

	public GameObject SeedGroup;
	public GameObject GrowingGroup;
	public GameObject MatureGroup;

	MoneyTreeState state;
	bool isSelf;

	SVGuitarPick _pick;
	public SVDialog MoneyTreeTipsDialog;
	public SVDialog MoneyTreeTipsDialog2;

	SVToaster Toaster;
	
	public ParticleSystem MoneyTreePaticleEffect;

	GameObject MoneyTreeStealShadeObject;
	public SVDialog MoneyTreeStealShadeDialog;

	[HideInInspector]
	public bool IsInteractionMode = false;
	
	public bool CanStopSteal = true;
	
	public AudioClip HarvestAudio;

	bool invoke;
	Vector3 _oldCameraFocus;
	float _oldCameraDistance;

	public static void RaiseMoneyTreeStateChanged(MoneyTreeState state) {
		if (MoneyTreeStateChangedEvent != null)
			MoneyTreeStateChangedEvent(state);
	}

	// Use this for initialization
	void Start () {
		instance = this;
		MoneyTreeManager.Instance.MoneyTree = this;
		SVEngineNotifications.GameDidLoad += OnGameDidLoad;
		SVGameManager.VisitModeChanged += OnVisitModeChanged;
		SVRtsCameraController.CameraDragEvent += OnCameraDrag;
		SVEngineNotifications.UIFrozen += OnUIFronzen;
		SVEngineNotifications.ViewChristmasTree += ViewChristmasTree;
		SVEntityChunkManager.LoadAddedEntitiesComplete += this.ViewChristmasTree;
	}

	public void OnUIFronzen(bool fronzen) {
#if LOCAL_SYSTEM_FROZEN
		if(fronzen) {
			SVToaster.DismissAllToasters();
		} else if(SVGameManager.VisitMode) {
			StopAllCoroutines();
			Invoke("ShowMoneyTreeInfoToaster", 3f);
		}
#endif
	}

	private void OnCameraDrag(bool drag) {
		if (drag) {
			if (Toaster != null) {
				SVToaster.DismissAllToasters();
				Toaster = null;
			}
			HideArrow(true);
		} else if(SVGameManager.VisitMode && !invoke) {
			invoke = true;
			StopAllCoroutines();
			Invoke("ShowMoneyTreeInfoToaster", 3f);
		}
	}

	void ShowMoneyTreeInfoToaster() {
		invoke = false;
		if (!SVUIManager.Instance.AnyOpenDialogs()) {
			Toaster = ToasterHelper.ShowMoneyTreeInfoToaster(state);
		}
	}

	public void OnGameDidLoad() {
		if (SVLevelManager.Instance.Level < UnLockLevel) {
			SVLevelManager.LevelUp += LevelUpHandler;
		}
		Setup(MoneyTreeManager.Instance.MyState);
	}

	public void LevelUpHandler(SVLevelManager levelManager, ProtoLevel protoLevel) {
		if (protoLevel.level >= UnLockLevel) {
			Setup(MoneyTreeManager.Instance.MyState);
		}
	}

	void OnDestroy() {
		SVEngineNotifications.GameDidLoad -= OnGameDidLoad;
		SVLevelManager.LevelUp -= LevelUpHandler;
		if (state != null) {
			state.ChangedAction -= UpdateState;
		}
		SVGameManager.VisitModeChanged -= OnVisitModeChanged;
		SVRtsCameraController.CameraDragEvent -= OnCameraDrag;
		SVEngineNotifications.UIFrozen -= OnUIFronzen;
		SVEngineNotifications.ViewChristmasTree -= ViewChristmasTree;
		SVEntityChunkManager.LoadAddedEntitiesComplete -= this.ViewChristmasTree;
	}

	void OnVisitModeChanged(bool visit) {
		if(visit) {
			ulong uid = 0;
			ulong.TryParse(NeighborVisitManager.curFriendInfo.id, out uid);
			if(uid > 0) {
				MoneyTreeManager.Instance.TryRequestTreeState(uid, delegate(MoneyTreeState state) {
					if(state == null) {
						//种子化
						state = new MoneyTreeState();
						state.uid = uid;
						state.level = NeighborVisitManager.curFriendInfo.level;
						state.guangLevel = 1;
						state.state = 0;
					}
					MoneyTreeManager.Instance.OtherState = state;
				});
			} else {
				Setup(MoneyTreeManager.Instance.QiangState);
			}
		} else {
			Setup(MoneyTreeManager.Instance.MyState);
		}
		if (visit) {
			Toaster = ToasterHelper.ShowMoneyTreeInfoToaster(state);
			RaiseMoneyTreeStateChanged(state);
			MoneyTreeBehavior.Instance.HeroStop();
		}
		ViewChristmasTree();
	}

	public override bool OnTouch(SVGestureEvent gesture)
	{
		if(gesture is SVTapEvent){
			return OnTap();
		}
		return false;
	}
	
	public bool OnTap(bool showArrow = false)
	{
		if(SVLevelManager.Instance.Level < UnLockLevel){
			ToasterHelper.ShowInfoToaster("农场等级达到5级，开启摇钱树功能");
			return true;
		}
		if (!DialogManager.Instance.AnyQueuedDialogs()) {
			switch(state.state){
			case 0:
				if(!SVGameManager.VisitMode) {
					FocusCameraAtMoneyTree();
					Toaster = ToasterHelper.ShowMoneyTreeInfoToaster(state);
				} else {
					SVToaster.DismissAllToasters();
					Toaster = ToasterHelper.ShowInfoToaster("好友还未种植摇钱树，快去提醒他吧！", 3);
					StopAllCoroutines();
					Invoke("ShowMoneyTreeInfoToaster", 3 * 2f);
				}
				break;
			case 1:
                if (!SVGameManager.VisitMode) {
                    if (viewChrismas && _pick.ReadyIconName.Equals("giftbag5")) {
                        ShowChrismasReward();
                    } else {
                        Toaster = ToasterHelper.ShowMoneyTreeInfoToaster(state);
                    }
					if(MoneyTreePaticleEffect != null) {
						MoneyTreePaticleEffect.Play();
					}
				} else {
					SVToaster.DismissAllToasters();
					Toaster = ToasterHelper.ShowInfoToaster("摇钱树还未成熟，不要那么心急哦！", 3);
					StopAllCoroutines();
					Invoke("ShowMoneyTreeInfoToaster", 3 * 2f);
				}
				break;
			case 2:
				if(!SVGameManager.VisitMode) {
					FocusCameraAtMoneyTree();
					Toaster = ToasterHelper.ShowMoneyTreeInfoToaster(state);
					if(MoneyTreePaticleEffect != null) {
						MoneyTreePaticleEffect.Play();
					}
				} else {
					if(!state.canSteal) {
						SVToaster.DismissAllToasters();
						Toaster = ToasterHelper.ShowInfoToaster("这颗摇钱树已经被摘取过啦，快去别的好友家看看吧！", 3);
						StopAllCoroutines();
						Invoke("ShowMoneyTreeInfoToaster", 3 * 2f);
					} else {
						FocusCameraAtMoneyTree(showArrow);
					}
				}
				break;
			default:
				return false;
			}
		}
		return true;
	}

	public static System.Action<IProtoToolInteractStage> CompleteSteal;

	public  bool   OnInteract(string tool)
	{
		if(FTUEManager.IsFTUEActive() && CompleteSteal != null && SVLevelManager.Instance.Level == 5){
			ProtoQuest quest_1 = SVQuestManager.Instance.GetQuest("FTUE_MoneyTree_01");
			ProtoQuest quest_2 = SVQuestManager.Instance.GetQuest("FTUE_MoneyTree_02");
			if(quest_1.runtimeState == ProtoQuestState.INCOMPLETE || quest_2.runtimeState == ProtoQuestState.INCOMPLETE){
				CompleteSteal (null);
			}
		}
		
		switch(state.state){
		case 0:
			TrySeed();
			IsInteractionMode = false;
			break;
		case 1:
			break;
		case 2:
			if(!SVGameManager.VisitMode) {
				TryHarvest();
				IsInteractionMode = false;
			} else {
				TrySteal();
				IsInteractionMode = false;
				CanStopSteal = false;
			}
			break;
		default:
			return false;
		}
		return false;
	}

	public void Setup(MoneyTreeState state) {
		if(this.state != null) {
			this.state.ChangedAction -= UpdateState;
		}
		if(state == null)
			return;
		this.state = state;
		this.isSelf = state.uid == SocialNet.UserID;
		if(!this.isSelf && NeighborVisitManager.curFriendInfo != null) {
			this.state.canSteal = NeighborVisitManager.curFriendInfo.canSteal;
		}
		this.state.ChangedAction += UpdateState;
		UpdateState();
	}

	public void UpdateState() {
		if(SeedGroup != null) {
			SeedGroup.SetActive(state.state == 0);
			if(state.state == 0){
				DestroyPick();
				CreateSeedPick();
			}
		}
		if(GrowingGroup != null) {
			GrowingGroup.SetActive(state.state == 1);
			if(state.state == 1){
				DestroyPick();
				CreateGrowingPick();
			}
		}
		if(MatureGroup != null) {
			MatureGroup.SetActive(state.state == 2);
			if(state.state == 2){
				DestroyPick();
				CreateMaturePick();
			}
		}
		RaiseMoneyTreeStateChanged(state);
	}

	void Update()
	{
		UpdateGuitarPick();
		enterInteraction();
		GiftGuitarPick ();
	}

	private float timeTick = 30f;
    private void GiftGuitarPick() { 
		if(SVLevelManager.CurLevel < 5){
			return;
		}
		if(this.state == null || state.state == 0 || state.state == 2){
			return;
		}
		if(this._pick == null){
			return;
		}
		if(this._pick.ReadyIconName.Equals("giftbag5")){
			return;
		}
        timeTick -= Time.deltaTime;
        if (this.state.state == 1 && this.viewChrismas && !this._pick.ReadyIconName.Equals("giftbag5") && timeTick <= 0)
        {
            DestroyPick();
            CreateGiftPick();
            timeTick = 30f;
        }
    }

    private void ShowChrismasReward() {
		int randResource = UnityEngine.Random.Range(0, 100);
		if(randResource < 20){
			GameObject obj = SVUIManager.Instance.CreateMyDoober ("coin", 10, _pick.transform.position, 0f, true, 1, 0, false);		
			MyDoober doober = obj.GetComponent<MyDoober>();
			doober.transform.position = _pick.transform.position;
			doober.pauseTime = 1f;
			doober.textColor = new Color(1f, 1f, 1f, 0f);
			doober.enableDooberSize = false;
		}else if(randResource < 40){
			GameObject obj = SVUIManager.Instance.CreateMyDoober ("key", 1, _pick.transform.position, 0f, true, 1, 0, false);		
			MyDoober doober = obj.GetComponent<MyDoober>();
			doober.transform.position = _pick.transform.position;
			doober.pauseTime = 1f;
			doober.textColor = new Color(1f, 1f, 1f, 0f);
			doober.enableDooberSize = false;
		}else if(randResource < 70){
			bool u = IAPManager_New.Instance.OpenGiftDialog(2, 50, false, false, false, true);
		}else{
			bool u = IAPManager_New.Instance.OpenGiftDialog(3, 50, false, false, false, true);
		}
		DestroyPick();
		CreateGrowingPick();
        this.timeTick = 30f;
    }

	void enterInteraction()
	{
		if (IsInteractionMode) {
			if(ToolInteractController.Instance.toolUIElement == null) {
				switch(state.state){
				case 0: //种子化
					MoneyTreeConfig mtc = MoneyTreeManager.Instance.GetConfig(SVLevelManager.Instance.Level);
					ToolInteractController.Instance.EnterInteractionMode("coin", mtc.seedCoin, gameObject );
					break;
				case 1: //生长中
					break;
				case 2: //成熟
					if(!SVGameManager.VisitMode)
					{
						ToolInteractController.Instance.EnterInteractionMode("Water_01", 0, gameObject);
					}
					else
					{
						ToolInteractController.Instance.EnterInteractionMode("Water_01", 0, gameObject, false, MillStage.Opertion_Type.STEAL);
					}
					break;
				}
			}
		}
	}

	void UpdateGuitarPick()
	{
		if (ToolInteractController.Instance == null) {
			return;		
		}
		bool isNotInteractionMode = ToolInteractController.Instance.toolUIElement == null;
		if(isNotInteractionMode) {
			CreatePick();
		}else{
			DestroyPick();
		}
	}

	void CreatePick()
	{
		if(state != null) {
			switch(state.state){
				case 0: //种子化
					CreateSeedPick();
					break;
				case 1: //生长中
					CreateGrowingPick();
					break;
				case 2: //成熟
					CreateMaturePick();
					break;
			}
		}
	}

	void CreateGiftPick() {
		if(!SVGameManager.VisitMode && SVLevelManager.Instance.Level >= UnLockLevel){
			if(this._pick == null) {
				this._pick = SVGuitarPickManager.Instance.SpawnPick(gameObject.transform, 15, "giftbag5");
				this._pick.Icon.transform.localPosition += new Vector3(5, 0, 0);
				this._pick.Icon.transform.localScale *= 1.5f;
				this._pick.ShowProgressLabel = false;
				this._pick.ShowProgressBar = false;
				this._pick.gameObject.SetActive(true);
				this._pick.feelingBubble.SetActive(true);
				this._pick.isEmotion = true;
				this._pick.ClickHandler += delegate() {
					OnTap();	
				};
			}
		}
	}

	void CreateSeedPick()
	{
        if (!SVGameManager.VisitMode && SVLevelManager.Instance.Level >= UnLockLevel) {
			if(this._pick == null) {
				this._pick = SVGuitarPickManager.Instance.SpawnPick(gameObject.transform, 15, "currency-speedSeed-001");
                this._pick.ShowProgressLabel = false;
                this._pick.ShowProgressBar = false;
                this._pick.gameObject.SetActive(true);
				this._pick.feelingBubble.SetActive(true);
				this._pick.isEmotion = true;
                this._pick.ClickHandler += delegate() {
                    OnTap();	
                };
			}
		}
	}

	void CreateGrowingPick()
	{
		if(this._pick == null && SVLevelManager.Instance.Level >= UnLockLevel) {
			this._pick = SVGuitarPickManager.Instance.SpawnPick((int)state.growingSeconds, SVTime.CurrentUnix() + (int)state.growingSeconds, base.transform, 15);
			if(this._pick != null) {
				this._pick.ShowOnVisitModel = true;
                this._pick.ShowProgressLabel = true;
                this._pick.ShowProgressBar = false;
				this._pick.feelingBubble.SetActive(true);
                this._pick.ClickHandler += delegate() {
                    OnTap();	
                };				
			}
		}
	}

	void CreateMaturePick()
	{
		if(SVGameManager.VisitMode && !state.canSteal)
			return;
		if(this._pick == null && SVLevelManager.Instance.Level >= UnLockLevel) {
            string icon = "";
            if (SVGameManager.VisitMode) {
				icon = "haoyoutouN";
			}else{
				icon = "currency-soft-001";
			}
            
            this._pick = SVGuitarPickManager.Instance.SpawnPick(gameObject.transform, 15, icon);
			if(this._pick != null) {
				this._pick.ShowOnVisitModel = true;
                this._pick.ShowProgressLabel = false;
                this._pick.ShowProgressBar = false;
				this._pick.feelingBubble.SetActive(false);
                this._pick.ClickHandler += delegate() {
                    OnTap();	
                };				
			}
		}
	}

	void DestroyPick()
	{
		if(this._pick != null) {
			SVGuitarPickManager.Instance.Remove(_pick);
			GameObject.Destroy(this._pick.gameObject);
			this._pick = null;
		}
	}

	void TrySeed()
	{
		SocketManager.Instance.TrySendWeb((result)=>{
            if (result == string.Empty) {
                Seed();	
			}else{
				StopSteal(false);
				ToasterHelper.ShowInfoToaster(result);
                LtLog.Info ("net", "TrySeed: " + result);
			}
		});
	}

	void TryHarvest()
	{
		if (PlayerPrefs.GetInt ("firstMoneyTree", 0) == 1) {
			SocketManager.Instance.TrySendWeb ((result)=>{
				if (result == string.Empty) {
					Harvest();
				} else {
					ToasterHelper.ShowInfoToaster(result);
					LtLog.Info ("net", "Try Harvest: " + result);
				}
			});
		} else {
			LocalHarvest();
		}
	}

	void TrySteal() {
		SocketManager.Instance.TrySendWeb((result)=>{
			if(result == string.Empty) {
				Steal();
			} else {
				StopSteal(false);
				ToasterHelper.ShowInfoToaster(result);
                LtLog.Info ("net", "Try steal: " + result);
			}
		});
	}

	void Seed()
	{
		MoneyTreeConfig mtc = MoneyTreeManager.Instance.GetConfig(SVLevelManager.Instance.Level);
		if(SVPlayer.Instance.GetInventory("currency").GetCount("coin") < mtc.seedCoin) {
            ProtoInventoryItem data = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>("coin");
            SVToaster.DismissAllToasters();
            ToasterHelper.ShowInfoToaster(ZLoc.T2("Dialogs", "NeedMoreItems", "itemNum", mtc.seedCoin, "itemName", data.GetItemNameToken()) + "\n" + data.GetHintText(), 5f, "currency-soft-001", false,null,null);
			return;
		}
		if(httpRequesting)
			return;
		int emotionBear = PlayerPrefs.GetInt ("emotionValueBearda", 80);
		int xdLevel = JueseDataManager.instance.GetJuese (JueseEnum.bearDa1).level;
		int xdSkin = JueseDataManager.instance.GetBestUnlockRole (JueseEnum.bearDa1).index;
		int guangLevel = JueseDataManager.instance.GetJuese (JueseEnum.GTQ1).level;
		int emotionGuang = PlayerPrefs.GetInt ("emotionValueGTQ", 80);
		int gtqSkin = JueseDataManager.instance.GetBestUnlockRole (JueseEnum.GTQ1).index;
		httpRequesting = true;
		ANetManager.HttpGet(SocialNet.WEB_URL,(www)=>{
			if(www.error == null) {
                LtLog.Info("net", "Seed: " + www.text);
				JsonNodeObject json = SimpleMyJson.Parse(www.text) as JsonNodeObject;
				if(json.ContainsKey("status") && json["status"].AsInt() == 1){
					httpRequesting = false;
					MoneyTreeManager.ParseTreeJson(json, this.state);
					float rate = json["rate"].AsInt()/10f;
					Dictionary<string, int> cost = new Dictionary<string, int>();
					cost.Add("coin", mtc.seedCoin);
					SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
					inventory.DeductInventory(cost, "MoneyTreeScriptCost");
					SVUIManager.Instance.FallCoin("coin", mtc.seedCoin, transform.position + (GetComponent<Collider>() == null ? Vector3.zero : new Vector3(0, GetComponent<Collider>().bounds.size.y)));
					GameObject moneyTreeTipsObj = SVUIManager.Instance.OpenDialog(MoneyTreeTipsDialog);
					MoneyTreeTips moneyTreeTips = moneyTreeTipsObj.GetComponent<MoneyTreeTips>();
					moneyTreeTips.Setup(1, 
                        this.state.baseProduct + " + " + rate + "%( [00ff00]" + 
                        Math.Floor((double)(this.state.baseProduct * rate/100)) + 
                        "[-] )");
					StopSteal(false);
				} else {
					httpRequesting = false;
                    LtLog.Info("net", "money tree seed error:" + json["message"].AsString());
					StopSteal(false);
					MoneyTreeManager.Instance.RequestTreeState(SocialNet.UserID, (state)=>{
						if(state != null){
							MoneyTreeManager.Instance.MyState = state;
							Setup(MoneyTreeManager.Instance.MyState);
						} else {
							ToasterHelper.ShowInfoToaster("联网失败，请稍后重试",3f);
						}
					});
				}
			} else {
				httpRequesting = false;
                LtLog.Info("net", "money tree seed error:" + www.error);
				StopSteal(false);
				ToasterHelper.ShowInfoToaster("联网失败，请稍后重试",3f);
			}
		},
		"logic","TreePlant",
		"id",SocialNet.UserID,
		"bearLevel", xdLevel,
		"motion", emotionBear,
		"guangLevel", guangLevel,
		"guangMotion", emotionGuang,
		"xdSkin", xdSkin,
		"gtqSkin", gtqSkin
		);
	}

	void LocalHarvest()
	{
		PlayerPrefs.SetInt ("firstMoneyTree", 1);
		PlayerPrefs.Save ();
		int getNum = state.product - state.stealProduct + state.stealFailProduct;
		SVDoober doober = createDoober (getNum, 0);
		state.uid = SocialNet.UserID;
		state.level = SVLevelManager.Instance.Level;
		state.guangLevel = JueseDataManager.instance.GetJuese (JueseEnum.GTQ1).level;
		state.SetState (0);
		StopSteal(false);
	}

	void Harvest() {
		if (httpRequesting) {
			return;		
		}
		httpRequesting = true;
		ANetManager.HttpGet(SocialNet.WEB_URL,(www)=>{
			if (www.error == null) {
				LTUnityPlugin.SimpleMyJson.JsonNodeObject json = LTUnityPlugin.SimpleMyJson.Parse (www.text) as LTUnityPlugin.SimpleMyJson.JsonNodeObject;
				if (json.ContainsKey ("status") && json ["status"].AsInt () == 1) {
					httpRequesting = false;
					int getNum = state.product - state.stealProduct + state.stealFailProduct;
					MoneyTreeManager.ParseTreeJson (json, this.state);
					SVDoober obj = createDoober (getNum, 0);
					if (HarvestAudio != null) {
						NGUITools.PlaySound (HarvestAudio);
					}
					StopSteal (false);
				} else {
					httpRequesting = false;
					LtLog.Info ("net", "money tree seed error:" + json ["message"].AsString ());
					StopSteal (false);
					MoneyTreeManager.Instance.RequestTreeState (SocialNet.UserID, (state) => {
						if (state != null) {
							MoneyTreeManager.Instance.MyState = state;
							Setup (MoneyTreeManager.Instance.MyState);
						} else {
							ToasterHelper.ShowInfoToaster ("联网失败，请稍后重试", 3f);
						}
					});
				}
			} else {
				httpRequesting = false;
				LtLog.Info ("net", "money tree seed error:" + www.error);
				StopSteal(false);
				ToasterHelper.ShowInfoToaster("联网失败，请稍后重试",3f);
			}
		},
		"logic","TreeHarvest",
		"id",SocialNet.UserID
		);
	}
	
	public void Steal()
	{
		// 新手摘取逻辑
		if (state.uid == 0 && state is QiangTreeState) {
			int stealNum = (state as QiangTreeState).Stole ();
			if (stealNum > 0) {
				Action onSuccess = () =>{
					GameObject obj = SVUIManager.Instance.OpenDialog(MoneyTreeTipsDialog);
					MoneyTreeTips moneyTreeTips = obj.GetComponent<MoneyTreeTips>();
					moneyTreeTips.Setup(2, stealNum.ToString());
					createDoober(stealNum, 60);
					TaskStealMoneytreeNetTips();
				};
				MoneyTreeBehavior.Instance.HeroStart(true,onSuccess, StopSteal);
			} else {
				Action onFail = ()=>{
					GameObject obj = SVUIManager.Instance.OpenDialog(MoneyTreeTipsDialog2);
					MoneyTreeTips moneyTreeTips = obj.GetComponent<MoneyTreeTips>();
					moneyTreeTips.Setup2("该死的熊二，这次被我抓住了吧！罚款[00ff00]"+-stealNum+"[-]金币");
					Dictionary<string, int> cost = new Dictionary<string, int>();
					cost.Add("coin", -stealNum);
					SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
					inventory.DeductInventory(cost, "MoneyTreeScriptCost");
					SVUIManager.Instance.FallCoin("coin",-stealNum, transform.position + (GetComponent<Collider>() == null ? Vector3.zero : new Vector3(0,GetComponent<Collider>().bounds.size.y)));	
				};
				MoneyTreeBehavior.Instance.HeroStart(false,onFail, StopSteal);
			}
			return;
		}
		if(httpRequesting)
			return;
		int bearLvel = JueseDataManager.instance.GetJuese (JueseEnum.bearEr1).level;
		int motion = PlayerPrefs.GetInt ("emotionValueBearer", 80);
		int xeSkin = JueseDataManager.instance.GetBestUnlockRole (JueseEnum.bearEr1).index;
		ulong fid = 0;
		if (!ulong.TryParse (NeighborVisitManager.curFriendInfo.id, out fid))
			return;
		httpRequesting = true;
		ANetManager.HttpGet(SocialNet.WEB_URL,(www)=>{
			if(www.error == null) {
				LtLog.Info("net",www.text);
				JsonNodeObject json = SimpleMyJson.Parse(www.text) as JsonNodeObject;
				if(json.ContainsKey("status") && json["status"].AsInt() == 1){
					httpRequesting = false;
					state.canSteal = false;
					int money = 0;
					if (json.ContainsKey ("money")) {
						money = json ["money"].AsInt ();
					}
					if(money > 0){
						MoneyTreeManager.ParseTreeJson(json, this.state);
						int rate = json["rate"].AsInt();
						Action onSuccess =()=>{
							GameObject  obj = SVUIManager.Instance.OpenDialog(MoneyTreeTipsDialog);
							MoneyTreeTips moneyTreeTips = obj.GetComponent<MoneyTreeTips>();
							moneyTreeTips.Setup(2, money.ToString());
							createDoober(money, 60);
							TaskStealMoneytreeNetTips();
						};
						MoneyTreeBehavior.Instance.HeroStart(true,onSuccess, StopSteal);
					}else{
						Action onFail = ()=>{
							GameObject obj = SVUIManager.Instance.OpenDialog(MoneyTreeTipsDialog2);
							MoneyTreeTips moneyTreeTips = obj.GetComponent<MoneyTreeTips>();
							moneyTreeTips.Setup2("该死的熊二，这次被我抓住了吧！罚款[ff0000]"+(-money)+"[-]金币");
							Dictionary<string, int> cost = new Dictionary<string, int>();
							cost.Add("coin", -money);
							SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
							inventory.DeductInventory(cost, "MoneyTreeScriptCost");
							SVUIManager.Instance.FallCoin("coin",-money, transform.position + (GetComponent<Collider>() == null ? Vector3.zero : new Vector3(0,GetComponent<Collider>().bounds.size.y)));
						};
						MoneyTreeBehavior.Instance.HeroStart(false,onFail, StopSteal);
					}
				} else {
					httpRequesting = false;
					state.canSteal = false;
					LtLog.Info("net", "money tree seed error:" + json["message"].AsString());
					StopSteal(false);
					ToasterHelper.ShowInfoToaster("联网失败，请稍后重试",3f);
				}
			} else {
				httpRequesting = false;
				LtLog.Info("net", "money tree seed error:" + www.error);
				StopSteal(false);
				ToasterHelper.ShowInfoToaster("联网失败，请稍后重试",3f);
			}
		},
		"logic","TreeSteal",
		"id",SocialNet.UserID,
		"fid",fid,
		"bearLvel",bearLvel,
		"motionBear", motion,
		"xeSkin", xeSkin
		);
	}

	bool httpRequesting = false;

	public void FocusCameraAtMoneyTree(bool showArrow = false)
	{
		if(showArrow) {
			ShowArrow ();
		}
		MoneyTreeStealShadeObject = SVUIManager.Instance.OpenDialog(this.MoneyTreeStealShadeDialog);
		CanStopSteal = false;

		Camera cam = Camera.main;
		SVRtsCameraController ccmp = cam.GetComponent<SVRtsCameraController>();
		if(ccmp != null) {
			_oldCameraFocus = ccmp.GetCameraFocus();
			_oldCameraDistance = ccmp.GetPerspectiveDistance();
			ccmp.FocusAtLocation(transform.localPosition + new Vector3(0, 150, 0), 1500, 1, true, instance.OnCameraFocus);
		}
		IsInteractionMode = true;
	}

	public void StopSteal(bool EndInteractionMode = false)
	{
		HideArrow (true);
		SVToaster.DismissAllToasters();
		CanStopSteal = true;
		IsInteractionMode = false;
		if(MoneyTreeStealShadeObject!=null){
			SVUIManager.Instance.CloseDialog(MoneyTreeStealShadeObject);
		}
		if(SVGameManager.VisitMode) {
			StopAllCoroutines();
			Invoke("ShowMoneyTreeInfoToaster", 3 * 1f);
		}
		if( EndInteractionMode )
		{
			ToolInteractController.Instance.EndInteractionMode();
		}

		if(Camera.main != null) {
			SVRtsCameraController ccmp = Camera.main.GetComponent<SVRtsCameraController>();
			if(ccmp != null && _oldCameraDistance > 0) {
				ccmp.FocusAtLocation(_oldCameraFocus, _oldCameraDistance, 1, true);
			}
		}
	}

	public void OnCameraFocus() {
		CanStopSteal = true;
		HideArrow (true);
		SVToaster.DismissAllToasters();
	}

	public void ShowArrow()
	{
		BouncyArrow.AttachArrow(transform.gameObject,BouncyArrow.ArrowDirection.Down, -10, 0, 0);
	}

	public void HideArrow(bool frozen)
	{
		BouncyArrow.DetachArrow (transform.gameObject);
	}

	SVDoober createDoober(int money,float uiOffset){
		GameObject obj = SVUIManager.Instance.CreateDooberForResource ("coin", money, transform.position, uiOffset);		
		SVDoober doober = obj.GetComponent<SVDoober>();
        GameCenter.Instance.SendConsumeTypeLog(119, money, 0, 55, -9999);
        return doober;
	}

    public Vector2 startMonthDay;
    public Vector2 endMonthDay;
    public Material ChristmasTreeMat;
    public Material SeedGroupMat;
    public Material GrowingGroupMat;
    public Material MatureGroupMat;
    private bool viewChrismas = false;
    public void ViewChristmasTree() {
		if (!SVGameManager.VisitMode) {
			ProtoQuest mill_quest = SVQuestManager.Instance.GetQuest ("QST_FTUE_Rangeland_05");
			if(mill_quest != null && mill_quest.runtimeState != ProtoQuestState.COMPLETED){
				return;
			}
			SVEngineNotifications.ViewChristmasTree -= this.ViewChristmasTree;
		}
		DateTime now = DateTime.Now.Date;
		DateTime start = new DateTime (now.Year, (int)startMonthDay.x, (int)startMonthDay.y);
		DateTime end = new DateTime (now.Year, (int)endMonthDay.x, (int)endMonthDay.y);
        if (DateTime.Compare(now, start) >= 0 && DateTime.Compare(now, end) <= 0)
        {
            this.PlayAudioChrismas();
            SeedGroup.GetComponent<Renderer>().material = this.ChristmasTreeMat;
            GrowingGroup.GetComponent<Renderer>().material = this.ChristmasTreeMat;
            MatureGroup.GetComponent<Renderer>().material = this.ChristmasTreeMat;
            this.viewChrismas = true;
        }
        else
        {
            if (SeedGroup.GetComponent<Renderer>().material.name.Equals(this.ChristmasTreeMat.name)) {
                SeedGroup.GetComponent<Renderer>().material = this.SeedGroupMat;
            }
            if (GrowingGroup.GetComponent<Renderer>().material.name.Equals(this.ChristmasTreeMat.name)) {
                GrowingGroup.GetComponent<Renderer>().material = this.GrowingGroupMat;
            }
            if (MatureGroup.GetComponent<Renderer>().material.name.Equals(this.ChristmasTreeMat.name)) {
                MatureGroup.GetComponent<Renderer>().material = this.MatureGroupMat;
            }
            this.viewChrismas = false;
        }
    }

    // 播放圣诞音乐
    private void PlayAudioChrismas() {
        SVSoundManager.Instance.StopLoopingSound(ProtoSoundGroup.BACKGROUND, "sndMusic");
        SVSoundManager.Instance.StopLoopingSound(ProtoSoundGroup.BACKGROUND, "sndshengdan");
        SVSoundManager.Instance.PlaySoundEvent("sndshengdan");
    }

	public void TaskStealMoneytreeNetTips(){
		int taskId = 3;
		if (FamilyDataManager.instance.GetTasksToday ().ContainsKey (taskId)) {
			FamilyTask task = FamilyDataManager.instance.GetTaskById(taskId);
			int numPersubmit = task.numPersubmit;
			if(numPersubmit>0)
			{
				FamilyNetTip.Open();
				FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_TASK_SUBMIT, "i", taskId);
			}
		}
	}
}
