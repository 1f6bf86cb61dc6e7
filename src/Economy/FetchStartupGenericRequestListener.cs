namespace Economy
{
    // Hears the outcome of the startup data fetch and tells the game's startup listener, unless the
    // startup already succeeded from cached data (then a failure is only a failed sync).
    public class FetchStartupGenericRequestListener : GenericRequestListener
    {
        public StartupListener Listener;
        public bool CacheAvailable;
        public bool ForceFetch;
        public bool RetryStartup;

        public void OnError(EconomyErrorCode errorCode, string errorMessage)
        {
            EconomyManager manager = EconomyManager.GetInstance();
            lock (manager.fetchingStartupDataLock)
            {
                manager.fetchingStartupData = false;
            }
            if (CacheAvailable && !ForceFetch && !RetryStartup)
            {
                EconomyListener primary = manager.GetPrimaryListener();
                if (primary != null)
                {
                    primary.OnSyncFailed(errorCode, errorMessage);
                }
                return;
            }
            TrackHelper.LogStartupFailure(errorCode.ToString());
            if (Listener != null)
            {
                Listener.OnError(errorCode, errorMessage);
            }
        }

        public void OnSuccess()
        {
            EconomyManager manager = EconomyManager.GetInstance();
            lock (manager.fetchingStartupDataLock)
            {
                manager.fetchingStartupData = false;
            }
            manager.AccountSynced(true);
            if (!CacheAvailable || ForceFetch || RetryStartup)
            {
                TrackHelper.LogStartupSuccess();
                if (Listener != null)
                {
                    Listener.OnSuccess();
                }
            }
        }
    }
}
