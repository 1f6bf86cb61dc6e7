public enum JzUpgradeType
{
    None,
}
