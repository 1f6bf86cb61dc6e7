// Named game events that quest tasks of the Generic kind count.
using System;

public static class QuestHooks
{
    public static event Action<string> GenericEvent;

    public static void RaiseGenericQuestEvent(string eventId)
    {
        if (GenericEvent != null)
        {
            GenericEvent(eventId);
        }
    }
}
