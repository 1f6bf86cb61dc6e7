// Keeps a storage building's level in the player's flags and opens its upgrade dialog.
public static class StorageLevelKeeper
{
    public static int Get(string flag)
    {
        return System.Math.Max(1, InventoryHelper.GetFlag(flag));
    }

    public static void Set(string flag, int level)
    {
        InventoryHelper.SetFlag(flag, level);
        SVGameManager.RequestSaveUserBlob();
    }

    public static void ShowUpgradeDialog(FarmStorageType type)
    {
        StorageUpgradeDialog dialog = SVUIManager.Instance == null ? null : SVUIManager.Instance.OpenCustomDialog<StorageUpgradeDialog>();
        if (dialog != null)
        {
            dialog.Setup(type);
        }
    }
}
