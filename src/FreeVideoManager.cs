/*
 * Keeps four values of free-reward timing and count state and saves them through the game's user
 * blob. Awake publishes the component as the static instance and registers it with SVGameManager,
 * which then calls GetBlobDataToSave and RestoreFromBlobData. The static properties read and write
 * the fields of that one instance, so Awake must have run first. Times are kept as strings and are
 * only stored and returned here, never parsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeVideoManager : MonoBehaviour, IUserBlobCallbacks2
{
    public static FreeVideoManager instance;

    string lastCollectTime = string.Empty;
    int lastCollectCount = 0;

    string lastVideoTime = string.Empty;

    string lastWheelVideoTime = string.Empty;

    #region  Get Set
    /// <summary>
    /// Forwards to the instance set in Awake; reading any of these static properties before that
    /// Awake has run throws a NullReferenceException.
    /// </summary>
    public static string LastCollectTime
    {
        get
        {
            return instance.lastCollectTime;
        }
        set
        {
            instance.lastCollectTime = value;
        }
    }

    public static int LastCollectCount
    {
        get
        {
            return instance.lastCollectCount;
        }
        set
        {
            instance.lastCollectCount = value;
        }
    }

    public static string LastVideoTime
    {
        get
        {
            return instance.lastVideoTime;
        }
        set
        {
            instance.lastVideoTime = value;
        }
    }

    public static string LastWheelVideoTime
    {
        get
        {
            return instance.lastWheelVideoTime;
        }
        set
        {
            instance.lastWheelVideoTime = value;
        }
    }
    #endregion
    public void Awake()
    {
        instance = this;
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    void Start()
    {

    }

    /// <summary>
    /// The four keys written here must match the ones read in RestoreFromBlobData, or a saved value
    /// comes back as its default.
    /// </summary>
    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary dict = new BlobSaveDictionary();

        dict.Add("lastCollectTime", LastCollectTime);
        dict.Add("lastCollectCount", LastCollectCount);
        dict.Add("lastVideoTime", LastVideoTime);
        dict.Add("lastWheelVideoTime", LastWheelVideoTime);
        return dict;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        // A null dictionary leaves all four fields unchanged, while a missing key resets just that
        // field to empty or 0.
        if (dictionary == null)
            return;

        lastCollectTime = dictionary.GetOrDefault("lastCollectTime", string.Empty);
        lastCollectCount = dictionary.GetOrDefault("lastCollectCount", 0);
        lastVideoTime = dictionary.GetOrDefault("lastVideoTime", string.Empty);
        lastWheelVideoTime = dictionary.GetOrDefault("lastWheelVideoTime", string.Empty);

    }
}
