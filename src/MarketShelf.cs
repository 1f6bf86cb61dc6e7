/*
 * Drives one shelf in the market scene: it binds to a persistent shelf record and its level
 * config, shows stock as child sprites, and opens popups for hot sell, restock and upgrade when
 * tapped. Awake runs Init, the tutorial adjustments and the goods-list merge in that order, then
 * draws the shelf; Start subscribes to market notifications and OnDestroy removes the four
 * MarketNotifications handlers. shelfOffer carries state, level, the current goods id (-1 for
 * none) and end times, while cur_GoodsOffer and cur_GoodsConf describe the goods on display.
 * Selling lowers remainNum and queues a sold unit, which AddCurrencyAndShowEffect later turns into
 * praise, energy and coin rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using LTComm;
using UnityEngine;

public class MarketShelf : MonoBehaviour
{
	/// <summary>
	/// Key used to find this shelf's record in the manager's lists; outside visit mode, Init does
	/// nothing further for ids below 1000.
	/// </summary>
	[CNName("货架ID", false)]
	public int shelfId;

	/// <summary>
	/// Config for the shelf's current level. Init loads it only when it is null or has id 0, and
	/// Upgrade replaces it with the next level's config.
	/// </summary>
	[CNName("货架配置数据", false)]
	public MarketShelfLevelConf shelfConf;

	/// <summary>
	/// Persistent record for this shelf. Most methods read it without a null check, so Awake stops
	/// early when Init could not find or create it.
	/// </summary>
	public MarketShelfData shelfOffer;

	/// <summary>
	/// Parent for every popup this shelf spawns; SetShanXingPosActive toggles all of its children
	/// together.
	/// </summary>
	public Transform shanXingPos;

	public GameObject cur_ShanxinghuojiaUI;

	public GameObject cur_pickWindowSpeedSeed;

	public GameObject cur_Hotsell;

	public GameObject cur_HotsellQipao;

	public GameObject cur_HotsellEffect;

	/// <summary>
	/// Closed by RestockComplete and destroyed by RestockFromStorage.
	/// </summary>
	public MarketGuitarPick cur_emptyPick;

	public SVFastFinish fastFinish;

	/// <summary>
	/// Goods this shelf may carry, built from shelfConf.goodData. Ids already present are skipped,
	/// so entries are only ever added, never removed.
	/// </summary>
	public List<MarketGoodConf> goods = null;

	/// <summary>
	/// Instance of the change prefab created in Awake under shanXingPos; it is shown only while
	/// decoration editing is on.
	/// </summary>
	public GameObject change;

	/// <summary>
	/// Sprites that stand for stock. Visibility always fills from the end of the list, so the last
	/// entries are the first shown and the last hidden.
	/// </summary>
	public List<MarketShelfGoods> allGoodSprites = new List<MarketShelfGoods>();

	[CNName("货架的陆点", false)]
	public MarketWaypoint wayPoint;

	public Vector3 hotsellQipaoLocalPos = new Vector3(50f, -80f, -400f);

	public UISprite levelIcon;

	/// <summary>
	/// Goods whose restock timer finished in ProcessShelfGoodData; created on first access through
	/// mSellingDatas.
	/// </summary>
	private List<MarketShelfGoodData> sellingDatas;

	public MarketGoodConf cur_GoodsConf;

	public MarketShelfGoodData cur_GoodsOffer;

	/// <summary>
	/// Exists only when Awake ran outside visit mode with both shanXingPos and the HUD tip prefab
	/// present; Update shows and hides it.
	/// </summary>
	private GameObject shangxintip;

	private bool shangxinTipActive;

	[HideInInspector]
	public int expectRemainAmount;

	/// <summary>
	/// Amount passed to RestockFromStorage. RestockComplete copies it into remainNum, and
	/// ShowGoodIconOneByOne scales restock progress by it.
	/// </summary>
	private int stockCount;

	/// <summary>
	/// Getter creates the list on first use, so callers never see null.
	/// </summary>
	public List<MarketShelfGoodData> mSellingDatas
	{
		get
		{
			if (this.sellingDatas == null)
			{
				this.sellingDatas = new List<MarketShelfGoodData>();
			}
			return this.sellingDatas;
		}
		set
		{
		}
	}

	/// <summary>
	/// Appends to the tail; PopSellingGoodsInQueue reads from the head, so entries are served first
	/// in, first out.
	/// </summary>
	public void PushSellingGoodsInQueue(MarketShelfGoodData goodsData)
	{
		this.mSellingDatas.Add(goodsData);
	}

	/// <summary>
	/// Returns the head without removing it, and null when the queue is empty;
	/// RemoveSellingGoodsInQueue takes entries out.
	/// </summary>
	public MarketShelfGoodData PopSellingGoodsInQueue()
	{
		if (this.mSellingDatas.Count > 0)
		{
			return this.mSellingDatas[0];
		}
		return null;
	}

	public void RemoveSellingGoodsInQueue(MarketShelfGoodData goodsData)
	{
		this.mSellingDatas.Remove(goodsData);
	}

	/// <summary>
	/// Tutorial hook run from Awake. Each block checks one quest on its own, so several blocks
	/// apply in the same call when several of their quests are active. Some blocks act only on the
	/// shelf object with the matching tutorial name.
	/// </summary>
	public void CheckFtueQuest()
	{
		if (MarketGuideManager.QuestState("QST_FTUE_SuperMarket_02") == ProtoQuestState.Active && base.gameObject.name.Equals("LanHuojia_FTUE01") && LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Count > 0)
		{
			// Resets the shelf record and then takes two items off, e.g. remainNum 10 becomes 8,
			// leaving the tutorial shelf partly sold.
			this.shelfOffer.Reset();
			this.cur_GoodsOffer.remainNum = this.cur_GoodsOffer.remainNum - 2;
		}
		if (MarketGuideManager.QuestState("QST_FTUE_SuperMarket_03") == ProtoQuestState.Active && base.gameObject.name.Equals("LanHuojia_FTUE01"))
		{
			// Refills the tutorial shelf to its full totalNum.
			this.cur_GoodsOffer.remainNum = this.cur_GoodsOffer.totalNum;
		}
		if (MarketGuideManager.QuestState("QST_FTUE_SuperMarket_04") == ProtoQuestState.Active && base.gameObject.name.Equals("MuHuojia_FTUE02") && LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Count > 0)
		{
			this.shelfOffer.Reset();
			this.cur_GoodsOffer.remainNum = this.cur_GoodsOffer.remainNum - 2;
		}
		if (MarketGuideManager.QuestState("QST_FTUE_SuperMarket_05") == ProtoQuestState.Active && base.gameObject.name.Equals("MuHuojia_FTUE02") && LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Count > 0)
		{
			this.shelfOffer.Reset();
			// Zeroes praise and energy in the manager and raises both notifications with 0 so
			// listeners redraw their values.
			LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = 0;
			MarketNotifications.RaiseMarketPraise(0);
			LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = 0;
			MarketNotifications.RaisePopularityChange(0);
		}
		if (MarketGuideManager.QuestState("QST_FTUE_SuperMarket_06") == ProtoQuestState.Active)
		{
			// An upgrade in progress is cancelled back to NONE for this tutorial step.
			if (this.shelfOffer != null && this.shelfOffer.state == MarketShelfState.Upgrade)
			{
				this.shelfOffer.state = MarketShelfState.NONE;
			}
			ProtoQuest protoQuest = null;
			MarketGuideManager.GetQuest("QST_FTUE_SuperMarket_06", out protoQuest);
			// Resets the quest's runtime state, pops the forced quest flow state and leaves rails
			// mode. The two storage-house blocks below repeat the same three steps for their own
			// quests.
			protoQuest.runtimeState = 0;
			ForcedQuestFlowState instance = ForcedQuestFlowState.Instance;
			SVGameStateManager.Instance.PopGameState(instance);
			FTUEManager.SetOnRails(false);
		}
		if (MarketGuideManager.QuestState("QST_FTUE_StorageHouse_1") == ProtoQuestState.Active)
		{
			ProtoQuest protoQuest2 = null;
			MarketGuideManager.GetQuest("QST_FTUE_StorageHouse_1", out protoQuest2);
			protoQuest2.runtimeState = 0;
			ForcedQuestFlowState instance2 = ForcedQuestFlowState.Instance;
			SVGameStateManager.Instance.PopGameState(instance2);
			FTUEManager.SetOnRails(false);
		}
		if (MarketGuideManager.QuestState("QST_FTUE_StorageHouse_2") == ProtoQuestState.Active)
		{
			ProtoQuest protoQuest3 = null;
			MarketGuideManager.GetQuest("QST_FTUE_StorageHouse_2", out protoQuest3);
			protoQuest3.runtimeState = 0;
			ForcedQuestFlowState instance3 = ForcedQuestFlowState.Instance;
			SVGameStateManager.Instance.PopGameState(instance3);
			FTUEManager.SetOnRails(false);
		}
	}

	/// <summary>
	/// Binds the shelf to data. In normal mode it reads or creates the record in shelfDatas and
	/// loads the level config. In visit mode it only reads the someone* lists and creates nothing.
	/// In both modes it then resolves the goods record and its config from cur_goodId.
	/// </summary>
	private void Init()
	{
		// Filled only once; passing true includes inactive children, so sprites hidden by an
		// earlier call are still found.
		if (this.allGoodSprites.Count == 0)
		{
			this.allGoodSprites.AddRange(base.transform.GetComponentsInChildren<MarketShelfGoods>(true));
		}
		// Everything starts hidden; RefreshGoodsNum or the restock progress decides later which
		// sprites to show.
		for (int i = this.allGoodSprites.Count; i > 0; i--)
		{
			this.allGoodSprites[i - 1].gameObject.SetActive(false);
		}
		if (!MarketHud.isVisitMode)
		{
			if (this.shelfId < 1000)
			{
				return;
			}
			// The record lookup is skipped whenever a config with a nonzero id is already set, so
			// shelfOffer then keeps whatever value it had.
			if (this.shelfConf == null || this.shelfConf.id == 0)
			{
				this.shelfOffer = LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Find((MarketShelfData v) => v.id == this.shelfId);
				if (this.shelfOffer == null)
				{
					// A shelf with no record starts at level 1; its record is created from that
					// config's id and kind.
					this.shelfConf = MarketConfManager.instance.GetShelfLevelDataByIdLevel(this.shelfId, 1);
					this.shelfOffer = SuperMarketMgr.AddShelfData(this.shelfConf.id, this.shelfConf.kind);
				}
				else
				{
					this.shelfConf = MarketConfManager.instance.GetShelfLevelDataByIdLevel(this.shelfOffer.id, (int)this.shelfOffer.level);
				}
			}
			if (this.cur_GoodsOffer == null)
			{
				// Matches both shelf id and cur_goodId, so a shelf whose cur_goodId is -1 gets no
				// goods record.
				this.cur_GoodsOffer = LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Find((MarketShelfGoodData v) => v.shelfId == this.shelfId && v.id == this.shelfOffer.cur_goodId);
			}
			if (this.cur_GoodsOffer != null && this.cur_GoodsConf == null)
			{
				this.cur_GoodsConf = MarketConfManager.instance.GetGoodDataById(this.cur_GoodsOffer.id);
			}
		}
		else
		{
			// Visiting another player's market: if the record is missing, shelfOffer, shelfConf
			// and the goods fields stay as they were.
			this.shelfOffer = LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfDatas.Find((MarketShelfData v) => v.id == this.shelfId);
			if (this.shelfOffer != null)
			{
				this.shelfConf = MarketConfManager.instance.GetShelfLevelDataByIdLevel(this.shelfOffer.id, (int)this.shelfOffer.level);
				if (this.cur_GoodsOffer == null)
				{
					this.cur_GoodsOffer = LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfGoodsDatas.Find((MarketShelfGoodData v) => v.shelfId == this.shelfId && v.id == this.shelfOffer.cur_goodId);
				}
				if (this.cur_GoodsOffer != null && this.cur_GoodsConf == null)
				{
					this.cur_GoodsConf = MarketConfManager.instance.GetGoodDataById(this.cur_GoodsOffer.id);
				}
			}
		}
	}

	/// <summary>
	/// Finishes an upgrade: it clears the timer, raises the level, returns to NONE and loads the
	/// new level's config. That config must be in place before UpdateGoodsDataByLevelUp, which
	/// reads goodData and restockNum from it. The level icon is then redrawn and the user data
	/// saved.
	/// </summary>
	public void Upgrade()
	{
		this.shelfOffer.upgradeEndTime = 0L;
		this.shelfOffer.level += 1;
		this.shelfOffer.state = MarketShelfState.NONE;
		this.shelfConf = MarketConfManager.instance.GetShelfLevelDataByIdLevel(this.shelfOffer.id, (int)this.shelfOffer.level);
		this.UpdateGoodsDataByLevelUp();
		this.RefreshShelfState();
		SVGameManager.Instance.SaveUserBlob(true, false);
	}

	/// <summary>
	/// Merges the config's goods into goods, registers each one with this shelf in the manager,
	/// then resets their totals. For example, goods [A, B] with a new config listing B and C
	/// becomes [A, B, C].
	/// </summary>
	private void UpdateGoodsDataByLevelUp()
	{
		if (this.goods == null)
		{
			this.goods = new List<MarketGoodConf>();
		}
		using (List<goodsData>.Enumerator enumerator = this.shelfConf.goodData.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				goodsData data = enumerator.Current;
				MarketGoodConf good = MarketConfManager.instance.markeGoods.Find((MarketGoodConf v) => v.id == data.goodId);
				if (this.goods.Find((MarketGoodConf v) => v.id == good.id) == null)
				{
					this.goods.Add(good);
				}
			}
		}
		foreach (MarketGoodConf marketGoodConf in this.goods)
		{
			SuperMarketMgr.AddGoodData2ShelfData(marketGoodConf.id, this.shelfId);
		}
		this.InitShelfGoodsDatas();
	}

	/// <summary>
	/// Same merge as UpdateGoodsDataByLevelUp, but it returns when no config is bound. Awake calls
	/// it, and it runs again on every praise notification.
	/// </summary>
	private void UpdateGoodsDataByPriseChange()
	{
		if (this.shelfConf == null)
		{
			return;
		}
		if (this.goods == null)
		{
			this.goods = new List<MarketGoodConf>();
		}
		using (List<goodsData>.Enumerator enumerator = this.shelfConf.goodData.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				goodsData data = enumerator.Current;
				MarketGoodConf good = MarketConfManager.instance.markeGoods.Find((MarketGoodConf v) => v.id == data.goodId);
				if (this.goods.Find((MarketGoodConf v) => v.id == good.id) == null)
				{
					this.goods.Add(good);
				}
			}
		}
		foreach (MarketGoodConf marketGoodConf in this.goods)
		{
			SuperMarketMgr.AddGoodData2ShelfData(marketGoodConf.id, this.shelfId);
		}
		this.InitShelfGoodsDatas();
	}

	private void Awake()
	{
		// Created before Init, so it exists for every shelf, even one whose record is never found.
		this.change = NGUITools.AddChild(this.shanXingPos.gameObject, Resources.Load<GameObject>("prefab_res/Resources/supermarket/change"));
		this.change.SetActive(false);
		// On a successful skin switch, stores the chosen decoration id as the shelf type, hides
		// the button and swaps the shelf visuals after a 1.5 second progress bar.
		this.change.GetComponent<UIEventListener>().onClick += delegate(GameObject go)
		{
			if (MarketDecorationSetting.Instance.SwitchShelfSkin(this))
			{
				this.shelfOffer.type = MarketDecorationSetting.Instance.m_tShelveDecorateConf.id;
				go.SetActive(false);
				GameProgressBar gameProgressBar = GameProgressBar.CreateGameProgressBar();
				gameProgressBar.transform.SetParent(this.shanXingPos, false);
				gameProgressBar.transform.localPosition = new Vector3(0f, 0f, -50f);
				gameProgressBar.Init(1.5f, delegate
				{
					MarketDecorationSetting.Instance.MarketDecorateShelfChange(base.transform, this.shelfOffer.kind, this.shelfOffer.type);
				});
			}
		};
		if (this.shanXingPos != null && MarketHud.Instance.shangxintip != null && !MarketHud.isVisitMode)
		{
			this.shangxintip = NGUITools.AddChild(this.shanXingPos.gameObject, MarketHud.Instance.shangxintip);
			this.shangxinTipActive = false;
			this.shangxintip.SetActive(false);
			// Forwards the tip's UI events to this shelf's GameObject.
			this.shangxintip.GetComponent<UIForwardEvents>().target = base.gameObject;
		}
		this.Init();
		this.CheckFtueQuest();
		// Runs after CheckFtueQuest and before the null check, so it still needs shelfConf, which
		// it checks for null itself.
		this.UpdateGoodsDataByPriseChange();
		if (this.shelfOffer == null)
		{
			return;
		}
		if (this.shelfOffer.cur_goodId == -1)
		{
			// The head entry's id becomes the shelf's current goods when the queue has one; the
			// entry stays in the queue.
			MarketShelfGoodData marketShelfGoodData = this.PopSellingGoodsInQueue();
			if (marketShelfGoodData != null)
			{
				this.shelfOffer.cur_goodId = this.PopSellingGoodsInQueue().id;
			}
		}
		if (this.shelfOffer.state == MarketShelfState.HotSell && !MarketHud.isVisitMode)
		{
			this.ShowHotsellQipao();
		}
		// Sprites are drawn only in states where goods are on the shelf; NONE and Upgrade leave
		// them all hidden from Init.
		if (this.cur_GoodsOffer != null && (this.shelfOffer.state == MarketShelfState.OnSell || this.shelfOffer.state == MarketShelfState.HotSell || this.shelfOffer.state == MarketShelfState.Restock))
		{
			this.RefreshGoodsIcon();
			this.RefreshGoodsNum();
		}
		this.RefreshShelfState();
		// Kind reads shelfOffer.kind, which is safe here because the method has already returned
		// when shelfOffer is null.
		ShelfDecrationChange component = this.change.GetComponent<ShelfDecrationChange>();
		component.Setup(this.Kind);
	}

	/// <summary>
	/// Handler for decoration edit mode. While editing (newactive true) it hides every popup under
	/// shanXingPos and shows them again afterwards. The change button is itself one of those
	/// children, so the last line then sets its own visibility.
	/// </summary>
	private void SetShanXingPosActive(bool oldactive, bool newactive)
	{
		if (this.shanXingPos == null)
		{
			return;
		}
		foreach (object child in this.shanXingPos)
		{
			Transform transform = (Transform)child;
			transform.gameObject.SetActive(!newactive);
		}
		MarketShelveDecorateConf m_tShelveDecorateConf = MarketDecorationSetting.Instance.m_tShelveDecorateConf;
		// The button appears only while editing, and only when the selected decoration is for this
		// shelf's kind and differs from the type already applied.
		this.change.SetActive(newactive && m_tShelveDecorateConf != null && m_tShelveDecorateConf.kind == (int)this.Kind && m_tShelveDecorateConf.id != this.shelfOffer.type);
	}

	private void Start()
	{
		MarketDecorationSetting.Instance.isEditor.OnChanged += this.SetShanXingPosActive;
		MarketNotifications.ClickNewOperation += this.CloseOldOperation;
		MarketNotifications.MarketLevelUp += this.OnMarketLevelUp;
		MarketNotifications.MarketPraise += this.OnPraiseChange;
		MarketNotifications.MarketProgressEvt += this.SetShelfPickWindow;
		if (this.shelfOffer == null)
		{
			return;
		}
		// A record saved in RestockEnd is treated as back on sale.
		if (this.shelfOffer.state == MarketShelfState.RestockEnd)
		{
			this.shelfOffer.state = MarketShelfState.OnSell;
		}
		MarketDecorationSetting.Instance.MarketDecorateShelfChange(base.transform, this.shelfOffer.kind, this.shelfOffer.type);
	}

	/// <summary>
	/// Keeps the tip in step with the shelf each frame. The first branch hides an active tip during
	/// rails or edit mode. The second shows and tweens it in when the shelf is in NONE outside
	/// rails mode. The third tweens it out once the state leaves NONE.
	/// </summary>
	public void Update()
	{
		if (this.shangxintip != null)
		{
			if ((FTUEManager.IsOnRails() || MarketDecorationSetting.Instance.isEditor.Value) && this.shangxintip.activeSelf)
			{
				this.shangxintip.SetActive(false);
			}
			else if (!this.shangxintip.activeSelf && this.shelfOffer.state == MarketShelfState.NONE && !FTUEManager.IsOnRails())
			{
				this.shangxintip.SetActive(true);
				BoxCollider component = this.shangxintip.GetComponent<BoxCollider>();
				if (component != null)
				{
					component.enabled = true;
				}
				MarketTools.TweenIn(this.shangxintip, Vector3.one, 0.22f, null, null);
			}
			else if (this.shangxintip.activeSelf && this.shelfOffer.state != MarketShelfState.NONE)
			{
				// Deactivation waits for the tween-out callback, so the tip stays active while it
				// animates.
				MarketTools.TweenOut(this.shangxintip, delegate()
				{
					this.shangxintip.SetActive(false);
				});
			}
		}
	}

	private void OnDisable()
	{
	}

	private void TanchuangShowComplete()
	{
		if (this.cur_pickWindowSpeedSeed != null)
		{
			SVDialog.TweenOut(this.cur_pickWindowSpeedSeed);
		}
	}

	private void TanchuangDestroyComplete()
	{
		if (this.cur_pickWindowSpeedSeed != null)
		{
			SVDialog.TweenIn(this.cur_pickWindowSpeedSeed);
		}
	}

	/// <summary>
	/// MarketProgressEvt handler that tweens the progress window in or out; it does nothing when no
	/// window exists.
	/// </summary>
	private void SetShelfPickWindow(bool show)
	{
		if (this.cur_pickWindowSpeedSeed != null)
		{
			if (show)
			{
				SVDialog.TweenIn(this.cur_pickWindowSpeedSeed);
			}
			else
			{
				SVDialog.TweenOut(this.cur_pickWindowSpeedSeed);
			}
		}
	}

	private void OnDestroy()
	{
		MarketNotifications.ClickNewOperation -= this.CloseOldOperation;
		MarketNotifications.MarketLevelUp -= this.OnMarketLevelUp;
		MarketNotifications.MarketPraise -= this.OnPraiseChange;
		MarketNotifications.MarketProgressEvt -= this.SetShelfPickWindow;
		base.StopAllCoroutines();
	}

	/// <summary>
	/// Recreates the progress window only while a restock or upgrade is running.
	/// </summary>
	public void RefreshUpgradeOrRestokTime()
	{
		if (this.shelfOffer.state == MarketShelfState.Restock || this.shelfOffer.state == MarketShelfState.Upgrade)
		{
			this.ShowRestockProgress();
		}
	}

	/// <summary>
	/// Spawns the hot-sell bubble under shanXingPos. Its click goes to SetHotSell, and its
	/// forwarded events target this shelf.
	/// </summary>
	public void ShowHotsellQipao()
	{
		this.cur_HotsellQipao = MarketHud.AddHotsellQipao2Shelf(this.shanXingPos.gameObject);
		this.cur_HotsellQipao.AddComponent<UIEventListener>().onClick += new UIEventListener.VoidDelegate(this.HotsellClick);
		this.cur_HotsellQipao.transform.localPosition = this.hotsellQipaoLocalPos;
		this.cur_HotsellQipao.transform.localScale = Vector3.one;
		UIForwardEvents component = this.cur_HotsellQipao.GetComponent<UIForwardEvents>();
		if (component != null)
		{
			component.target = base.gameObject;
		}
	}

	public void ShowHotsellEffect()
	{
		this.cur_HotsellEffect = MarketHud.AddHotSellEffect(base.gameObject);
		this.cur_HotsellEffect.transform.localPosition = new Vector3(0f, 0f, -800f);
		this.cur_HotsellEffect.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
	}

	/// <summary>
	/// Spawns the progress window for the current restock or upgrade. Only during Restock is
	/// ShowGoodIconOneByOne wired as the speed-up callback, so that progress fills the shelf
	/// sprites.
	/// </summary>
	public void ShowRestockProgress()
	{
		this.cur_pickWindowSpeedSeed = MarketHud.AddPickWindow2Shelf(this.shanXingPos.gameObject);
		MarketSpeedUpgrade component = this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>();
		if (FTUEManager.IsOnRails())
		{
			// Renamed while on rails.
			component.button.name = "btn-action-Restock";
		}
		component.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		component.transform.localPosition = new Vector3(0f, 0f, -250f);
		if (this.shelfOffer.state == MarketShelfState.Restock)
		{
			component.speedUpCallback = new Action<float>(this.ShowGoodIconOneByOne);
		}
		component.Setup(this);
		SVDialog.TweenIn(this.cur_pickWindowSpeedSeed);
	}

	private void HotsellClick(GameObject go)
	{
		this.SetHotSell();
	}

	private void OnMarketLevelUp(MarketLevel level)
	{
	}

	/// <summary>
	/// Praise notification handler; it re-runs the goods merge and the totals reset against the
	/// current config.
	/// </summary>
	private void OnPraiseChange(int value)
	{
		this.UpdateGoodsDataByPriseChange();
	}

	/// <summary>
	/// Runs on every ClickNewOperation, including the ones this shelf raises, and closes this
	/// shelf's open popups. The progress window goes only when its candeDestroy is set; the
	/// hot-sell popup goes only while its jinduGo child is inactive.
	/// </summary>
	private void CloseOldOperation()
	{
		if (this.cur_ShanxinghuojiaUI != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_ShanxinghuojiaUI);
		}
		if (this.cur_pickWindowSpeedSeed != null)
		{
			if (this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>().candeDestroy)
			{
				UnityEngine.Object.DestroyImmediate(this.cur_pickWindowSpeedSeed);
			}
		}
		if (this.cur_Hotsell != null && !this.cur_Hotsell.GetComponent<MarketHotSellItem>().jinduGo.activeSelf)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_Hotsell);
		}
	}

	private void OnHover(bool isOver)
	{
	}

	/// <summary>
	/// Tap entry point. It first closes every shelf's popups and plays the tap feedback, then stops
	/// in edit or visit mode. After that it picks a response by state: a waiting toast for Upgrade
	/// or Restock, a hot-sell popup for OnSell or HotSell with stock left, and the operation menu
	/// for any other state.
	/// </summary>
	public void OnClickShelf(GameObject go)
	{
		MarketNotifications.RaiseClickNewOperation();
		this.OnTap();
		if (MarketDecorationSetting.Instance.isEditor.Value)
		{
			return;
		}
		if (MarketHud.isVisitMode)
		{
			return;
		}
		if (this.shelfOffer.state == MarketShelfState.Upgrade)
		{
			// The toast is shown only when none is already on screen.
			if (InfoToaster.Instance == null)
			{
				MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZUpgradeWait"), 1.5f, false);
			}
			return;
		}
		if (this.shelfOffer.state == MarketShelfState.Restock)
		{
			if (InfoToaster.Instance == null)
			{
				MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZRestockWait"), 1.5f, false);
			}
			return;
		}
		if (this.shelfOffer.state == MarketShelfState.OnSell)
		{
			// With no stock left, the tap does nothing beyond the feedback.
			if (this.cur_GoodsOffer.remainNum > 0)
			{
				MarketNotifications.RaiseClickNewOperation();
				this.cur_Hotsell = MarketHud.AddHotsell2Shelf(this.shanXingPos.gameObject);
				this.cur_Hotsell.transform.localPosition = new Vector3(-100f, -30f, -800f);
				// Starts at zero scale and tweens to 1.5 so the popup pops in over 0.22 seconds.
				this.cur_Hotsell.transform.localScale = Vector3.zero;
				MarketTools.TweenIn(this.cur_Hotsell, new Vector3(1.5f, 1.5f, 1f), 0.22f, null, null);
				MarketHotSellItem component = this.cur_Hotsell.GetComponent<MarketHotSellItem>();
				component.SetUp(this, MarketConfManager.instance.GetGoodDataById(this.shelfOffer.cur_goodId));
			}
			return;
		}
		if (this.shelfOffer.state == MarketShelfState.HotSell)
		{
			// During HotSell an existing popup blocks a second one; the OnSell branch above has no
			// such check.
			if (this.cur_Hotsell != null)
			{
				return;
			}
			if (this.cur_GoodsOffer.remainNum > 0)
			{
				MarketNotifications.RaiseClickNewOperation();
				this.cur_Hotsell = MarketHud.AddHotsell2Shelf(this.shanXingPos.gameObject);
				this.cur_Hotsell.transform.localPosition = new Vector3(-100f, -30f, -300f);
				this.cur_Hotsell.transform.localScale = Vector3.zero;
				MarketTools.TweenIn(this.cur_Hotsell, new Vector3(1.5f, 1.5f, 1f), 0.22f, null, null);
				MarketHotSellItem component2 = this.cur_Hotsell.GetComponent<MarketHotSellItem>();
				component2.SetUp(this, MarketConfManager.instance.GetGoodDataById(this.shelfOffer.cur_goodId));
			}
			return;
		}
		MarketNotifications.RaiseClickNewOperation();
		// Menu for every other state, such as NONE; its four buttons call back into this shelf.
		this.cur_ShanxinghuojiaUI = MarketHud.AddShanxing2Shelf(this.shanXingPos.gameObject);
		MarketShelfOpreration component3 = this.cur_ShanxinghuojiaUI.GetComponent<MarketShelfOpreration>();
		component3.transform.localPosition = new Vector3(0f, 0f, -250f);
		component3.transform.localScale = Vector3.zero;
		MarketTools.TweenIn(this.cur_ShanxinghuojiaUI, new Vector3(2f, 2f, 1f), 0.22f, null, null);
		component3.hotSell = new Action(this.SetHotSell);
		component3.restock = new Action(this.SetRestock);
		component3.upgrade = new Action(this.SetUpgrade);
		component3.video = new Action(this.SetVideo);
	}

	/// <summary>
	/// Starts a hot sell. If no goods are assigned it takes the queue head. It then refuses with a
	/// toast when nothing is assigned, when a restock is running, or when another shelf is already
	/// in HotSell. Otherwise it opens the hot-sell popup.
	/// </summary>
	private void SetHotSell()
	{
		if (this.shelfOffer.cur_goodId == -1)
		{
			MarketShelfGoodData marketShelfGoodData = this.PopSellingGoodsInQueue();
			if (marketShelfGoodData != null)
			{
				this.shelfOffer.cur_goodId = this.PopSellingGoodsInQueue().id;
			}
		}
		if (this.shelfOffer.cur_goodId == -1)
		{
			if (InfoToaster.Instance == null)
			{
				MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZShelfNoGoods"), 1.5f, false);
			}
			return;
		}
		if (this.shelfOffer.state == MarketShelfState.Restock)
		{
			if (InfoToaster.Instance == null)
			{
				MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZXRestockWait"), this.cur_GoodsConf.NameForCureentLanguage()), 1.5f, false);
			}
		}
		else
		{
			// Only the first shelf found in HotSell is checked; the current shelf passes when it
			// is that shelf.
			MarketShelfData marketShelfData = LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Find((MarketShelfData v) => v.state == MarketShelfState.HotSell);
			if (marketShelfData != null && marketShelfData.id != this.shelfId)
			{
				MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZHotTwo"), 1.5f, false);
			}
			else
			{
				MarketNotifications.RaiseClickNewOperation();
				this.cur_Hotsell = MarketHud.AddHotsell2Shelf(this.shanXingPos.gameObject);
				this.cur_Hotsell.transform.localPosition = new Vector3(-100f, -30f, -300f);
				this.cur_Hotsell.transform.localScale = Vector3.zero;
				MarketTools.TweenIn(this.cur_Hotsell, new Vector3(1.5f, 1.5f, 1f), 0.22f, null, null);
				MarketHotSellItem component = this.cur_Hotsell.GetComponent<MarketHotSellItem>();
				component.SetUp(this, MarketConfManager.instance.GetGoodDataById(this.shelfOffer.cur_goodId));
			}
		}
	}

	/// <summary>
	/// Opens the restock panel bound to this shelf; RestockFromStorage closes that panel if it is
	/// still open.
	/// </summary>
	public void SetRestock()
	{
		MarketRestockPanel marketRestockPanel = MarketHud.OpenGoodPanel();
		marketRestockPanel.shelf = this;
		MarketHud.SetCurHudCamera(marketRestockPanel.GetComponent<SVDialog>());
	}

	/// <summary>
	/// True only when a next-level config exists, the shelf is idle in NONE, no goods are assigned
	/// and the market level reaches that config's marketLevel. For example, next level needing
	/// market level 5 with the market at 4 gives false.
	/// </summary>
	public bool CanUpGrade()
	{
		bool result = false;
		if (this.shelfOffer == null)
		{
			return result;
		}
		MarketShelfLevel level = this.shelfOffer.level + 1;
		MarketShelfLevelConf nextConf = MarketConfManager.instance.GetMarketShelfLevelConf(this.shelfConf.id, level);
		if (nextConf == null)
		{
			return result;
		}
		int marketLevel = nextConf.marketLevel;
		if (this.shelfOffer.state == MarketShelfState.NONE && this.shelfOffer.cur_goodId == -1 && (int)SuperMarket.Instance.marketLevel >= marketLevel)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Opens the upgrade dialog after the level-cap and market-level checks, and starts the sixth
	/// supermarket tutorial quest if it is not complete. On confirm, rails mode upgrades for free.
	/// Otherwise the cost is charged, the state switches to Upgrade with an end time, and the menu
	/// is replaced by a progress window.
	/// </summary>
	public void SetUpgrade()
	{
		if (this.shelfOffer.level == MarketShelfLevel.LEVEL10)
		{
			MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZShelfLevelMaxTips"), 1.5f, false);
			return;
		}
		// Cost and duration below come from shelfConf, the current level's config; Upgrade
		// switches configs only when the timer ends.
		MarketShelfLevel level = this.shelfOffer.level + 1;
		MarketShelfLevelConf marketShelfLevelConf = MarketConfManager.instance.GetMarketShelfLevelConf(this.shelfConf.id, level);
		int marketLevel = marketShelfLevelConf.marketLevel;
		if ((int)SuperMarket.Instance.marketLevel < marketLevel)
		{
			MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZShelfLevelMaxTips_2"), 1.5f, false);
			return;
		}
		MarketMissionManager.instance.OnMissionProcessChanged(11, 1);
		ProtoQuest quest = SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_06");
		if (!MarketGuideManager.IsQuestCompleted(quest))
		{
			SuperMarket.Instance._quest = quest;
			LocalMonitor.cur_quest = quest;
			MarketGuideManager.StartQuest(quest);
		}
		MarketUpgradepanel upgradeDialog = MarketHud.OpenUpradePanel();
		upgradeDialog.Init(this);
		MarketHud.SetCurHudCamera(upgradeDialog.GetComponent<SVDialog>());
		upgradeDialog.onOk = delegate()
		{
			if (FTUEManager.IsOnRails())
			{
				this.shelfOffer.state = MarketShelfState.Upgrade;
				this.shelfOffer.upgradeEndTime = SVTime.CurrentUnix() + this.shelfConf.upgradeTime;
				UnityEngine.Object.Destroy(this.cur_ShanxinghuojiaUI);
				this.cur_pickWindowSpeedSeed = MarketHud.AddPickWindow2Shelf(this.shanXingPos.gameObject);
				MarketSpeedUpgrade component = this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>();
				if (FTUEManager.IsOnRails())
				{
					component.button.name = "btn-action-Upgrade";
				}
				component.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				component.transform.localPosition = new Vector3(0f, 0f, -250f);
				component.Setup(this);
				SVDialog.TweenIn(this.cur_pickWindowSpeedSeed);
				LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime = 0L;
				SVUIManager.Instance.CloseDialog(upgradeDialog.gameObject, false, false);
				EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.货架升级);
			}
			else
			{
				// Defaults apply when upgradeCostItem has fewer than two parts. "coin|500" gives
				// type "coin" and cost 500; a second part that is not an integer makes
				// Convert.ToInt32 throw.
				int cost = 1000;
				string type = "coin";
				string[] costParts = this.shelfConf.upgradeCostItem.Split(new char[]
				{
					'|'
				});
				if (costParts != null && costParts.Length > 1)
				{
					cost = Convert.ToInt32(costParts[1]);
					type = costParts[0];
				}
				SVInventory inventory = SVPlayer.Instance.GetInventory("currency");
				if (inventory.GetCount(type) < cost)
				{
					// With too little currency the dialog closes and the need-more-currency event
					// is raised with shelfConf.upgradeCost, not the parsed cost.
					SVUIManager.Instance.CloseDialog(upgradeDialog.gameObject, false, false);
					SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, this.shelfConf.upgradeCost, null, false, type);
				}
				else
				{
					int costToPay = cost;
					string consumeType = type;
					Action<int> callback = delegate(int deta)
					{
						this.shelfOffer.state = MarketShelfState.Upgrade;
						this.shelfOffer.upgradeEndTime = SVTime.CurrentUnix() + Convert.ToInt32(this.shelfConf.upgradeTime);
						// Currency is removed only inside this callback, after the state change
						// and the end-time update.
						inventory.Remove(consumeType, (long)deta, string.Empty);
						LTComm.Singleton<SuperMarketMgr>.Instance.SaveConsumeLog(ConsumeType.Upgrade, deta, 1, consumeType);
						EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.货架升级);
						if (consumeType.Equals("coin"))
						{
							GameCenter.Instance.SendPageTypeLog(2, 17.ToString(), "货架升级花费" + deta + "金币", string.Empty);
						}
						else
						{
							GameCenter.Instance.SendPageTypeLog(2, 17.ToString(), "货架升级花费" + deta + "现金", string.Empty);
						}
						UnityEngine.Object.Destroy(this.cur_ShanxinghuojiaUI);
						this.cur_pickWindowSpeedSeed = MarketHud.AddPickWindow2Shelf(this.shanXingPos.gameObject);
						MarketSpeedUpgrade component2 = this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>();
						component2.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
						component2.transform.localPosition = new Vector3(0f, 0f, -250f);
						component2.Setup(this);
						SVDialog.TweenIn(this.cur_pickWindowSpeedSeed);
						LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime = 0L;
						SVUIManager.Instance.CloseDialog(upgradeDialog.gameObject, false, false);
					};
					this.TryUpgrade(delegate()
					{
						callback.Invoke(costToPay);
					});
				}
			}
		};
		upgradeDialog.onCancle = delegate()
		{
			SVUIManager.Instance.CloseDialog(upgradeDialog.gameObject, false, false);
		};
	}

	/// <summary>
	/// Runs the callback at once, synchronously.
	/// </summary>
	public void TryUpgrade(Action callback)
	{
		callback();
	}

	public void SetVideo()
	{
	}

	/// <summary>
	/// Tap feedback: it shows progress on an open progress window and plays the first animation and
	/// first particle system of TapReactionAnimation when present. It always returns true.
	/// </summary>
	private bool OnTap()
	{
		if (this.cur_pickWindowSpeedSeed != null)
		{
			this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>().ShowProgress();
		}
		TapReactionAnimation component = base.GetComponent<TapReactionAnimation>();
		if (component != null)
		{
			if (component.animComponents.Length > 0 && component.animComponents[0] != null && component.defaultAnimation != null)
			{
				component.animComponents[0].Play(component.defaultAnimation.name);
			}
			if (component.particleSystems.Length > 0 && component.particleSystems[0] != null)
			{
				component.particleSystems[0].Play();
			}
		}
		return true;
	}

	/// <summary>
	/// Finishes a restock when its timer has run out, counting one second early: with an end time
	/// of 1000, a now of 999 already qualifies. It applies only while this shelf is in Restock,
	/// then clears the timer, sets OnSell and queues the goods record.
	/// </summary>
	public void ProcessShelfGoodData(MarketShelfGoodData good)
	{
		long now = SVTime.CurrentUnix();
		if (good.restockEndTime != 0L && now >= good.restockEndTime - 1L && this.shelfOffer.state == MarketShelfState.Restock)
		{
			good.restockEndTime = 0L;
			this.shelfOffer.state = MarketShelfState.OnSell;
			this.cur_GoodsConf = MarketConfManager.instance.GetGoodDataById(this.cur_GoodsOffer.id);
			this.PushSellingGoodsInQueue(good);
		}
	}

	/// <summary>
	/// Passes every goods record in the manager, not only this shelf's, through
	/// ProcessShelfGoodData.
	/// </summary>
	private void ProcessAllShelfGoodData()
	{
		foreach (MarketShelfGoodData good in LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas)
		{
			this.ProcessShelfGoodData(good);
		}
	}

	/// <summary>
	/// Ends hot sell and upgrade timers with the same one-second lead, setting the state back to
	/// NONE. It leaves level and config unchanged; Upgrade is what advances them.
	/// </summary>
	private void ProcessShelfData()
	{
		long now = SVTime.CurrentUnix();
		if (this.shelfOffer.hotSellEndTime != 0L && now >= this.shelfOffer.hotSellEndTime - 1L && this.shelfOffer.state == MarketShelfState.HotSell)
		{
			this.shelfOffer.hotSellEndTime = 0L;
			this.shelfOffer.state = MarketShelfState.NONE;
		}
		if (this.shelfOffer.upgradeEndTime != 0L && now >= this.shelfOffer.upgradeEndTime - 1L && this.shelfOffer.state == MarketShelfState.Upgrade)
		{
			this.shelfOffer.upgradeEndTime = 0L;
			this.shelfOffer.state = MarketShelfState.NONE;
		}
	}

	public MarketShelfState ShelfState()
	{
		return this.shelfOffer.state;
	}

	/// <summary>
	/// Returns the formatted time left and progress = 1 - secondsLeft / timeConsuming, e.g. 150
	/// seconds left of 600 gives 0.75. Once within one second of the end it returns an empty string
	/// and 1.
	/// </summary>
	public string GetRestockRemainTime(out float progress)
	{
		string result = string.Empty;
		progress = 0f;
		long now = SVTime.CurrentUnix();
		if (now < this.cur_GoodsOffer.restockEndTime - 1L)
		{
			result = SVTime.SecondsAsFormattedString((int)SVTime.SecondsUntil(this.cur_GoodsOffer.restockEndTime, false), 3, "dhms%");
			progress = 1f - (float)(this.cur_GoodsOffer.restockEndTime - SVTime.CurrentUnix()) / (float)this.cur_GoodsConf.timeConsuming;
		}
		else
		{
			progress = 1f;
		}
		return result;
	}

	/// <summary>
	/// On rails the confirm callback runs at once; otherwise the storehouse confirmation dialog
	/// decides.
	/// </summary>
	public static void Restock(MarketGoodConf good, Action conformCallback, int number)
	{
		if (FTUEManager.IsOnRails())
		{
			conformCallback();
		}
		else
		{
			StoreHouseManager.ShowStockConfirmDialog(good, conformCallback, number);
		}
	}

	public static void TryRestock(Action callback)
	{
		callback();
	}

	/// <summary>
	/// Puts the shelf on sale with stockCount items and raises the restock-end notification.
	/// RestockFromStorage calls it right after setting Restock, so that state lasts only inside
	/// that call.
	/// </summary>
	public void RestockComplete()
	{
		this.shelfOffer.state = MarketShelfState.OnSell;
		this.cur_GoodsOffer.remainNum = this.stockCount;
		if (this.cur_emptyPick != null)
		{
			this.cur_emptyPick.Close();
		}
		MarketNotifications.RaiseMarketShelfRestockEnd(this);
	}

	/// <summary>
	/// A null buyer is allowed: no sold unit is popped and rewards start from the cashier desk.
	/// </summary>
	public void SellOneGoods(MarketNpcBuyer buyer)
	{
		MarketSoldUnit soldUnit = null;
		if (buyer != null)
		{
			soldUnit = SuperMarketMgr.PopSoldQueue(buyer);
		}
		this.AddCurrencyAndShowEffect(buyer, soldUnit);
		if (MarketHud.Instance != null && MarketHud.Instance.DebugStart)
		{
			MarketHud.Instance.BuyerNum++;
		}
	}

	/// <summary>
	/// Turns one sale into rewards. A buyer with no pending sold unit yields nothing. A star NPC
	/// unit adds that star's praise, energy and coin bonuses. Rewards are produced only when
	/// showAllDoober is set. Coins go first, with a coin effect, and the sold unit is then removed
	/// from the queue; energy, when it can be added, and praise fly as doobers that add their value
	/// on arrival.
	/// </summary>
	private void AddCurrencyAndShowEffect(MarketNpcBuyer buyer, MarketSoldUnit soldUnit)
	{
		if (buyer != null && soldUnit == null)
		{
			return;
		}
		int bonusPraise = 0;
		int bonusEnergy = 0;
		int bonusCoins = 0;
		if (buyer != null && soldUnit.star != -1)
		{
			bonusPraise = MarketConfManager.instance.marketStarNpcs[soldUnit.star].addHeartValue;
			bonusEnergy = MarketConfManager.instance.marketStarNpcs[soldUnit.star].addEnergyValue;
			bonusCoins = MarketConfManager.instance.marketStarNpcs[soldUnit.star].addCoinValue;
		}
		MarketGoodConf goodConfig = this.cur_GoodsConf;
		if (soldUnit != null)
		{
			goodConfig = MarketConfManager.instance.GetGoodDataById(soldUnit.sold_goods_Id);
		}
		Transform cashierDesk = null;
		if (buyer == null)
		{
			cashierDesk = MarketPathMgr.Instance.targetPoints.Find((MarketWaypoint v) => v.Location == MarketLocation.ShouYinTai).transform;
		}
		// Two doobers when energy can be added, so praise and energy each get a slot index.
		int dooberAmount = 1;
		if (SuperMarket.CanAddEnergy())
		{
			dooberAmount = 2;
		}
		int soldAmount = (soldUnit != null) ? soldUnit.sold_goods_Amound : 1;
		if (MarketHud.showAllDoober)
		{
			// Praise = rewardPrise x amount + star bonus, then scaled. For example 3 x 2 + 4 = 10,
			// and a 20% decoration bonus gives 12.
			int GoodsPrises = goodConfig.rewardPrise * soldAmount + bonusPraise;
			this.CaculateAddition(ref GoodsPrises, ShelveAdditionType.praiseaddition, this.shelfOffer);
			Action priseAction = delegate()
			{
				// During the rails tutorial before quest 03 is complete, praise is set to the
				// threshold of praise level 2 instead of the sale's value.
				if (FTUEManager.IsOnRails() && !MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_03"))
				{
					SuperMarketMgr.AddPrise(MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(2).prise, true);
				}
				else
				{
					SuperMarketMgr.AddPrise(GoodsPrises, true);
				}
			};
			Action assetAction = delegate()
			{
				if (buyer != null)
				{
					this.DooberReward(MarketResourceType.PRISE, buyer.transform, "market_prise", GoodsPrises, dooberAmount, 0, priseAction);
				}
				else
				{
					this.DooberReward(MarketResourceType.PRISE, cashierDesk.transform, "market_prise", GoodsPrises, dooberAmount, 0, priseAction);
				}
			};
			Action energyAssetAction = null;
			if (SuperMarket.CanAddEnergy())
			{
				int addEnergy = soldAmount + bonusEnergy;
				this.CaculateAddition(ref addEnergy, ShelveAdditionType.popularityaddition, this.shelfOffer);
				Action energyAction = delegate()
				{
					SuperMarketMgr.AddEnergy(addEnergy, true);
				};
				energyAssetAction = delegate()
				{
					if (buyer != null)
					{
						this.DooberReward(MarketResourceType.ENERGY, buyer.transform, "market_energy", addEnergy, dooberAmount, 1, energyAction);
					}
					else
					{
						this.DooberReward(MarketResourceType.ENERGY, cashierDesk.transform, "market_energy", addEnergy, dooberAmount, 1, energyAction);
					}
				};
				dooberAmount = 2;
			}
			Action faddAction = delegate()
			{
				// Computed when the action runs, not when it is built: sellPrice x amount + star
				// coin bonus, then scaled.
				int income = goodConfig.sellPrice * soldAmount + bonusCoins;
				this.CaculateAddition(ref income, ShelveAdditionType.coinaddition, this.shelfOffer);
				if (buyer != null)
				{
					this.ShowDoober(buyer.walletCom.transform.position, "coin", income, null);
				}
				else
				{
					this.ShowDoober(cashierDesk.transform.position, "coin", income, null);
				}
				SuperMarketMgr.AddIncome(income);
				SuperMarketMgr.RemoveOneFromSoldQueue(soldUnit);
			};
			if (buyer != null)
			{
				// With a buyer, the wallet animation decides when the three actions run; without
				// one they run at once, coins first.
				buyer.OpenWallet(faddAction, energyAssetAction, assetAction);
			}
			else
			{
				faddAction();
				if (energyAssetAction != null)
				{
					energyAssetAction();
				}
				assetAction();
			}
		}
	}

	/// <summary>
	/// Applies percentage bonuses in place. Each matching decoration entry and then each matching
	/// cashier entry multiplies by (100 + p) / 100 with integer division. For example, 100 with +20
	/// then +10 gives 120 and then 132, and 7 with +15 gives 8. A shelf type with no decoration
	/// entry returns before the cashier bonuses too.
	/// </summary>
	public void CaculateAddition(ref int _value, ShelveAdditionType _type, MarketShelfData data)
	{
		if (!MarketConfManager.instance.marketshelveDecorateDic.ContainsKey(data.type))
		{
			return;
		}
		MarketShelveDecorateConf marketShelveDecorateConf = MarketConfManager.instance.marketshelveDecorateDic[data.type];
		for (int i = 0; i < marketShelveDecorateConf.shelveAddition.additionType.Length; i++)
		{
			if (marketShelveDecorateConf.shelveAddition.additionType[i] == _type)
			{
				_value = _value * (marketShelveDecorateConf.shelveAddition.additionValue[i] + 100) / 100;
			}
		}
		ShelveAddition addition = MarketCashier.Instance.addition;
		if (addition != null)
		{
			for (int j = 0; j < addition.additionType.Length; j++)
			{
				if (addition.additionType[j] == _type)
				{
					_value = _value * (addition.additionValue[j] + 100) / 100;
				}
			}
		}
	}

	/// <summary>
	/// Spawns five coin doobers 0.15 above the position, with pauses of 0.1, 0.3, 0.5, 0.7 and 0.9
	/// seconds. The first four grant at once without touching the inventory; only the fifth adds to
	/// the inventory, shows flying text and calls reachCallback.
	/// </summary>
	public void ShowDoober(Vector3 position, string str = "coin", int amount = 1, Action reachCallback = null)
	{
		Vector3 a = new Vector3(position.x, position.y + 0.15f, 0.5f);
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = SVUIManager.Instance.CreateSuperMarketDoober(str, amount, a, 0.5f, i, false);
			MarketDoober component = gameObject.GetComponent<MarketDoober>();
			component.transform.position = a;
			component.transform.localScale *= 0.5f;
			component.PauseTime = 0.1f + (float)i * 0.2f;
			component.DisperseOnMap = false;
			component.FlyText = false;
			component.TextColor = new Color(0.13f, 0.54f, 0.074f);
			component.EnableDooberSize = true;
			component.addInventory = false;
			component.grantImmediately = true;
			component.sysLanguage = LanguageMgr.Instance.CurLanguageType;
			component.customDesc = string.Format("+{0}{1}", amount, LanguageConfManager.Instance.GetLanguageStrByKey(str));
			if (i == 4)
			{
				component.addInventory = true;
				component.grantImmediately = false;
				component.FlyText = true;
				component.ReachOutCallback = reachCallback;
			}
			SVUIFollowTarget component2 = component.GetComponent<SVUIFollowTarget>();
			component2.enabled = false;
			// Following is disabled and Start is called by hand, so the doober keeps the position
			// set above.
			component2.Start();
		}
		SuperMarket.Instance.PlayCoinSound();
	}

	/// <summary>
	/// Spawns one reward doober that neither grants nor adds to the inventory itself; the value is
	/// applied by reachCallback when it arrives.
	/// </summary>
	public void DooberReward(MarketResourceType resorceType, Transform startPoint, string item, int amount, int doorAmount = 1, int index = 0, Action reachCallback = null)
	{
		GameObject gameObject = SVUIManager.Instance.CreateMyDoober(item, amount, new Vector3(startPoint.position.x, startPoint.position.y, 0f), 0f, false, doorAmount, index, false);
		MyDoober component = gameObject.GetComponent<MyDoober>();
		component.pauseTime = 0f;
		component.sourceTran = startPoint;
		component.enableDooberSize = true;
		component.addInventory = false;
		component.grantImmediately = false;
		component.ReachOutCallback = reachCallback;
		component.sysLanguage = LanguageMgr.Instance.CurLanguageType;
		component.customDesc = LanguageConfManager.Instance.GetLanguageStrByKey(item);
	}

	protected void SetSellingPrice()
	{
		this.cur_GoodsOffer.sellingPrice = 0;
		// Price = restockPrice x (2 + r/100), truncated, with r from 0 to 29 because the integer
		// Range excludes its maximum. For example, restockPrice 50 and r 10 give 105.
		this.cur_GoodsOffer.sellingPrice = (int)((float)UnityEngine.Random.Range(0, 30) * 0.01f * (float)this.cur_GoodsConf.restockPrice + 2f * (float)this.cur_GoodsConf.restockPrice);
	}

	/// <summary>
	/// Shows ceil(sprites x remain / total) sprites, clamped to at least 1 while stock remains. For
	/// example, 8 sprites with 3 of 10 left gives ceil(2.4) = 3, so indices 5 to 7 are shown and 0
	/// to 4 hidden.
	/// </summary>
	public void RefreshGoodsNum()
	{
		if (this.cur_GoodsOffer == null)
		{
			return;
		}
		int remainNum = this.cur_GoodsOffer.remainNum;
		int totalNum = this.cur_GoodsOffer.totalNum;
		float remainRatio = (float)remainNum / (float)totalNum;
		int count = this.allGoodSprites.Count;
		int visibleCount = Mathf.Clamp(Mathf.CeilToInt((float)this.allGoodSprites.Count * remainRatio), (remainNum == 0) ? 0 : 1, count);
		for (int i = count - visibleCount; i < count; i++)
		{
			this.allGoodSprites[i].gameObject.SetActive(true);
		}
		for (int j = 0; j < count - visibleCount; j++)
		{
			this.allGoodSprites[j].gameObject.SetActive(false);
		}
	}

	public void ReduceGoodsOneByOne(int goodsAmount)
	{
		base.StartCoroutine(this.IenuReduceGoodsOneByOne(goodsAmount));
	}

	/// <summary>
	/// Tweens the visible sprites out over about one second, waiting 1/Count seconds after each,
	/// e.g. 0.125 seconds with 8 sprites. It then sends a storage doober for the cleared amount. If
	/// the shelf leaves NONE meanwhile, it stops and no doober is sent.
	/// </summary>
	public IEnumerator IenuReduceGoodsOneByOne(int goodsAmount)
	{
		float t = 1f;
		int Count = this.allGoodSprites.Count;
		for (int i = 0; i < Count; i++)
		{
			if (this.allGoodSprites[i].gameObject.activeSelf)
			{
				if (this.shelfOffer.state != MarketShelfState.NONE)
				{
					yield break;
				}
				int k = i;
				MarketTools.TweenOut(this.allGoodSprites[k].gameObject, null).ApplyCallback(CallbackType.OnStepComplete, delegate()
				{
					this.allGoodSprites[k].gameObject.SetActive(false);
				});
				yield return new WaitForSeconds(t / (float)Count);
			}
		}
		string keyPreFix = "back_" + this.cur_GoodsConf.id.ToString();
		int amount = goodsAmount;
		Vector3 position = base.transform.position;
		object[] parms = new object[]
		{
			base.transform.position
		};
		CustomDoober<StoreItemDoober>.CreateCustomDoober(keyPreFix, amount, position, 0f, false, 1, 0, parms);
		yield break;
	}

	/// <summary>
	/// Records one purchase. A star NPC (id not -1) buys all remaining stock, e.g. 5 of 5; anyone
	/// else buys 1. It updates missions, redraws sprites with the RefreshGoodsNum formula and
	/// queues a sold unit for the buyer. On reaching zero it empties the shelf. It returns false
	/// only when no goods record is bound.
	/// </summary>
	public bool RefreshGoodsBuyAmount(MarketNpcBuyer buyer, int starNpcId = -1)
	{
		if (this.cur_GoodsOffer == null)
		{
			return false;
		}
		int soldAmount = (starNpcId != -1) ? this.cur_GoodsOffer.remainNum : 1;
		this.cur_GoodsOffer.remainNum -= soldAmount;
		// Integer division, so goods id 2031 reports mission type 2.
		int missionType = this.cur_GoodsOffer.id / 1000;
		MarketMissionManager.instance.OnMissionSellGoods(missionType, soldAmount);
		RandomMission randomMission = RandomMissionManager.instance.dailyMissionDatas.Find((RandomMission v) => v.missionType == 1);
		if (randomMission != null && randomMission.missionName == this.cur_GoodsOffer.id.ToString())
		{
			randomMission.completeNum += soldAmount;
		}
		int totalNum = this.cur_GoodsOffer.totalNum;
		float remainRatio = (float)this.cur_GoodsOffer.remainNum / (float)totalNum;
		int count = this.allGoodSprites.Count;
		int visibleCount = Mathf.Clamp(Mathf.CeilToInt((float)this.allGoodSprites.Count * remainRatio), (this.cur_GoodsOffer.remainNum == 0) ? 0 : 1, count);
		for (int i = count - visibleCount; i < count; i++)
		{
			this.allGoodSprites[i].gameObject.SetActive(true);
		}
		for (int j = 0; j < count - visibleCount; j++)
		{
			this.allGoodSprites[j].gameObject.SetActive(false);
		}
		// buyer is dereferenced here, so this path needs a real buyer.
		SuperMarketMgr.PushSoldQueue(new MarketSoldUnit(buyer.GetInstanceID(), this.cur_GoodsOffer.shelfId, this.cur_GoodsOffer.id, soldAmount, starNpcId));
		if (this.cur_GoodsOffer.remainNum == 0)
		{
			this.shelfOffer.state = MarketShelfState.NONE;
			if (this.cur_HotsellQipao != null)
			{
				UnityEngine.Object.DestroyImmediate(this.cur_HotsellQipao);
			}
			if (this.cur_HotsellEffect != null)
			{
				UnityEngine.Object.DestroyImmediate(this.cur_HotsellEffect);
			}
			this.shelfOffer.cur_goodId = -1;
		}
		return true;
	}

	/// <summary>
	/// Sellable only in OnSell or HotSell with at least one active sprite; RefreshGoodsNum keeps
	/// one visible while any stock remains.
	/// </summary>
	public bool CanSell()
	{
		return (this.shelfOffer.state == MarketShelfState.OnSell || this.shelfOffer.state == MarketShelfState.HotSell) && this.allGoodSprites.Count > 0 && this.allGoodSprites.Find((MarketShelfGoods v) => v.gameObject.activeSelf == true) != null;
	}

	/// <summary>
	/// Sets every sprite to the goods' shelf icon and sizes it to the atlas size times iconScale,
	/// e.g. 64x48 at 0.5 becomes 32x24.
	/// </summary>
	public void RefreshGoodsIcon()
	{
		for (int i = this.allGoodSprites.Count; i > 0; i--)
		{
			UISprite component = this.allGoodSprites[i - 1].GetComponent<UISprite>();
			component.spriteName = this.cur_GoodsConf.IconShelfForCurrentLanguage();
			component.transform.localScale = new Vector3((float)component.GetAtlasSprite().outer.width * this.cur_GoodsConf.iconScale, (float)component.GetAtlasSprite().outer.height * this.cur_GoodsConf.iconScale, 1f);
		}
	}

	/// <summary>
	/// Level icon name is the level number plus "b" for Drink and Freezer shelves and plus "a"
	/// otherwise, e.g. level 3 drink gives "3b".
	/// </summary>
	public void RefreshShelfState()
	{
		if (this.Kind == MarketShelfType.Drink || this.Kind == MarketShelfType.Freezer)
		{
			UISpriteExtensions.SetSprite(this.levelIcon, ((int)this.shelfOffer.level).ToString() + "b", false, true, false, null);
		}
		else
		{
			UISpriteExtensions.SetSprite(this.levelIcon, ((int)this.shelfOffer.level).ToString() + "a", false, true, false, null);
		}
	}

	/// <summary>
	/// Restock progress callback. Progress is scaled by stockCount / totalNum so a partial restock
	/// fills only part of the shelf. For example, 6 of 12 at 0.5 becomes 0.25, which with 8 sprites
	/// shows the last 2. Newly shown sprites tween in, and reaching 1 plays the completion effect
	/// and sound.
	/// </summary>
	private void ShowGoodIconOneByOne(float percent)
	{
		percent *= (float)this.stockCount * 1f / (float)this.cur_GoodsOffer.totalNum;
		int count = this.allGoodSprites.Count;
		int visibleCount = Mathf.Clamp(Mathf.CeilToInt((float)this.allGoodSprites.Count * percent), 0, count);
		for (int i = count - 1; i >= count - visibleCount; i--)
		{
			if (!this.allGoodSprites[i].gameObject.activeSelf)
			{
				this.allGoodSprites[i].gameObject.SetActive(true);
				UISprite component = this.allGoodSprites[i].GetComponent<UISprite>();
				MarketTools.TweenIn(this.allGoodSprites[i].gameObject, new Vector3((float)component.GetAtlasSprite().outer.width * this.cur_GoodsConf.iconScale, (float)component.GetAtlasSprite().outer.height * this.cur_GoodsConf.iconScale, 1f), 0.22f, null, null);
			}
		}
		if (percent >= 1f)
		{
			TapReactionBehaviour component2 = base.GetComponent<TapReactionBehaviour>();
			if (component2.existsEffect())
			{
				component2.PlayEffect();
			}
			SVSoundManager.Instance.PlaySoundEvent("sndShelfRestockComp", null);
		}
	}

	/// <summary>
	/// True when every sprite is active, including when the list is empty.
	/// </summary>
	private bool AllGoodIconShowed()
	{
		foreach (MarketShelfGoods marketShelfGoods in this.allGoodSprites)
		{
			if (!marketShelfGoods.gameObject.activeSelf)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Asks before moving the current goods to the storehouse. Button 0 and a tap outside cancel;
	/// button 1 clears. The dialog does not dismiss itself, so each path closes it and resets the
	/// HUD tween.
	/// </summary>
	public void Clearance()
	{
		if (this.shelfOffer.cur_goodId != -1)
		{
			MarketHudTween.RaiseTween(HUDTweenType.disperse, null);
			SVGenericMultifunctionDialog dialog = null;
			dialog = SVGenericMultifunctionDialog.Open(string.Empty, string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZClearanceGoods"), this.cur_GoodsConf.NameForCureentLanguage(), this.cur_GoodsConf.NameForCureentLanguage()), new string[]
			{
				LanguageConfManager.Instance.GetLanguageStrByKey("XCancel"),
				LanguageConfManager.Instance.GetLanguageStrByKey("ZXiaJia")
			});
			Action action = delegate()
			{
				SVUIManager.Instance.CloseDialog(dialog.gameObject, false, false);
				// Goods may sell out while the dialog is open, so cur_goodId is checked again
				// before clearing.
				if (this.shelfOffer.cur_goodId == -1)
				{
					MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZShelfGoodsSold"), 1.5f, false);
				}
				else
				{
					MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
					this.ClearGoodsToStorehouse();
				}
			};
			Action action2 = delegate()
			{
				SVUIManager.Instance.CloseDialog(dialog.gameObject, false, false);
				MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
			};
			dialog.DismissOnAnyButton = false;
			dialog.DismissOnFocusOutside = false;
			dialog.SetButtonCallbacks(new Action[]
			{
				action2,
				action
			});
			MarketHud.SetCurHudCamera(dialog.GetComponent<SVDialog>());
			if (action2 != null)
			{
				dialog.SetOutOfBoundsCallback(action2);
			}
			dialog.SetCloseCallback(delegate()
			{
				MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
			});
		}
		else
		{
			MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZShelfGoodsSold"), 1.5f, false);
		}
	}

	/// <summary>
	/// Tutorial clear. It removes the progress window, then either finishes a running upgrade at
	/// once, or pays sellPrice x remaining coins straight into the currency inventory and empties
	/// the shelf.
	/// </summary>
	public void FTUEClearGoods()
	{
		if (this.cur_pickWindowSpeedSeed != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_pickWindowSpeedSeed);
		}
		if (this.shelfOffer.state == MarketShelfState.Upgrade)
		{
			this.Upgrade();
		}
		else if (this.cur_GoodsConf != null && this.cur_GoodsOffer != null)
		{
			int goodsValue = this.cur_GoodsConf.sellPrice * this.cur_GoodsOffer.remainNum;
			InventoryHelper.Currency.Add("coin", (long)goodsValue, string.Empty, false);
			this.shelfOffer.state = MarketShelfState.NONE;
			if (this.cur_HotsellQipao != null)
			{
				UnityEngine.Object.DestroyImmediate(this.cur_HotsellQipao);
			}
			if (this.cur_HotsellEffect != null)
			{
				UnityEngine.Object.DestroyImmediate(this.cur_HotsellEffect);
			}
			this.cur_GoodsOffer.sellingPrice = 0;
			this.shelfOffer.cur_goodId = -1;
			this.cur_GoodsOffer.remainNum = 0;
			this.RefreshGoodsNum();
		}
	}

	private void DirecltClearGoods()
	{
		// Clears at 70% of the price rounded up per item: price 15 gives ceil(10.5) = 11, and 4
		// left gives 44 coins.
		int clearPrice = Mathf.CeilToInt((float)this.cur_GoodsConf.sellPrice * 0.7f);
		int income = clearPrice * this.cur_GoodsOffer.remainNum;
		Transform transform = MarketPathMgr.Instance.targetPoints.Find((MarketWaypoint v) => v.Location == MarketLocation.ShouYinTai).transform;
		this.ShowDoober(transform.transform.position, "coin", income, null);
		SuperMarketMgr.AddIncome(income);
		this.shelfOffer.state = MarketShelfState.NONE;
		if (this.cur_HotsellQipao != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_HotsellQipao);
		}
		if (this.cur_HotsellEffect != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_HotsellEffect);
		}
		this.cur_GoodsOffer.sellingPrice = 0;
		this.shelfOffer.cur_goodId = -1;
		this.cur_GoodsOffer.remainNum = 0;
		this.RefreshGoodsNum();
	}

	/// <summary>
	/// Both properties read shelfOffer directly and need a bound record.
	/// </summary>
	public MarketShelfLevel Level
	{
		get
		{
			return this.shelfOffer.level;
		}
	}

	public MarketShelfType Kind
	{
		get
		{
			return (MarketShelfType)this.shelfOffer.kind;
		}
	}

	/// <summary>
	/// Moves the remaining goods to the storehouse. If it is full, the shelf is left unchanged and
	/// the expand panel opens. The state is set to NONE before the coroutine starts because the
	/// coroutine stops when the state is anything else.
	/// </summary>
	private void ClearGoodsToStorehouse()
	{
		if (!StoreHouseManager.RaiseClearGoods(this, this.cur_GoodsConf, this.cur_GoodsOffer))
		{
			MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ClearShelfStorehouseFull"), 1.5f, false);
			StoreHouseManager.ShowStoreHouseExpandPanel();
			return;
		}
		this.shelfOffer.state = MarketShelfState.NONE;
		if (this.cur_HotsellQipao != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_HotsellQipao);
		}
		if (this.cur_HotsellEffect != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_HotsellEffect);
		}
		this.cur_GoodsOffer.sellingPrice = 0;
		this.shelfOffer.cur_goodId = -1;
		int clearedAmount = this.cur_GoodsOffer.remainNum;
		this.cur_GoodsOffer.remainNum = 0;
		this.ReduceGoodsOneByOne(clearedAmount);
	}

	/// <summary>
	/// Restocks from storage. The timer is shortened by the skill rate, e.g. 600 seconds at 25%
	/// gives 450. The progress window is created while the state is still Restock, so it gets the
	/// fill callback. RestockComplete then puts the shelf straight on sale with count items before
	/// the user data is saved.
	/// </summary>
	internal void RestockFromStorage(MarketGoodConf cur_conf, MarketShelfGoodData cur_offer, int count)
	{
		this.stockCount = count;
		EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.超市上货);
		this.shelfOffer.state = MarketShelfState.Restock;
		int rate = MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian);
		cur_offer.restockEndTime = SVTime.CurrentUnix() + Convert.ToInt32((float)cur_conf.timeConsuming * (1f - (float)rate / 100f));
		this.cur_GoodsOffer = cur_offer;
		this.cur_GoodsConf = MarketConfManager.instance.GetGoodDataById(cur_offer.id);
		this.shelfOffer.cur_goodId = cur_offer.id;
		this.RefreshGoodsIcon();
		if (MarketRestockPanel.Instance != null)
		{
			SVUIManager.Instance.CloseDialog(MarketRestockPanel.Instance.gameObject, false, false);
		}
		if (this.cur_emptyPick != null)
		{
			UnityEngine.Object.DestroyImmediate(this.cur_emptyPick.gameObject);
		}
		this.ShowRestockProgress();
		this.RestockComplete();
		if (this.cur_pickWindowSpeedSeed != null)
		{
			this.cur_pickWindowSpeedSeed.GetComponent<MarketSpeedUpgrade>().ShowUpgradeProgressEffect();
		}
		SVGameManager.Instance.SaveUserBlob(true, false);
	}

	/// <summary>
	/// Returns the last goods in the list that has storage, or null when none has any.
	/// </summary>
	public MarketGoodConf GetGoodsHaveStorage()
	{
		MarketGoodConf result = null;
		if (this.goods != null && this.goods.Count > 0)
		{
			for (int i = 0; i < this.goods.Count; i++)
			{
				if (StoreHouseManager.IsHaveStorage(this.goods[i]))
				{
					result = this.goods[i];
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Sets each allowed goods record's totalNum to the config's restockNum. The lookup uses
	/// shelfConf.id as the shelf key, and goods without a record are skipped.
	/// </summary>
	public void InitShelfGoodsDatas()
	{
		if (this.goods != null && this.goods.Count > 0)
		{
			for (int i = 0; i < this.goods.Count; i++)
			{
				MarketShelfGoodData goodData2ShelfData = SuperMarketMgr.GetGoodData2ShelfData(this.goods[i].id, this.shelfConf.id);
				if (goodData2ShelfData != null)
				{
					goodData2ShelfData.totalNum = this.shelfConf.restockNum;
				}
			}
		}
	}
}
