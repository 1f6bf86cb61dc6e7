// Steps of the friend-invitation guide flow (FriendInvitationDialog.FlowStep values and jumps).
public static class MissStep
{
    // FlowStep while the friend setting dialog shows the arrow on its close button.
    public const int OpenFriendSettingDialog = 3;
    // Jump over the step that points at the invited friend in the grid.
    public const int FriGridReorder = 1;
}
