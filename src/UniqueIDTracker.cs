// Hands out ids that are unique on this device (a counter kept in the player prefs).
using UnityEngine;

public class UniqueIDTracker
{
    private readonly string _key;

    public UniqueIDTracker(string key = "UniqueIDTracker")
    {
        _key = key;
    }

    public long Current
    {
        get { return long.Parse(PlayerPrefs.GetString(_key, "0")); }
    }

    public long Next()
    {
        long next = Current + 1;
        PlayerPrefs.SetString(_key, next.ToString());
        PlayerPrefs.Save();
        return next;
    }
}
