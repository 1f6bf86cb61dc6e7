public class VirtualPurchase
{
}
