using System.Collections.Generic;
using UnityEngine;

// Helpers shared by the quest and tutorial actions.
public static class GameProtoActions
{
    private static readonly Dictionary<string, GameObject> _hidden = new Dictionary<string, GameObject>();

    // Shows or hides a HUD object by name (the market HUD when no name is given).
    public static void ToggleHUD(bool show, string hud = null)
    {
        string key = string.IsNullOrEmpty(hud) ? string.Empty : hud;
        GameObject target;
        if (!_hidden.TryGetValue(key, out target) || target == null)
        {
            target = key.Length == 0 ? (MarketHud.Instance != null ? MarketHud.Instance.gameObject : null) : GameObject.Find(key);
        }
        if (target == null)
        {
            Log("ToggleHUD could not find HUD " + key);
            return;
        }
        target.SetActive(show);
        if (show)
        {
            _hidden.Remove(key);
        }
        else
        {
            _hidden[key] = target;
        }
    }

    public static void Log(string message)
    {
        Debug.Log("[GameProtoActions] " + message);
    }
}
