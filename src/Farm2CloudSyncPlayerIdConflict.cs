/*
 * Runs a cloud-sync variant that never uploads. NormalSync re-reads the local blob and goes
 * straight to the base class's HandleCASFailure path. When the runtime setting
 * "AbsorbAdminModificationCounterDifference" is 1, HandleAdminModificationCounterDifference makes
 * the two admin modification counters equal. If the remote counter was higher, it keeps that value
 * in a field. KeepLocalBlob later writes the kept value into the "MarketRecord" blob's metadata
 * and resets the field. The counter is therefore persisted only if the difference handler runs
 * before KeepLocalBlob.
 */
using System;
using System.Collections.Generic;

public class Farm2CloudSyncPlayerIdConflict : Farm2CloudSync
{
	/// <summary>
	/// -1 means no counter is waiting; any value of 0 or more is written out, and then cleared, by
	/// the next KeepLocalBlob.
	/// </summary>
	private long preservedAdminModificationCounter;

	public Farm2CloudSyncPlayerIdConflict(Func<string> playerIdPredicate, string blobType, ISVLocalBlobStorageImmediate localBlobStore, UniqueIDTracker idTracker) : base(playerIdPredicate, blobType, localBlobStore, idTracker)
	{
		this.preservedAdminModificationCounter = -1L;
	}

	protected override bool HandleAdminModificationCounterDifference(CloudSyncInfo remoteBlob, CloudSyncInfo localBlob, byte[] remoteCompressedBlob, SVCloudSyncV2.SyncResultHandler callback)
	{
		if (SVZRuntime.Current.GetOrDefault("AbsorbAdminModificationCounterDifference", 0) == 1)
		{
			if (remoteBlob.AdminModificationCounter > localBlob.AdminModificationCounter)
			{
				// Example: remote 7 and local 5 set the local counter to 7, and 7 is kept for
				// KeepLocalBlob to store.
				this.preservedAdminModificationCounter = (localBlob.AdminModificationCounter = remoteBlob.AdminModificationCounter);
			}
			else
			{
				// When remote is equal or lower, it is pulled down to the local value and nothing
				// is kept.
				remoteBlob.AdminModificationCounter = localBlob.AdminModificationCounter;
			}
		}
		// Returns false whether or not the setting is on; only the counters are changed.
		return false;
	}

	protected override void KeepLocalBlob(SVCloudSyncV2.SyncResultHandler callback)
	{
		if (this.preservedAdminModificationCounter > -1L)
		{
			SVBlobIO sVBlobIO = new SVBlobIO("MarketRecord", false);
			sVBlobIO.ReadContentsFromLocalStorageImmediate(true);
			Dictionary<string, object> dictionary = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(sVBlobIO.Contents);
			object obj;
			// The counter is stored at MetaData.CloudSyncInfo.AdminModificationCounter; if either
			// outer key is missing, nothing is written.
			if (dictionary != null && dictionary.TryGetValue("MetaData", out obj))
			{
				Dictionary<string, object> dictionary2 = obj as Dictionary<string, object>;
				if (dictionary2 != null && dictionary2.TryGetValue("CloudSyncInfo", out obj))
				{
					Dictionary<string, object> dictionary3 = obj as Dictionary<string, object>;
					dictionary3["AdminModificationCounter"] = this.preservedAdminModificationCounter;
					sVBlobIO.CompressedContents = null;
					sVBlobIO.Contents = CYRINO.Dravalin.ZMiniJSON.Json.Serialize(dictionary);
					sVBlobIO.WriteContentsToLocalStorageImmediate();
				}
			}
			// Reset even when the keys were missing, so a kept counter is tried only once.
			this.preservedAdminModificationCounter = -1L;
		}
		// Reports CompleteOk whether or not the counter was written.
		base.OperationComplete(callback, SVCloudSyncV2.SyncResult.CompleteOk, null);
	}

	public override SVCloudSyncV2 New(Func<string> playerIdPredicate, string blobType, ISVLocalBlobStorageImmediate localBlobStore, UniqueIDTracker idTracker)
	{
		return new Farm2CloudSyncPlayerIdConflict(playerIdPredicate, blobType, localBlobStore, idTracker);
	}

	public override void NormalSync(SVCloudSyncV2.SyncResultHandler callback)
	{
		if (!this.LocalBlobStore.IsValid())
		{
			base.LogVerbose("NormalSync: Local blob still does not exist.  Bailing out.", new object[0]);
			base.OperationComplete(callback, SVCloudSyncV2.SyncResult.CompleteNoChange, null);
		}
		else
		{
			base.LogVerbose("NormalSync: Skipping upload.  Calling HandleCASFailure.", new object[0]);
			// The local contents are loaded before HandleCASFailure so the base class works from
			// current local data.
			this.LocalBlobStore.ReadContentsFromLocalStorageImmediate(false);
			base.HandleCASFailure(callback);
		}
	}
}
