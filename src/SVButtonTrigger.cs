// When an SVButtonAction acts: on a click, as it is pressed, or as it is released.
public enum SVButtonTrigger
{
    OnClick,
    OnPress,
    OnRelease
}
