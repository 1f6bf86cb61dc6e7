// The order board bonus: a bar filled by orders that pays out the level's bonus rewards once the feature is open.
using System.Collections.Generic;

public class OrderboardBonusManager
{
    private static OrderboardBonusManager _instance;

    public static OrderboardBonusManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OrderboardBonusManager();
            }
            return _instance;
        }
    }

    // Open once the player reaches the level at which the bonus bar is shown.
    public bool IsFeatureEligible()
    {
        ProtoSetting setting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("OrderBoardBonusShowLevel");
        return setting != null && SVLevelManager.CurLevel >= (int)setting;
    }

    // The bonus of the highest bonus level not above the player's level.
    public ProtoOrderboardBonus GetOrderboardBonusForCurrentLevel()
    {
        ProtoOrderboardBonus best = null;
        foreach (ProtoOrderboardBonus bonus in SVProtoDatabase.GetDataByType<ProtoOrderboardBonus>().Values)
        {
            if (bonus.level <= SVLevelManager.CurLevel && (best == null || bonus.level > best.level))
            {
                best = bonus;
            }
        }
        return best;
    }
}
