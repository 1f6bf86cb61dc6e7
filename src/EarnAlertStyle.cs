// Side from which the reward alert slides in.
public enum EarnAlertStyle
{
    Left,
    Right,
}
