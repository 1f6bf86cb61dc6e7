public enum BuyerState
{
    None,
}
