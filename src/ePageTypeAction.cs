// Actions of the page-visit log (GameCenter.SendPageTypeLog's second argument).
public enum ePageTypeAction
{
    // A market operation such as licensing a good: the same record the other goods-licence logs send as 6.
    SUPER_MARKET_OPERATION_RECORD = 6,
}
