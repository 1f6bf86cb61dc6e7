// The player's level: rises (checked whenever xp is gained) when the "xp" currency reaches the next level's xpRequirement; kept as the "level" currency.
using UnityEngine;

public class SVLevelManager : LTComm.UnitySingleton<SVLevelManager>
{
    public static event LevelUpHandler LevelUp;

    public static int CurLevel
    {
        get { return Mathf.Max(1, InventoryHelper.Currency.GetCount("level")); }
    }

    public static int XPCount
    {
        get { return InventoryHelper.Currency.GetCount("xp"); }
    }

    public int Level
    {
        get { return CurLevel; }
    }

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    // Raises the level once for every level whose xp requirement is met.
    public void CheckLevelUp()
    {
        while (true)
        {
            int level = CurLevel;
            ProtoLevel next = SVProtoDatabase.GetProtoLevelForLevel(level + 1);
            if (next == null || XPCount < next.xpRequirement)
            {
                return;
            }
            ProtoLevel previous = SVProtoDatabase.GetProtoLevelForLevel(level);
            InventoryHelper.Currency.SetCount("level", level + 1, "LevelUp");
            if (LevelUp != null)
            {
                LevelUp(this, previous);
            }
        }
    }
}
