/*
 * DownloadAssetOfCharacter checks whether the Android characters bundle is cached locally and, if
 * it is not, asks StartLoader to load the bundle recorded for the panda UI prefab.
 */
using UnityEngine;

public class SupermarketAssetManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void DownloadAssetOfCharacter()
    {
        string bundleName = "characters";
        string androidbundleName = bundleName + ".android.unity3d";
        if (!AssetBundleManager.Intance.CheckIsCachInLocal(androidbundleName))
        {
            Bundle bd = BundleDataManager.getBundleById("prefabs/characters/nan-panda_ui");
            StartLoader.Instance.LoadAssetbyName(bd.assetname, bd.androidbundle, null);
        }
    }
}
