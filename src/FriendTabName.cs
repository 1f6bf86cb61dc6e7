// Tabs of the add-friend dialog.
public enum FriendTabName
{
    FindFriendTab,
    NearbyTab,
    QrCodeTab,
    ShakeTab,
}
