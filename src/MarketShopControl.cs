/*
 * Runs one shop building in the market scene. On Start it finds this shop's MarketShopData by
 * ShopID, looking in the player's own list or, in visit mode, the visited player's list, and
 * creates the data if none exists. It then sets the building model, the collider, the lock and the
 * effects from the current config's star. Each frame, once the shop is open and outputTime seconds
 * of server time have passed since outputStartTime, it spawns one reward bubble. Upgrade events
 * arrive through MarketNotifications.MarketShopUpGrade and are filtered by shop id. One second
 * later the visuals refresh and the upgrade panel may reopen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using AlnoLor;

public class MarketShopControl : MonoBehaviour
{
	/// <summary>
	/// Every shop sets this in its own Awake, so with several shops in a scene it points at
	/// whichever one woke last.
	/// </summary>
	public static MarketShopControl Instance;
	//商铺编号 和 类型 用于关联数据表
	//若供其他类继承 需设置 virtual 可覆盖属性
	[CNName("商铺ID")]
	public int ShopID;
	[CNName("商铺类型")]
	public ShopCategory shopCategory;
	
	public MarketShopData ShopData;

	public GameObject bubblePrefab;
	public GameObject bubbleContainer;
	public Vector3[] containerPos;
	public Transform root;
	public GameObject Lock;
	
	public SVDialog ShopBuildDialog;
	public SVDialog ShopUpGradeDialog;
	
	/// <summary>
	/// Converts the child models' local position and scale into collider space: 0.8 of root's x
	/// scale, or 1 when root is unset.
	/// </summary>
	private float rootScale = 1;
	
	public GameObject build_lv_1;
	public GameObject build_lv_2;
	public GameObject build_lv_3;
	
	public int WorkCount;
	public int CoinAddition;
	public int PointAddition;
	public int AllTime;
	
	private BoxCollider boxCollider;
	private Animation anim;
	
	public MarketWaypoint shopPoint;
	public MarketWaypoint endPoint;

	public GameObject openEffect;
	public GameObject[] Openlight;
    public ParticleSystem ParticleEffect;
	
	private string unlockAniName = string.Empty;
	
	// 領取獎勵剩餘時間
	[CNName("领取奖励剩余时间")]
	public long rewardRemainTime = 0;
	/// <summary>
	/// While this is false, an unlocked shop shows build_lv_1 whatever its star.
	/// </summary>
	private bool shopTransform = false; //是否有外观
	
	[HideInInspector]
	public bool bubbleReward = false;

	/// <summary>
	/// Length of the unlock clip, set by PlayUnlockAnim; ait waits this long plus one second before
	/// reopening the panel.
	/// </summary>
	private float UnlockTime;
	private string animName = "generic_tap_react_01";
	private float animTime = 1;
	
	/// <summary>
	/// OnClick shows the unlock toaster instead of the panel while curPriseLevel is below this.
	/// </summary>
	private int shopUnlockLevel = 7;
	private string PriceUnlockNeddTip = "PriceUnlockNeedTip";
	
	void Awake ()
	{
		Instance = this;
		// Runs in Awake, before init in Start, so the reset lands on the shared data before init
		// looks it up.
		CheckFtueQuest ();
	}

	// Use this for initialization
	void Start ()
	{
		init ();
		updateMsg ();
		MarketNotifications.MarketShopUpGrade += MarketShopUpGradeCallback;

		StartCoroutine (CheckServerTime ());
	}

	IEnumerator CheckServerTime ()
	{
		// Yields one frame at a time until the manager's GetServerTime handler sets the flag.
		while (!MarketShopsManager.Instance.gotServerTime) {
			yield return null;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A missing or level-0 shop never produces bubbles.
		if (ShopData == null)
			return;
		if (ShopData.curLevel.Equals (0))
			return;

		//每次都判斷等級關係  獎勵開始時以server時間為主
		if (ShopData.state == (int)ShopStatus.Opended
		    && (SVTime.ServerTimeUnix () - ShopData.outputStartTime >= ShopData.CurShopConf.outputTime) && !bubbleReward && !MarketHud.isVisitMode) {
			// Set before spawning so only one bubble exists at a time. Only the bubble's callback
			// clears it, and that callback also restarts the output timer. Example: with
			// outputTime 600 and outputStartTime 1000, the bubble appears at server time 1600.
			bubbleReward = true;
			GameObject bubble = NGUITools.AddChild (bubbleContainer, bubblePrefab);
			MarketShopBubble shopBubble = bubble.GetComponent<MarketShopBubble> ();
			if (shopBubble != null) {
				shopBubble.init (this, ShopData, () => {
					bubbleReward = false;
					setOutputStartTime ();
				});
			}
		}
	}

	void OnDestroy ()
	{
		MarketNotifications.MarketShopUpGrade -= MarketShopUpGradeCallback;
	}

	//初始化
	private void init ()
	{
		//设置事件转发目标
		UIForwardEvents uiFe = GetComponent<UIForwardEvents> ();
		// Fills only a missing target, so a target set in the inspector is kept.
		if (uiFe != null && uiFe.target == null) {
			uiFe.target = MarketDragBg.instance.gameObject;
		}
		if (anim == null)
			anim = gameObject.GetComponent<Animation> ();
		//数据初始化 
		if (!MarketHud.isVisitMode) {
			// Own shops come from shopDatas and visited shops from someoneShopDatas; a missing
			// entry is created with this shop's category.
			ShopData = LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Find (v => v.id == ShopID);
			if (ShopData == null) {           
				ShopData = SuperMarketMgr.AddShopData (ShopID, (int)shopCategory);
			}
		} else {
			ShopData = LTComm.Singleton<SuperMarketMgr>.Instance.someoneShopDatas.Find (v => v.id == ShopID);
			if (ShopData == null) {          
				ShopData = SuperMarketMgr.AddShopData (ShopID, (int)shopCategory);
			}
		}
		if (ShopData != null && ShopData.curLevel > 0) {
			// Any level above zero counts as open, whatever state was stored.
			ShopData.state = (int)ShopStatus.Opended;
		}
	}
	
	void OnClick ()
	{	
		// The tap animation plays before any guard, so it also plays in visit or edit mode and
		// while an employee is shown.
		playAnim ();

		//员工在的时候 商铺只显示动画
		if (EmployeeManager.Instance != null && EmployeeManager.Instance.Employeeobj != null) {
			return;
		}

		if (SuperMarket.Instance.curDecorateMode == MarketDecorateMode.MoveObj) {
			return;
		}
		if(MarketDecorationSetting.Instance.isEditor.Value || MarketHud.isVisitMode) return;
		// Example: at curPriseLevel 6 only the toaster for level 7 shows; from 7 upward the panel
		// opens.
		if(LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < shopUnlockLevel)
		{
			ToasterHelper.ShowUnockInfoToaster(shopUnlockLevel,1.5f);
		}
		else{
			OpenUpGradePanel ();
			OnTap ();
		}
		
	}

	public virtual void OnPress (bool isPressed)
	{
		if (isPressed) {
			playAnim ();
		}
	}

    /// <summary>
    /// Plays the upgrade sound and, when assigned, the particle system together with its children.
    /// </summary>
    private void PlayYanhuoEffect()
    {
        SVSoundManager.Instance.PlaySoundEvent("starNpcUpgrade", null);
        if (ParticleEffect != null)
        {
            ParticleEffect.Play(true);
        }
    }
	
	/// <summary>
	/// Same as the last branch of OnClick, but with no mode or level checks.
	/// </summary>
	private void OnShop ()
	{
		OpenUpGradePanel ();
		OnTap ();
	}
	
	//设置当次奖励结束时间  默认化
	private void setNextOutputTime ()
	{
		// Example: at server time 5000 with outputTime 600, the end time becomes 5600.
		ShopData.outputEndTime = SVTime.ServerTimeUnix () + ShopData.CurShopConf.outputTime;
	}

	private void setOutputStartTime ()
	{
		ShopData.outputStartTime = SVTime.ServerTimeUnix ();
	}
	//根据时间跨度 计算获得利润
	public List<Currency.Item> GetShopOutput ()
	{
		//下线前不领取利润 上线时统一计算上线间利润
		long totalSec = SVTime.ServerTimeUnix () - ShopData.outputStartTime;
		// Elapsed time is capped at two hours. Example: outputTime 600 and 10000 seconds elapsed
		// give 7200, so count is 12. Under one full period, an empty list is returned.
		int rewardTime = (int)totalSec;
		if (rewardTime > 2 * 3600) {
			//进行设置	超过两小时 使获取的利润为两小时所得
			rewardTime = 2 * 3600;
		}
		int count = rewardTime / ShopData.CurShopConf.outputTime;
		List<Currency.Item> rewardList = new List<Currency.Item> ();
		
		if (count > 0) {
			float FGold = 0;
			float FTime = 0;
			//将利润计算放在商铺
			for (int i = 0; i < WorkCount * AllTime; i++) {
				FGold = FGold + ShopData.CurShopConf.currency;
				//yanjiu点是按照几率随机出现的
				int PR = UnityEngine.Random.Range (0, 100);
				if (PR < ShopData.CurShopConf.probability) {
					FTime += ShopData.CurShopConf.yanJiuDianCount;
				}
			}
		LtLog.Info ("game", "FGold   " + FGold + "   " + CoinAddition);
			// Percentage bonus, rounded up. Example: FGold 500 with CoinAddition 150 gives 750.
			// WorkCount is zeroed next, so these rolls are not counted again on a later call.
			int rewardCoin = Mathf.CeilToInt (FGold * CoinAddition / 100);
			int rewardYJDian = Mathf.CeilToInt (FTime * PointAddition / 100);
			
			WorkCount = 0;
			
			// Adds one base payout and one probability roll per elapsed output period.
			for (int j = 0; j < count; ++j) {
				//计算两小时获得收益像策划确认过了
				rewardCoin += ShopData.CurShopConf.currency;
				
				//yanjiu点是按照几率随机出现的
				int PR = UnityEngine.Random.Range (0, 100);
				if (PR < ShopData.CurShopConf.probability) {
					rewardYJDian += ShopData.CurShopConf.yanJiuDianCount;
				}
			}
			FmRequest.Send (657780u);
			if (rewardCoin > 0) {
				// Items are built from "key,amount" strings and added only when positive.
				rewardList.Add (new Currency.Item ("coin," + rewardCoin));
			}
			if (rewardYJDian > 0) {
				rewardList.Add (new Currency.Item (MarketConfManager.instance.GetYanJiuDianConf (ShopData.CurShopConf.yanJiuDian).id + "," + rewardYJDian));
			}
		}
		return rewardList;
	}
	private void updateMsg ()
	{
		//设置村庄缩放参数
		if (root != null)
			rootScale = root.localScale.x * 0.8f;
		
		if (boxCollider == null)
			boxCollider = GetComponent<BoxCollider> ();
		
		// Star 0 is the locked look: Lock is shown, the level-1 model is used, and the lights and
		// open effect are hidden.
		if (ShopData.CurShopConf.star.Equals (0)) {
			if (Lock != null) {
				Lock.SetActive (true);
			}
			build_lv_1.SetActive (true);
			build_lv_2.SetActive (false);
			build_lv_3.SetActive (false);
			setBoxCollider (boxCollider, build_lv_1, rootScale);
			
			foreach (GameObject ol in Openlight) {
				ol.SetActive (false);
			}
			setOpenEffect (false);
		} else {
			if (Openlight.Length > 0) {
				for (int k = 0; k < Openlight.Length; k++) {
					Openlight [k].SetActive (false);
				}
			}
			if (Lock != null) {
				Lock.SetActive (false);
			}
			//解锁之后 等级为0时 默认没有外观Prefab
			if (shopTransform) {
				if (ShopData.CurShopConf.star.Equals (1)) {
					build_lv_1.SetActive (true);
					build_lv_2.SetActive (false);
					build_lv_3.SetActive (false);
					setBoxCollider (boxCollider, build_lv_1, rootScale);
				} else if (ShopData.CurShopConf.star.Equals (2)) {
					build_lv_1.SetActive (false);
					build_lv_2.SetActive (true);
					build_lv_3.SetActive (false);
					setBoxCollider (boxCollider, build_lv_2, rootScale);
				} else {
					build_lv_1.SetActive (false);
					build_lv_2.SetActive (false);
					build_lv_3.SetActive (true);
					setBoxCollider (boxCollider, build_lv_3, rootScale);
				}
			} else {
				build_lv_1.SetActive (true);
				build_lv_2.SetActive (false);
				build_lv_3.SetActive (false);
				setBoxCollider (boxCollider, build_lv_1, rootScale);
			}
		
			setOpenEffect (true);

		}
	}

	/// <summary>
	/// Fits the collider to the chosen model. Example: a model at local (100,50) with rootScale 0.8
	/// gives center (80,40,depth). The size is the model's x/y scale times 0.8, with depth 1.
	/// </summary>
	private void setBoxCollider (BoxCollider collider, GameObject obj, float scale, int depth = 0)
	{
		if (collider != null && obj != null) {
			collider.center = new Vector3 (obj.transform.localPosition.x * scale
                                  , obj.transform.localPosition.y * scale, depth);
			collider.size = new Vector3 (obj.transform.localScale.x * scale
			                             , obj.transform.localScale.y * scale, 1);
		}
	}

	private void PlayUnlockAnim ()
	{
		if (anim != null) {
			// Gathers clip names in the Animation's iteration order and plays the second one once;
			// at least two clips are needed.
			string[] animNames = new string[anim.GetClipCount ()];          // store clip names
			int i = 0;
			foreach (AnimationState state in anim) {
				animNames [i++] = state.name; 
			}
			if (animNames.Length > 1 && animNames [1] != string.Empty) {
				UnlockTime = anim.GetClip (animNames [1]).length;
				anim.Play (animNames [1]);
				anim [animNames [1]].wrapMode = WrapMode.Once;
				// The done effect is scheduled by name one second after the clip starts, whatever
				// the clip's length.
				Invoke ("PlayDoneEffect", 1f);
			}
		}
	}
	//解去后的Effect特效
	public void PlayDoneEffect ()
	{
		// The effect is put on the UI layer, offset, and its scale multiplied by 500.
		GameObject unlockDoneEffect = SVParticleEffectManager.Instance.Play (transform, MarketHud.Instance.upgradeSpeedEffect2, Vector3.zero);
		unlockDoneEffect.layer = LayerMask.NameToLayer ("UI");
		unlockDoneEffect.transform.localPosition = new Vector3 (-200, 150, 0);
		unlockDoneEffect.transform.localScale *= 500;
	}

	void playAnim ()
	{
		if (anim != null) {
			anim.Play (animName);
			anim [animName].wrapMode = WrapMode.Once;
		}
	}
	
	/// <summary>
	/// Range with ints excludes its max, so the +1 makes star×20 reachable. Example: star 2 gives
	/// 20–40; with no data the result is 0.
	/// </summary>
	public int BuyerIncome ()
	{
		int income = 0;
		if (ShopData != null) {
			income = UnityEngine.Random.Range (ShopData.CurShopConf.star * 10, ShopData.CurShopConf.star * 20 + 1);
		}
		return income;
		
	}
	
	IEnumerator ait (MarketShopData data, JzUpgradeType type)
	{
		// Waits one second before acting; the body reads ShopData rather than the data argument.
		yield return new WaitForSeconds (1);
		//Toaster
		string shopName = LanguageConfManager.Instance.GetLanguageStrByKey (ShopData.CurShopConf.name);
		if (type == JzUpgradeType.Unlock) {
			// Unlocking restarts the output timer, marks the shop open and refreshes the visuals
			// before playing the unlock clip.
			setOutputStartTime ();
			ShopData.state = (int)ShopStatus.Opended;
			updateMsg ();
			PlayUnlockAnim ();
			//显示Toaster
			MarketTools.ShowMarketToaster (string.Format (LanguageConfManager.Instance.GetLanguageStrByKey ("ShopUnlockTips"), shopName), 1.5f);
			//商铺解锁信息显示
            if(!FTUEManager.IsOnRails()
                && MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_Shops"))
            {
                // The panel reopens only off the FTUE rails and after the shops quest is done;
                // otherwise the market mask is lowered.
                Invoke("OpenUpGradePanel", UnlockTime + 1f);
            }
            else
            {
                MarketNotifications.RaiseMarketMask(false);
            }
		} else {
			//Star Toaster
			if(type == JzUpgradeType.Star)
			{
				MarketTools.ShowMarketToaster (string.Format (LanguageConfManager.Instance.GetLanguageStrByKey ("StarLevelUpTips"), shopName), 1.5f);
			}
			updateMsg();
			playAnim ();

			// Only a star change reopens the panel, after animTime + 1 = 2 seconds; a plain
			// upgrade just refreshes and plays the tap clip.
			if(type == JzUpgradeType.Star)
			{
				Invoke ("OpenUpGradePanel", animTime + 1);
			}
		}
	}
	
	private void ShopsMissionProcessChanged (MarketShopData data)
	{
		if (data == null)
			return;
		MarketMissionManager.instance.OnMissionShopsLevelUp ((ShopCategory)data.category, data.curLevel);
	}

	/// <summary>
	/// Every shop in the scene receives every upgrade event, so the id check keeps the logging and
	/// mission counting to the upgraded shop.
	/// </summary>
	private void MarketShopUpGradeCallback (MarketShopData data, JzUpgradeType type)
	{
		if (data.id.Equals (ShopData.id)) {
			GameCenter.Instance.SendPageTypeLog (2, ((int)PageType.MarketShopBuild).ToString (), string.Format ("商铺:{0} 等级:{1}", LanguageConfManager.Instance.GetStrByLanguage (ShopData.CurShopConf.name, SystemLanguage.Chinese), ShopData.curLevel), string.Empty);
			ShopsMissionProcessChanged (ShopData);
			RandomMission dayMission = RandomMissionManager.instance.dailyMissionDatas.Find (v => v.missionType == (int)QuestType.SuperMarketUpgradeShops);
			if (dayMission != null) {
				// Increments the daily mission counter directly on the found mission data.
				dayMission.completeNum++;
			}
			StartCoroutine (ait (data, type));
		}
	}

	/// <summary>
	/// Also called by name through Invoke in ait, so renaming it would silently stop the delayed
	/// reopen.
	/// </summary>
	private void OpenUpGradePanel ()
	{
		if (MarketHud.Instance != null) {
			MarketHud.Instance.OpenJzPanel <MarketShopData> (MarketJzCategory.Shop, ShopData);
		}
	}

	/// <summary>
	/// Plays the first animation component's default clip and the first particle system when
	/// present; it always returns true.
	/// </summary>
	private bool OnTap ()
	{
		TapReactionAnimation tapAnim = this.GetComponent<TapReactionAnimation> ();
		if (tapAnim != null) {
			if (tapAnim.animComponents.Length > 0 && tapAnim.animComponents [0] != null
                && tapAnim.defaultAnimation != null) {
				tapAnim.animComponents [0].Play (tapAnim.defaultAnimation.name);
			}
			
			if (tapAnim.particleSystems.Length > 0 && tapAnim.particleSystems [0] != null) {
				tapAnim.particleSystems [0].Play ();
			}
		}

		return true;
	}
	
	private void setOpenEffect (bool open)
	{
		if (openEffect != null) {
			openEffect.SetActive (open);
		}
	}

	// 設定BubbleContainer位置
	private void setBubblePos ()
	{
		// Acts only when exactly three positions are set, and then uses the first one for any star
		// of 1 or more.
		if (containerPos != null && containerPos.Length == 3) {

			if (ShopData.CurShopConf.star >= 1) {
				bubbleContainer.transform.localPosition = containerPos [0];
			}
			
		}
	}
	
	private void CheckFtueQuest ()
	{
		// Until the FTUE shops quest is complete, each Awake resets this shop's entry in the
		// player's own list, even in visit mode.
		if (!MarketGuideManager.IsQuestCompleted ("QST_FTUE_SuperMarket_Shops")) {
			ShopData = LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Find (v => v.id == ShopID);
			if (ShopData != null) {
				ShopData.Reset ();
			}
		}
	}
}
