using System.Collections.Generic;

namespace Economy
{
    // Counts the economy's tracking events (startup, purchases, restores, signature errors) and logs each one.
    public static class TrackHelper
    {
        public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>();

        private static void Count(string eventName, string detail = null)
        {
            int n;
            Counts.TryGetValue(eventName, out n);
            Counts[eventName] = n + 1;
            EconomyLog.i("TRACK", eventName + (detail != null ? " " + detail : string.Empty));
        }

        public static void LogStartupSuccess() { Count("startup_success"); }
        public static void LogStartupFailure(string reason) { Count("startup_failure", reason); }
        public static void LogDatabaseInitializationError() { Count("database_initialization_error"); }
        public static void LogSignatureError(string what) { Count("signature_error", what); }
        public static void LogScreenSuccess() { Count("screen_success"); }
        public static void LogScreenFailure(string errorCode) { Count("screen_failure", errorCode); }
        public static void LogRealMoneyPurchaseSend() { Count("rmp_send"); }
        public static void LogRealMoneyPurchaseRetrySend() { Count("rmp_retry_send"); }
        public static void LogRealMoneyPurchaseRetryHandle() { Count("rmp_retry_handle"); }
        public static void LogRealMoneyPurchaseRetryClose() { Count("rmp_retry_close"); }
        public static void LogRealMoneyPurchaseHandle() { Count("rmp_handle"); }
        public static void LogRealMoneyPurchaseFinished() { Count("rmp_finished"); }
        public static void LogRealMoneyPurchaseWarning() { Count("rmp_warning"); }
        public static void LogRealMoneyPurchaseReceiptRejected() { Count("rmp_receipt_rejected"); }
        public static void LogRealMoneyPurchaseSuccess() { Count("rmp_success"); }
        public static void LogRealMoneyPurchaseCancelled() { Count("rmp_cancelled"); }
        public static void LogRealMoneyPurchaseFailure(string errorCode) { Count("rmp_failure", errorCode); }
        public static void LogPurchaseRestoreInitiated() { Count("restore_initiated"); }
        public static void LogPurchaseRestoreCompleted() { Count("restore_completed"); }
        public static void LogPurchaseRestoreFailure(string errorCode) { Count("restore_failure", errorCode); }
    }
}
