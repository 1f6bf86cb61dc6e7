// Page ids of the page-visit statistics (GameCenter.SendPageTypeLog).
public static class SVPageID
{
    public const int HAMMER_TIME_SUPER_MARKET = 2;
}
