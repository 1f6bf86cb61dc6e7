/*
 * Callback that delivers a list of transaction records or an error code with a message.
 */
using System.Collections.Generic;

namespace Economy
{
	public interface TransactionHistoryListener {
		void OnError(EconomyErrorCode errorCode, string errorMessage);
		void OnSuccess(List<TransactionRecord> transactionRecords);
	}
}
