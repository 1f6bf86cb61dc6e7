public enum ShopType
{
    None,
}
