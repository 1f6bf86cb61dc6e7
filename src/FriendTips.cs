/*
 * Shows a count badge that adds pending friend invites to system messages. It recounts at Start
 * and on three events: alert updates, invite data arrival and award messages. It leaves those
 * events in OnDestroy. Below prise level 7 the badge is always hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendTips : MonoBehaviour
{
    public GameObject _alertBadge;
    public UILabel lblAlert;
    
	// Use this for initialization
	void Start ()
    {
        updateMsg();

        SVEngineNotifications.AlertManagerUpdate += AlertUpdateCallback;
        FriendSystemManager.OnInviteDatasUpdate += InviteDatasUpdateCallback;
        
        AwardNetAssist.ReceiveAwardMessage += ReceiveAwarkMessageCallback;
	}


    void InviteDatasUpdateCallback()
    {
        updateMsg();
    }

    void AlertUpdateCallback()
    {
        updateMsg ();
    }

    void ReceiveAwarkMessageCallback(List<MessageAwardInfo> list)
    {
        updateMsg();
    }

    void updateMsg()
    {
        // Below level 7 the badge is hidden whatever the counts are.
        if (LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < 7)
        {
            _alertBadge.SetActive(false);
            return;
        }
        // For example, 2 pending invites and 3 system messages show "5".
        int count = FriendInviteAlert() + SystemMsgAlert();

        if (count > 0)
        {
            _alertBadge.SetActive(true);

            lblAlert.text = count.ToString();
        }
        else
        {
            _alertBadge.SetActive(false);
        }
    }

    /// <summary>
    /// 好友邀请红点数量
    /// </summary>
    /// <returns></returns>
    int FriendInviteAlert()
    {
        int count = 0;

        // The count comes from the invite list, which is filled by the SyncFriendInviteRequest
        // packet.
        count = FriendSystemManager.InviteRequestList.Count;

        return count;
    }

    /// <summary>
    /// 系统消息红点数量
    /// </summary>
    /// <returns></returns>
    int SystemMsgAlert()
    {
        int count = 0;

        count = AwardNetAssist.MsgNums;

        return count;
    }

    /// <summary>
    /// Leaves the same three events joined in Start, so the static events do not call into a
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        SVEngineNotifications.AlertManagerUpdate -= AlertUpdateCallback;
        FriendSystemManager.OnInviteDatasUpdate -= InviteDatasUpdateCallback;
        AwardNetAssist.ReceiveAwardMessage -= ReceiveAwarkMessageCallback;
    }
}
