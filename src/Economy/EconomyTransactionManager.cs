using System.Collections.Generic;

namespace Economy
{
    // Keeps the local virtual transactions the service has not yet taken in step with the player data it sends.
    public class EconomyTransactionManager
    {
        private static readonly EconomyTransactionManager instance = new EconomyTransactionManager();

        public PlayerData LastServerPlayerData { get; private set; }

        public static EconomyTransactionManager GetInstance()
        {
            return instance;
        }

        // The server state is the new base; local transactions it has not seen stay pending, to be sent again.
        public void ApplyTransactionsLocally(PlayerData playerData)
        {
            LastServerPlayerData = playerData;
            LocalStorage storage = LocalStorageFactory.GetInstance();
            List<TransactionRecord> unsent = storage.GetPendingOrIncurredVirtualTransactions();
            foreach (TransactionRecord record in unsent)
            {
                storage.UpdateTransactionStatus(record.TransactionIdentifier, TransactionStatus.Pending, true);
            }
            EconomyLog.d("EconomyTransactionManager", unsent.Count + " local transactions wait to be sent on top of the server state");
        }
    }
}
