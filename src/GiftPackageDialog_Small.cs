/*
 * Shows a purchase or claim dialog for one gift package and runs its payment. Setup must run
 * first: it stores the gift id and open position, looks the gift up through IAPManager_New,
 * arranges the payment tabs, and picks which buttons, price labels and title sprite are visible,
 * with separate handling for gift ids 6 and 7, id 8, and all others. Selecting a tab updates
 * curTab and recomputes the item amounts shown. OnConfirm starts a charge through PaymentSDK and
 * registers a success callback on PaymentUnityManager; that callback grants the items, saves user
 * data, fires the static callbacks and closes the dialog, while OnCancel closes it without
 * granting anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GiftPackageDialog_Small : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it points at whichever instance started most recently.
	/// </summary>
	public static GiftPackageDialog_Small Instance;
	
	public GameObject titlePanel ;
	public UISprite sprite_title_2;
	public UISprite sprite_title_3;
	public UISprite sprite_title_3_2;
	public UILabel label_desc;
	

	public GameObject pricePanel;
	public GameObject Yueka;
	public UILabel leftDay;
	public UILabel label_desc1;
	public UILabel clickBtnLab;
	public UILabel label_yes_desc;
	public GameObject[] clickBtnObj;
	public UILabel clickBtnLab2;
	public UILabel clickBtnLab2_2;
	public GameObject AlreadyBuyed;
	public GameObject NetUnConnect;
	public GameObject ClickBuy;
    public GameObject AlreadyGeted;
    public GameObject itemPanel_2;
	public GameObject itemPanel_3;
	public List<GameObject> itemList_2;
	public List<GameObject> itemList_3;
	
	public UILabel label_curPrice;

	public UILabel currencySupplemantdesc;

	public UILabel[] label_prePrice;

    private static int ChangeLogStart = 83;

    private static int ChangeLogBigChargeStart = 103;
	
	private int _giftId;
	private int _openPos;
	private Currency _gift;

    /// <summary>
    /// Static hooks fired from OnCancel and OnPaymentCallback; they outlive this dialog, so whoever
    /// assigns them is responsible for clearing them.
    /// </summary>
    public static Action PayFailCallback;

    public static Action<Currency> PaySucceedCallback;

	AudioClip  _clip;
	public string[] OpenSoundName;
	public string[] ClickBuySoundName;

    public UILabel errorlable;

    /// <summary>
    /// Tab passed to Setup. OnConfirm compares it with curTab to tell whether the player switched
    /// away from the initial tab.
    /// </summary>
    TabType _tab = TabType.duanxin;

    public GameSettingsTab DuanxinTab;

    public GameSettingsTab WeixinTab;

    public GameSettingsTab ZhifubaoTab;

    public GameSettingsTab YouhuiTab;

    /// <summary>
    /// When false, OnPaymentCallback skips GiftPackageDialog.PayGiftCallBack but still fires
    /// PaySucceedCallback.
    /// </summary>
    public bool isPayGiftCallBack = true;

    /// <summary>
    /// Tab the player currently has selected; populateItems and the reward grant use it to pick the
    /// 1.2 amount multiplier.
    /// </summary>
    TabType curTab = TabType.duanxin;

    public GameObject cancelButton;

    public GameObject closeButton;

    public GameObject payTabsObj;
	
	/// <summary>
	/// Subscribes the four tab events. Each handler records the tab and redraws the item amounts,
	/// which needs _gift to have been set by Setup.
	/// </summary>
	void Start(){
		Instance = this;

        DuanxinTab.Selected += OnDuanxinTabSelected;
        WeixinTab.Selected += OnWeixinTabSelected;
        ZhifubaoTab.Selected += OnZhifubaoTabSelected;
        YouhuiTab.Selected +=OnYouhuiTabSelected;
		
	}

    public void OnDuanxinTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.duanxin;
        populateItems();
    }

    public void OnWeixinTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.weixin;
        populateItems();
    }

    public void OnZhifubaoTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.zhifubao;
        populateItems();
    }

    public void OnYouhuiTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.JuHs;
        populateItems();
    }

    /// <summary>
    /// Runs last in Setup, so a zero ShowBtUI hides the price panel even when an earlier branch
    /// switched it on.
    /// </summary>
    private void SetUIContentBySeverData()
    {
        if (pricePanel != null)
        {
            if (GameCenter.Instance.ShowBtUI == 0)
            {
                pricePanel.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Branches run in a fixed order: sound, tab layout, gift lookup, the per-id button state,
	/// title sprites, description, then price and items. If the gift lookup returns null, the
	/// method returns after the tabs are arranged and leaves the rest of the UI as it was.
	/// </summary>
	public void Setup(int giftId, int openPos, string currencysupply = "" , TabType tab = TabType.duanxin, bool isPlayOpenSound = true)
	{
        if (AlreadyGeted != null)
        {
            AlreadyGeted.SetActive(false);
        }
        if (closeButton != null)
        {
            closeButton.SetActive(false);
            // The close button starts hidden; only gift id 8 on a Unicom SDK shows it from the
            // start. Later branches may turn it on again.
            if(PaymentSDK.getInstance.IsUnicom() && giftId == 8)
            {
                closeButton.SetActive(true);
            }
        }

        if (OpenSoundName.Length > 0 && !FTUEManager.IsFTUEActive() && isPlayOpenSound)
        {
            string soundName = OpenSoundName[UnityEngine.Random.Range(0, OpenSoundName.Length)];
            _clip = UnityEngine.Resources.Load("Sounds/" + soundName) as AudioClip;
            if (null != _clip) NGUITools.PlaySound(_clip);
        }
		
		_giftId = giftId;
		_openPos = openPos;

        _tab = tab;

		// The tab row is shown only for gift ids 2, 3 and 4, opened on the duanxin tab, with a pay
		// type other than Pay_DxOnly. This is the same set for which OnConfirm registers
		// OnFailCallback.
		if (IAPManager_New.Instance.paytp == PayType.Pay_DxOnly || _tab != TabType.duanxin
            || (_giftId != 2 && _giftId != 3 && _giftId != 4))
		{
            WeixinTab.transform.parent.gameObject.SetActive(false);
		}
        else
        {
            if(!WeixinTab.transform.parent.gameObject.activeSelf)
                WeixinTab.transform.parent.gameObject.SetActive(true);
            DuanxinTab.Select();
            if (IAPManager_New.Instance.paytp == PayType.Pay_DX_SDK)
            {
                // The shift runs only while WeixinTab is still active. WeixinTab is switched off
                // right after, so later Setup calls with the same pay type do not move the tabs
                // again. Example: with duanxin at x 0, Youhui moves to x 400 on duanxin's row and
                // duanxin moves to x 100.
                if(WeixinTab.gameObject.activeSelf)
                {
                    Vector3 optPos = YouhuiTab.transform.localPosition;
                    optPos.y = DuanxinTab.transform.localPosition.y;
                    optPos.x = DuanxinTab.transform.localPosition.x + 400;
                    YouhuiTab.transform.localPosition = optPos;
                    optPos = DuanxinTab.transform.localPosition;
                    optPos.x = DuanxinTab.transform.localPosition.x + 100;
                    DuanxinTab.transform.localPosition = optPos;
                }
                WeixinTab.gameObject.SetActive(false);
                ZhifubaoTab.gameObject.SetActive(false);
                YouhuiTab.gameObject.SetActive(true);
            }
            else if (IAPManager_New.Instance.paytp == PayType.Pay_DX_WX_ZFB)
            {
                WeixinTab.gameObject.SetActive(true);
                ZhifubaoTab.gameObject.SetActive(true);
                YouhuiTab.gameObject.SetActive(false);
            }
        }

        _gift = IAPManager_New.Instance.GetGift(giftId);
		if (_gift == null)
			return;
		
		currencySupplemantdesc.text = currencysupply;
		currencySupplemantdesc.gameObject.SetActive(false);

        if (_giftId == 6 || _giftId == 7)
        {
            clickBtnObj[0].SetActive(true);
            clickBtnObj[1].SetActive(false);
            pricePanel.SetActive(false);

            bool isMonthCardCanRecieve = GameCenter.Instance.MonthCardMarketCollectToday();
            LtLog.Error("boolMonthcardCollect:" + isMonthCardCanRecieve);
            
            bool isMonthCardBuy = GameCenter.Instance.MonthCardMarketBuyed;
            LtLog.Error("boolisMonthCardBuy:" + isMonthCardBuy);
            leftDay.text = string.Empty + GameCenter.Instance.MonthCardMarketLeftDays;
            LtLog.Error("leftDays:" + GameCenter.Instance.MonthCardMarketLeftDays);

            // There are three states: bought with a reward to collect today, not bought, and
            // bought but already collected (the else-if). The first two share this branch and the
            // last shows AlreadyGeted.
            if ((isMonthCardCanRecieve && isMonthCardBuy) || (!isMonthCardBuy))
            {
                // A bought card opened while the store panel is active shows the AlreadyBuyed
                // state with only the close button, even when a reward is still collectable.
                if (isMonthCardBuy && StorePanel.Instance != null && StorePanel.Instance.gameObject.activeSelf)
                {
                    LtLog.Error("Monthcard1");

                    if (AlreadyBuyed != null)
                    {
                        AlreadyBuyed.SetActive(true);
                    }
                    if (NetUnConnect != null)
                    {
                        NetUnConnect.SetActive(false);
                    }
                    ClickBuy.SetActive(false);
                    if(cancelButton != null)
                    {
                        cancelButton.SetActive(false);
                    }
                    if(closeButton != null)
                    {
                        closeButton.SetActive(true);
                    }
                }
                else
                {
                    if (isMonthCardBuy)
                    {
                        if(Yueka != null)
                        {
                            Yueka.SetActive(true);
                        }
                        if(pricePanel != null)
                        {
                            pricePanel.SetActive(false);
                        }
                        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                        {
                            clickBtnLab2.text = "立即领取";
                        }
                        else
                        {
                            clickBtnLab2.text = "Claim";
                        }
                        // ShowOrHideUI.Setup gets 2 for a claim button and 1 for a buy button.
                        // Gift id 8 uses the same pair.
                        clickBtnObj[0].GetComponent<ShowOrHideUI>().Setup(2);
                    }
                    else
                    {
                        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                        {
                            clickBtnLab2.text = _gift.price + "元";
                        }
                        else
                        {
                            // In non-Chinese languages the buy label shows a fixed dollar amount
                            // rather than _gift.price.
                            clickBtnLab2.text = "$" + 4.99;
                        }
                        clickBtnObj[0].GetComponent<ShowOrHideUI>().Setup(1);
                    }
                    if (AlreadyBuyed != null)
                    {
                        AlreadyBuyed.SetActive(false);
                    }
                    if (NetUnConnect != null)
                    {
                        NetUnConnect.SetActive(false);
                    }
                    ClickBuy.SetActive(true);
                    if (cancelButton != null)
                    {
                        cancelButton.SetActive(true);
                    }
                }
            }
            else if(isMonthCardBuy)
            {
                if (AlreadyBuyed != null)
                {
                    AlreadyBuyed.SetActive(false);
                }
                if (AlreadyGeted != null)
                {
                    AlreadyGeted.SetActive(true);
                    AlreadyGeted.transform.localPosition = new Vector3(0, -250, -10);
                }
                if (NetUnConnect != null)
                {
                    NetUnConnect.SetActive(false);
                }
                ClickBuy.SetActive(false);
                if (cancelButton != null)
                {
                    cancelButton.SetActive(false);
                }
                if (closeButton != null)
                {
                    closeButton.SetActive(true);
                }
            }
        }
        else if(_giftId == 8)
        {
            clickBtnObj[0].SetActive(true);
            clickBtnObj[1].SetActive(false);
            if(!pricePanel.activeSelf)
                pricePanel.SetActive(true);

            bool isTodayCardRecieve = GameCenter.Instance.isTodayGiftCanRecieve2;

            bool isMonthCardBuy = GameCenter.Instance.isMonthCardBuyed2;
            leftDay.text = string.Empty + GameCenter.Instance.theMonthCardLeftDay2;
            // The same three-state split as ids 6 and 7, but read from the second month-card
            // fields on GameCenter. Here the claim branch checks only ownership and today's
            // reward, not whether the store panel is open.
            if((isTodayCardRecieve && isMonthCardBuy) || (!isMonthCardBuy))
            {
                if (isMonthCardBuy && isTodayCardRecieve)
                {
                    if (!Yueka.activeSelf)
                        Yueka.SetActive(true);
                    if(pricePanel.activeSelf)
                        pricePanel.SetActive(false);
                    if (AlreadyBuyed != null)
                    {
                        AlreadyBuyed.SetActive(false);
                    }
                    if (NetUnConnect != null)
                    {
                        NetUnConnect.SetActive(false);
                    }
                    ClickBuy.SetActive(true);
                    clickBtnLab2.text = "立即领取";
                    clickBtnObj[0].GetComponent<ShowOrHideUI>().Setup(2);
                    if (cancelButton != null)
                    {
                        cancelButton.SetActive(false);
                    }
                    if (closeButton != null)
                    {
                        closeButton.SetActive(true);
                    }
                    // Unicom builds hide the Yueka panel, swap the label text and centre ClickBuy
                    // horizontally, keeping its y and z.
                    if(PaymentSDK.getInstance.IsUnicom())
                    {
                        Yueka.SetActive(false);
                        clickBtnLab2.text = "可领取";
                        Vector3 vector = ClickBuy.transform.localPosition;
                        ClickBuy.transform.localPosition = new Vector3(0, vector.y, vector.z);
                    }
                }
                else
                {
                    if (isMonthCardBuy)
                    {
                        if (!Yueka.activeSelf)
                            Yueka.SetActive(true);
                        if (pricePanel.activeSelf)
                            pricePanel.SetActive(false);
                    }
                    if (AlreadyBuyed != null)
                    {
                        AlreadyBuyed.SetActive(false);
                    }
                    if (NetUnConnect != null)
                    {
                        NetUnConnect.SetActive(false);
                    }
                    ClickBuy.SetActive(true);
                    if(PaymentSDK.getInstance.IsUnicom())
                    {
                        Vector3 vector = ClickBuy.transform.localPosition;
                        ClickBuy.transform.localPosition = new Vector3(0, vector.y, vector.z);
                    }
                    clickBtnLab2.text = _gift.price + "元";
                    clickBtnObj[0].GetComponent<ShowOrHideUI>().Setup(1);
                    // On Unicom the label text is replaced again after the generic price text,
                    // moved to x 60, and the second label line is hidden. The cancel button below
                    // is also hidden on Unicom.
                    if(PaymentSDK.getInstance.IsUnicom())
                    {
                        clickBtnLab2.text = _gift.price.ToString() + "元/月订购";
                        Vector3 vector = clickBtnLab2.transform.localPosition;
                        clickBtnLab2.transform.localPosition = new Vector3(60, vector.y, vector.z);
                        clickBtnLab2_2.gameObject.SetActive(false);
                    }
                    if (cancelButton != null)
                    {
                        cancelButton.SetActive(true);
                        if(PaymentSDK.getInstance.IsUnicom())
                        {
                            cancelButton.SetActive(false);
                        }
                    }
                }
            }
            else if (isMonthCardBuy) 
            {
                if (AlreadyBuyed != null)
                {
                    AlreadyBuyed.SetActive(false);
                }
                if (NetUnConnect != null)
                {
                    NetUnConnect.SetActive(false);
                }
                if (pricePanel.activeSelf)
                    pricePanel.SetActive(false);
                if (AlreadyGeted != null)
                {
                    AlreadyGeted.SetActive(true);
                    if(PaymentSDK.getInstance.IsUnicom())
                    {
                        Vector3 vector = AlreadyGeted.transform.localPosition;
                        AlreadyGeted.transform.localPosition = new Vector3(0, vector.y, vector.z);
                    }
                }
                ClickBuy.SetActive(false);
                clickBtnLab2.text = _gift.price + "元";
                clickBtnObj[0].GetComponent<ShowOrHideUI>().Setup(1);

                if (cancelButton != null)
                {
                    cancelButton.SetActive(false);
                }
                if (closeButton != null)
                {
                    closeButton.SetActive(true);
                }
            }
        }
        else                      
		{
            if (cancelButton != null)
            {
                cancelButton.SetActive(true);
            }
            clickBtnObj[0].SetActive(false);
			clickBtnObj[1].SetActive(true);
            if (clickBtnLab != null)
            {
                clickBtnLab.text = _gift.price + "元";
            }
			if(!label_desc.gameObject.activeSelf)
				label_desc.gameObject.SetActive(true);
			if(!pricePanel.activeSelf)
				pricePanel.SetActive(true);
			if(Yueka.activeSelf)
				Yueka.SetActive(false);
			if(NetUnConnect != null){
				NetUnConnect.SetActive(false);
			}
			if(AlreadyBuyed != null){
				AlreadyBuyed.SetActive(false);
			}
			ClickBuy.SetActive(true);
			// Type "4" gifts are free claims. The price, description and pay tabs are hidden, and
			// OnConfirm grants these gifts directly through GetUnCPRewards without any charge.
			if(_gift.type.Equals("4")){
				pricePanel.SetActive(false);
				label_desc.gameObject.SetActive(false);
				currencySupplemantdesc.gameObject.SetActive(false);
                clickBtnObj[0].SetActive(true);
                clickBtnObj[1].SetActive(false);
                clickBtnLab2.text = "立即领取";
                clickBtnLab2.gameObject.transform.localPosition = new Vector3(50, 4, -10);
                clickBtnLab2_2.gameObject.SetActive(false);
                payTabsObj.SetActive(false);
            }
		}

        UISprite[] sprites = new UISprite[2] { sprite_title_2, sprite_title_3 };
        foreach (UISprite sprite in sprites)
        {
            if (sprite.gameObject.GetComponent<LanguageLocalization>() != null)
            {
                sprite.gameObject.GetComponent<LanguageLocalization>().key = _gift.title;
                sprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(_gift.title);
                sprite.MakePixelPerfect();
            }
        }
		// The name's length parity picks which title layout shows: a 4-character name shows
		// sprite_title_2's parent and a 5-character name shows sprite_title_3's. Both sprites
		// already got the title key and atlas above.
		sprite_title_2.transform.parent.gameObject.SetActive((_gift.name.Length % 2 == 0));
		sprite_title_3.transform.parent.gameObject.SetActive(!(_gift.name.Length % 2 == 0));
		
		if (_giftId == 6 || _giftId == 7)
		{
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
            {
                label_desc.text = "连续30天，每天登陆都可获得400金币和20现金！";
            }
            else
            {
                label_desc.text = "Login consecutively for 30 days to get 400 gold and 20 diamonds everyday!";
            }
		}else if(_giftId == 8)
        {
            label_desc.text = "可免费领取30天哦！";
        }else
        {
            label_desc.text = string.Format("本次需支付资费{0}元,是否确认支付？", _gift.price);
        }

        // Any exception from price or item population is discarded here, so
        // SetUIContentBySeverData still runs afterwards.
        try{
            populatePrice();
            populateItems();
        }catch(Exception){
            
        }

        SetUIContentBySeverData();
	}
	
	void populatePrice(){
		// A zero original price means there is no discount to show, so the whole price panel is
		// hidden and the labels keep their previous text.
		if (_gift.preprice == 0)
		{
			pricePanel.SetActive(false);
			return;
		}
		
		label_curPrice.text = _gift.price.ToString();
        label_curPrice.GetComponent<SVLabelFit>().refresh();
		
		foreach (UILabel label in label_prePrice)
			label.text = _gift.preprice.ToString();
	}
	
	/// <summary>
	/// Only gifts with 2 or 3 items are drawn. Any other count returns without touching either item
	/// panel. Each item slot must have children named "icon" and "num".
	/// </summary>
	void populateItems()
	{		
		List<GameObject> items = null;

		int itemCount = _gift.items.Count;
		if(itemCount == 2){
			itemPanel_2.SetActive(true);
			itemPanel_3.SetActive(false);
			items = itemList_2;
		}else if(itemCount == 3){
			itemPanel_2.SetActive(false);
			itemPanel_3.SetActive(true);
			items = itemList_3;
		}else{
			return;
		}
		// True when any tab other than duanxin is selected; it applies a 1.2 multiplier to item
		// amounts.
		bool isDxTabPay = curTab != TabType.duanxin;

		for (int i = 0; i < itemCount; i++)
		{
			Currency.Item item = _gift.items[i];
            int num = Mathf.CeilToInt(item.amount * (isDxTabPay ? 1.2f : 1f));
            // A multiple of 100 times 1.2f can land just above a whole number in float arithmetic,
            // so CeilToInt may overshoot by one. For example, an amount of 100 may give 121, which
            // this step truncates to 120. OnPaymentCallback repeats the same calculation so the
            // granted amount matches the one displayed.
            if (item.amount % 100 == 0 && num % 10 != 0)
            {
                num = (int)(num / 10) * 10;
            }
			UISprite sprite_icon = items[i].transform.Find("icon").GetComponent<UISprite>();
			ProtoInventoryItem data = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item.key);
			UIAtlas _atlas = SVUIManager.Instance.GetAtlasForSpriteName(data.icon);
			sprite_icon.atlas = _atlas;
			sprite_icon.spriteName = data.icon;
			sprite_icon.MakePixelPerfect();
			
			UILabel label_num = items[i].transform.Find("num").GetComponent<UILabel>();
			label_num.text = "×" + num;
		}
	}
	
	/// <summary>
	/// If the store panel is open and the gift id is 9, the store switches to its tab 6 after the
	/// dialog closes. Either way, a false gift state is raised.
	/// </summary>
	void close()
	{
		if (StorePanel.Instance != null && StorePanel.Instance.gameObject.activeSelf)
		{
			SVUIManager.Instance.CloseDialog(gameObject);
            if (_gift.id == 9)
            {
                StorePanel.Instance.ChangeTabCurrency(6, true);
            }
        }
        else
        {
            SVUIManager.Instance.CloseDialog(gameObject);
        }
		SVEngineNotifications.RaiseGiftState(false);
	}

	/// <summary>
	/// Each reward is shown with a doober whose addInventory is false and is then added through
	/// InventoryHelper, so every item is counted once. The user blob is saved before the preference
	/// flags for gift ids 1 and 9, the callbacks, and close, which runs last.
	/// </summary>
	private void OnPaymentCallback()
	{

        ToasterHelper.ShowInfoToaster("购买成功！");

        GiftDialog.ChangeGift();

        bool isDxTabPay = curTab != TabType.duanxin;
		foreach (Currency.Item item in _gift.items)
		{
            int num = Mathf.CeilToInt(item.amount * (isDxTabPay ? 1.2f : 1f));
            if (item.amount % 100 == 0 && num % 10 != 0)
            {
                num = (int)(num / 10) * 10;
            }
			
			// The doober is placed at a random offset within half a unit of the origin in x and y,
			// at a fixed z of -8.
			Vector3 tarpos = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -8);
			var doober = SVUIManager.Instance.CreateDooberForResource(item.key, num, tarpos, 0, 0, false).GetComponent<SVDoober>();
			doober.transform.position = tarpos;
			doober.PauseTime = 1;
			doober.DisperseOnMap = false;
			doober.TextColor = new Color(1, 1, 1);
			doober.EnableDooberSize = true;
			doober.DefaultPaticleName = "Doober_Sparkle_01";
			doober.addInventory = false;
			
			InventoryHelper.Currency.Add(item.key, num, "Gift", false);
		}
		
		SVGameManager.Instance.SaveUserBlob(true, false);
		
		if (_giftId == 1)
        {
            PlayerPrefs.SetInt("LtFirstPay", 1);
            PlayerPrefs.Save();
        }
        if (_giftId == 9)
        {
            PlayerPrefs.SetInt("LtXinShowPay", 1);
            PlayerPrefs.Save();
        }
        if (GiftPackageDialog.PayGiftCallBack != null && isPayGiftCallBack)
        {
            GiftPackageDialog.PayGiftCallBack(_gift);
        }

		if (StorePanel.Instance != null && StorePanel.Instance.gameObject.activeSelf)
		{
			StorePanel.Instance.ShopSoundController.PlayBuyGoodSuccess();
			StorePanel.Instance.resetBuyItemAnimator(true);
		}

        if(PaySucceedCallback != null)
        {
            PaySucceedCallback(_gift);
        }

		close();
	}

	/// <summary>
	/// PayFailCallback runs before the store's fail sound and animator reset. Nothing is granted.
	/// </summary>
	private void OnCancel()
	{
        if(PayFailCallback != null)
        {
            PayFailCallback();
        }

		if (StorePanel.Instance != null && StorePanel.Instance.gameObject.activeSelf)
		{
			StorePanel.Instance.ShopSoundController.PlayBuyGoodFail();
			StorePanel.Instance.resetBuyItemAnimator(false);
		}
        close();
	}
	
	/// <summary>
	/// The order of checks matters. Gift ids 6 and 7 stop when no store panel exists and the
	/// network is down. Type "4" gifts are granted without a charge. Owned month cards with a
	/// collectable reward skip the charge and go straight to their grant callbacks. Only after that
	/// does a real charge start.
	/// </summary>
	private void OnConfirm()
	{
		if (_gift == null)
		{
			return;
		}

		
		if(_giftId == 6 || _giftId == 7)
		{
            if (StorePanel.Instance == null && !PaymentSDK.getInstance.IsNetworkOpen())
            {
                if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    ToasterHelper.ShowInfoToaster("请先连接网络！");
                }
                else
                {
                    ToasterHelper.ShowInfoToaster("To connect to the Internet！");
                }
                return;
            }
		}

		if(_gift.type.Equals("4"))
		{
			GetUnCPRewards();
            close();
			return;
		}
		
		if (ClickBuySoundName.Length > 0 && !FTUEManager.IsFTUEActive())
        {
            string soundName = ClickBuySoundName[UnityEngine.Random.Range(0, ClickBuySoundName.Length)];
            _clip = UnityEngine.Resources.Load("Sounds/" + soundName) as AudioClip;
            if (null != _clip) NGUITools.PlaySound(_clip);
        }

        if (_giftId == 6 || _giftId == 7)
        {
            bool isTodayCanRecieve = GameCenter.Instance.MonthCardMarketCollectToday();
            bool isMonthCardBuy = GameCenter.Instance.MonthCardMarketBuyed;
            leftDay.text = string.Empty + GameCenter.Instance.MonthCardMarketLeftDays;
            if (isTodayCanRecieve && isMonthCardBuy)
            {
                OnPaymentMonthCardCallBack();
                return;
            }
        }

        if(_giftId == 8)
        {
            bool isTodayCanRecieve = GameCenter.Instance.isTodayGiftCanRecieve2;
            bool isMonthCardBuy = GameCenter.Instance.isMonthCardBuyed2;
            leftDay.text = string.Empty + GameCenter.Instance.theMonthCardLeftDay2;
            if(isTodayCanRecieve && isMonthCardBuy)
            {
                OnPaymentMonthCard2CallBack();
                return;
            }
        }

                
        TabType usedTab = _tab;
        int perId = PayConstant.GetPayIdByGift(_gift);
        // When the dialog opened on duanxin and the player switched tabs, the pay id is offset by
        // 92 and the selected tab decides the channel. For example, pay id 5 becomes 97. Pay id 20
        // never gets the offset and always uses the duanxin path.
        if(_tab == TabType.duanxin && _tab != curTab && perId != 20)
        {
            perId += 92;
            usedTab = curTab;
        }

        switch(usedTab)
        {
            case TabType.weixin:
                PaymentSDK.getInstance.doCharge(perId, ChargeType.WX, _openPos);
                break;
            case TabType.zhifubao:
                PaymentSDK.getInstance.doCharge(perId, ChargeType.ZFB, _openPos);
                break;
            case TabType.JuHs:
                PaymentSDK.getInstance.doCharge(perId, ChargeType.CHANNEL, _openPos);
                break;
            default:
                if(perId == 20)
                {
                    PaymentSDK.getInstance.doCharge(perId, _openPos);
                }
                else
                {
                    PaymentSDK.getInstance.doNewCharge(perId, _openPos);
                }
                break;
        }

        // The success callback is assigned after doCharge or doNewCharge returns, and it replaces
        // any callback assigned earlier.
        if (_giftId == 6 || _giftId == 7)
        {
            PaymentUnityManager.PaymentCallback = OnPaymentMonthCardCallBack;
        }
        else if(_giftId == 8)
        {
            PaymentUnityManager.PaymentCallback = OnPaymentMonthCard2CallBack;
        }else
        {
            PaymentUnityManager.PaymentCallback = OnPaymentCallback;
            if (IAPManager_New.Instance.paytp != PayType.Pay_DxOnly)
            {
                if (_giftId == 2 || _giftId == 3 || _giftId == 4)
                {
                    PaymentUnityManager.FailCallback = OnFailCallback;
                }
            }
        }
	}

    /// <summary>
    /// Marks the card as bought and stamps today's date as yyyyMMdd when a reward was collectable,
    /// then lowers the remaining days by one before the general grant. For example, 30 days left
    /// becomes 29.
    /// </summary>
    private void OnPaymentMonthCardCallBack()
    {
        if (!GameCenter.Instance.MonthCardMarketBuyed)
        {
            GameCenter.Instance.MonthCardMarketBuyed = true;
        }
        if(GameCenter.Instance.MonthCardMarketCollectToday())
        {
            GameCenter.Instance.MonthCardMarketRewardsPrevDate = System.DateTime.Today.ToString("yyyyMMdd");
        }

        GameCenter.Instance.MonthCardMarketLeftDays--;

        OnPaymentCallback();
    }

    /// <summary>
    /// Marks the second card as bought, clears today's flag and calls ReceiveTodayMonthCard2, then
    /// continues into the general reward grant.
    /// </summary>
    private void OnPaymentMonthCard2CallBack()
    {
        if(!GameCenter.Instance.isMonthCardBuyed2)
        {
            GameCenter.Instance.isMonthCardBuyed2 = true;
        }
        if(GameCenter.Instance.isTodayGiftCanRecieve2)
        {
            GameCenter.Instance.isTodayGiftCanRecieve2 = false;
        }
        GameCenter.Instance.ReceiveTodayMonthCard2();
        OnPaymentCallback();
    }

    /// <summary>
    /// Opens the pay-fail dialog with the same pay id as the gift. A retry there comes back through
    /// SecondPayCallBack.
    /// </summary>
    private void OnFailCallback()
    {
        GameObject goPayFailDialog = IAPManager_New.Instance.OpenPayFailDialog();
        if(goPayFailDialog != null)
        {
            int perId = PayConstant.GetPayIdByGift(_gift);
            GiftPayFailDialog comGiftFail = goPayFailDialog.GetComponent<GiftPayFailDialog>();
            comGiftFail.Setup(perId, _openPos, SecondPayCallBack, null);
        }
    }

    private void OnPayCancleCallBack()
    {
        OnCancel();
    }

    /// <summary>
    /// If the retry used another tab, the tab and item amounts are updated before the grant.
    /// OnPaymentCallback then uses the new curTab, so the granted amounts follow the retry's tab.
    /// </summary>
    void SecondPayCallBack(TabType type)
    {
        if(curTab != type)
        {
            curTab = type;
            switch (type)
            {
                case TabType.duanxin:
                    DuanxinTab.Select();
                    break;
                case TabType.weixin:
                    WeixinTab.Select();
                    break;
                case TabType.zhifubao:
                    ZhifubaoTab.Select();
                    break;
                case TabType.JuHs:
                    YouhuiTab.Select();
                    break;
            }
            populateItems();
        }
        OnPaymentCallback();
    }

    public void GetUnCPRewards()
    {
        // Fixed to false, so the multiplier is 1 and each item is granted at exactly its listed
        // amount.
        bool isDxTabPay = false;
        foreach (Currency.Item item in _gift.items)
        {
            int num = Mathf.CeilToInt(item.amount * (isDxTabPay ? 1.2f : 1f));
            if (item.amount % 100 == 0 && num % 10 != 0)
            {
                num = (int)(num / 10) * 10;
            }

            Vector3 tarpos = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -8);
            var doober = SVUIManager.Instance.CreateDooberForResource(item.key, num, tarpos, 0, 0, false).GetComponent<SVDoober>();
            doober.transform.position = tarpos;
            doober.PauseTime = 1;
            doober.DisperseOnMap = false;
            doober.TextColor = new Color(1, 1, 1);
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            doober.addInventory = false;

            InventoryHelper.Currency.Add(item.key, num, "Gift", false);
        }
        SVGameManager.Instance.SaveUserBlob(true, false);
    }

    /// <summary>
    /// When the dialog is destroyed, it restarts the box entrance particle effect and resets the
    /// market HUD tween, if those objects exist.
    /// </summary>
    public void OnDestroy() {
        if (BoxEntrance.Instance != null)
            BoxEntrance.Instance.playBoxParticleEffect(true);
        if (MarketHud.Instance != null)
            MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
    }
    /// <summary>
    /// Loads the dialog prefab from Resources each time it is called, then opens it through
    /// SVUIManager.
    /// </summary>
    private void OnVipUnicomDetail()
    {
        var vipDlg = UnityEngine.Resources.Load<SVDialog>("ui/prefabs/Createcharacter/VIP_huiyuan_describe");
        SVUIManager.Instance.OpenDialog(vipDlg);
    }
}
