// Analytics: each tracked event is written to the log and kept in memory; no service is reached.
using System.Collections.Generic;
using UnityEngine;

public class StatManager
{
    private static StatManager _instance;

    public static bool CountryCodeFetched = true;
    // The device's region (from its culture, e.g. "zh-CN" gives "CN").
    public static string CountryCode = RegionOf(System.Globalization.CultureInfo.CurrentCulture.Name);

    private static string RegionOf(string culture)
    {
        int dash = culture == null ? -1 : culture.LastIndexOf('-');
        return dash < 0 ? "US" : culture.Substring(dash + 1).ToUpperInvariant();
    }

    public readonly List<string> Tracked = new List<string>();

    public static StatManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StatManager();
            }
            return _instance;
        }
    }

    public void TrackCount(string counter, params object[] fields)
    {
        Track("count", counter, fields);
    }

    public void TrackEconomy(long amount, string currency, params object[] fields)
    {
        Track("economy", currency + ":" + amount, fields);
    }

    public void TrackMilestone(string milestone, string value)
    {
        Track("milestone", milestone, new object[] { value });
    }

    public void TrackSocial(string counter, params object[] fields)
    {
        Track("social", counter, fields);
    }

    public void TrackMessage(object recipients, params object[] fields)
    {
        string to = recipients is IEnumerable<string> ? string.Join(",", (IEnumerable<string>)recipients) : System.Convert.ToString(recipients);
        Track("message", to, fields);
    }

    private void Track(string kind, string name, object[] fields)
    {
        List<string> parts = new List<string>();
        if (fields != null)
        {
            foreach (object field in fields)
            {
                parts.Add(field == null ? string.Empty : field.ToString());
            }
        }
        string line = kind + " " + name + " " + string.Join("|", parts.ToArray());
        Tracked.Add(line);
        Debug.Log("[Stat] " + line);
    }
}
