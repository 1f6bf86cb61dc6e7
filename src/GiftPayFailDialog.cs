/*
 * Offers other payment channels after a gift payment fails. Setup stores the pay id, open position
 * and callbacks, then shows the price and the panel matching IAPManager_New's pay type with a
 * default tick. Each pay button ticks its option, records the channel in curtab, takes over
 * PaymentUnityManager's static callbacks and starts a charge. Success closes the dialog and
 * reports curtab to the caller, while failure only shows a toast.
 */
using UnityEngine;
using System;

public class GiftPayFailDialog : MonoBehaviour {

    public const string descString = "请选择其他支付方式支付{0}元";
    public UILabel label_desc;
    public GameObject dx_wx_zfbPanel;
    public GameObject dx_sdkPanel;

    public GameObject[] tickList;

    void Start() {

    }

    void Update() {

    }

    private int _payId;
    private int _openPos;
    private Action<TabType> _paymentCallback;
    private Action _closeCallback;

    private TabType curtab;

    public void Setup(int payId, int openPos, Action<TabType> paymentCallback, Action closeCallback = null) {
        _payId = payId;
        _openPos = openPos;
        _paymentCallback = paymentCallback;
        _closeCallback = closeCallback;
        finalize();
    }

    private void finalize() {
        int price = PayConstant.getPayPointPrice(_payId);
        // The pay point price is divided by 100 with integer division before formatting, so 600
        // shows 6 and 650 also shows 6.
        label_desc.text = string.Format(descString, price / 100);

        if (IAPManager_New.Instance.paytp == PayType.Pay_DX_WX_ZFB) {
            dx_wx_zfbPanel.SetActive(true);
            dx_sdkPanel.SetActive(false);


            selectByIndex(2);
        } else if (IAPManager_New.Instance.paytp == PayType.Pay_DX_SDK) {
            dx_wx_zfbPanel.SetActive(false);
            dx_sdkPanel.SetActive(true);


            selectByIndex(4);
        }
    }

    /// <summary>
    /// Shows only the tick at index, and an index outside tickList turns every tick off. Indices 0
    /// to 2 belong to the dx_wx_zfb panel and 3 to 4 to the dx_sdk panel.
    /// </summary>
    private void selectByIndex(int index) {
        if (tickList == null) {
            return;
        }
        for (int i = 0; i < tickList.Length; i++) {
            tickList[i].SetActive(i == index);
        }
    }

    private void close() {
        SVUIManager.Instance.CloseDialog(gameObject, false, false);
        if (_closeCallback != null) {
            _closeCallback();
        }
    }

    /// <summary>
    /// Replaces the callbacks the opener set, so results of charges started here come back to this
    /// dialog.
    /// </summary>
    private void registerPayCallback() {
        PaymentUnityManager.PaymentCallback = this.OnPaymentCallback;
        PaymentUnityManager.FailCallback = this.OnFailCallback;
    }

    /// <summary>
    /// Channel charges use a shifted id: 8 maps to 112, and any other id gets +92, so 10 becomes
    /// 102. Duanxin charges keep _payId.
    /// </summary>
    private int getBigpayId() {
        if (_payId == 8) {
            return 112;
        }
        return _payId + 92;
    }

    private void OnClose() {
        close();
    }

    private void OnDXPay() {

        if (IAPManager_New.Instance.paytp == PayType.Pay_DX_WX_ZFB) {
            selectByIndex(0);
        } else if (IAPManager_New.Instance.paytp == PayType.Pay_DX_SDK) {
            selectByIndex(3);
        }
        curtab = TabType.duanxin;
        registerPayCallback();
        PaymentSDK.getInstance.doNewCharge(_payId, _openPos);
    }

    private void OnWXPay() {
        selectByIndex(1);
        curtab = TabType.weixin;
        registerPayCallback();
        PaymentSDK.getInstance.doCharge(getBigpayId(), ChargeType.WX, _openPos);
    }

    private void OncZFBPay() {
        selectByIndex(2);
        curtab = TabType.zhifubao;
        registerPayCallback();
        PaymentSDK.getInstance.doCharge(getBigpayId(), ChargeType.ZFB, _openPos);
    }

    private void OnSDKPay() {
        selectByIndex(4);
        curtab = TabType.JuHs;
        registerPayCallback();
        PaymentSDK.getInstance.doCharge(getBigpayId(), ChargeType.CHANNEL, _openPos);
    }

    private void OnPaymentCallback() {
        close();
        if (_paymentCallback != null) {
            _paymentCallback(curtab);
        }
    }

    private void OnFailCallback() {
        ToasterHelper.ShowInfoToaster("支付失败");
    }


}
