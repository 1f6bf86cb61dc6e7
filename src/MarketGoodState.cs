public enum MarketGoodState
{
    None,
}
