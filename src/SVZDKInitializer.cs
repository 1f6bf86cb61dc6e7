using System.Collections;

// Startup step of the publisher SDK: gives the game's pre-sign-in hooks their turn (they set LTConstants).
public static class SVZDKInitializer
{
    public static bool Initialized { get; private set; }

    public static IEnumerator Initialize()
    {
        LTAuth.RunPreAuth();
        Initialized = true;
        yield break;
    }
}
