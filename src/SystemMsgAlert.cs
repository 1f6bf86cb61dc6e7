/*
 * Shows a badge with the number of system messages. It recounts at Start, on award messages and on
 * alert updates, and leaves both events in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemMsgAlert : MonoBehaviour 
{
    public GameObject alert;
    public UILabel lblAlertNum;


	void Start () 
    {
        updateMsg(); 
        AwardNetAssist.ReceiveAwardMessage+=ReceiveAwarkMessageCallback;
        SVEngineNotifications.AlertManagerUpdate+=AlertUpdateCallback;
	}
		
    void AlertUpdateCallback()
    {
        updateMsg();
    }

    void ReceiveAwarkMessageCallback(List<MessageAwardInfo> obj)
    {
        updateMsg();
    }
    void OnDestroy()
    {
        AwardNetAssist.ReceiveAwardMessage-=ReceiveAwarkMessageCallback;
        SVEngineNotifications.AlertManagerUpdate-=AlertUpdateCallback;
    }
    void updateMsg()
    {
        // Nothing changes when either reference is unset.
        if (alert != null && lblAlertNum != null)
        {
            int num = AwardNetAssist.MsgNums;

            // A count of 0 hides the badge; any positive count shows it with the number.
            if (num > 0)
            {
                alert.SetActive(true);
                lblAlertNum.text = num.ToString();
            }
            else
            {
                alert.SetActive(false);
            }
        }
    }
}
