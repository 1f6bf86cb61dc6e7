// What a dialog answers when the hardware back button is pressed: whether back acts, and whether the engine closes the dialog.
public struct BackButtonFlags
{
    public bool BackButtonEnabled;
    public bool CloseDialogInEngine;
}
