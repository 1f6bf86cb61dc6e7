// The first-time tutorial: active while an FTUE quest runs or the game is on rails (input led step by step).
using System.Collections.Generic;

public static class FTUEManager
{
    private static bool _onRails;

    // Name of the object that last started a tutorial step.
    public static string objectThatSpawned;

    public static bool IsOnRails()
    {
        return _onRails;
    }

    public static void SetOnRails(bool onRails)
    {
        if (_onRails != onRails)
        {
            _onRails = onRails;
            SVGameNotifications.RaiseFTUEOnRails(onRails);
        }
    }

    public static bool IsFTUEActive()
    {
        if (_onRails)
        {
            return true;
        }
        foreach (ProtoQuest quest in SVQuestManager.Instance.GetActiveQuests())
        {
            if (quest.id != null && quest.id.Contains("FTUE"))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsFTUEComplete()
    {
        return !IsFTUEActive();
    }
}
