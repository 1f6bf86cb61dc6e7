// State of an open shop; the value is MarketShopData.state (0 not open).
public enum ShopStatus
{
    Closed = 0,
    Opended = 1,
}
