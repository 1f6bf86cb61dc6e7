public enum EarnAlertStyle
{
    None,
}
