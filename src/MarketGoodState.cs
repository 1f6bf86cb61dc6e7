// Stock state of a good on a shelf.
public enum MarketGoodState
{
    Empty,
    Selling,
    SoldOut,
}
