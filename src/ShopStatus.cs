public enum ShopStatus
{
    None,
}
