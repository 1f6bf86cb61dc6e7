/*
 * Unity dialog that shows one gift bundle, lets the player pick a payment channel tab, starts the
 * charge and grants the bundle on success. Setup stores the gift id, open position and entry tab,
 * decides which tabs show from the pay type, loads the gift's Currency and fills the labels. Tab
 * handlers change curTab and rebuild item amounts, with a 20% bonus on non-SMS tabs. OnPay picks
 * the pay id and channel and registers OnPaymentCallback, which grants items, saves and closes; a
 * failure may open a retry dialog that funnels back through SecondPayCallBack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using RalmeBex;

public class GiftPackageDialog : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awoken dialog.
    /// </summary>
    public static GiftPackageDialog Instance;

    public UISprite sprite_title_2;
    public UISprite sprite_title_3;

    public List<GameObject> giftList;
    public UILabel label_curPrice;
    public UILabel label_desc;
    public UILabel currencySupplemantdesc;
    public UILabel[] label_prePrice;
    public UILabel label_leftTime;
    public List<GameObject> leftTimeList;

    public UILabel costLabel;

    private int giftId;
    private int _openPos;
    /// <summary>
    /// The tab the dialog was opened with; OnPay compares it with curTab to tell whether the player
    /// switched channels.
    /// </summary>
    private TabType _tab;
    private bool dialogClosing = false;
    /// <summary>
    /// Expiry timestamp parsed from "LtGiftTime"; stays 0 when the string is missing or unparsable,
    /// because TryParse writes 0 on failure.
    /// </summary>
    private long giftLastTime = 0;
    private Currency _gift;
    private bool showTime = false;
    /// <summary>
    /// True only when Setup raised the HUD disperse tween, so OnDialogClosing resets just what this
    /// dialog started.
    /// </summary>
    private bool disperseHud = false;

    private TabType curTab = TabType.duanxin;

    /// <summary>
    /// Static hook called with the bought gift after a successful payment; it is shared by every
    /// dialog instance.
    /// </summary>
    public static Action<Currency> PayGiftCallBack = null;

    public GameSettingsTab DuanxinTab;
    public GameSettingsTab WeixinTab;
    public GameSettingsTab ZhifubaoTab;
    public GameSettingsTab YouhuiTab;
    public GameObject teJiaPanel;


    AudioClip _clip = null;
    /// <summary>
    /// Sound names under Resources/Sounds; OnPay plays one chosen at random per purchase click.
    /// </summary>
    public string[] ClickBuySoundName;
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Tabs left unassigned are skipped here, so their handlers never fire.
    /// </summary>
    void Start()
    {
        if (DuanxinTab != null)
        {
            DuanxinTab.Selected += OnDuanxinTabSelected;
        }
        if (WeixinTab != null)
        {
            WeixinTab.Selected += OnWeixinTabSelected;
        }
        if (ZhifubaoTab != null)
        {
            ZhifubaoTab.Selected += OnZhifubaoTabSelected;
        }
        if (YouhuiTab != null)
        {
            YouhuiTab.Selected += OnYouhuiTabSelected;
        }
    }

    public void OnDuanxinTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.duanxin;
        populateGiftList();
    }
    public void OnWeixinTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.weixin;
        populateGiftList();
    }
    public void OnZhifubaoTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.zhifubao;
        populateGiftList();
    }
    public void OnYouhuiTabSelected(GameSettingsTab tab)
    {
        curTab = TabType.JuHs;
        populateGiftList();
    }

    void Update()
    {
        if (showTime)
        {
            updateTime();
        }
    }
    /// <summary>
    /// Undoes the HUD disperse only if this dialog raised it, and hides any "particle" child on the
    /// gift slots.
    /// </summary>
    void OnDialogClosing()
    {
        if (disperseHud)
        {
            HUDTween.RaiseReset(HUDTweenType.disperse);
        }
        if (giftList != null)
        {
            for (int i = 0; i < giftList.Count; i++)
            {
                var particle = giftList[i].transform.Find("particle");

                if (particle != null)
                {
                    particle.gameObject.SetActive(false);
                }
            }
        }
    }
    void OnDestroy()
    {
        Instance = null;

        // 依赖PDDialog或者其他的，可能那边先OnDestroy，所以放在这里
        if (BoxEntrance.Instance != null)
        {
            BoxEntrance.Instance.playBoxParticleEffect(true);
        }
    }

    /// <summary>
    /// disperseHud is true when at most one dialog is open, so the HUD only scatters when this
    /// dialog is alone; opened over another dialog, the count is 2 and the HUD stays put.
    /// </summary>
    public void Setup(int giftId, int openPos, bool showTime,string currencysupply = "", TabType tab = TabType.duanxin)
    {
        if (SVUIManager.Instance != null)
        {
            disperseHud = SVUIManager.Instance.GetOpenDialogs().ToArray().Length <= 1;
            if (disperseHud)
            {
                HUDTween.RaiseTween(HUDTweenType.disperse);
            }

        }
        else
        {
            disperseHud = false;
        }

        this.giftId = giftId;
        this._openPos = openPos;
        this._tab = tab;
        // The tab row is hidden for SMS-only pay, for a non-SMS entry tab, or for any gift other
        // than 2, 3, 4 and 113; for example, gift 5 always hides it.
        if (IAPManager_New.Instance.paytp == global::PayType.Pay_DxOnly || 
            this._tab != TabType.duanxin || 
            (this.giftId != 2 && 
             this.giftId != 3 && 
             this.giftId != 4&&
             this.giftId != 113))
        {
            WeixinTab.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (!WeixinTab.transform.parent.gameObject.activeSelf)
            {
                WeixinTab.transform.parent.gameObject.SetActive(true);
            }
            DuanxinTab.Select();
            // The SDK pay type shows only the SMS and Youhui tabs. Because WeixinTab is
            // deactivated just below, the 400/100 position shift runs only while Weixin is still
            // visible, which keeps repeated Setup calls on the same object from pushing the tabs
            // further right.
            if (IAPManager_New.Instance.paytp == global::PayType.Pay_DX_SDK)
            {
                if (WeixinTab.gameObject.activeSelf)
                {
                    var newPos = YouhuiTab.transform.localPosition;
                    newPos.y = DuanxinTab.transform.localPosition.y;
                    newPos.x = DuanxinTab.transform.localPosition.x + 400;
                    YouhuiTab.transform.localPosition = newPos;

                    newPos = DuanxinTab.transform.localPosition;
                    newPos.x = DuanxinTab.transform.localPosition.x + 100;
                    DuanxinTab.transform.localPosition = newPos;
                }

                WeixinTab.gameObject.SetActive(false);
                ZhifubaoTab.gameObject.SetActive(false);
                YouhuiTab.gameObject.SetActive(true);
            }
            else if (IAPManager_New.Instance.paytp == global::PayType.Pay_DX_WX_ZFB)
            {
                WeixinTab.gameObject.SetActive(true);
                ZhifubaoTab.gameObject.SetActive(true);
                YouhuiTab.gameObject.SetActive(false);
            }
            
        }



        // Every later step dereferences _gift (title, name, price, items).
        _gift = IAPManager_New.Instance.GetGift(this.giftId);
        long.TryParse(PlayerPrefs.GetString("LtGiftTime", string.Empty), out giftLastTime);
        this.showTime = showTime;
        var sprites = new[] { sprite_title_2, sprite_title_3 };
        foreach (var sprite in sprites)
        {
            sprite.spriteName = _gift.title;
            sprite.MakePixelPerfect();
        }
        // Exactly one title frame shows, chosen by the parity of the gift name's length: a
        // 4-character name uses sprite_title_2's parent and a 3-character name uses
        // sprite_title_3's.
        sprite_title_2.transform.parent.gameObject.SetActive(_gift.name.Length % 2 == 0);
        sprite_title_3.transform.parent.gameObject.SetActive(!(_gift.name.Length % 2 == 0));
        currencySupplemantdesc.text = currencysupply;
        label_curPrice.text = _gift.price.ToString();
        label_curPrice.GetComponent<SVLabelFit>().refresh();

        if (this.giftId == 6 || this.giftId == 7)
            label_desc.text = "连续30天，每天登陆都可获得100现金和100金币！";
        else
            label_desc.text = string.Format("本次需支付资费{0}元,是否确认支付", _gift.price);


        if (costLabel != null)
        {
            costLabel.text = _gift.price + "元";
        }


        for (int i = 0; i < label_prePrice.Length; i++)
        {
            label_prePrice[i].text = _gift.preprice.ToString();
        }

        // With showTime false, Update never ticks the countdown, so its widgets are hidden here.
        if (!this.showTime)
        {

            if (leftTimeList != null)
            {
                foreach (var item in leftTimeList)
                {
                    item.SetActive(false);
                }
            }
        }

        // Runs one countdown tick right away so the label is filled before the first frame.
        Update();
        populateGiftList();

        SetUIContentBySeverData();
    }
    private void updateTime()
    {
        // Remaining seconds are clamped at 0; on expiry the dialog closes itself unless
        // dialogClosing is set.
        int seconds = Mathf.Max(0, (int)SVTime.SecondsUntil(giftLastTime));
        if (seconds <= 0)
        {
            if (!dialogClosing)
            {
                SVUIManager.Instance.CloseDialog(gameObject);
            }
            return;
        }

        // Coarsens the display: over a day drops to whole hours, over an hour to whole minutes.
        // For example, 90061 s becomes 90000 s and 3700 s becomes 3660 s.
        if (seconds > 3600 * 24)
        {
            seconds -= seconds % 3600;
        }
        else if (seconds > 3600)
        {
            seconds -= seconds % 60;
        }

        if (label_leftTime != null)
        {
            label_leftTime.text = SVTime.SecondsAsFormattedString(seconds, int.MaxValue, "dhms%");
            label_leftTime.GetComponent<SVLabelFit>().refresh();
        }
    }
    void populateGiftList()
    {
        if (giftList == null)
        {
            return;
        }
        // Non-SMS tabs scale each amount by 1.2 and round up. For an original multiple of 100, a
        // result that is not a multiple of 10 is cut down to one, so a float product that ceils to
        // 121 for 100 shows as 120.
        bool isAddDiscount = (curTab != TabType.duanxin);
        for (int i = 0; i < giftList.Count; i++)
        {
            // Every slot needs "Sprite" and "Label" children; slots beyond the gift's item count
            // are hidden.
            var icon = giftList[i].transform.Find("Sprite").gameObject.GetComponent<UISprite>();
            var label = giftList[i].transform.Find("Label").gameObject.GetComponent<UILabel>();
            if (i < _gift.items.Count)
            {
                var amount = Mathf.CeilToInt(_gift.items[i].amount * (isAddDiscount?(1.2f):1f));
                if (_gift.items[i].amount%100 == 0 && amount % 10 != 0)
                {
                    amount = (amount / 10) * 10;
                }
                giftList[i].SetActive(true);
                icon.spriteName = _gift.items[i].Icon;
                label.text = "×" + amount;
            }
            else
            {
                giftList[i].SetActive(false);
            }
        }
    }

    void OnPay()
    {
        // No sound plays while the first-time tutorial is active or when no names are set.
        if (ClickBuySoundName.Length > 0 && !FTUEManager.IsFTUEActive())
        {
            string name = ClickBuySoundName[UnityEngine.Random.Range(0, ClickBuySoundName.Length)];
            _clip = Resources.Load("Sounds/" + name) as AudioClip;
            if (null != _clip)
            {
                NGUITools.PlaySound(_clip);
            }
        }

        var wxtab = _tab;
        // When the dialog opened on SMS but the player switched tabs, the pay id is shifted by 92
        // and routed by the chosen tab; for example, id 5 with Weixin selected is charged as 97
        // over WX. Id 20 is never shifted and stays on SMS.
        int payID = PayConstant.GetPayIdByGift(_gift);
        //20 只能短信支付
        if (_tab == TabType.duanxin
            && _tab != curTab && payID != 20)
        {
            payID = payID + 92;
            wxtab = curTab;
        }
        switch (wxtab)
        {
            case TabType.weixin:
                PaymentSDK.getInstance.doCharge(payID, ChargeType.WX , _openPos);
                break;
            case TabType.zhifubao:
                PaymentSDK.getInstance.doCharge(payID, ChargeType.ZFB, _openPos);
                break;
            case TabType.JuHs:
                PaymentSDK.getInstance.doCharge(payID, ChargeType.CHANNEL, _openPos);
                break;
            // The SMS path: id 20 goes through doCharge and every other id through doNewCharge.
            default:
                if (payID == 20)
                {
                    PaymentSDK.getInstance.doCharge(payID, _openPos);
                }
                else
                {
                    PaymentSDK.getInstance.doNewCharge(payID, _openPos);
                }
                break;
        }

        // These callbacks are static on PaymentUnityManager, so the latest dialog's handlers
        // replace earlier ones; a failure handler is registered only for gifts 2, 3 and 4 outside
        // SMS-only pay.
        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
        if (IAPManager_New.Instance.paytp != global::PayType.Pay_DxOnly)
        {
            if (giftId == 2 || giftId == 3 || giftId == 4)
            {
                PaymentUnityManager.FailCallback = OnFailCallback;
            }
        }
    }

    private void OnServerSuccessPay()
    {
    }

    void OnPaymentCallback()
    {
        ToasterHelper.ShowInfoToaster("购买成功！");

        GiftDialog.ChangeGift();

        // Amounts are recomputed with the same bonus and rounding as populateGiftList, so the
        // amounts granted match what the slots showed.
        bool isAddDiscount = (curTab != TabType.duanxin);
        foreach (var item in _gift.items)
        {
            var amount = Mathf.CeilToInt(item.amount * (isAddDiscount ? (1.2f) : 1f));
            if (item.amount % 100 == 0 && amount % 10 != 0)
            {
                amount = (amount / 10) * 10;
            }

            // The doober spawns at a random point within ±0.5 units on x and y, at z -1.
            var source = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1f);
            var dooberObject = SVUIManager.Instance.CreateDooberForResource(item.key, amount, source);
            var doober = dooberObject.GetComponent<SVDoober>();

            doober.transform.position = source;
            doober.PauseTime = 1.0f;
            doober.DisperseOnMap = false;
            doober.TextColor = new Color(1, 1, 1);
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            doober.addInventory = false;

            InventoryHelper.Currency.Add(item.key, amount, "Gift", false); //金币正常添加，所以将doober addInventory设为false
        }

        SVGameManager.Instance.SaveUserBlob(true);//本地存储

        // Persistent flags record that gift 1 or gift 9 has been bought.
        if (giftId == 1)
        {
            PlayerPrefs.SetInt("LtFirstPay", 1);
            PlayerPrefs.Save();
        }

        if (giftId == 9)
        {
            PlayerPrefs.SetInt("LtXinShowPay", 1);
            PlayerPrefs.Save();
        }

        if (PayGiftCallBack != null)
        {
            PayGiftCallBack(_gift);
        }

        if (giftId == 3 &&  null!= RalmeBex.FamilyMainPanel.instance)//家族豪礼包
        {
            OnServerSuccessPay();
        }

        SVUIManager.Instance.CloseDialog(gameObject);
    }
    /// <summary>
    /// The retry dialog gets the unshifted pay id and reports the player's chosen channel through
    /// SecondPayCallBack.
    /// </summary>
    void OnFailCallback()
    {
        
        GameObject go = IAPManager_New.Instance.OpenPayFailDialog();
        if(go != null)
        {
            int payID = PayConstant.GetPayIdByGift(_gift);
            GiftPayFailDialog failDialog = go.GetComponent<GiftPayFailDialog>();
            failDialog.Setup(payID, _openPos, SecondPayCallBack);
        }
    }
    /// <summary>
    /// Switches the dialog to the retry's channel and refreshes the slots before granting, so a
    /// non-SMS retry grants and shows the 20% bonus amounts.
    /// </summary>
    void SecondPayCallBack(TabType type)
    {
        if (curTab != type)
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
                default:
                    break;
            }
            populateGiftList();
        }
        OnPaymentCallback();
    }

    /// <summary>
    /// The special-offer panel shows only when GameCenter's ShowBtUI equals 1.
    /// </summary>
    private void SetUIContentBySeverData()
    {
        if (teJiaPanel != null)
        {
            teJiaPanel.SetActive(GameCenter.Instance.ShowBtUI == 1);
        }
    }
}
