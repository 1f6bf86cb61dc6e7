// Page numbers of the page-visit log.
public static class PageType
{
    public const int Farm = 1;
    public const int Market = 2;
    public const int MarketShopBuild = 23;
}
