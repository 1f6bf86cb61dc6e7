/*
 * Kinds of virtual transaction, numbered in declaration order starting with Purchase at 0.
 */
namespace Economy
{
	public enum VirtualTransactionType
	{
	    Purchase,
	    Gift,
	    Spend,
	    Reward,
	    General,
		Exchange
	};
}
