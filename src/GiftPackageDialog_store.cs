/*
 * Shows one purchasable gift package, lets the player pick a payment channel tab, starts the
 * charge and grants the rewards on success. Setup loads the gift from IAPManager_New, fills
 * titles, prices and description, and decides which channel tabs exist. It then renders the item
 * grid, and the tab handlers change curTab and re-render it. OnPay registers static
 * PaymentUnityManager callbacks, so success arrives in OnPaymentCallback. A failure on the
 * multi-channel gifts opens GiftPayFailDialog, whose success comes back through SecondPayCallBack.
 * curTab scales both the displayed and the granted amounts, so it has to match the channel
 * actually paid with.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GiftPackageDialog_store : MonoBehaviour {

    public UISprite sprite_title_2;
    public UISprite sprite_title_3;

    public List<GameObject> giftList;
    /// <summary>
    /// Gift id set by Setup. Only ids 2, 3 and 4 can show the extra channel tabs and register a
    /// fail callback, and ids 1 and 9 get extra handling on close and on payment.
    /// </summary>
    private int giftId;

    public UILabel curPrice;
    public UILabel label_desc;
    public UILabel currencySupplemantdesc;
    public UILabel[] label_prePrice;

    public UILabel label_leftTime;
    public List<GameObject> leftTimeList;

    private bool dialogClosing = false;
    /// <summary>
    /// Expiry time read from PlayerPrefs in Setup and passed to SVTime.SecondsUntil; a missing or
    /// unparsable value leaves it 0 because TryParse fails.
    /// </summary>
    private long giftLastTime;

    private Currency _gift;
    private bool showTime;
    private bool disperseHud;
	
	public static Action<Currency> PayGiftCallBack;

    public GameSettingsTab DuanxinTab;
    public GameSettingsTab WeixinTab;
    public GameSettingsTab ZhifubaoTab;
    public GameSettingsTab YouhuiTab;

    public UILabel costLabel;

    /// <summary>
    /// curTab is the tab the player has selected now, while _tab is the tab Setup was called with
    /// and stays fixed. OnPay compares the two to decide whether to switch the channel and the pay
    /// id.
    /// </summary>
    private TabType curTab = TabType.duanxin;
    private TabType _tab = TabType.duanxin;
    /// <summary>
    /// Multiplier applied to item amounts when any tab other than duanxin is selected; at 1.2 a
    /// base of 100 shows about 120.
    /// </summary>
    public float sendMoreRate = 1.2f;

    /// <summary>
    /// Handlers are attached in Start, so a tab Selected event raised before Start does not reach
    /// populateGiftList.
    /// </summary>
    private void Start() {
        DuanxinTab.Selected += OnDuanxinTabSelected;
        WeixinTab.Selected += OnWeixinTabSelected;
        ZhifubaoTab.Selected += OnZhifubaoTabSelected;
        YouhuiTab.Selected += OnYouhuiTabSelected;
    }

    public void OnDuanxinTabSelected(GameSettingsTab tab) {
        curTab = TabType.duanxin;
        populateGiftList();
    }

    public void OnWeixinTabSelected(GameSettingsTab tab) {
        curTab = TabType.weixin;
        populateGiftList();
    }

    public void OnZhifubaoTabSelected(GameSettingsTab tab) {
        curTab = TabType.zhifubao;
        populateGiftList();
    }

    public void OnYouhuiTabSelected(GameSettingsTab tab) {
        curTab = TabType.JuHs;
        populateGiftList();
    }

    private void Update() {
        if (showTime) {
            updateTime();
        }
    }

    private void OnClose() {
        gameObject.SetActive(false);
        if (giftId == 1 || giftId == 9) {
            StorePanel.Instance.ChangeTabCurrency(6, true);
        }
    }

    public void Setup(int giftId, bool showTime, string currencysupply = "", TabType tab = TabType.duanxin) {
        this._tab = tab;
        this.giftId = giftId;

        // The extra tab group is hidden and the selection forced to duanxin when the pay type is
        // Pay_DxOnly, the caller passed a non-duanxin tab, or the gift is not 2, 3 or 4. For
        // example, gift 5 always pays on the duanxin path.
        if (IAPManager_New.Instance.paytp == PayType.Pay_DxOnly || _tab != TabType.duanxin || (giftId != 2 && giftId != 3 && giftId != 4)) {
            WeixinTab.transform.parent.gameObject.SetActive(false);
            curTab = TabType.duanxin;
        } else {
            DuanxinTab.Select();
            if (!WeixinTab.transform.parent.gameObject.activeSelf) {
                WeixinTab.transform.parent.gameObject.SetActive(true);
            }

            // The reposition only runs while WeixinTab is still active, and WeixinTab is
            // deactivated just below. So the +400 and +100 shifts happen on the first such Setup
            // only and do not pile up on repeated calls.
            if (IAPManager_New.Instance.paytp == PayType.Pay_DX_SDK) {
                if (WeixinTab.gameObject.activeSelf) {
                    Vector3 pos = YouhuiTab.transform.localPosition;
                    pos.y = DuanxinTab.transform.localPosition.y;
                    pos.x = DuanxinTab.transform.localPosition.x + 400;
                    YouhuiTab.transform.localPosition = pos;
                    pos = DuanxinTab.transform.localPosition;
                    pos.x = DuanxinTab.transform.localPosition.x + 100;
                    DuanxinTab.transform.localPosition = pos;

                }
                YouhuiTab.gameObject.SetActive(true);
                WeixinTab.gameObject.SetActive(false);
                ZhifubaoTab.gameObject.SetActive(false);
            } else if (IAPManager_New.Instance.paytp == PayType.Pay_DX_WX_ZFB) {
                WeixinTab.gameObject.SetActive(true);
                ZhifubaoTab.gameObject.SetActive(true);
                YouhuiTab.gameObject.SetActive(false);
            }
        }


        // Loaded before the title, price and item code below, all of which dereference _gift.
        _gift = IAPManager_New.Instance.GetGift(this.giftId);

        long.TryParse(PlayerPrefs.GetString("LtGiftTime", string.Empty), out giftLastTime);

        this.showTime = showTime;

        foreach (var spr in new UISprite[]{sprite_title_2, sprite_title_3}) {
            spr.spriteName = _gift.title;
            spr.MakePixelPerfect();
        }
        // Title layout is picked by the parity of the gift name length: a 4-character name shows
        // sprite_title_2's container, a 5-character name shows sprite_title_3's.
        sprite_title_2.transform.parent.gameObject.SetActive(_gift.name.Length % 2 == 0);
        sprite_title_3.transform.parent.gameObject.SetActive(_gift.name.Length % 2 != 0);
        currencySupplemantdesc.text = currencysupply;
        curPrice.text = _gift.price + string.Empty;
        // Gifts 6 and 7 get a fixed description; every other gift gets a confirmation line with
        // its price formatted in.
        if (giftId == 6 || giftId == 7) {
            label_desc.text = "连续30天，每天登陆都可获得100现金和100金币！";
        } else {
            label_desc.text = string.Format("本次需支付资费{0}元,是否确认支付", _gift.price);
        }


        if (costLabel != null) {
            costLabel.text = _gift.price + "元";
        }

        foreach (var lb in label_prePrice) {
            lb.text = _gift.preprice.ToString();
        }
        // Countdown widgets are hidden only when showTime is false; otherwise Update refreshes
        // them every frame.
        if (!showTime && leftTimeList != null) {
            foreach (var go in this.leftTimeList) {
                go.SetActive(false);
            }
        }

        // When showTime is set, this direct Update call renders the countdown, or closes an
        // already expired dialog, before the first frame. The grid is then built for the tab
        // chosen above.
        Update();
        populateGiftList();
    }

    /// <summary>
    /// Rounds the remaining time for display: above a day it drops to whole hours, above an hour to
    /// whole minutes. For 90061 s, 90061 % 3600 is 61, giving 90000; for 3725 s, 3725 % 60 is 5,
    /// giving 3720. At zero it asks SVUIManager to close the dialog instead.
    /// </summary>
    private void updateTime() {
        var secondsLeft = Mathf.Max(0, (int)SVTime.SecondsUntil(giftLastTime));
        if (secondsLeft <= 0) {
            if (!dialogClosing) {
                SVUIManager.Instance.CloseDialog(gameObject, false, false);
            }
            return;
        }
        if (secondsLeft > 24 * 60 * 60) {
            secondsLeft -= secondsLeft % (60 * 60);
        } else if (secondsLeft > 60 * 60) {
            secondsLeft -= secondsLeft % 60;
        }
        if (label_leftTime != null) {
            label_leftTime.text = SVTime.SecondsAsFormattedString(secondsLeft, int.MaxValue, "dhms%");
            label_leftTime.GetComponent<SVLabelFit>().refresh();
        }
    }


    private void populateGiftList() {
        if (giftList == null) {
            return;
        }
        // True for every tab except duanxin, which is when sendMoreRate applies.
        bool isDuanxin = (curTab != TabType.duanxin);

      
        // Each slot needs children named Sprite and Label. Slots beyond the gift's item count are
        // hidden, and items beyond the slot count are not shown.
        for (int i = 0; i < giftList.Count; i++) {
            UISprite icon = giftList[i].transform.Find("Sprite").gameObject.GetComponent<UISprite>();
            UILabel label = giftList[i].transform.Find("Label").gameObject.GetComponent<UILabel>();
            if (i < _gift.items.Count) {
                int amount = Mathf.CeilToInt(_gift.items[i].amount * (isDuanxin ? sendMoreRate : 1));
                // When the base amount is a multiple of 100, the scaled amount is rounded down to
                // tens. For example, base 300 at a rate of 1.15 ceils to 345, which is trimmed to
                // 340; other bases keep the ceiling.
                if(_gift.items[i].amount%100 == 0 && amount%10  != 0){
                    amount = amount/10 * 10;
                }  

                giftList[i].SetActive(true);
                icon.spriteName = _gift.items[i].Icon;
                label.text = "×" + amount;
            } else {
                giftList[i].SetActive(false);
            }
        }
    }


    /// <summary>
    /// Uses the gift's own pay id unless the dialog was opened on duanxin and the player switched
    /// tabs. In that case the id is raised by 92 and the charge goes through the selected channel,
    /// except that pay id 20 stays on the duanxin path. For example, id 10 with weixin selected
    /// charges 102 via ChargeType.WX.
    /// </summary>
    private void OnPay() {


        TabType payTabtype = _tab;

        int payId = PayConstant.GetPayIdByGift(_gift);
        if (_tab == TabType.duanxin && _tab != curTab && payId != 20) {
            payId += 92;
            payTabtype = curTab;
        }
        switch (payTabtype) {


            case TabType.weixin:
                PaymentSDK.getInstance.doCharge(payId, ChargeType.WX, 48);
                break;
            case TabType.zhifubao:
                PaymentSDK.getInstance.doCharge(payId, ChargeType.ZFB, 48);
                break;
            case TabType.JuHs:
                PaymentSDK.getInstance.doCharge(payId, ChargeType.CHANNEL, 48);
                break;

            default:

                if (payId == 20) {
                    PaymentSDK.getInstance.doCharge(payId, 48);
                } else {
                    PaymentSDK.getInstance.doNewCharge(payId, 48);
                }

                break;

        }

        // The static callbacks are assigned, not added, so they replace any earlier handler. The
        // fail callback is set only for gifts 2, 3 and 4 outside Pay_DxOnly.
        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
        if (IAPManager_New.Instance.paytp != PayType.Pay_DxOnly) {
            if (giftId == 2 || giftId == 3 || giftId == 4) {
                PaymentUnityManager.FailCallback = OnFailCallback;
            }
        }
    }

    /// <summary>
    /// Grants each item with the same round-to-tens rule as populateGiftList, using curTab at
    /// callback time, then saves the user blob once after all grants.
    /// </summary>
    private void OnPaymentCallback() {
        ToasterHelper.ShowInfoToaster("购买成功！");
        GiftDialog.ChangeGift();


        bool isDuanxin = (curTab != TabType.duanxin);

        foreach (var item in _gift.items) {

            int amount = Mathf.CeilToInt(item.amount * (isDuanxin ? 1.2f : 1));
            if (item.amount % 100 == 0 && amount % 10 != 0) {
                amount = amount / 10 * 10;
            }  

            // The random offset is -0.5 to 0.49 on x and y, because Random.Range with int
            // arguments excludes the upper bound.
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1f);
            SVDoober doober = SVUIManager.Instance.CreateDooberForResource(item.key, amount, pos).GetComponent<SVDoober>();
            doober.transform.position = pos;
            doober.PauseTime = 1;
            doober.DisperseOnMap = false;
            doober.TextColor = new Color(1, 1, 1);
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            // The amount is added directly through InventoryHelper on the next line, with this
            // flag turned off on the doober.
            doober.addInventory = false;
            InventoryHelper.Currency.Add(item.key, amount, "Gift");
        }

        SVGameManager.Instance.SaveUserBlob();



        // Purchase flags are written and saved at once rather than waiting for a later PlayerPrefs
        // save.
        if (giftId == 1) {
            PlayerPrefs.SetInt("LtFirstPay", 1);
            PlayerPrefs.Save();
        }
        if (giftId == 9) {
            PlayerPrefs.SetInt("LtXinShowPay", 1);
            PlayerPrefs.Save();
        }

        // OnClose runs before PayGiftCallBack, so listeners see the dialog already hidden.
        OnClose();

        if (PayGiftCallBack != null) {
            PayGiftCallBack(_gift);
        }
    }

    /// <summary>
    /// Opens the alternate-payment dialog with the gift's base pay id, without the +92 offset, and
    /// with SecondPayCallBack as its success handler; no close callback is passed.
    /// </summary>
    private void OnFailCallback() {
        var dialog = IAPManager_New.Instance.OpenPayFailDialog();
        if (dialog != null) {
            var payId = PayConstant.GetPayIdByGift(_gift);
            var param = dialog.GetComponent<GiftPayFailDialog>();
            param.Setup(payId, 48, SecondPayCallBack, null);
        }
    }

    private void OnPayCancleCallBack() {
        OnClose();
    }

    /// <summary>
    /// GiftPayFailDialog calls this after a successful alternate payment. It first syncs the
    /// selected tab with the channel used and re-renders, so that OnPaymentCallback scales the
    /// granted amounts for that channel.
    /// </summary>
    private void SecondPayCallBack(TabType type) {
        if (curTab != type) {
            curTab = type;
            switch (type) {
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
            populateGiftList();
        }
        OnPaymentCallback();
    }
}
