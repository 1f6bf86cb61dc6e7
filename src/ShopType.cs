// Gift packages of the cash shop; the value is the gift id (3 the family luxury gift).
public enum ShopType
{
    Cash = 3,
}
