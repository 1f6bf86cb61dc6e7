public enum EarnAlertState
{
    None,
}
