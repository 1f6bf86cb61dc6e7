using System.Collections.Generic;

// Finds the bundle of an asset id: "folder/.../name" is the asset "name" in "folder.android.unity3d"
// (e.g. "prefabs/characters/nan-panda_ui" is in characters.android.unity3d); an id without a folder is its own bundle.
public static class BundleDataManager
{
    public const string BundleSuffix = ".android.unity3d";

    private static readonly Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

    public static Bundle getBundleById(string id)
    {
        id = id ?? string.Empty;
        Bundle bundle;
        if (bundles.TryGetValue(id, out bundle))
        {
            return bundle;
        }
        string[] parts = id.Split('/');
        bundle = new Bundle();
        bundle.id = id;
        bundle.assetname = parts[parts.Length - 1];
        bundle.androidbundle = (parts.Length > 1 ? parts[parts.Length - 2] : parts[0]) + BundleSuffix;
        bundles[id] = bundle;
        return bundle;
    }
}
