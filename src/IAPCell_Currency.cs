/*
 * Shows one shop offer and runs its purchase. Setup picks the gift, double or normal panel from
 * the offer's type and fills icons, price and description labels. OnBuy starts a charge through a
 * channel chosen by the offer's tab and registers OnPaymentCallback. That callback credits every
 * item, saves the blob and updates VIP from the recharge value read during Setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPCell_Currency : MonoBehaviour
{
	public GameObject giftPanel;
	public GameObject doublePanel;
    public GameObject normalPanel;
	public GameObject generalPanel;
	public UISprite sprite_Icon;
	public UILabel label_price;
	public List<UILabel> label_desc;
    public List<UILabel> label_giftDesc;
	public UISprite sprite_giftIcon;
	public GameObject particleObj;

	private IAPDialog_New _parent;
	private Currency _currency;
    /// <summary>
    /// Read from "LtRecharge" in Setup, not when the payment completes.
    /// </summary>
    private int recharge;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Setup(IAPDialog_New parent, Currency currency)
	{
		_parent = parent;
		_currency = currency;
        recharge = PlayerPrefs.GetInt("LtRecharge", 0);

		giftPanel.SetActive(currency.type == "gift");
		doublePanel.SetActive(currency.type == "double");
        normalPanel.SetActive(currency.type == "normal");
        // The general panel shows for every type except "gift", alongside the type's own panel.
        generalPanel.SetActive(currency.type != "gift");

		sprite_Icon.spriteName = currency.icon;
		sprite_Icon.MakePixelPerfect();

		sprite_giftIcon.spriteName = currency.icon;
		sprite_giftIcon.MakePixelPerfect();

		label_price.text = _currency.price + "元";

        if (label_desc != null && currency.type != "gift")
        {
            // currency.desc is indexed by label count, so it must have at least as many entries as
            // the labels being filled. Null entries keep the label's old text.
            for (int i = 0; i < label_desc.Count; i++)
            {
                if (currency.desc[i] != null)
                {
                    label_desc[i].text = currency.desc[i];
                }
            }
        }

        if (label_giftDesc != null && currency.type == "gift")
        {
            for (int i = 0; i < label_giftDesc.Count; i++)
            {
                if (currency.desc[i] != null)
                {
                    label_giftDesc[i].text = currency.desc[i];
                }
            }
        }
        
        // 设置粒子默认层级
        foreach (var item in particleObj.GetComponentsInChildren<ParticleSystem>())
        {
            item.gameObject.layer = LayerMask.NameToLayer("Default");
        }
	}

    void OnBuy()
	{
        int payId = _currency.payId;
        // Tabs 3, 4 and 5 map to WX, ZFB and CHANNEL. Tab 6 and every other tab use the overload
        // without a channel. All calls pass 48.
        if(_currency.tab == 6) PaymentSDK.getInstance.doCharge(payId, 48);
        else if (_currency.tab == 3) PaymentSDK.getInstance.doCharge(payId, ChargeType.WX, 48);
        else if (_currency.tab == 4) PaymentSDK.getInstance.doCharge(payId, ChargeType.ZFB, 48);
        else if (_currency.tab == 5) PaymentSDK.getInstance.doCharge(payId, ChargeType.CHANNEL, 48);
        else PaymentSDK.getInstance.doCharge(payId, 48);

        // The shared callback is set after the charge starts and belongs to the cell that was
        // tapped last.
        PaymentUnityManager.PaymentCallback = OnPaymentCallback;
    }

    void OnPaymentCallback()
    {
        ToasterHelper.ShowInfoToaster("支付成功！");
        foreach (var item in _currency.items)
        {
            // Each item in the offer is credited through InventoryHelper.Currency, with "IAPCell"
            // as the source.
            InventoryHelper.Currency.Add(item.key, item.amount, "IAPCell");
        }
        SVGameManager.Instance.SaveUserBlob();

        _parent.UpdateVipForRecharge(recharge);
        // The gift dialog's static callback, if set, receives the purchased offer.
        if (GiftPackageDialog.PayGiftCallBack != null)
        {
            GiftPackageDialog.PayGiftCallBack(_currency);
        }
    }

	void OnGiftGo()
	{
        IAPManager_New.Instance.OpenGiftDialog(_currency.giftid, 48, false, false, false, true);
	}
}
