// Kind of the custom dialog shown at a level-up (ProtoCustomLevelUpDialog.type; stored as its number).
public enum CustomLevelUpDialogType
{
    Default = 0,
    Unlock = 1,
    Reward = 2
}
