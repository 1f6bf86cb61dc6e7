/*
 * Unity-side receiver for native payment results. It holds the static success and failure
 * callbacks that callers set before a charge. Start initialises PaymentSDK, registers "PaymentJoy"
 * with it and reads the music setting. handleResult treats only "1" as success; each branch runs
 * its callback once and clears it. The finally block always returns PaymentSDK to idle so the next
 * charge can start.
 */
using UnityEngine;
using CYRINO.Dravalin;
using System;

public class PaymentUnityManager : MonoBehaviour
{
    public static Action PaymentCallback = null;
    public static Action FailCallback = null;

    private bool isMusic = true;
    private string resultStr = string.Empty;

    void Awake()
    {
    }

    void Start()
    {
        PaymentSDK.getInstance.initPaymentSDK();
        PaymentSDK.getInstance.setHandleName("PaymentJoy");
        //call java
        isMusic = PaymentSDK.getInstance.isMusic();
    }

    void Pause()
    {
        PaymentSDK.getInstance.pause();
    }


    public void handleResult(string result)
    {
        resultStr = result;
        try
        {
            if (resultStr.Equals(PaymentResultCode.CHARGE_SUCCESS))
            {
                // On success the failure callback is discarded without running.
                if (FailCallback != null)
                {
                    FailCallback = null;
                }
                // The price is in hundredths, and integer division turns 600 into 6 for Recharge
                // and SetDayCharge. Pay id 16 costs 10, which becomes 0 here, while
                // SendChargeTypeLog receives 0.1 from the float division.
                int price = PayConstant.GetCurPayPrice();
                LtLog.Info("net", "IAPManager_New.Instance.Recharge" + price / 100);
                IAPManager_New.Instance.Recharge(price / 100);
                LtLog.Info("net", "IAPManager_New.Instance.SetDayCharge" + price / 100);
                IAPManager_New.Instance.SetDayCharge(price / 100);
                if (PaymentCallback != null)
                {
                    PaymentCallback();
                    PaymentCallback = null;
                }
                LtLog.Info("net", "PaymentUnityManager.PaymentCallback");

                PlayerPrefs.Save();
                // Logs a record shaped as type|id|price|timestamp, such as "0|5|600|" followed by
                // the local time.
                string data = string.Format("{0}|{1}|{2}|{3}", PaymentSDK.getInstance.curPayType, PaymentSDK.getInstance.curPayId, price, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                SocialNet.log(49, data);
				SVGameManager.Instance.SaveUserBlob ();
				GameCenter.Instance.SendChargeTypeLog (price / 100f, PaymentSDK.getInstance.curPayId, 0, PaymentSDK.getInstance.curPayPos);
				GameCenter.Instance.SendDeathTypeLog ();
            }
            else
            {
                if (FailCallback != null)
                {
                    FailCallback();
                    FailCallback = null;
                }
            }
        }
        catch
        {
        }
        finally
        {
            PaymentSDK.getInstance.curPayId = -1;
            PaymentSDK.getInstance.curPayType = -1;
            PaymentSDK.getInstance.curPayPos = -1;
        }
    }
}
