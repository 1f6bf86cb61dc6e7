using System;
using System.Collections;
using UnityEngine;

// Visits to another player's farm: the friend visited, their summary, and the speed seeds the player may use there.
// The friend's save has been written to the "FriendBlob" local blob before DelayedVisit is called.
public class NeighborVisitManager : LTComm.UnitySingleton<NeighborVisitManager>
{
    public const string FriendBlobName = "FriendBlob";
    private const string SpeedSeedItem = "speedseedvisit";
    private const int SpeedSeedRefillSeconds = 24 * 3600;

    public static FriendInfo curFriendInfo;
    public static bool isFriend;
    public static bool isGoVisit;
    public static bool isGoVisit2;

    public static long NeighborPlayerID;
    public static int NeighborXP;
    public static int NeighborLikeCount;
    public static string PictureURL;

    // Unix time when the used speed seeds come back (0 when none was used).
    public static int SpeedSeedTime;

    // Raised with the visited player's id when the visit starts.
    public static event Action<string> OnVisitFriend;

    public static int MySpeedSeed
    {
        get
        {
            if (SpeedSeedTime != 0 && SVTime.CurrentUnix() >= SpeedSeedTime)
            {
                InventoryHelper.Currency.SetCount(SpeedSeedItem, InventoryHelper.Currency.GetMaxValue(SpeedSeedItem), "SpeedSeedRefill");
                SpeedSeedTime = 0;
            }
            return InventoryHelper.Currency.GetCount(SpeedSeedItem);
        }
    }

    public static bool IsNeighborLikedByMe()
    {
        return SocialManager.Instance.IsLiked(NeighborPlayerID);
    }

    // Starts the visit of curFriendInfo's farm on the next frame, once the dialogs have closed.
    public void DelayedVisit()
    {
        isGoVisit = true;
        StartCoroutine(Visit());
    }

    private IEnumerator Visit()
    {
        yield return null;
        FriendInfo friend = curFriendInfo ?? FriendInfo.GetNPCInfo();
        curFriendInfo = friend;
        long.TryParse(friend.id, out NeighborPlayerID);
        NeighborXP = friend.level;
        NeighborLikeCount = 0;
        Friend social = SocialManager.Instance.GetFriendByPID(friend.id);
        if (social != null)
        {
            NeighborLikeCount = social.NumLikes;
        }
        // Told while the player's own game is loaded (the day's visits are the player's; the switch saves them).
        if (OnVisitFriend != null)
        {
            OnVisitFriend(friend.id);
        }
        if (VisitState.Instance != null)
        {
            SVGameStateManager.Instance.PushGameState(VisitState.Instance);
        }
        SVGameManager.ChangeVisitMode(FriendBlobName);
        isGoVisit = false;
    }

    // The player used one speed seed on a friend's farm; when none is left they come back after a day.
    public void IncrementUsedSpeedSeed()
    {
        InventoryHelper.Currency.Remove(SpeedSeedItem, 1, "SpeedSeedUsed");
        if (InventoryHelper.Currency.GetCount(SpeedSeedItem) <= 0 && SpeedSeedTime == 0)
        {
            SpeedSeedTime = (int)SVTime.CurrentUnix() + SpeedSeedRefillSeconds;
        }
    }

    public void SetDisplayedSpeedSeedIntro()
    {
        InventoryHelper.SetFlag("SpeedSeedIntroDisplayed", 1);
    }

    // A friend sent speed seeds (count) with the send id; each id is taken once.
    public void SpeedSeedReceived(long count, string sendId)
    {
        string flag = "SpeedSeedReceived_" + sendId;
        if (count <= 0 || InventoryHelper.GetFlag(flag) != 0)
        {
            return;
        }
        InventoryHelper.SetFlag(flag, 1);
        InventoryHelper.Currency.Add(SpeedSeedItem, count, "SpeedSeedReceived");
    }
}
