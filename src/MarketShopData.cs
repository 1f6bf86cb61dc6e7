/*
 * The saved state of one shop: its identity (id and category), current level, output timing, state
 * and an employ unlock flag. Save and Load map these fields to string keys that must stay
 * identical. CurShopConf and NextShopConf look up config rows by category and level through
 * MarketConfManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class MarketShopData
{
    public int id;
    public int category;
    public int curLevel; //当前等级
    public long outputEndTime;
    public long outputStartTime;
    public int state;
    public bool employUnlock;

    /// <summary>
    /// The parameterless constructor serves Load's object initializer.
    /// </summary>
    public MarketShopData()
    {
    }

    public MarketShopData(int id, int category)
    {
        this.id = id;
        this.category = category;
        curLevel = 0;
        outputEndTime = 0;
        outputStartTime = 0;
        state = 0;
        employUnlock = false;
    }

    /// <summary>
    /// Keeps id, category and employUnlock; only the level, output times and state return to 0.
    /// </summary>
    public void Reset()
    {
        curLevel = 0;
        outputEndTime = 0;
        outputStartTime = 0;
        state = 0;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("category", category);
        param.Add("curLevel", curLevel);
        param.Add("outputEndTime", outputEndTime);
        param.Add("outputStartTime", outputStartTime);
        param.Add("state", state);
        param.Add("employUnlock", employUnlock);
        return param;
    }

    /// <summary>
    /// Missing keys load as 0 or false.
    /// </summary>
    public static MarketShopData Load(Dictionary<string, object> dictionary)
    {
        return new MarketShopData
        {
            id = dictionary.GetOrDefault<string, object, int>("id", 0),
            category = dictionary.GetOrDefault<string, object, int>("category", 0),
            curLevel = dictionary.GetOrDefault<string, object, int>("curLevel", 0),
            outputEndTime = dictionary.GetOrDefault<string, object, int>("outputEndTime", 0),
            outputStartTime = dictionary.GetOrDefault<string, object, int>("outputStartTime", 0),
            state = dictionary.GetOrDefault<string, object, int>("state", 0),
            employUnlock = dictionary.GetOrDefault<string, object, bool>("employUnlock", false)
        };
    }

    public MarketShopConf CurShopConf
    {
        get { return MarketConfManager.instance.GetMarketShopConf((ShopCategory) category, curLevel); }
    }

    /// <summary>
    /// Clamps to maxLevel: with curLevel 3 and maxLevel 5 the level 4 row is returned, and at level
    /// 5 the level 5 row is returned again.
    /// </summary>
    public MarketShopConf NextShopConf
    {
        get
        {
            int maxlevel = CurShopConf.maxLevel;
            return curLevel < maxlevel
                ? MarketConfManager.instance.GetMarketShopConf((ShopCategory) category, curLevel + 1)
                : MarketConfManager.instance.GetMarketShopConf((ShopCategory) category, maxlevel);
        }
    }
}
