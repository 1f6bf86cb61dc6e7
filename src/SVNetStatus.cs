using System.Collections;
using UnityEngine;

// Whether the game can reach its server: the device has a network and the last server call answered.
public static class SVNetStatus
{
    public static bool IsOnline()
    {
        return Application.internetReachability != NetworkReachability.NotReachable && SocialNet.isOnline;
    }

    // Startup step: logs the network state the game starts with.
    public static IEnumerator Initialize()
    {
        Debug.Log("SVNetStatus: network " + Application.internetReachability);
        yield break;
    }
}
