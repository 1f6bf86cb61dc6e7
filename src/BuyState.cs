public enum BuyState
{
    None,
}
