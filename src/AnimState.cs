// The cashier's animation state.
public enum AnimState
{
    Idle,
    Show,
}
