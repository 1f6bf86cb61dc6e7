/*
 * Item stereotypes with fixed values from Purchasable at 0 to Subscription at 4.
 */
namespace Economy
{
	public enum Stereotype
	{
	    Purchasable = 0,
	    Reward = 1,
	    Spend = 2,
	    Exchange = 3,
	    Subscription = 4,
	};
}
