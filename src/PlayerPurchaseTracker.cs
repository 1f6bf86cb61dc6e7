// SKELETON
public class PlayerPurchaseTracker
{
}
