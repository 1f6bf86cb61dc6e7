using UnityEngine;

// The publisher's log: Info goes to the console while showLog is on; warnings and errors always do.
public static class LtLog
{
    public static bool showLog = true;

    public static void Info(object msg)
    {
        if (showLog)
        {
            Debug.Log(msg);
        }
    }

    public static void Info(string tag, object msg)
    {
        if (showLog)
        {
            Debug.Log("[" + tag + "] " + msg);
        }
    }

    public static void Warning(object msg)
    {
        Debug.LogWarning(msg);
    }

    public static void Error(object msg)
    {
        Debug.LogError(msg);
    }
}
