// Stand-in for the publisher's remote parameters (its operator's settings): served from the run's parameters file, a JSON
// object of key -> value (default run/params.json). Absent file or key: the caller's default. Purchase state never comes from it.
using System;
using System.Collections.Generic;
using System.IO;

public static class RemoteParams
{
    // The run's parameters file (the start's is run/params.json; a test names its own).
    public static string File = Path.Combine("run", "params.json");

    // What the player bought is the store's to say, not the operator's: these keys are never served.
    static readonly HashSet<string> Purchases = new HashSet<string> { "IsMonthcardbuyed", "MonthcardCollect", "IsMonthcardbuyedCu", "MonthcardCollectCu" };

    // Every parameter of the file that the operator may set.
    public static Dictionary<string, object> All()
    {
        var all = System.IO.File.Exists(File) ? MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(File)) as Dictionary<string, object> : null;
        all = all ?? new Dictionary<string, object>();
        foreach (var key in Purchases) all.Remove(key);
        return all;
    }

    // The parameter as text, or null when the operator did not set it.
    public static string Get(string key)
    {
        object value;
        if (key == null || !All().TryGetValue(key, out value) || value == null) return null;
        return value is bool b ? (b ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
