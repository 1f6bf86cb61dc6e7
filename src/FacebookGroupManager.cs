using System.Collections.Generic;
using UnityEngine;

// The invitation to the game's Facebook group or page: where it is, when it may show, and how often it was shown and used.
public static class FacebookGroupManager
{
    public static string group_address = string.Empty;
    public static List<FacebookGroupPage> group_display_page_list = new List<FacebookGroupPage>();
    public static int maxOpenTimes = 3;

    public static int nowOpenTimes
    {
        get { return PlayerPrefs.GetInt("FacebookGroupOpenTimes", 0); }
        set { PlayerPrefs.SetInt("FacebookGroupOpenTimes", value); }
    }

    public static int nowClickTimes
    {
        get { return PlayerPrefs.GetInt("FacebookGroupClickTimes", 0); }
        set { PlayerPrefs.SetInt("FacebookGroupClickTimes", value); }
    }

    // Worth showing: there is a group, the player never joined from it, and it was not shown too often.
    public static bool validate
    {
        get { return !string.IsNullOrEmpty(group_address) && nowClickTimes == 0 && nowOpenTimes < maxOpenTimes; }
    }
}
