namespace Economy
{
    public static class EconomyTransaction
    {
        // Status new virtual transactions start with: Pending until the service has synced once, Incurred after.
        public static TransactionStatus InitialStatus = TransactionStatus.Pending;

        public static void SetInitialStatus(TransactionStatus status)
        {
            InitialStatus = status;
        }
    }
}
