/*
 * Transaction states numbered by declaration order, from Pending at 0 to New at 6.
 */
namespace Economy
{
	public enum TransactionStatus
	{
	    Pending,
	    Processed,
	    Finished,
	    Failed,
		Incurred,
		Reconciled,
		New
	};
}
