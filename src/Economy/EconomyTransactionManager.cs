using System.Collections.Generic;

namespace Economy
{
    // Keeps the local virtual transactions the service has not yet taken in step with the player data it sends.
    public class EconomyTransactionManager
    {
        private static readonly EconomyTransactionManager instance = new EconomyTransactionManager();

        public static EconomyTransactionManager GetInstance()
        {
            return instance;
        }

        // The server state is the new base; local transactions it has not seen stay pending, to be sent again, and their
        // adjustments are applied on top of it. Returns the player data so adjusted (the same object).
        public PlayerData ApplyTransactionsLocally(PlayerData playerData)
        {
            if (playerData == null)
            {
                return null;
            }
            LocalStorage storage = LocalStorageFactory.GetInstance();
            List<TransactionRecord> unsent = storage.GetPendingOrIncurredVirtualTransactions();
            foreach (TransactionRecord record in unsent)
            {
                storage.UpdateTransactionStatus(record.TransactionIdentifier, TransactionStatus.Pending, true);
                foreach (AccountAdjustmentRecord a in record.Adjustments)
                {
                    Dictionary<string, long> target = a.IsCurrencyAdjustment() ? playerData.Balances : playerData.Goods;
                    long current;
                    target.TryGetValue(a.Code, out current);
                    target[a.Code] = current + a.GetAmountPlusOrMinus();
                }
            }
            EconomyLog.d("EconomyTransactionManager", unsent.Count + " local transactions wait to be sent on top of the server state");
            return playerData;
        }
    }
}
