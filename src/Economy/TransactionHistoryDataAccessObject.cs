/*
 * Storage contract for two sets of data. Transaction records are keyed by transaction identifier,
 * and a purchase queue is keyed by receipt id and holds JSON strings. Most mutating calls return a
 * bool, while WipeAll and the two incurred-transaction updates return nothing.
 */
using System.Collections.Generic;

namespace Economy
{
	public interface TransactionHistoryDataAccessObject {
		bool AddAdjustmentToTransaction(string transactionIdentifier, AccountAdjustmentRecord adjustment);
		bool AddItemPurchaseToQueue(string receiptId, string jsonData);
		bool AddTransactionRecord(TransactionRecord record);
		bool DeleteItemPurchaseFromQueue(string receiptId);
		bool DeleteTransactionRecord(string transactionIdentifier);
		string GetAdditionalPropertiesFromQueue(string receiptId);
		/// <summary>
		/// Returns the whole queue as a map from receipt id to string data, the same shape that
		/// SetItemPurchaseQueue accepts.
		/// </summary>
		Dictionary<string, string> GetItemPurchaseQueue();
		string GetItemVariantFromQueue(string receiptId);
		bool SetItemPurchaseQueue(Dictionary<string, string> purchaseQueue);
		void UpdateIncurredTransactionsStatus(List<string> transactionIdentifiers);
		/// <summary>
		/// Works on the incurred transactions as a group, taking a track and a checkpoint instead
		/// of one identifier.
		/// </summary>
		void UpdateIncurredTransactionsTrack(int track, int checkpoint);
		bool UpdateTransactionDigestAndStatus(string transactionIdentifier, string digest, TransactionStatus status);
		bool UpdateTransactionStatus(string transactionIdentifier, TransactionStatus status);
		bool UpdateTransactionTrack(string transactionIdentifier, int track);
		void WipeAll();
	}
}
