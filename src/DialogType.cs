// Dialogs the icon manager opens by number.
public enum DialogType
{
    RegisterDialog = 0,
    PlayerInformatiomDialog = 1,
}
