/*
 * Runs a store dialog. On enable it places the scene camera and a character, and each frame it
 * walks the character in, spins the cart wheels, counts idle time to play random animations or
 * stories, and counts down a material restock timer kept in PlayerPrefs. Tab handlers set curTab
 * and call PopulateCurrency, which builds the grid content for that tab, passes it to shopcreator,
 * and then refreshes the VIP bar through RechargeRmb. Purchase callbacks are subscribed in Start
 * and removed in OnDestroy. Animator triggers use a handshake: SetAnimatorParam stores the
 * parameter, then resetAnimatorID clears it 0.1 s later.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class StorePanel : MonoBehaviour {

    /// <summary>
    /// Awake sets this to the most recently awoken panel. getStoreMaterialtime reads it to pick its
    /// default value.
    /// </summary>
    public static StorePanel Instance = null;

    public Transform panelTrans;
    public Transform Materialtipstrans;

    public shopItemCreatorMaker shopCreatorMaker;
    public shopItemCreator shopcreator;
    public shopItemCreator shopcreatorGift;
    public GameObject controlPrefab;

    public GameSettingsTab animalsTab;
    public GameSettingsTab defaultTab;
    public GameSettingsTab duanxinTab;
    public GameSettingsTab diamondTab;
    public GameSettingsTab coinTab;
    public GameSettingsTab weixinTab;
    public GameSettingsTab zhifubaoTab;
    public GameSettingsTab toolsTab;
    public GameSettingsTab anotherTab;

    public GameObject RefreshObjs;
    public UILabel refreshLab;

    public GameObject UIAnimObj;
    public Animator UIObjAnimator;
    public AnimController ShopSoundController;

    [HideInInspector]
    public bool IsHadBuyAnything = false;
    [HideInInspector]
    public bool isVipIn = false;

    public GameObject VipObjs;
    public bool isTinyFarmIn = false;
    public Animator pullRopeAnimator;
    public GameObject btnBearSpeak;
    /// <summary>
    /// Selects the grid content: 0 is the animal grid, 1 is the material list with the restock
    /// timer, and any other value selects currency items whose tab equals curTab - 1. Awake starts
    /// it at 7.
    /// </summary>
    private int curTab;

    public TweenRotation[] CarWheels;
    private bool CarWalking = false;
    public GameObject MainPanelObj;
    private int AnimSwitch;
    /// <summary>
    /// Animator parameter hashes filled in Awake. They are set with SetInteger or SetBool and later
    /// cleared by resetAnimatorID.
    /// </summary>
    private int forceIdleState, changePayMode, waitRandomAction, buySucceed, buyFail;
    public bool isFirstCome = true;
    private bool firstIn = true;

    [HideInInspector]
    public float waitTime = 0;
    [HideInInspector]
    public float giftwaitTime = 0;
    [HideInInspector]
    public int giftGoodIndex = 1;

    public BearIntroduceGoodsDialog BearBlabla;
    public BearIntroVipPanel VipDialog;
    public IntroduceGoodsTutorial IntroArrow;
    public WaittimeStoryTutorial storyControl;
    public GiftPackageDialog_Small giftDialog;
    public GiftPackageDialog_store giftPackageDialog;
    public BuyThroughDialog buytrough;
    public GiftPayFailDialog buyfail;
    public CharacterConfirm diamondUnenough;

    private StoreAnimControl animControl;
    private Vector3 hidePos;
    private Camera Comein;
    private SplineCamera spCamera;
    private Animator AnimObjs;
    private SkinnedMeshRenderer AnimObjsMaterial;
    private Vector3 ComeInPos;
    private Camera _hudCamera, _hudCamera2;

    public float MoveSpeed = 0.6f;
    public float CarMoveSpeed = 2f;
    /// <summary>
    /// Unix seconds, refreshed on every UpdateMaterialRefresh call and compared against lasttime to
    /// decide restocks.
    /// </summary>
    private long openTime;
    private long endTime;
    /// <summary>
    /// Daily manual-refresh quota. Awake restores or resets it, and OnRefreshDatas spends and saves
    /// it.
    /// </summary>
    private DateTime lastRefreshTime;
    private int refreshAmount;
    /// <summary>
    /// Restocks that came due while another tab was showing. They are applied when the material tab
    /// is next active.
    /// </summary>
    private int refreshTimeCount = 0;
    /// <summary>
    /// Seconds between automatic material restocks. countDownTime counts down from this for the
    /// refreshLab display.
    /// </summary>
    public static int refreshGapTIme = 300;
    float countDownTime = 300;
    /// <summary>
    /// Unix seconds of the last restock. -1 means it has not yet been loaded from the "goout"
    /// PlayerPrefs key.
    /// </summary>
    private long lasttime = -1;

    [HideInInspector]
    public bool canClickSpeak = false;

    private TweenPosition carWalkingTp;
    public BoxCollider curcollider;

    public Animation YunAni;
    public UILabel label_Vipdesc;
    public UISprite  label_VipNext;
    public UISlider Vipprogress;
    public UISprite sprite_VipLevel;

    public GameObject refreshBtn;
    public GameObject refreshCost;
    public UILabel label_refresh;

    public CallBack _callBack;


    /// <summary>
    /// Rebuilds the grid only when the tab actually changes or isforce is set, and returns whether
    /// it rebuilt. Example: with curTab 1, ChangeTabCurrency(1) returns false, while
    /// ChangeTabCurrency(1, true) rebuilds and returns true.
    /// </summary>
    public bool ChangeTabCurrency(int setid,bool isforce = false)
    {
        if (curTab != setid || isforce)
        {
            curTab = setid;
            PopulateCurrency();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Adds the gift price, truncated to int, to the VIP bar display. For gift id 1 it also
    /// rebuilds the list, because PopulateCurrency drops the item with giftid 1 once the first-pay
    /// flag is set.
    /// </summary>
    void payGiftCallback(Currency gift)
    {
        RechargeRmb((int)gift.price);
        if (gift.id == 1)
        {
            PopulateCurrency();
        }
    }

    /// <summary>
    /// Same as payGiftCallback, but it rebuilds for ids 9 and 1. These are the two gift ids that
    /// PopulateCurrency can filter out of the currency list.
    /// </summary>
    void payMonthCardCMCallback(Currency gift)
    {
        RechargeRmb((int)gift.price);
        if (gift.id == 9 || gift.id == 1)
        {
            PopulateCurrency();
        }
    }


    private void OnMonthCardBuyCallback()
    {
        PopulateCurrency();
    }

    /// <summary>
    /// TimeUpRefresh marks a restock. On the material tab it ignores the saved ordering and passes
    /// the full list and the flag to CreateGrid.
    /// </summary>
    private void PopulateCurrency(bool TimeUpRefresh = false) //填充商店数据
    {
        VipObjs.SetActive(false);
        if (curTab == 0)
        {
            if (RefreshObjs.activeSelf)
            {
                RefreshObjs.SetActive(false);
            }
            shopcreator.CreateGrid(this);
            VipObjs.SetActive(false);
        }
        else if (curTab == 1)
        {
            if (!RefreshObjs.activeSelf)
            {
                RefreshObjs.SetActive(true);
            }
            // Material tab. The early return below skips both the grid rebuild and the VIP update.
            List<ShopMaterial> list = new List<ShopMaterial>();
            if (IAPManager_New.Instance.StoreMaterialList == null)
            {
                return;
            }
            if (!TimeUpRefresh)
            {
                // The saved value is split on the char '_', and the loop below skips element 0.
                // For "a_3_5_3" it appends materials 3, 5 and 3 in that order. The dictionary
                // supplies the repeated 3 without rescanning. Ids with no match are skipped, and a
                // non-numeric entry makes int.Parse throw. An unset key splits into one element
                // and takes the full-list path.
                string[] spstr = PlayerPrefs.GetString("MTRKD", string.Empty).Split("_"[0]);
                if (spstr.Length < 2)
                {
                    foreach (ShopMaterial m in IAPManager_New.Instance.StoreMaterialList)
                    {
                        list.Add(m);
                    }
                }
                else
                {
                    Dictionary<int, ShopMaterial> materialDic = new Dictionary<int, ShopMaterial>();
                    for (int i = 1; i < spstr.Length; ++i)
                    {
                        int index = int.Parse(spstr[i]);
                        if (materialDic.ContainsKey(index))
                        {
                            list.Add(materialDic[index]);
                        }
                        else
                        {
                            foreach (ShopMaterial m in IAPManager_New.Instance.StoreMaterialList)
                            {
                                if (index == m.id)
                                {
                                    list.Add(m);
                                    materialDic.Add(index, m);
                                    break;
                                }
                            }
                        }
                        
                    }
                    
                }
            }
            else
            {
                foreach (ShopMaterial m in IAPManager_New.Instance.StoreMaterialList)
                {
                    list.Add(m);
                }
            }

            // When nothing matched, it shows the whole manager list and hides the category and
            // payment tabs.
            if (list.Count <= 0)
            {
                list = IAPManager_New.Instance.StoreMaterialList;
                duanxinTab.gameObject.SetActive(false);
                diamondTab.gameObject.SetActive(false);
                coinTab.gameObject.SetActive(false);
                weixinTab.gameObject.SetActive(false);
                zhifubaoTab.gameObject.SetActive(false);
                toolsTab.gameObject.SetActive(false);
                anotherTab.gameObject.SetActive(false);
                
            }
            shopcreator.CreateGrid(this, list,TimeUpRefresh);
        }
        else
        {
            if (RefreshObjs.activeSelf)
            {
                RefreshObjs.SetActive(false);
            }
            // Currency tabs are offset by one. For example, curTab 7 keeps items whose tab is 6.
            List<StoreCurrency> list = new List<StoreCurrency>();
            if (IAPManager_New.Instance.StoreCurrencyList == null)
            {
                return;
            }
            foreach (StoreCurrency m in IAPManager_New.Instance.StoreCurrencyList)
            {
                if (m.tab == curTab - 1)
                {
                    list.Add(m);
                }
            }
            Debug.Log("PopulateCurrency : " + list.Count);
            // After this fallback, list is the manager's own StoreCurrencyList, not a copy. The
            // Remove calls below then act on that shared list.
            if (list.Count <= 0)
            {
                list = IAPManager_New.Instance.StoreCurrencyList;
                duanxinTab.gameObject.SetActive(false);
                diamondTab.gameObject.SetActive(false);
                coinTab.gameObject.SetActive(false);
                weixinTab.gameObject.SetActive(false);
                zhifubaoTab.gameObject.SetActive(false);
                toolsTab.gameObject.SetActive(false);
            }
            // Once the first-pay flag is 1, the first entry with giftid 1 is dropped. The break
            // must follow Remove, because changing a List inside foreach throws
            // InvalidOperationException on the next iteration.
            bool isFirstPay = PlayerPrefs.GetInt("LtFirstPay", 0) == 1;
            if (isFirstPay)
            {
                foreach (StoreCurrency m in list)
                {
                    if (isFirstPay && m.giftid == 1)
                    {
                        list.Remove(m);
                        break;
                    }
                }
            }
            // Outside Google builds, the giftid 9 entry is removed in any of these cases: the
            // new-payment flag is set, PaymentSDK reports a non-mobile device, or the channel id
            // matches either listed value.
            bool isNotShowPayItem = PlayerPrefs.GetInt("LtXinShowPay", 0) == 1; //新支付方式能用了，隐藏苹果方式
            if (!GoogleSymble.isGoogle)
            {
                if (isNotShowPayItem || !PaymentSDK.getInstance.IsMobile() || NearByManager.Instance.ChannelId.Equals("0002160") || NearByManager.Instance.ChannelId.Equals("2000000"))
                {
                    foreach (StoreCurrency m in list)
                    {
                        if (m.giftid == 9)
                        {
                            list.Remove(m);
                            break;
                        }
                    }
                }
            }
            shopcreator.CreateGrid(this, list);
        }
        // Passing 0 refreshes the VIP bar from the stored recharge total alone.
        RechargeRmb(0);
    }

    /// <summary>
    /// Assumes VipPrivilegeList is sorted by ascending recharge threshold. It returns the level of
    /// the last entry whose threshold does not exceed curCount. Example: thresholds 0/10/50 for
    /// levels 0/1/2 and curCount 30 pass 0 and 10, stop at 50, and give 1. An empty list gives 0.
    /// </summary>
    public int CurVipForRecharge(int curCount)
    {
        int rs = 0;
        foreach(VipPrivilege vip in IAPManager_New.Instance.VipPrivilegeList)
        {
            if(curCount < vip.recharge)
            {
                break;
            }
            rs = vip.level;
        }
        return rs;
    }

    /// <summary>
    /// Only displays progress. It adds rmb to the stored LtRecharge total but never writes the sum
    /// back. The level doubles as an index into VipPrivilegeList, so levels must match list
    /// positions.
    /// </summary>
    public void RechargeRmb(int rmb)
    {
        int recharge = PlayerPrefs.GetInt("LtRecharge", 0);
        int totalRecharge = recharge + rmb;
        int vipLv = CurVipForRecharge(totalRecharge);
        bool isMax = vipLv >= IAPManager_New.Instance.VipPrivilegeList.Count - 1;
        sprite_VipLevel.spriteName = "VIP" + vipLv;
        sprite_VipLevel.MakePixelPerfect();
        if (isMax)
        {
            Vipprogress.sliderValue = 1;
        }
        else
        {
            // Example: a total of 30 with a next threshold of 50 gives a slider of 0.6. The text
            // below then shows 20 still needed.
            Vipprogress.sliderValue = ((float)totalRecharge)/((float)IAPManager_New.Instance.VipPrivilegeList[vipLv + 1].recharge);
        }
        if (isMax)
        {
            label_Vipdesc.text = "已达到最高等级";
            if (label_VipNext.gameObject.activeSelf)
            {
                label_VipNext.gameObject.SetActive(false);
            }
        }
        else
        {
            int needed = IAPManager_New.Instance.VipPrivilegeList[vipLv + 1].recharge - totalRecharge;
            // The next level number appears through the label_VipNext sprite set below, next to
            // this text.
            label_Vipdesc.text = string.Format("再充值[00FFFF]{0}[-]元升到", needed, (vipLv + 1));
            if (!label_VipNext.gameObject.activeSelf)
            {
                label_VipNext.gameObject.SetActive(true);
            }
            label_VipNext.spriteName = "VIP" + (vipLv + 1);
        }
        label_Vipdesc.GetComponent<SVLabelFit>().refresh();
    }

    /// <summary>
    /// Manual restock, capped by refreshAmount per day. It needs at least 5 of the HardCostCurrency
    /// balance, and the 5 are removed under the name "key". On success it restocks, closes any open
    /// buy dialog and drops its callbacks, restarts the timer, spends one use, saves the quota and
    /// greys the button if the quota is exhausted.
    /// </summary>
    public void OnRefreshDatas() //商店刷新按钮
    {
        if (refreshAmount <= 0)
        {
            return;
        }
        string hardCostKey = (string)SVProtoDatabase.GetSetting("HardCostCurrency");
        if (InventoryHelper.Currency.GetCount(hardCostKey) >= 5) {
            InventoryHelper.Currency.Remove("key", 5, "shopPanelRefresh");
            PopulateCurrency(true);
            if(buytrough.gameObject.activeSelf)
            {
                buytrough.gameObject.SetActive(false);
                buytrough.callback = null;
                buytrough.cancelCallback = null;
            }
            SetStoreMaterialtime(SVTime.CurrentUnix());
            countDownTime = refreshGapTIme;
            refreshAmount -= 1;
            // Saves the quota day as text. Awake parses it back with DateTime.Parse to decide
            // whether a new day has begun.
            PlayerPrefs.SetString("ShopLastRefreshTime", lastRefreshTime.ToString());
            PlayerPrefs.SetInt("ShopRefreshAmount", refreshAmount);
            PlayerPrefs.Save();
            FinalizeRefresh();
        }
        else
        {
            // Not enough currency: raises the shared notification that asks for 5 more of "key".
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", 5, (Action)null, false, "key");
        }
    }

    public void OpenInTinyFarm()
    {
        isTinyFarmIn = true;
    }

    /// <summary>
    /// Every tab handler follows the same sequence. It is ignored while the tutorial arrow blocks
    /// clicks. Otherwise it zeroes the idle timer, hides the arrow tip, sets curTab, restarts the
    /// rope animation, springs the drag panel back to its initial position and rebuilds the grid.
    /// </summary>
    public void OnAnimalsTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 0;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void OnToolsTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 1;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    /// <summary>
    /// OnDuanxinTabSelected and OnDiamondTabSelected both select curTab 6. Awake also points
    /// duanxinTab at diamondTab.
    /// </summary>
    public void OnDuanxinTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 6;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void OnDiamondTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 6;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void OnCoinTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 7;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void OnAnotherTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 3;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void closePullRopeAnim()
    {
        pullRopeAnimator.enabled = false;
    }
    public void CloseRolePullRope()
    {
        UIObjAnimator.SetBool(changePayMode, false);
    }
    /// <summary>
    /// Selects curTab 3, the same as OnAnotherTabSelected. Start does not subscribe this handler or
    /// OnZhifubaoTabSelected to any tab.
    /// </summary>
    public void OnWeixinTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 3;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }
    public void OnZhifubaoTabSelected(GameSettingsTab tab)
    {
        if (IntroArrow.forceUnclickable)
        {
            return;
        }
        waitTime = 0;
        IntroArrow.arrowTips.SetActive(false);
        curTab = 4;
        pullRopeAnimator.enabled = true;
        SpringPanel.Begin(shopcreator.currencyDragPanel.gameObject, shopcreator.dragpanelInitPos, 10f);
        PopulateCurrency();
    }

    /// <summary>
    /// Updates the HUD counter on this object's SVHud. It does nothing when no display exists for
    /// the resource name.
    /// </summary>
    public void SetResourceAmount(string resourceName, int amount, int delta = 0)
    {
        SVHudResourceDisplay display = GetComponent<SVHud>().GetHudDisplayForResourceName(resourceName);
        if (display != null)
        {
            display.SetDisplayAmount(resourceName, amount, delta);
        }
    }

    /// <summary>
    /// Only the currency inventory, or a null inventory name, reaches the HUD.
    /// </summary>
    private void OnResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow=false)
    {
        if (inventoryName == null || inventoryName.Equals("currency"))
        {
            SetResourceAmount(itemName, amount, delta);
        }
    }

    /// <summary>
    /// Zeroes each wheel's rotation, then forces the stop path of CarWalkingLogic.
    /// </summary>
    private void CarWheelReset()//货车轮子复位
    {
        for (int index = 0; index < CarWheels.Length; ++index)
        {
            if (CarWheels[index] != null)
            {
                CarWheels[index].transform.localRotation = new Quaternion(0,0,0, 1);
            }
        }
        CarWalkingLogic(false,true);
    }

   
    /// <summary>
    /// Acts only on a state change. With enforce, CarWalking is first set to the opposite of
    /// startGo, so the switch always runs. Stopping calls DestroyImmediate on the TweenRotation
    /// components. After that, Unity's overloaded == makes those array entries equal null, so later
    /// calls skip them.
    /// </summary>
    public void CarWalkingLogic(bool startGo = true,bool enforce = false)
    {
        if(enforce)
        {
            CarWalking = !startGo;
        }
        if(CarWalking == startGo)
        {
            return;
        }
        CarWalking = startGo;
        if (!startGo)
        {
            for (int index = 0; index < CarWheels.Length; ++index)
            {
                if (CarWheels[index] != null)
                {
                    CarWheels[index].enabled = false;
                    DestroyImmediate(CarWheels[index]);
                }
            }
        }
        else {
            for (int index = 0; index < CarWheels.Length; ++index)
            {
                if (CarWheels[index] != null)
                {
                    CarWheels[index].Reset();
                    CarWheels[index].Play(true);
                    CarWheels[index].enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Idle time counts only while the story bubble and both gift dialogs are hidden. After 10 s of
    /// idle, the integer Random.Range(0, 100) gives 0 to 99, so "&gt;80" picks a story for 19 of
    /// 100 values, and only if the bear dialog is closed. Otherwise a random idle action 1 to 3
    /// plays, since the maximum is exclusive.
    /// </summary>
    private void WaitTimeInvalidOperationLogic()//操作超时
    {
        if ((!storyControl.speakObj.B.transform.parent.gameObject.activeSelf) && (!giftDialog.gameObject.activeSelf) && (!giftPackageDialog.gameObject.activeSelf))
        {
            waitTime += Time.deltaTime;
        }
        if (waitTime >= 10)
        {
            waitTime = 0;
            bool storyTelling = UnityEngine.Random.Range(0, 100) > 80;
            if (storyTelling && !BearBlabla.gameObject.activeSelf)
            {
                storyControl.speakObj.B.transform.parent.gameObject.SetActive(true);
                storyControl.StartStorys();
            }
            else
            {
                int waitNext = UnityEngine.Random.Range(1, 4);
                UIObjAnimator.SetInteger(waitRandomAction, waitNext);
                SetAnimatorParam(waitRandomAction, UIObjAnimator);
                // Clears the integer 0.1 s later so the same action can fire again.
                Invoke("resetAnimatorID", 0.1f);
                ShopSoundController.PlayWaitIdle(true);
            }
        }
    }

    /// <summary>
    /// The integer Random.Range(1, 2) excludes its maximum, so both branches always set the value 1
    /// and clear it 0.1 s later.
    /// </summary>
    public void resetBuyItemAnimator(bool isSucceed = false)
    {
        if (isSucceed)
        {
            UIObjAnimator.SetInteger(buySucceed, UnityEngine.Random.Range(1, 2));
            SetAnimatorParam(buySucceed, UIObjAnimator);
            Invoke("resetAnimatorID", 0.1f);
        }
        else {
            UIObjAnimator.SetInteger(buyFail, UnityEngine.Random.Range(1, 2));
            SetAnimatorParam(buyFail, UIObjAnimator);
            Invoke("resetAnimatorID", 0.1f);
        }

    }
    /// <summary>
    /// After these lines duanxinTab refers to diamondTab, so every later SetActive on duanxinTab
    /// acts on the diamond tab. The firstComestore flag is written here on every wake. The scene
    /// references are copied from animControl only when it exists and spCamera is still unset.
    /// </summary>
    void Awake()
    {
        duanxinTab.gameObject.SetActive(false);
        duanxinTab = diamondTab;
        PlayerPrefs.SetInt("firstComestore",1);
        PlayerPrefs.Save();

        HUDTween.RaiseTween(HUDTweenType.disperse);
        Instance = this;
        if (UIObjAnimator == null)
        {

            UIObjAnimator = UIAnimObj.GetComponent<Animator>();
        }
        AnimSwitch = Animator.StringToHash("firstComing");
        forceIdleState = Animator.StringToHash("forceIdle");
        changePayMode = Animator.StringToHash("changePayMode");
        waitRandomAction = Animator.StringToHash("waitRandom");

        buySucceed = Animator.StringToHash("buysucceedId");
        buyFail = Animator.StringToHash("buyFailId");

        if (spCamera == null && animControl != null)
        {
            Comein = animControl.Comein;
            spCamera = animControl.spCamera;
            AnimObjs = animControl.AnimObjs;
            AnimObjsMaterial = animControl.bearRender;
            ComeInPos = AnimObjs.transform.localPosition;

        }
        hidePos = panelTrans.localPosition;
        curTab = 7;
        IntroArrow.Init(UIObjAnimator,ShopSoundController,this);
        BearBlabla.Init(this, IntroArrow);
        VipDialog.Init(this);
        storyControl.Init(UIObjAnimator, ShopSoundController, this);
        giftDialog.gameObject.SetActive(false);
        giftPackageDialog.gameObject.SetActive(false);


        // Resets the quota to 20 when today's date is later than the stored refresh time and moves
        // that time to today's midnight. Otherwise it restores the saved count, defaulting to 20.
        // A stored value of today's midnight is not later, so it restores. The default string
        // parses to a past date, so a first run resets.
        lastRefreshTime = DateTime.Parse(PlayerPrefs.GetString("ShopLastRefreshTime", "1949/10/01 0:00:00"));
        if (DateTime.Now.Date > lastRefreshTime)
        {
            lastRefreshTime = DateTime.Now.Date;
            refreshAmount = 20;
        }
        else
        {
            refreshAmount = PlayerPrefs.GetInt("ShopRefreshAmount", 20);
        }
        // Also called each Update, so the tutorial's collider lock is re-applied every frame.
        ValidatePick();
    }

    /// <summary>
    /// Higher depth draws later, so _hudCamera renders over _hudCamera2.
    /// </summary>
    private void ChangeCameraDepth()
    {
        _hudCamera2.depth = 0;
        _hudCamera.depth = 1;
    }

    /// <summary>
    /// Moves the dialog scrim back to z = 150, subscribes resource and purchase events that
    /// OnDestroy removes again, and loads the starting HUD amounts. It leaves only the diamond and
    /// coin tabs visible, then applies the quota state to the refresh button.
    /// </summary>
    private void Start()
    {
        Vector3 lp = GetComponent<SVDialog>().dialogScrim.transform.localPosition;  //影响3d模型显示
        lp.z = 150;
        GetComponent<SVDialog>().dialogScrim.transform.localPosition = lp;
        GMGSDKAssist.ShowCommonDomobVideo(6, null, string.Empty);
        if (SVGameStateManager.Instance.CurrentState() is MarketHudState)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }
        SVEngineNotifications.RaiseStorePanel(false);

        animalsTab.gameObject.SetActive(false);
        toolsTab.gameObject.SetActive(true);

        // Seeds the HUD with current soft and hard currency counts. After that, OnResourceChanged
        // keeps the counts updated.
        if (SVPlayer.Instance != null)
        {
            var playerCurrencyInventory = SVPlayer.Instance.GetInventory("currency");
            string softCostStr = (string)SVProtoDatabase.GetSetting("SoftCostCurrency");
            string hardCostStr = (string)SVProtoDatabase.GetSetting("HardCostCurrency");
            SetResourceAmount(softCostStr, playerCurrencyInventory.GetCount(softCostStr));
            SetResourceAmount(hardCostStr, playerCurrencyInventory.GetCount(hardCostStr));
        }
        SVEngineNotifications.ResourceChanged += OnResourceChanged;
        animalsTab.Selected += OnAnimalsTabSelected;
        diamondTab.Selected += OnDiamondTabSelected;
        coinTab.Selected += OnCoinTabSelected;
        toolsTab.Selected += OnToolsTabSelected;
        anotherTab.Selected += OnAnotherTabSelected;
        diamondTab.gameObject.SetActive(true);
        coinTab.gameObject.SetActive(true);
        toolsTab.gameObject.SetActive(false);
        anotherTab.gameObject.SetActive(false);
        weixinTab.gameObject.SetActive(false);
        zhifubaoTab.gameObject.SetActive(false);
        canClickSpeak = false;
        GiftPackageDialog_Small.PaySucceedCallback += payGiftCallback;
        GiftPackageDialog_store.PayGiftCallBack += payGiftCallback;
        GiftPackageDialog.PayGiftCallBack += payGiftCallback;
        MonthCardMobile.PayGiftCallBack += payMonthCardCMCallback;

        FinalizeRefresh();
        if (btnBearSpeak != null) {
            btnBearSpeak.SetActive(false);
        }
    }




    /// <summary>
    /// Writes the remaining count into the button label. At zero it disables the button collider
    /// and greys its sprites and labels. A positive count changes only the label text here.
    /// </summary>
    private void FinalizeRefresh()
    {
        label_refresh.text = string.Format("刷新({0})", refreshAmount);
        if (refreshAmount <= 0)
        {
            BoxCollider collider = refreshBtn.gameObject.GetComponent<BoxCollider>();
            if(collider != null)
            {
                collider.enabled = false;
            }
            UISprite[] sps = refreshBtn.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in sps)
            {
                s.color = Color.gray;
            }
            label_refresh.color = Color.gray;
            sps = refreshCost.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in sps)
            {
                s.color = Color.gray;
            }
            UILabel[] labels = refreshCost.GetComponentsInChildren<UILabel>();
            foreach(UILabel l in labels)
            {
                l.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Resets the scene for entry: the character returns to its entry position facing the Comein
    /// camera, and the panel returns to its hidden position. BearWalking then brings both into
    /// view.
    /// </summary>
    private void InitCamera(bool forceSwitch)//初始化场景角色及摄像机
    {
        if (forceSwitch)
        {
            PlayerPrefs.SetInt("firstComestore",1);
        }
        forceSwitch = false; //商店动画暂时搁置
        if (forceSwitch)
        {
            isFirstCome = false;
            AnimObjs.SetBool(AnimSwitch, true);
            AnimObjsMaterial.gameObject.SetActive(true);
        }
        else
        {
            AnimObjs.SetBool(AnimSwitch, false);
            // Camera nodes are looked up as "node" plus a number, so the child count names the
            // last node. Find returns null if no child has that name.
            Transform parent = spCamera.spline.SplineRoot.transform;
            Transform lastNode = parent.Find("node" + parent.childCount);
            spCamera.transform.position = lastNode.position;
            spCamera.transform.LookAt(animControl.spCamera.lookAt);
        }
        UIAnimObj.SetActive(false);
        animControl.gameObject.SetActive(true);
        AnimObjs.transform.localPosition = ComeInPos;
        AnimObjs.transform.LookAt(Comein.transform);
        panelTrans.localPosition = hidePos;
        spCamera.SplineReset(forceSwitch);
        spCamera.SetBeginSwitch(forceSwitch);
    }

    /// <summary>
    /// firstIn is true on a first visit or when the firstComestore flag is unset. WalkStop uses it
    /// to show the intro bubble.
    /// </summary>
    public void MainPanelShow()
    {
        MainPanelObj.SetActive(true);
        firstIn = isFirstCome || PlayerPrefs.GetInt("firstComestore", 0) == 0;
        InitCamera(firstIn);
    }

    /// <summary>
    /// Runs on every opening. It clears the purchase flag and idle timers and reinitialises the
    /// scene when references exist. Example: with a 300 s gap, opening 120 s after the stored
    /// restock starts the countdown at 180. The forced UpdateMaterialRefresh call then rebuilds the
    /// current tab.
    /// </summary>
    void OnEnable()
    {
        IsHadBuyAnything = false;
        waitTime = 0;
        giftwaitTime = 0;
        if (AnimObjs != null)
        {
            firstIn = isFirstCome || PlayerPrefs.GetInt("firstComestore", 0) == 0;
            InitCamera(firstIn);
        }
        closePullRopeAnim();
        openTime = SVTime.CurrentUnix();
        countDownTime = refreshGapTIme - (openTime - getStoreMaterialtime());
        UpdateMaterialRefresh(true);
        
    }
    private void UnEnableAnimControl()
    {
        if (animControl != null)
        {
            animControl.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        BearWalking();//货车移动
        WaitTimeInvalidOperationLogic();//判断是否超时操作
        GiftShopItemLogic();//购买续包相关操作
        UpdateMaterialRefresh();
        // Pressing V opens the VIP dialog.
        if (Input.GetKeyDown(KeyCode.V))
        {
            OnClickTOSeeMyPrivilege();
        }
        ValidatePick();
    }
    /// <summary>
    /// Off the material tab, a due restock is only recorded: the count is bumped, the timestamp is
    /// moved and the timer restarts. On the material tab, a pending count or an elapsed gap
    /// triggers a restocking rebuild. Example: with lasttime 1000 and openTime 1301 on tab 0, the
    /// count becomes 1 and the stamp becomes 1301. Opening tab 1 later rebuilds and clears the
    /// count.
    /// </summary>
    private void UpdateMaterialRefresh(bool bothIn = false)//材料商店刷新
    {
        
        openTime = SVTime.CurrentUnix();
        if (lasttime < 0)//首次进商店获得离开时间或首次游戏
        {
            lasttime = getStoreMaterialtime();
            // getStoreMaterialtime falls back to the openTime just set. Equality therefore means
            // nothing was stored yet, or the stored value is exactly now, and the value is
            // persisted.
            if (lasttime == openTime)
            {
                SetStoreMaterialtime(openTime);
                PlayerPrefs.Save();
            }
        }
        countDownTime -= Time.deltaTime;
        if (curTab != 1 && !bothIn)
        {
            if (openTime > lasttime + refreshGapTIme)
            {
                refreshTimeCount += 1;
                countDownTime = refreshGapTIme;
                SetStoreMaterialtime(openTime);
            }
            return;
        }
        if (bothIn) {
            PopulateCurrency();
        }
        else if (refreshTimeCount > 0 || openTime > lasttime + refreshGapTIme) //进入商店并棋盘倒计时结束
        {
            PopulateCurrency(true);
            if(buytrough.gameObject.activeSelf)
            {
                buytrough.gameObject.SetActive(false);
                buytrough.callback = null;
                buytrough.cancelCallback = null;
            }
            if (refreshTimeCount <= 0)
            {
                SetStoreMaterialtime(openTime);
                countDownTime = refreshGapTIme;
            }
            else
            {
                refreshTimeCount = 0;
            }
        }

        refreshLab.text = SVTime.SecondsAsFormattedString((int)countDownTime, int.MaxValue, "dhms%");
    }

    /// <summary>
    /// Every restock also resets the material purchase count to 0. Only some callers follow this
    /// with PlayerPrefs.Save.
    /// </summary>
    private void SetStoreMaterialtime(long time)
    {
        lasttime = time;
        PlayerPrefs.SetString("goout",time + "");
        IAPManager_New.Instance.SetMaterialBuyedCount(0);
    }

    /// <summary>
    /// Static, so it also works with no open panel. It then defaults to 0, which makes any later
    /// comparison treat a restock as long overdue.
    /// </summary>
    public static int getStoreMaterialtime()//实质刷新物资动作不能添加其他操作
    {
        int lastTime = 0;
        if (Instance == null)
        {
            lastTime = int.Parse(PlayerPrefs.GetString("goout", 0 + ""));
        }
        else
        {
            lastTime = int.Parse(PlayerPrefs.GetString("goout", Instance.openTime + ""));
        }
        return lastTime;
    }

    /// <summary>
    /// Accumulates giftwaitTime while no dialog is open and wraps it to 0 at 10 s. Nothing else
    /// happens in this method.
    /// </summary>
    public void GiftShopItemLogic() //24小时续包购买
    {
        if ((storyControl.speakObj.B.transform.parent.gameObject.activeSelf) || (giftDialog.gameObject.activeSelf) || (giftPackageDialog.gameObject.activeSelf))//不再弹出购买续包
        {
            return;
        }
        giftwaitTime += Time.deltaTime;
        if (giftwaitTime >= 10)
        {
            giftwaitTime = 0;
        }
    }

    public void ResetWaitTimes(bool isresetGift = false) {
        waitTime = 0;
        if (isresetGift) {
            giftwaitTime = 0;
        }
    }

    /// <summary>
    /// Runs when the panel slide-in tween finishes, through callWhenFinished. It holds the idle
    /// pose, stops the wheels and clears the bool 0.1 s later. It shows the intro bubble on a first
    /// visit, otherwise the VIP dialog if requested. Entry from the tiny farm swaps the tools tab
    /// for the animals tab.
    /// </summary>
    public void WalkStop() {
        UIObjAnimator.SetBool(forceIdleState, true);
        CarWalkingLogic(false, true);
        SetAnimatorParam(forceIdleState, UIObjAnimator, false);
        Invoke("resetAnimatorID", 0.1f);
        canClickSpeak = true;
        if (firstIn)
        {
            firstIn = false;
            BearBlabla.isClosePanel = false;
            // Replace turns a literal backslash-n into a real line break.
            BearBlabla.LevelLabel.text = ("俺让助手给你介绍下本小店呗!").Replace("\\n", "\n");
            BearBlabla.gameObject.SetActive(true);
            ShopSoundController.PlayFirstInShopIntroduce(0, true);
        }
        else if (isVipIn)
        {
            VipDialog.SetUp();
            isVipIn = false;
        }
        if (isTinyFarmIn)
        {
            animalsTab.gameObject.SetActive(true);
            toolsTab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops once the panel's x equals the tween target. While layer 0's clip name contains "walk",
    /// the first frame at the exact entry x swaps the 3D model for the UI character and slides the
    /// panel to x = 145 over 1.2 s. Each frame moves the character left by MoveSpeed, not scaled by
    /// deltaTime.
    /// </summary>
    private void BearWalking()//货车移动
    {
        if (AnimObjs != null)
        {
            if (carWalkingTp != null)
            {
                if (panelTrans.localPosition.x == carWalkingTp.to.x)
                {
                    return;
                }
            }
            AnimatorClipInfo[] animInfo = AnimObjs.GetCurrentAnimatorClipInfo(0);
            
            if (animInfo!=null && animInfo.Length > 0 && animInfo[0].clip.ToString().Contains("walk"))
            {
                if (AnimObjs.transform.localPosition.x == ComeInPos.x)
                {
                    AnimObjsMaterial.gameObject.SetActive(false);
                    UIAnimObj.SetActive(true);
                    TweenPosition tp = TweenPosition.Begin(panelTrans.gameObject, 1.2f, new Vector3(145, panelTrans.localPosition.y, panelTrans.localPosition.z));
                    tp.eventReceiver = gameObject;
                    tp.callWhenFinished = "WalkStop";
                }
                AnimObjs.transform.localPosition += Vector3.left * MoveSpeed;
                AnimObjs.transform.LookAt(Comein.transform, Vector3.up);
                CarWalkingLogic(true);
                waitTime = 0;
            }
            else
            {
                CarWalkingLogic(false);
            }
        }
    }

    void OnClickTOSeeMyPrivilege()//vip
    {
        VipDialog.SetUp();
    }

    public void OnCloseButtonClick()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject, false, false);
    }

    public void OnDialogClosing()
    {
        OnClose();
    }

    private bool isInt;

    /// <summary>
    /// While the tutorial blocks clicks, it only re-enables curcollider. Otherwise it plays the
    /// closing sound and schedules the HUD shop tip after the seconds left until the next restock.
    /// Example: lasttime 1000, a gap of 300 and openTime 1100 give 200 s. The HUD tween is restored
    /// only when none of the listed panels exists.
    /// </summary>
    void OnClose() {
        if (IntroArrow.forceUnclickable)
        {
            curcollider.enabled = true;
            return;
        }
        if (IsHadBuyAnything)
        {
            ShopSoundController.PlayCloseShopWithGood();
        }
        else
        {
            ShopSoundController.PlayCloseShopWithNothing(true);
        }
        GameObject shopHudGo = GameObject.Find("HUD(Clone)");
        if (shopHudGo != null)
        {
            HUD hudScript = shopHudGo.GetComponent<HUD>();
            hudScript.Invoke("UpdateShopTipsTime", lasttime + refreshGapTIme - openTime);
        }
        if ((TinyFarm.Instance == null) && (MagicCardDialog.Instance == null) && (FriendMainDialog.Instance == null) && (JueseUpDialog.instance == null))
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Destroys the scene object, removes the event subscriptions made in Start and tells listeners
    /// the store closed. The market HUD comes back only when a market HUD exists and no market
    /// sub-panel is open.
    /// </summary>
    void OnDestroy()
    {
        if (animControl != null)
        {
            DestroyImmediate(animControl.gameObject);
        }
        SVEngineNotifications.ResourceChanged -= OnResourceChanged;
        GiftPackageDialog_Small.PaySucceedCallback -= payGiftCallback;
        GiftPackageDialog_store.PayGiftCallBack -= payGiftCallback;
        GiftPackageDialog.PayGiftCallBack -= payGiftCallback;
        MonthCardMobile.PayGiftCallBack -= payMonthCardCMCallback;
        if (FTUEManager.IsFTUEActive() && TinyFarm.Instance != null && TinyFarm.Instance._quest == null)
        {
            TinyFarm.Instance.EnableColliderPick();
        }
        SVEngineNotifications.RaiseStorePanel(true);
        if (MarketHud.Instance != null && MarketRestockPanel.Instance == null && MarketUpgradepanel.Instance == null && UpgradeMarket.Instance == null && MarketSkillPanel.Instance == null && StoreHousePanel.instance == null && WelfareDialog.instance == null && MarketJzUpGradePanel.Instance == null && MarketParkUpGradePanel.Instance == null && MarketCarsPanel.Instance == null)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    /// <summary>
    /// Shows the 3D model again, hides the UI character and scene, and resets the wheels, so the
    /// next OnEnable starts clean.
    /// </summary>
    void OnDisable()
    {
        if (AnimObjsMaterial != null)
        {
            AnimObjsMaterial.gameObject.SetActive(true);
            UIAnimObj.SetActive(false);
        }
        if (animControl != null)
        {
            animControl.gameObject.SetActive(false);
        }
        CarWheelReset();

    }
    /// <summary>
    /// A single slot: a second SetAnimatorParam before the 0.1 s Invoke fires overwrites the first,
    /// so only the latest parameter is cleared.
    /// </summary>
    private int paramid;
    private Animator objani;
    public void SetAnimatorParam(int id, Animator obj, bool switchInt = true)
    {
        paramid = id;
        objani = obj;
        isInt = switchInt;
    }

    /// <summary>
    /// Invoked by name 0.1 s after a trigger. It sets an integer parameter back to 0, or a bool
    /// parameter to false.
    /// </summary>
    public void resetAnimatorID()
    {
        if (isInt)
        {
            objani.SetInteger(paramid, 0);
        }
        else
        {
            objani.SetBool(paramid, false);
        }

    }

    /// <summary>
    /// With odd set, the gift appears only if gifts are enabled, the 0 to 99 roll is below
    /// gift.odds (odds of 30 give a 30% chance), no tutorial is active and the cooldown has passed.
    /// Each showing pushes the cooldown gift.cd seconds ahead. When odd is false, all checks and
    /// the cooldown are skipped. Gifts with 2 or 3 items use the small dialog, and all others use
    /// the store dialog.
    /// </summary>
    public GameObject OpenGiftDialog(int id,int openPos,bool showTime = false,bool odd = true, bool iscurrencySupply = false,TabType m_tab = TabType.duanxin)
    {
        Currency gift = IAPManager_New.Instance.GetGift(id);
        if (gift == null)
        {
            return null;
        }
        string posiStr = string.Empty;
        if (iscurrencySupply)
        {
            posiStr = string.Format("现金不足，是否购买{0}补充现金", gift.name);
        }
        GameObject rs = null;
        if ( !odd || (odd && SocialNet.IsOpenGift && UnityEngine.Random.Range(0, 100) < gift.odds && !FTUEManager.IsFTUEActive() && gift.cdTime <= DateTime.Now))
        {
            if (odd)
            {
                gift.cdTime = DateTime.Now.AddSeconds(gift.cd);
            }

            if (gift.items.Count == 2 || gift.items.Count == 3)
            {
                giftDialog.gameObject.SetActive(true);
                giftDialog.Setup(id,openPos,posiStr,m_tab, true);
                return null;
            }
            if (!giftPackageDialog.gameObject.activeSelf)
            {
                giftPackageDialog.gameObject.SetActive(true);
            }
            giftPackageDialog.Setup(id,showTime, posiStr,m_tab);
        }
        return rs;
    }

    /// <summary>
    /// Reads the stored LtVip level, whereas RechargeRmb derives its level from the recharge total.
    /// </summary>
    bool IsVipMax
    {
        get
        {
            return CurVipLevel >= IAPManager_New.Instance.VipPrivilegeList.Count - 1;
        }
    }

    public int CurVipLevel
    {
        get
        {
            return PlayerPrefs.GetInt("LtVip", 0);
        }
    }

    int RechargeCount
    {
        get
        {
            return PlayerPrefs.GetInt("LtRecharge", 0);
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance. It is true while the cloud is shown, and
    /// disactive hides the cloud only if no YunShow came after the last disappear.
    /// </summary>
    static bool flag;

    /// <summary>
    /// Plays the cloud's entry clip and keeps the callback to run when the cloud leaves.
    /// </summary>
    public void YunShow( CallBack _call =null)
    {
        flag = true;
        YunAni.gameObject.SetActive(true);
        YunAni.GetComponent<Animation>().Play("yun-animation0");
        _callBack = _call;
    }

    public void YunDisappear()
    {
        yunDisappear();
    }

    /// <summary>
    /// Plays the exit clip and schedules the hide after disTime seconds. The callback runs at once,
    /// not after the clip. It is not cleared, so it runs again on the next disappear unless YunShow
    /// replaces it.
    /// </summary>
    public void yunDisappear(float disTime=2.5f)
    {
        flag = false;
        YunAni.gameObject.SetActive(true);
        YunAni.GetComponent<Animation>().Play("yun-animation1");
        Invoke("disactive",disTime);
        if(_callBack!=null)
        {
            _callBack();
        }
    }

    void disactive()
    {
        if(!flag)
        {
             YunAni.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Includes inactive children. When re-enabling, it clears the hover state of the three named
    /// buttons, which must each carry a UIButton.
    /// </summary>
    private void EnableColliderPick(bool enable)
    {
        List<Collider> colliders = transform.GetComponentsInChildren<Collider>(true).ToList();
        foreach (Collider c in colliders)
        {
            c.enabled = enable;
            string nameStr = c.gameObject.name;
            if(enable)
            {
                if(nameStr.Equals("CloseBtn1") || nameStr.Equals("CloseBtn2") || nameStr.Equals("Animals"))
                {
                    c.gameObject.GetComponent<UIButton>().OnHover(false);
                }
            }
        }
    }

    /// <summary>
    /// Disables every collider while the tutorial is active and the named quest is ready to turn
    /// in. It re-enables them once that quest is completed. In every other state the colliders are
    /// left as they are.
    /// </summary>
    private void ValidatePick()
    {
        if (FTUEManager.IsFTUEActive() && TinyFarm.Instance != null && TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id == "QST_FTUE_Rangeland_05" && TinyFarm.Instance._quest.runtimeState == ProtoQuestState.PlayerCanTurnIn)
        {
            EnableColliderPick(false);
        }
        else if (TinyFarm.Instance != null && TinyFarm.Instance._quest != null && TinyFarm.Instance._quest.id == "QST_FTUE_Rangeland_05" && TinyFarm.Instance._quest.runtimeState == ProtoQuestState.Completed)
        {
            EnableColliderPick(true);
        }
    }
    /// <summary>
    /// Type of the callback YunShow stores and yunDisappear invokes.
    /// </summary>
    public delegate void CallBack();
}
