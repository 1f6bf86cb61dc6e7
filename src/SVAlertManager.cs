// The player's alerts (new items, gifts to send...): by id, each in a category; the hub hears of every change.
using System.Collections.Generic;

public static class SVAlertManager
{
    private static readonly Dictionary<string, string> _alerts = new Dictionary<string, string>();

    public static void AddAlert(string id, string category = "General")
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        _alerts[id] = category;
        SVEngineNotifications.RaiseAlertAdd(id, category);
        SVEngineNotifications.RaiseAlertManagerUpdate();
    }

    public static void RemoveAlertById(string id)
    {
        if (id != null && _alerts.Remove(id))
        {
            SVEngineNotifications.RaiseAlertManagerUpdate();
        }
    }

    public static bool HasAlert(string id)
    {
        return id != null && _alerts.ContainsKey(id);
    }

    public static int NumAlertsForCategory(string category)
    {
        int count = 0;
        foreach (string c in _alerts.Values)
        {
            if (c == category)
            {
                count++;
            }
        }
        return count;
    }
}
