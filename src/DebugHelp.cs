// Whether this is a debug (development) build.
using UnityEngine;

public static class DebugHelp
{
    public static bool isDebug()
    {
        return Debug.isDebugBuild;
    }
}
