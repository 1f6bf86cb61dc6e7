/*
 * Names the transaction record fields that can be updated: status, track and digest.
 */
namespace Economy
{
	public enum TransactionRecordProperty
	{
	    Status,
	    Track,
	    EconomyDigest
	};
}
