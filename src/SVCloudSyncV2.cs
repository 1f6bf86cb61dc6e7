using System;
using UnityEngine;

// Keeps a local save blob in step with its cloud copy. There is no cloud blob service for this game,
// so every sync keeps the local blob; subclasses decide what keeping it involves.
public abstract class SVCloudSyncV2
{
    public enum SyncResult
    {
        CompleteOk,
        CompleteNoChange,
        Failed
    }

    public delegate void SyncResultHandler(SyncResult result, string error);

    protected readonly Func<string> PlayerIdPredicate;
    protected readonly string BlobType;
    protected readonly ISVLocalBlobStorageImmediate LocalBlobStore;
    protected readonly UniqueIDTracker IdTracker;

    public bool Verbose;

    protected SVCloudSyncV2(Func<string> playerIdPredicate, string blobType, ISVLocalBlobStorageImmediate localBlobStore, UniqueIDTracker idTracker)
    {
        PlayerIdPredicate = playerIdPredicate;
        BlobType = blobType;
        LocalBlobStore = localBlobStore;
        IdTracker = idTracker;
    }

    public abstract SVCloudSyncV2 New(Func<string> playerIdPredicate, string blobType, ISVLocalBlobStorageImmediate localBlobStore, UniqueIDTracker idTracker);

    public virtual void NormalSync(SyncResultHandler callback)
    {
        if (!LocalBlobStore.IsValid())
        {
            OperationComplete(callback, SyncResult.CompleteNoChange, null);
            return;
        }
        KeepLocalBlob(callback);
    }

    // The cloud copy changed under us: with no cloud copy to merge, the local blob wins.
    protected virtual void HandleCASFailure(SyncResultHandler callback)
    {
        LogVerbose("HandleCASFailure: keeping the local {0} blob.", BlobType);
        KeepLocalBlob(callback);
    }

    protected virtual void KeepLocalBlob(SyncResultHandler callback)
    {
        OperationComplete(callback, SyncResult.CompleteOk, null);
    }

    protected void OperationComplete(SyncResultHandler callback, SyncResult result, string error)
    {
        LogVerbose("Sync of {0} for player {1}: {2}", BlobType, PlayerIdPredicate != null ? PlayerIdPredicate() : string.Empty, result);
        if (callback != null)
        {
            callback(result, error);
        }
    }

    protected void LogVerbose(string format, params object[] args)
    {
        if (Verbose)
        {
            Debug.Log("[CloudSync] " + string.Format(format, args));
        }
    }
}
