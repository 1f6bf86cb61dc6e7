// The achievements: the first one whose reward can be collected.
using System.Collections.Generic;

public static class SVAchievementManager
{
    // Id of the first achievement (by sequence) whose count (the flag of its id) reached its steps and is not yet collected; null when none.
    public static string FirstCollectable()
    {
        List<ProtoAchievement> achievements = new List<ProtoAchievement>(SVProtoDatabase.GetDataByType<ProtoAchievement>().Values);
        achievements.Sort((a, b) => a.sequence.CompareTo(b.sequence));
        foreach (ProtoAchievement achievement in achievements)
        {
            if (InventoryHelper.GetFlag("achievementCollected_" + achievement.id) == 0 && IsReached(achievement))
            {
                return achievement.id;
            }
        }
        return null;
    }

    private static bool IsReached(ProtoAchievement achievement)
    {
        return achievement.levelUnlock <= SVLevelManager.CurLevel && InventoryHelper.GetFlag(achievement.id) >= System.Math.Max(1, achievement.steps);
    }
}
