// An asset bundle kept in memory after it was downloaded.
using UnityEngine;

public class LoadedAssetbundle
{
    public AssetBundle m_AssetBundle;

    public LoadedAssetbundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
    }
}
