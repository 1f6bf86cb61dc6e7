/*
 * Shows a badge with the number of pending friend invites, refreshes it on each
 * OnInviteDatasUpdate event and hides it when the list is empty.
 */
using UnityEngine;

public class FriendCountAlert : MonoBehaviour
{
    public GameObject alert;
    public UILabel lblAlertNum;

    public void Awake()
    {
        // Called once before subscribing, so the badge matches the current list without waiting
        // for the next update.
        FriendSystemManager_OnInviteDatasUpdate();
        FriendSystemManager.OnInviteDatasUpdate += FriendSystemManager_OnInviteDatasUpdate;
    }

    public void OnDestroy()
    {
        // Unsubscribing from the static event keeps it from calling into a destroyed object.
        FriendSystemManager.OnInviteDatasUpdate -= FriendSystemManager_OnInviteDatasUpdate;
    }

    private void FriendSystemManager_OnInviteDatasUpdate()
    {
        if (alert != null && lblAlertNum != null)
        {
            int itemCount = FriendSystemManager.InviteRequestList.Count;
            if (itemCount > 0)
            {
                alert.SetActive(true);
                lblAlertNum.text = itemCount.ToString();
            }
            else
            {
                alert.SetActive(false);
            }
        }
    }
}
