// How a UI element leaves: only moving, or also shrinking away.
public enum UITransitionStyle
{
    None,
    ScaleOut
}
