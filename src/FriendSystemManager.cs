/*
 * Holds the shared friend data and the network glue for every friend tab. Clients send requests
 * with FriendCommand codes. The first HandleModule accepts the result code of those requests and,
 * on success, runs the pending finishCallback. The second HandleModule reads the sync packets that
 * refill FriendList, InviteRequestList, SearchTempList and visitHomeBytes. The UI components then
 * read those static lists. Static events tell listeners when invite data arrives or a friend is
 * deleted.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Request codes for the friend module, listed one after another; HandleModule(uint, byte) claims
/// every one of them.
/// </summary>
internal static class FriendCommand
{
    internal const int getFriend = 657665;
    internal const int getRecommendFriend = 657666;
    internal const int sendFriendRequest = 657667;
    internal const int getInviteRequestList = 657668;
    internal const int handleInviteRequest = 657669;
    internal const int findFriend = 657670;
    internal const int getFollowerCountLeft = 657671;
    internal const int deleteFriend = 657672;
}

/// <summary>
/// Codes for the sync packets parsed by HandleModule(ushort, DataStream).
/// </summary>
internal static class FriendSyncCode
{
    internal const int SyncFriendList = 600;
    internal const int SyncFriendResult = 601;
    internal const int SyncFriendInviteRequest = 602;
    internal const int ParkVisitDecorationSync = 603;
}

public class FriendSystemManager
{
    public const string ADD_QUEST_MSG_KEY = "AddQuestMsg";


    /// <summary>
    /// The three lists are static and shared by all tabs. Each is cleared and refilled whenever its
    /// sync packet arrives.
    /// </summary>
    public static List<MarketFriend> FriendList = new List<MarketFriend>();

    public static List<MarketFriend> InviteRequestList = new List<MarketFriend>();

    public static List<MarketFriend> SearchTempList = new List<MarketFriend>();

    public static byte[] visitHomeBytes = null;

    /// <summary>
    /// Default limit, replaced by the byte read at the start of SyncFriendList.
    /// </summary>
    public static int frienCountLimit = 40;

    /// <summary>
    /// 收到邀请请求时通知(只是成功获取到数据，不包括打开界面)
    /// </summary>
    public static event System.Action OnInviteDatasUpdate;
    public static event System.Action OnDeleteFriend;
    /// <summary>
    /// Invokes the event only when it has subscribers, so calling it with none does nothing.
    /// </summary>
    public static void RaiseDeleteFriend()
    {
        if (OnDeleteFriend!=null)
        {
            OnDeleteFriend();
        }
    }
    #region 弹出FriendSystemPanel界面
    internal static void OpendFriendDialog()
    {
        // Scatters the HUD before opening; FriendSystemPanel.OnDestroy resets it unless visit mode
        // is on.
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("uiprefabfolder/friendPanel"));
    }
    #endregion

    #region 接受数据处理
    /// <summary>
    /// Returns true for every friend command, whatever the result. Only a result of 0 clears
    /// timeoutCallback and passes the command code to finishCallback, and only when both the
    /// instance and the callback exist.
    /// </summary>
    internal static bool HandleModule(uint msgCode, byte mResult)
    {
        switch (msgCode)
        {
            case FriendCommand.getFriend:
            case FriendCommand.getRecommendFriend:
            case FriendCommand.sendFriendRequest:
            case FriendCommand.getInviteRequestList:
            case FriendCommand.handleInviteRequest:
            case FriendCommand.findFriend:
            case FriendCommand.getFollowerCountLeft:
            case FriendCommand.deleteFriend:
                {
                    if (mResult == 0 && RalmeBex.FamilyNetTip.instance != null && RalmeBex.FamilyNetTip.instance.finishCallback != null)
                    {
                        RalmeBex.FamilyNetTip.instance.timeoutCallback = null;
                        RalmeBex.FamilyNetTip.instance.finishCallback((int)msgCode);
                    }
                    return true;
                }
        }
        return false;
    }

    internal static void UpdateInviteDatas()
    {
        AlnoLor.FmRequest.Send(FriendCommand.getInviteRequestList);
    }

    internal static bool HandleModule(ushort dataModCode, LTNet.DataStream reader)
    {
        int len = 0;
        switch (dataModCode)
        {
            case FriendSyncCode.ParkVisitDecorationSync:
                {
                    len = reader.ReadInt32();
                    // A negative length stands for no data and sets visitHomeBytes to null. A
                    // length of 0 gives an empty array.
                    if (len < 0)
                    {
                        visitHomeBytes = null;
                        return true;
                    }
                    List<byte> bytes = new List<byte>();
                    for (int i = 0; i < len; i++)
                    {
                        bytes.Add(reader.ReadByte());
                    }
                    visitHomeBytes = bytes.ToArray();
                    return true;
                }

            case FriendSyncCode.SyncFriendInviteRequest:
                {
                    InviteRequestList.Clear();

                    // The count is a single byte, so one packet holds at most 255 entries.
                    len = reader.ReadByte();//邀请列表数量

                    for (int i = 0; i < len; i++)
                    {
                        MarketFriend f = new MarketFriend(reader);
                        // Invite entries carry a request message after the common fields, but no
                        // parkState or birthday.
                        f.questMsg = reader.ReadString16();
                        InviteRequestList.Add(f);
                    }
                    // Sort uses MarketFriend.CompareTo. Only this packet raises
                    // OnInviteDatasUpdate, which FriendTips uses to refresh its badge.
                    InviteRequestList.Sort();
                    if (OnInviteDatasUpdate != null)
                    {
                        OnInviteDatasUpdate();
                    }
                    return true;
                }
            case FriendSyncCode.SyncFriendResult:
                {
                    SearchTempList.Clear();

                    len = reader.ReadByte();//好友数量
                    for (int i = 0; i < len; i++)
                    {
                        MarketFriend f = new MarketFriend(reader);
                        // Search results and friend-list entries have the same layout: the common
                        // fields, then a parkState byte and a birthday string.
                        f.parkState = reader.ReadByte();
                        f.birthday = reader.ReadString16();
                        SearchTempList.Add(f);
                    }
                    SearchTempList.Sort();
                    return true;
                }
            case FriendSyncCode.SyncFriendList:
                {
                    FriendList.Clear();
                    // The limit byte comes before the friend count in this packet.
                    frienCountLimit = reader.ReadByte();
                    len = reader.ReadByte();//好友数量

                    for (int i = 0; i < len; i++)
                    {
                        MarketFriend f = new MarketFriend(reader);
                        f.parkState = reader.ReadByte();
                        f.birthday = reader.ReadString16();
                        FriendList.Add(f);
                    }
                    FriendList.Sort();
                    return true;
                }
                    
            default:
                break;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Linear scan of the local FriendList by uid.
    /// </summary>
    public static bool isFriend(ulong uid)
    {
        foreach (MarketFriend m in FriendList)
        {
            if (m.uid == uid)
            {
                return true;
            }
        }
        return false;
    }
}
