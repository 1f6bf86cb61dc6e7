// The crop silo: teased and then unlocked at set player levels; its level sets how much it holds.
public class SiloManager
{
    private static SiloManager _instance;

    public static SiloManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SiloManager();
            }
            return _instance;
        }
    }

    private static int SettingOr(string name, int fallback)
    {
        ProtoSetting setting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>(name);
        return setting == null ? fallback : (int)setting;
    }

    public static int SiloTeaseLevel()
    {
        return SettingOr("SiloTeaseLevel", 5);
    }

    public static int SiloUnlockLevel()
    {
        return SettingOr("SiloUnlockLevel", 8);
    }

    public int Level
    {
        get { return StorageLevelKeeper.Get("siloLevel"); }
        set { StorageLevelKeeper.Set("siloLevel", value); }
    }

    public bool isSiloBuilt()
    {
        return SVLevelManager.CurLevel >= SiloUnlockLevel();
    }

    public void ShowUpgradeDialog()
    {
        StorageLevelKeeper.ShowUpgradeDialog(FarmStorageType.Silo);
    }
}
