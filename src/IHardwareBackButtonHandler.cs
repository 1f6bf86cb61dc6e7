// A dialog that decides what the hardware back button does while it is the top dialog.
public interface IHardwareBackButtonHandler
{
    void OnHardwareBackButtonPressed(ref BackButtonFlags flags);
}
