public class ShopData
{
}
