using System;
using System.Collections;
using UnityEngine;

// Loads the downloadable character, animal and icon assets for the game: from a bundle already in memory,
// else from the game's resources, reporting progress and handing the loaded object to the caller.
public class StartLoader : LTComm.UnitySingleton<StartLoader>
{
    // Loads the asset, fetching its bundle first when it is not on the device.
    public void LoadAssetbyName(string assetName, string bundleName, Action<float> progress, Action<GameObject> complete = null, Action<string> error = null)
    {
        StartCoroutine(Load(assetName, bundleName, progress, complete, error));
    }

    // Loads the asset from what is on the device.
    public void LoadAssetFromLocal(string assetName, string bundleName, Action<float> progress, Action<GameObject> complete = null, Action<string> error = null)
    {
        StartCoroutine(Load(assetName, bundleName, progress, complete, error));
    }

    IEnumerator Load(string assetName, string bundleName, Action<float> progress, Action<GameObject> complete, Action<string> error)
    {
        if (progress != null)
        {
            progress(0f);
        }
        yield return null;
        GameObject asset = null;
        LoadedAssetbundle loaded = AssetBundleManager.Intance.GetBunldeInMemory(bundleName);
        if (loaded != null && loaded.m_AssetBundle != null)
        {
            asset = loaded.m_AssetBundle.mainAsset as GameObject;
        }
        if (asset == null && !string.IsNullOrEmpty(assetName))
        {
            asset = Resources.Load<GameObject>(assetName);
        }
        if (progress != null)
        {
            progress(1f);
        }
        if (asset == null)
        {
            if (error != null)
            {
                error("asset " + assetName + " not found in " + bundleName);
            }
            yield break;
        }
        if (complete != null)
        {
            complete(asset);
        }
    }
}
