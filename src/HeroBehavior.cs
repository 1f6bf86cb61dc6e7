using UnityEngine;

// A hero walking the farm: one of the player's own (UniqueId is its game-data id) or a friend's knight
// invited for a day (UniqueId is the friend's id). It can be sent to explore a prized-animal place.
public class HeroBehavior : MonoBehaviour
{
    public const long InvitationSeconds = 24 * 3600;

    public string UniqueId;
    public ProtoHero ProtoData;
    public FriendInfo FriInfo;
    // when a friend's invitation ends (unix seconds)
    public long InvitationTime;
    // a friend's knight works once: true after its exploration
    public bool IsSpent;

    public bool IsFriend
    {
        get { return FriInfo != null; }
    }

    // The place it explores, or empty.
    public string LocationId
    {
        get { return HeroManager.Instance.LocationOf(UniqueId); }
    }

    public bool IsExploring
    {
        get
        {
            string location = LocationId;
            if (location.Length == 0)
            {
                return false;
            }
            RuinBehavior ruin = HeroManager.Instance.GetRuin(location);
            return ruin != null && ruin.IsExploring;
        }
    }

    // Own heroes stay; a friend's knight leaves when the invitation ends.
    public long ExpirationTime
    {
        get { return IsFriend ? InvitationTime : long.MaxValue / 2; }
    }

    public HeroState CurrentState
    {
        get
        {
            if (SVTime.SecondsUntil(ExpirationTime) <= 0f)
            {
                return HeroState.EXPIRED;
            }
            if (LocationId.Length > 0)
            {
                return HeroState.BUSY;
            }
            if (IsSpent)
            {
                return HeroState.SAD;
            }
            return HeroState.HAPPY;
        }
    }

    public bool IsAvailable
    {
        get { return CurrentState == HeroState.HAPPY; }
    }

    // A friend's knight explores for free.
    public bool IsFreeKnight
    {
        get { return IsFriend && ProtoData != null && ProtoData.heroType == HeroType.Knight; }
    }

    public string PlayerName
    {
        get { return FriInfo != null ? FriInfo.name : null; }
    }

    public string PlayerPic
    {
        get { return FriInfo != null && !string.IsNullOrEmpty(FriInfo.faceName) ? FriInfo.faceName : null; }
    }

    // Shows or hides the hero's model (its renderers), e.g. while it waits inside the inn.
    public void SetVisibility(bool visible)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = visible;
        }
    }
}
