// Older name of the buyer states still used by SuperMarket: None is a buyer with no state (BuyState.Null).
public static class BuyerState
{
    public const BuyState None = BuyState.Null;
}
