// Cloud sync of the farm blob: compares the local and cloud blobs' sync infos (in the blob's MetaData) before keeping one.
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;

public abstract class Farm2CloudSync : SVCloudSyncV2
{
    // What the resolve dialog shows of a blob, and the counter of admin changes made to it.
    public class CloudSyncInfo
    {
        public long AdminModificationCounter;
        public long? LastPlayed;
        public long? Level;
        public long? XP;
        public long? Coins;
        public long? Keys;

        public static CloudSyncInfo FromBlob(string json)
        {
            CloudSyncInfo info = new CloudSyncInfo();
            Dictionary<string, object> blob = Json.Deserialize(json ?? string.Empty) as Dictionary<string, object>;
            Dictionary<string, object> meta = blob == null ? null : blob.GetDictionary("MetaData");
            Dictionary<string, object> sync = meta == null ? null : meta.GetDictionary("CloudSyncInfo");
            if (sync != null)
            {
                info.AdminModificationCounter = sync.GetOrDefault("AdminModificationCounter", 0L);
            }
            Dictionary<string, object> progress = meta == null ? null : meta.GetDictionary("progress");
            Dictionary<string, object> details = progress == null ? null : progress.GetDictionary("details");
            if (details != null)
            {
                info.LastPlayed = details.GetOrDefault("lastPlayed", 0L);
                info.Level = details.GetOrDefault("level", 1L);
                info.XP = details.GetOrDefault("xp", 0L);
                info.Coins = details.GetOrDefault("coin", 0L);
                info.Keys = details.GetOrDefault("key", 0L);
            }
            return info;
        }
    }

    protected Farm2CloudSync(Func<string> playerIdPredicate, string blobType, ISVLocalBlobStorageImmediate localBlobStore, UniqueIDTracker idTracker)
        : base(playerIdPredicate, blobType, localBlobStore, idTracker)
    {
    }

    // Told when the cloud blob's admin counter differs from the local one; true when it settled the sync itself.
    protected virtual bool HandleAdminModificationCounterDifference(CloudSyncInfo remoteBlob, CloudSyncInfo localBlob, byte[] remoteCompressedBlob, SVCloudSyncV2.SyncResultHandler callback)
    {
        return false;
    }

    // Syncs against a cloud copy of the blob: a differing admin counter is handled first, then the local blob is kept.
    public void SyncWithRemote(string remoteContents, byte[] remoteCompressedBlob, SVCloudSyncV2.SyncResultHandler callback)
    {
        LocalBlobStore.ReadContentsFromLocalStorageImmediate(true);
        CloudSyncInfo local = CloudSyncInfo.FromBlob(LocalBlobStore.Contents);
        CloudSyncInfo remote = CloudSyncInfo.FromBlob(remoteContents);
        if (remote.AdminModificationCounter != local.AdminModificationCounter
            && HandleAdminModificationCounterDifference(remote, local, remoteCompressedBlob, callback))
        {
            return;
        }
        KeepLocalBlob(callback);
    }
}
