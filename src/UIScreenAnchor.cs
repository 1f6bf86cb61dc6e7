// Points of the screen a UI element can be anchored to or leave towards.
public enum UIScreenAnchor
{
    Center,
    TopLeft,
    TopCenter,
    TopRight,
    CenterLeft,
    CenterRight,
    BottomLeft,
    BottomCenter,
    BottomRight
}
