/*
 * Dialog for sending a paid red packet in one of three tiers. SelectRP buttons report the chosen
 * tier and a checkmark follows it. Sending is capped at three per day by a PlayerPrefs count that
 * resets when the day changes. OnSend asks for a second confirmation. ToPaySend then maps the tier
 * to a pay point and price, and charges through PaymentSDK, sometimes after a month-card offer or
 * a special-user confirmation. On success, confirmCall receives the tier and the daily count is
 * saved.
 */
using System;
using UnityEngine;

public class SelectRedPacketScript : MonoBehaviour
{
    public GameObject confirmPanel;
    public UILabel confirmDesc;

    public SelectRP selectRP1;
    public SelectRP selectRP2;
    public SelectRP selectRP3;

    public UISprite check1;
    public UISprite check2;
    public UISprite check3;

    public UILabel cost1Label;
    public UILabel cost2Label;
    public UILabel cost3Label;

    public UILabel diamond1Label;
    public UILabel diamond2Label;
    public UILabel diamond3Label;

    public Action<int> confirmCall;
    /// <summary>
    /// Tier from 1 to 3, defaulting to 2. It selects the checkmark, the texts, the pay point and
    /// the price.
    /// </summary>
    private int selectedRPIndex = 2;
    /// <summary>
    /// Red packets sent today, loaded from REDP_NUM. OnSend caps it at 3.
    /// </summary>
    private int hasRedPacketNum;
    private static Action att;

    void Start()
    {
        hasRedPacketNum = PlayerPrefs.GetInt("REDP_NUM", 0);

        // Resets the daily count when the stored day-of-year differs from today's. For example,
        // stored 45 and today 46 give a count of 0.
        int day = PlayerPrefs.GetInt("REDP_DAY", 0);
        int nowDay = DateTime.Now.DayOfYear;
        if (nowDay != day)  //day is begining from 1
        {
            PlayerPrefs.SetInt("REDP_DAY", nowDay);
            hasRedPacketNum = 0;
            PlayerPrefs.SetInt("REDP_NUM", 0);
        }

        // Shows per-tier yuan prices and key amounts. The same numbers appear in OnSend, ToPaySend
        // and ToPaySendRedPacketiOS and must stay in step with these.
        cost1Label.text = 6.ToString() + "元";
        cost2Label.text = 12.ToString() + "元";
        cost3Label.text = 25.ToString() + "元";

        diamond1Label.text = 120.ToString();
        diamond2Label.text = 280.ToString();
        diamond3Label.text = 666.ToString();

        // Each SelectRP reports its tier number back through OnSelectRP.
        selectRP1.Setup(this, 1);
        selectRP2.Setup(this, 2);
        selectRP3.Setup(this, 3);
    }

    void Update()
    {
    }

    void OnClose()
    {
        var duang = SVUIManager.Instance;
        duang.CloseDialog(gameObject);
    }

    public void OnSelectRP(int index)
    {
        selectedRPIndex = index;

        // Clears all three checkmarks, then shows the one for the chosen tier. Any other index
        // shows none but is still stored.
        check1.gameObject.SetActive(false);
        check2.gameObject.SetActive(false);
        check3.gameObject.SetActive(false);

        if (selectedRPIndex == 1)
        {
            check1.gameObject.SetActive(true);
        }
        else if (selectedRPIndex == 2)
        {
            check2.gameObject.SetActive(true);
        }
        else if (selectedRPIndex == 3)
        {
            check3.gameObject.SetActive(true);
        }
    }

    private void OnConfirm()
    {
        // Reports the tier and closes without any payment step.
        if (confirmCall != null)
            confirmCall(selectedRPIndex);

        OnClose();
    }

    private void OnConfirmClose()
    {
        confirmPanel.SetActive(false);
    }

    private void OnSend()
    {
		// Allows at most 3 sends a day. The count only grows in OnPaymentSuccess, so failed or
		// cancelled payments are not counted.
		if (hasRedPacketNum >= 3 )
        {
            SVGenericDialog.Open(string.Empty, "每天最多只能发3个红包", "确定", delegate
            {
            }, null);

            return;
        }

        string desc = string.Empty;
        string notice = string.Empty;
        if (selectedRPIndex == 1)
        {
            desc = "是否花费" + 6 + "元发送" + 6 + "元红包";
            notice = "本次需支付资费" + 6 + "元，是否确认支付";
        }
        else if (selectedRPIndex == 2)
        {
            desc = "是否花费" + 12 + "元发送" + 12 + "元红包";
            notice = "本次需支付资费" + 12 + "元，是否确认支付";
        }
        else if (selectedRPIndex == 3)
        {
            desc = "是否花费" + 25 + "元发送" + 25 + "元红包";
            notice = "本次需支付资费" + 25 + "元，是否确认支付";
        }

        // The second confirmation shows the tier's text, and only its OK path reaches ToPaySend.
        // For an index outside 1 to 3, both texts stay empty.
        PaymentSDK.getInstance.PaymentSecondComfirm(4, desc, notice, () =>
		{
			ToPaySend();
		}, null);
	}

	private void ToPaySend()
	{
        int payPoint = 0;
        int payValue = -1;
        // Maps the tier to a pay point and a price: 1 gives 21 and 6, 2 gives 22 and 12, and
        // anything else gives 23 and 25.
        if (selectedRPIndex == 1)
        {
            payPoint = 21;
            payValue = 6;            
        }
        else if (selectedRPIndex == 2)
        {
            payPoint = 22; 
            payValue = 12;  
        }
        else
        {
            payPoint = 23;
            payValue = 25;           
        }

        LtLog.Info("ToPaySend 11111111 = " + payPoint);

        // When all four GameCenter checks pass for this price, the month-card dialog is offered
        // first. Both actions passed to it lead to the same charge path as the else branch, and
        // OnPaymentSuccess is passed to it as well.
        if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(payValue))
        {
            IAPManager_New.Instance.OpenMonthCardMobileDialog<string>(10, 49, MonthCardCMType.Others, payValue+"元红包",null, () => {
                if (GameCenter.Instance.IsSpecialUser)
                {
                    string item = payValue+"元红包";
                    string desc = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(payValue), payValue + "元红包");
                    Action OKCallback = () =>
                    {
                        // The callbacks are static on PaymentUnityManager. Setting them just
                        // before doCharge sends this charge's result to this dialog.
                        PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                        PaymentUnityManager.FailCallback = OnPaymentFail;
                        PaymentSDK.getInstance.doCharge(payPoint);
                    };

                    PaymentSDK.getInstance.PaymentSpecialGiftConfirm(desc, item, OKCallback, null);
                }
                else
                {
                    PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                    PaymentUnityManager.FailCallback = OnPaymentFail;
                    PaymentSDK.getInstance.doCharge(payPoint);
                }

            }, OnPaymentSuccess, () => {

                if (GameCenter.Instance.IsSpecialUser)
                {
                    string item = payValue + "元红包";
                    string desc = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(payValue), payValue + "元红包");
                    Action OKCallback = () =>
                    {
                        PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                        PaymentUnityManager.FailCallback = OnPaymentFail;
                        PaymentSDK.getInstance.doCharge(payPoint);
                    };

                    PaymentSDK.getInstance.PaymentSpecialGiftConfirm(desc, item, OKCallback, null);
                }
                else
                {
                    PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                    PaymentUnityManager.FailCallback = OnPaymentFail;
                    PaymentSDK.getInstance.doCharge(payPoint);
                }
            });
        }
        else
        {
            // Special users see an extra gift confirmation before the charge; other users are
            // charged directly.
            if (GameCenter.Instance.IsSpecialUser)
            {
                string item = payValue + "元红包";
                string desc = string.Format("是否花费{0}元购买{1}?", IAPManager_New.GetChineseNumber(payValue), payValue + "元红包");
                Action OKCallback = () =>
                {
                    PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                    PaymentUnityManager.FailCallback = OnPaymentFail;
                    PaymentSDK.getInstance.doCharge(payPoint);
                };

                PaymentSDK.getInstance.PaymentSpecialGiftConfirm(desc, item, OKCallback, null);
            }
            else
            {
                PaymentUnityManager.PaymentCallback = OnPaymentSuccess;
                PaymentUnityManager.FailCallback = OnPaymentFail;
                PaymentSDK.getInstance.doCharge(payPoint);
            }
        }
    }

    private void OnPaymentSuccess()
    {       
        // Reports the tier and closes the dialog, then counts the send. PlayerPrefs is saved at
        // once so the daily cap holds after a restart.
        if (confirmCall != null)
            confirmCall(selectedRPIndex);
        SVUIManager.Instance.CloseDialog(gameObject);
        hasRedPacketNum ++;
        PlayerPrefs.SetInt("REDP_NUM", hasRedPacketNum);
        PlayerPrefs.Save();
    }

    private void OnPaymentFail()
    {
        OnClose();
    }

    /// <summary>
    /// Pays with keys instead of money: 120, 280 or 666 by tier, matching the labels set in Start.
    /// The callback runs only after the keys are removed. An index outside 1 to 3 costs 0.
    /// </summary>
    private void ToPaySendRedPacketiOS(Action successCallback)
    {
        int needKey = 0;
        if (selectedRPIndex == 1)
        {
            needKey = 120;
        }
        else if (selectedRPIndex == 2)
        {
            needKey = 280;
        }
        else if (selectedRPIndex == 3)
        {
            needKey = 666;
        }

        var inventory = InventoryHelper.Currency;
        int keyCount = inventory.GetCount("key");
        if (keyCount >= needKey)
        {
            InventoryHelper.Currency.Remove("key", needKey, "SendRedPacket");

            if (successCallback != null)
                successCallback();
        }
        else
        {            
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty);
        }
    }
}
