// The barn (vault): its level sets how much the barn holds.
public class VaultManager
{
    private static VaultManager _instance;

    public static VaultManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VaultManager();
            }
            return _instance;
        }
    }

    public int Level
    {
        get { return StorageLevelKeeper.Get("vaultLevel"); }
        set { StorageLevelKeeper.Set("vaultLevel", value); }
    }

    public void ShowUpgradeDialog()
    {
        StorageLevelKeeper.ShowUpgradeDialog(FarmStorageType.Barn);
    }
}
