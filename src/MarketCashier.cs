/*
 * Runs the supermarket checkout counter. It spawns the player-styled cashier model under
 * cashierParent and loops it between an idle and a show animation. It shows occasional speech
 * bubbles through the static Instance and runs a checkout progress bar with a seconds countdown.
 * Outside visit mode it also adds a change button that, while decoration editing is on, switches
 * the counter's decoration, paid from owned stock or currency. CashierType in SuperMarketMgr holds
 * the chosen decoration, which Awake applies to the sprite and addition. timeTick is shared:
 * Update uses it to hide the bubble, and the ChangeAnimState coroutine uses it to time animation
 * phases.
 */
using UnityEngine;
using System.Collections;
using System;

public class MarketCashier : MonoBehaviour {
    public string cashierSuit = "2201,2301,894,804";
    public Transform cashierParent;
    public AnimState animState;
    float timeTick;
    public float intervalTime = 20f;
    /// <summary>
    /// Seconds the checkout slider takes to fill; ShowSellTimer overwrites it with
    /// MarketConst.CashierTime.
    /// </summary>
    private float sellTimes = 4f;
	private float timeTest = 6.0f;
    /// <summary>
    /// Whole seconds shown by the countdown label, reset by ShowSellTimer.
    /// </summary>
    int cashierTime = 4;
    public GameObject AnimGo;
    public static MarketCashier Instance;
	public GameObject BubbleGo;
	public UILabel tip;
	public UISprite bg;
    public UISlider sellTimer;
	public UILabel timer_label;

    Animation cashierAnim;
    string idleAnim = "idle_char";
    string showAnim = "idle_char";

    [NonSerialized]
    public ShelveAddition addition;
    [NonSerialized]
    public GameObject change;

	void Awake()
	{
        // Instance is set only outside visit mode, so the static ShowTip depends on a non-visit
        // cashier having awoken.
        if(!MarketHud.isVisitMode)
        {
		    Instance = this;
        }
        // A CashierType of zero keeps the prefab's sprite; any other value is a key into the
        // decoration table, whose first component names the sprite.
        if (LTComm.Singleton<SuperMarketMgr>.Instance.CashierType != 0)
        {
            MarketShelveDecorateConf conf = MarketConfManager.instance.marketshelveDecorateDic[LTComm.Singleton<SuperMarketMgr>.Instance.CashierType];
            transform.Find("Sprite").GetComponent<UISprite>().spriteName = conf.components[0];
            this.addition = conf.shelveAddition;
        }

        Vector3 localPos = timer_label.transform.localPosition;
        localPos.z = -50f;
        timer_label.transform.localPosition = localPos;
	}

	// Use this for initialization
	void Start () {
        LoadCashier();

        // Visit mode stops here, so neither the suit-change subscription nor the change button is
        // created.
        if (MarketHud.isVisitMode)
        {
            return;
        }

        //Suit换装
        LTCharactor.OnChangeSuitEvt += OnChangeSuitEvtCallback;

        change = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("prefab_res/Resources/supermarket/change"));
        change.transform.localPosition = new Vector3(0f, 150f, -100f);
        change.SetActive(false);

        // Click flow: take one owned copy of the selected decoration, and if SubNum reports none,
        // charge conf.cost instead; if the balance is short, raise the need-more-currency prompt
        // and leave everything unchanged.
        change.GetComponent<UIEventListener>().onClick +=(GameObject go) =>
            {
                 MarketShelveDecorateConf conf = MarketDecorationSetting.Instance.m_tShelveDecorateConf;
                 MarketShelveNumData numData = LTComm.Singleton<SuperMarketMgr>.Instance.GetShelfDecorateNumData(conf.id);
                 bool bCheck = numData.SubNum();
                 if (!bCheck)
                 {
                     string currencyKey = conf.cost.key;
                     int currencyAmount = conf.cost.amount;
                     if (InventoryHelper.Currency.GetCount(currencyKey) >= currencyAmount)
                     {
                         InventoryHelper.Currency.Remove(currencyKey, currencyAmount);
                         LTComm.Singleton<SuperMarketMgr>.Instance.CountForDecorate(currencyKey, currencyAmount);
                     }
                     else
                     {
                         SVGame.SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, conf.cost.amount, null, false, conf.cost.key);
                         return;
                     }
                 }

                 // Hides the button, then gives one copy back to the decoration being replaced;
                 // the null check covers a replaced type with no count record.
                 go.SetActive(false);

                 MarketShelveNumData data = LTComm.Singleton<SuperMarketMgr>.Instance.GetShelfDecorateNumData(LTComm.Singleton<SuperMarketMgr>.Instance.CashierType);
                 if (data != null)
                 {
                     data.AddNum();
                 }

                 // The new type and addition apply at once, but the sprite swap waits for the
                 // 1.5-second progress bar, and the callback reads CashierType only when it fires.
                 LTComm.Singleton<SuperMarketMgr>.Instance.CashierType = MarketDecorationSetting.Instance.m_tShelveDecorateConf.id;
                 var dic = MarketConfManager.instance.marketshelveDecorateDic;
                 addition = conf.shelveAddition;
                 GameProgressBar gameProgressBar = GameProgressBar.CreateGameProgressBar();
                 gameProgressBar.transform.SetParent(transform, false);
                 gameProgressBar.transform.localPosition = new Vector3(0f, 150f, -100f);
                 gameProgressBar.Init(1.5f, () =>
                     {
                         transform.Find("Sprite").GetComponent<UISprite>().spriteName = dic[LTComm.Singleton<SuperMarketMgr>.Instance.CashierType].components[0];
                     });
             };
        MarketDecorationSetting.Instance.isEditor.OnChanged += SetChangeActive;
	}

    /// <summary>
    /// The first SetActive is overridden by the second; the button shows only while editing with a
    /// kind-6 decoration selected that differs from the current cashier type.
    /// </summary>
    private void SetChangeActive(bool oldactive, bool newactive)
    {
        change.SetActive(newactive);
        MarketShelveDecorateConf conf = MarketDecorationSetting.Instance.m_tShelveDecorateConf;
        change.SetActive(newactive && conf != null && conf.kind == 6 && conf.id != LTComm.Singleton<SuperMarketMgr>.Instance.CashierType);
    }

    void OnChangeSuitEvtCallback()
    {
        LoadCashier();
    }

	// Update is called once per frame
	void Update () {
	    // Counts timeTick down and hides the bubble once it reaches zero; the animation coroutine
	    // also decrements and resets this same field.
	    if (timeTick > 0)
	    {
	        timeTick -= Time.deltaTime;
	    }
	    else
		{
			BubbleGo.SetActive(false);
		}
	}

	public static void ShowTip(NpcBubbleType npcType, NpcBubbleKey key)
	{
        // Range(0, 100) yields 0 to 99, so only 0 to 29 pass: about 30% of calls show a bubble,
        // for 3 seconds.
        int random = UnityEngine.Random.Range(0, 100);
        if (random >= 30)
        {
            return;
        }

		Instance.timeTick = 3f;
		Instance.BubbleGo.SetActive(true);
		// Content holds '|'-separated translations: index 0 simplified Chinese, 1 traditional, 2
		// the default, 3 Japanese, 4 Korean. A language whose index is missing falls back to index
		// 2; for example, "a|b|c" under Korean has 3 parts, fails the > 4 check, and shows "c".
		string temp = MarketConfManager.instance.GetBubbleContent(npcType, key);

		if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
		{
			temp = temp.Split('|')[0];
		}
		else if(GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && temp.Split('|').Length > 3)
		{
			temp = temp.Split('|')[3];
		}
		else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && temp.Split('|').Length > 4)
		{
			temp = temp.Split('|')[4];
		}
		else if((GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional) && temp.Split('|').Length > 1)
		{
			temp = temp.Split('|')[1];
		}
		else
		{
			temp = temp.Split('|')[2];
		}

		Instance.tip.text = temp;
		// Scales the background to the label's measured size plus 20 by 10 padding; a 100x30 label
		// gives a 120x40 scale.
		Vector3 temp1 = Instance.bg.transform.localScale;
		Vector2 size = MarketTools.GetUILabelSize(Instance.tip);
		temp1.x = size.x + 20f;
		temp1.y = size.y + 10f;
		Instance.bg.transform.localScale = temp1;
        Instance.tip.transform.localPosition = new Vector3(0f, 198f, -100f);
	}

    void LoadCashier()
    {
        // Clears the previous cashier so a suit change replaces the model instead of adding a
        // second one.
        for (int i = 0; i < cashierParent.childCount; i++)
        {
            Destroy(cashierParent.GetChild(i).gameObject);
        }
        // Gender comes from PlayerPrefs, defaulting to 1, and picks the prefab; the stored role
        // suit then dresses it for the current user.
        int Sex = PlayerPrefs.GetInt("LtSex", 1);

        string roleSuit = PlayerPrefs.GetString(GameRegister.PLAYERKEY_ROLESUIT);

        //根据性别选择相应的Prefab
        string npcPrefab = MarketTools.GetCashierPrefabByGender(Sex);

        AnimGo = Instantiate(SVAssetManager.Load<GameObject>("prefabs/characters/" + npcPrefab)) as GameObject;
        AnimGo.transform.parent = cashierParent;
        AnimGo.transform.localPosition = Vector3.zero;
        AnimGo.transform.localScale = new Vector3(3f, 3f, 3f);
        AnimGo.transform.localRotation = Quaternion.identity;

        AnimGo.layer = LayerMask.NameToLayer("UI");

        // 装扮服装
        PlayerSuitClothHelper.PlayerSuitCloth suitCloth = AnimGo.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
        if (suitCloth != null)
        {
            suitCloth.SetCloth(SocialNet.UserID, roleSuit);
        }

        // Starts in Idle with the full intervalTime before the first show animation; the coroutine
        // is started by name so OnDestroy can stop it by name.
        cashierAnim = AnimGo.GetComponent<Animation>();
        cashierAnim.CrossFade(idleAnim);
        cashierAnim[idleAnim].wrapMode = WrapMode.Loop;
        animState = AnimState.Idle;
        timeTick = intervalTime;
        StartCoroutine("ChangeAnimState");
    }

    void OnValidate()
    {

    }

    void OnDestroy()
    {
        StopCoroutine("ChangeAnimState");
        //Suit换装
        LTCharactor.OnChangeSuitEvt -= OnChangeSuitEvtCallback;
    }

    /// <summary>
    /// Two-state loop run once per frame: Idle waits out timeTick, then crossfades to showAnim, and
    /// Show waits one clip length before returning to Idle with intervalTime.
    /// </summary>
    IEnumerator ChangeAnimState()
    {
        while (true)
        {
            if (animState == AnimState.Idle)
            {
                if(timeTick > 0)
                {
                    timeTick -= Time.deltaTime;
                }                              
                else
                {
                    animState = AnimState.Show;
                    cashierAnim.CrossFade(showAnim);
                    cashierAnim[showAnim].wrapMode = WrapMode.Loop;
                    timeTick = cashierAnim[showAnim].length;
                }                           
            }
            // Not an else branch: in the frame Idle switches to Show, this block also runs and
            // takes one frame off the new timer.
            if (animState == AnimState.Show)
            {
                if(timeTick > 0)
                {
                    timeTick -= Time.deltaTime;
                }
                else
                {
                    animState = AnimState.Idle;
                    cashierAnim.CrossFade(idleAnim);
                    cashierAnim[idleAnim].wrapMode = WrapMode.Loop;
                    timeTick = intervalTime;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Fills the slider from 0 to 1 over sellTimes seconds; with 4 seconds it gains 0.25 per
    /// second, then the slider hides.
    /// </summary>
    IEnumerator PlaySellTimerJindutiao()
    {
        while(sellTimer.sliderValue < 1)
        {
            sellTimer.sliderValue += Time.deltaTime * (1 / sellTimes);
            yield return null;
        }
        sellTimer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The label shows cashierTime down to 1, one step per second; after the last wait the value
    /// reaches 0, but the label still reads 1.
    /// </summary>
    IEnumerator CashierTimeDown()
    {
        while (cashierTime > 0)
        {
            timer_label.text = cashierTime.ToString();
            yield return new WaitForSeconds(1f);
            cashierTime--;
        }
    }
    /// <summary>
    /// Shows the skill tip and restarts both timers from MarketConst.CashierTime; the label
    /// countdown uses it converted to an int.
    /// </summary>
    public void ShowSellTimer()
    {
        MarketHud.Instance.ShowSkillInfoTips(sellTimer.gameObject, SkillEffectType.JiezhangShijian, new Vector3(97, 0, 0), 0.0f);
        sellTimer.gameObject.SetActive(true);
        sellTimer.sliderValue = 0;
        sellTimes = MarketConst.CashierTime;
        cashierTime = Convert.ToInt32(MarketConst.CashierTime);
        StartCoroutine(PlaySellTimerJindutiao());
        StartCoroutine(CashierTimeDown());
    }
	void OnClick()
	{
	}
}
