using UnityEngine;

// Bridge to the device: facts about it, and the hooks that device-side code calls back into.
public static class SVPlugin
{
    public delegate string GetLanguageValueHandle(string key);

    // Raised when the device side asks the game to quit.
    public static event System.Action Quit;

    // Device-side code reads localised strings through this.
    public static event GetLanguageValueHandle GetLanguageValue;

    public static string GetManufacturer()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetBundleVersion()
    {
        return Application.version;
    }
}
