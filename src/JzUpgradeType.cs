// What happened to a market building (shop or house): unlocked, upgraded a level, or given a star.
public enum JzUpgradeType
{
    Unlock,
    Upgrade,
    Star,
}
