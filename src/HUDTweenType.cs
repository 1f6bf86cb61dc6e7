// The kinds of HUD movement: disperse moves the HUD pieces out of the way of a dialog.
public enum HUDTweenType
{
    disperse
}
