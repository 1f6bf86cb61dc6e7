/*
 * Fills the invite tab's grid with pending friend requests. Each time it is enabled it registers
 * itself as the static instance, marks tab 1 active, and requests the invite list. The response
 * callback rebuilds the grid from FriendSystemManager.InviteRequestList. Cells call UpdateDate
 * through the static instance after accepting or refusing a request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RalmeBex;


public class FriendInviteContent : GridItemCreator<FriendSystemCell, MarketFriend>
{
    public static FriendInviteContent instance = null;

    public UILabel inviteCountText;
    public void OnEnable()
    {
        instance = this;
        // FriendSystemCell reads ActiveTabel to decide whether to show the accept and refuse area.
        FriendSystemPanel.ActiveTabel = 1;
        UpdateDate();
    }

    public void UpdateDate()
    {
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.getInviteRequestList, FriendCommand.getInviteRequestList, (int p) =>
        {
            CreateGrid(true, false);
        },null, string.Empty);
    }

    public void Start()
    {
    }

    protected override IEnumerator<MarketFriend> createIenumerator()
    {

        if (FriendSystemManager.InviteRequestList.Count >0)
        {
            foreach (MarketFriend item in FriendSystemManager.InviteRequestList)
            {
                yield return item;
            }
        }

        // This runs only after every item has been yielded, so the count label is updated when the
        // grid finishes enumerating.
        if (inviteCountText != null)
        {
            inviteCountText.text = FriendSystemManager.InviteRequestList.Count.ToString();
        }
    }

    public void OnAllAccept()
    {
        // Sends handleInviteRequest with 3 and the player's own UserID, unlike the per-cell calls
        // that send 1 or 0 with the inviter's uid. The list is fetched again afterwards.
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.handleInviteRequest, FriendCommand.handleInviteRequest, (int p) =>
        {
            UpdateDate();
        }, null, "bl",3,SocialNet.UserID);
    }
}
