using System.Collections.Generic;
using UnityEngine;

// The rewards a mystery box can hold, from the shipped Resources/BoxRandomReward list; GetReward draws one,
// each with the chance of its capture rate among all.
public class BoxRandomRewardManager
{
    private static BoxRandomRewardManager instance;

    public List<BoxRandomReward> Rewards = new List<BoxRandomReward>();

    public static BoxRandomRewardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BoxRandomRewardManager();
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("BoxRandomReward");
        List<object> list = asset != null ? MiniJSON.Json.Deserialize(asset.text) as List<object> : null;
        if (list == null)
        {
            return;
        }
        foreach (object entry in list)
        {
            Dictionary<string, object> dict = entry as Dictionary<string, object>;
            if (dict == null)
            {
                continue;
            }
            Rewards.Add(new BoxRandomReward
            {
                id = LTUtil.GetOrDefault(dict, "id", string.Empty),
                count = LTUtil.GetOrDefault(dict, "count", 0),
                catureRate = LTUtil.GetOrDefault(dict, "catureRate", 0),
                type = LTUtil.GetOrDefault(dict, "type", 0),
            });
        }
    }

    public BoxRandomReward GetReward()
    {
        int total = 0;
        foreach (BoxRandomReward r in Rewards)
        {
            total += Mathf.Max(0, r.catureRate);
        }
        if (total <= 0)
        {
            return null;
        }
        int roll = Random.Range(0, total);
        foreach (BoxRandomReward r in Rewards)
        {
            roll -= Mathf.Max(0, r.catureRate);
            if (roll < 0)
            {
                return r;
            }
        }
        return null;
    }
}
