using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Knows the downloaded asset bundles: those cached on disk (persistentDataPath/Android/) and those loaded in memory.
public class AssetBundleManager
{
    public static readonly AssetBundleManager Intance = new AssetBundleManager();

    // Where bundles that are not cached are downloaded from.
    public string serverUrl = "http://127.0.0.1/bundles/";

    public Dictionary<string, LoadedAssetbundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetbundle>();

    public static string CachePath(string bundleName)
    {
        return Path.Combine(Application.persistentDataPath, "Android", bundleName ?? string.Empty);
    }

    public bool CheckIsCachInLocal(string bundleName)
    {
        return !string.IsNullOrEmpty(bundleName) && (m_LoadedAssetBundles.ContainsKey(bundleName) || File.Exists(CachePath(bundleName)));
    }

    public LoadedAssetbundle GetBunldeInMemory(string bundleName)
    {
        LoadedAssetbundle loaded;
        return bundleName != null && m_LoadedAssetBundles.TryGetValue(bundleName, out loaded) ? loaded : null;
    }
}
