public class IAPManager
{
}
