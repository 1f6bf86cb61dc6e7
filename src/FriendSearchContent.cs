/*
 * Fills the search tab. When enabled it marks tab 2 active and loads recommended players. OnSearch
 * checks the typed uid locally before asking the server. Both requests rebuild the grid from
 * FriendSystemManager.SearchTempList, which the sync handler refills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalmeBex;

public class FriendSearchContent : GridItemCreator<FriendSystemCell, MarketFriend>
{
    public UIInput input;

    public void OnEnable()
    {
        FriendSystemPanel.ActiveTabel = 2;
        OnRecommend();
    }

    public void OnRecommend()
    {
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.getRecommendFriend, FriendCommand.getRecommendFriend, (int p) =>
        {
            CreateGrid(true,false);
        },null, string.Empty);
    }

    public void OnSearch()
    {
        long searchUid = 0;
        // Text that does not parse as a long, such as "12ab" or an empty field, only shows the
        // invalid-ID toast.
        if (long.TryParse(input.text, out searchUid) )
        {
            //search id 等于自己时 return
            if (searchUid == (long)SocialNet.UserID)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("NotAddSelf"),1.5f,false);
                return;
            }
            //已经是好友时 return
            if (isFriend((ulong)searchUid))
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("isFriendTip"), 1.5f, false);
                return;
            }


            AlnoLor.FmRequest.SendWithReconnect(FriendCommand.findFriend, FriendCommand.findFriend, (int p) =>
            {
                CreateGrid(true, false);
            }, null, "l",searchUid);
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InvalidInputID"), 1.5f, false);
        }
    }

    /// <summary>
    /// Linear scan by uid that gives the same answer as FriendSystemManager.isFriend.
    /// </summary>
    public bool isFriend(ulong uid)
    {
        foreach (MarketFriend m in FriendSystemManager.FriendList)
        {
            if (m.uid == uid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike the other tabs, no count label is written here.
    /// </summary>
    protected override IEnumerator<MarketFriend> createIenumerator()
    {
        if (FriendSystemManager.SearchTempList.Count > 0)
        {
            foreach (MarketFriend item in FriendSystemManager.SearchTempList)
            {
                yield return item;
            }
        }
    }
}
