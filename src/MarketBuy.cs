// A guided purchase in the farm market: when set, the market opened next points at this item.
public static class MarketBuy
{
    public static bool shouldBeActive;
    public static string itemName;
}
