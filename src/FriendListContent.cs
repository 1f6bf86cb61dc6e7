/*
 * Fills the friend-list tab. Each time it is enabled it marks tab 0 active, requests the friend
 * list, and rebuilds the grid from FriendSystemManager.FriendList when the response arrives. It
 * also rebuilds whenever a friend is deleted, through the OnDeleteFriend event it joins in Start
 * and leaves in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalmeBex;

public class FriendListContent : GridItemCreator<FriendSystemCell, MarketFriend>
{
    public UILabel friendCountText;
    public void OnEnable()
    {
        FriendSystemPanel.ActiveTabel = 0;
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.getFriend, FriendCommand.getFriend, (int p) =>
        {
            CreateGrid(true, false);
        }, null, string.Empty);
    }

    public void Start()
    {
        // Subscribing in Start and unsubscribing in OnDestroy keeps the static event from holding
        // a destroyed component.
        FriendSystemManager.OnDeleteFriend += DeleteFriendCallback;
    }

    void OnDestroy()
    {
        FriendSystemManager.OnDeleteFriend -= DeleteFriendCallback;
    }

    protected override IEnumerator<MarketFriend> createIenumerator()
    {
        if (FriendSystemManager.FriendList.Count > 0)
        {
            foreach (MarketFriend item in FriendSystemManager.FriendList)
            {
                yield return item;
            }
        }

        if (friendCountText != null)
        {
            // Shows the count and the limit joined by a bar. For example, 12 friends with the
            // default limit gives "12|40" until SyncFriendList overwrites the limit.
            friendCountText.text = FriendSystemManager.FriendList.Count.ToString() + "|" + FriendSystemManager.frienCountLimit.ToString();
        }
    }

    void DeleteFriendCallback()
    {
        CreateGrid(true, false);
    }
}
