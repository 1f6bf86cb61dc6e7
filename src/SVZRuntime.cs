using System.Collections.Generic;
using UnityEngine;

// Runtime switches and tunings of the game, read once from the shipped Resources/ZRuntime file (JSON object);
// a key that is not there falls back to the caller's default.
public static class SVZRuntime
{
    private static Dictionary<string, object> values;

    public static Dictionary<string, object> Current
    {
        get
        {
            if (values == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("ZRuntime");
                values = (asset != null ? MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
            }
            return values;
        }
    }

    public static Dictionary<string, object> Values
    {
        get { return Current; }
    }
}
