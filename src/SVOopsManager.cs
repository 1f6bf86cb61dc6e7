using System;
using System.Collections.Generic;
using UnityEngine;

// The apology grant the service left for this device, kept as a JSON blob in PlayerPrefs until the player accepts it:
// {"id","version","currency","amount","scale","title":{locale:text},"body":{..},"button":{..},"players":[..],"countries":[..]}.
public static class SVOopsManager
{
    private const string BlobKey = "SVOopsBlob";

    // The grant is read from the device's own store, so there is no fetch to wait for: no blob means no grant.
    public static bool HasOopsConfigurationArrived()
    {
        return true;
    }

    // The stored grant if it is newer than the last accepted one and meant for this player or country (empty lists: everyone).
    public static SVOopsConfiguration GetOopsConfiguration(string playerId, string countryCode, int lastAcceptedVersion)
    {
        Dictionary<string, object> blob = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(BlobKey, string.Empty)) as Dictionary<string, object>;
        if (blob == null)
        {
            return null;
        }
        SVOopsConfiguration config = new SVOopsConfiguration();
        config.Id = LTUtil.GetOrDefault(blob, "id", string.Empty);
        config.Version = LTUtil.GetOrDefault(blob, "version", 0);
        config.Currency = LTUtil.GetOrDefault(blob, "currency", string.Empty);
        config.Amount = LTUtil.GetOrDefault(blob, "amount", 0);
        config.Scale = LTUtil.GetOrDefault(blob, "scale", 100);
        config.Title = Texts(blob, "title");
        config.Body = Texts(blob, "body");
        config.Button = Texts(blob, "button");
        config.PlayerIds = LTUtil.GetList<string>(blob, "players");
        config.Countries = LTUtil.GetList<string>(blob, "countries");
        if (config.Version <= lastAcceptedVersion || config.Amount <= 0 || config.Currency.Length == 0)
        {
            return null;
        }
        if (config.PlayerIds.Count > 0 && !config.PlayerIds.Contains(playerId))
        {
            return null;
        }
        if (config.Countries.Count > 0 && !config.Countries.Contains(countryCode))
        {
            return null;
        }
        return config;
    }

    public static void DeleteOopsBlob()
    {
        PlayerPrefs.DeleteKey(BlobKey);
        PlayerPrefs.Save();
    }

    private static Dictionary<string, string> Texts(Dictionary<string, object> blob, string key)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        Dictionary<string, object> byLocale = LTUtil.GetDictionary(blob, key);
        if (byLocale != null)
        {
            foreach (KeyValuePair<string, object> pair in byLocale)
            {
                texts[pair.Key] = Convert.ToString(pair.Value);
            }
        }
        return texts;
    }
}
