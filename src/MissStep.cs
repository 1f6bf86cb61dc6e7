// Steps of the friend-invitation guide flow.
public enum MissStep
{
    None,
    OpenFriendSettingDialog,
    FriGridReorder,
}
