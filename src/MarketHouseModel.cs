/*
 * Holds the saved state of market houses, consume log entries and goods upgrades as plain data
 * classes. Each class writes its fields into a BlobSaveDictionary under fixed string keys through
 * Save, and rebuilds itself through the static Load. Load falls back to a default value for each
 * key, so the keys in Save and Load must stay identical. MarketHouseData also looks up its config
 * rows from MarketConfManager by its current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class MarketHouseData
{
    public int id; //仓库id
    public int level; //当前等级
    public long produceStartTime;
    public long produceEndTime;
    public int state;

    public MarketHouseData()
    {
    }

    public MarketHouseData(int id)
    {
        this.id = id;
        level = 0;
        produceEndTime = 0;
        produceStartTime = 0;
        state = 0;
    }

    /// <summary>
    /// Clears progress back to level 0 but keeps id, so the same house slot can be reused.
    /// </summary>
    public void Reset()
    {
        level = 0;
        produceEndTime = 0;
        produceStartTime = 0;
        state = 0;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("level", level);
        param.Add("produceStartTime", produceStartTime);
        param.Add("produceEndTime", produceEndTime);
        param.Add("state", state);
        return param;
    }

    /// <summary>
    /// Builds through the parameterless constructor; any key missing from the dictionary reads as
    /// 0.
    /// </summary>
    public static MarketHouseData Load(Dictionary<string, object> dictionary)
    {
        return new MarketHouseData
        {
            id = dictionary.GetOrDefault<string, object, int>("id", 0),
            level = dictionary.GetOrDefault<string, object, int>("level", 0),
            produceEndTime = dictionary.GetOrDefault<string, object, int>("produceEndTime", 0),
            produceStartTime = dictionary.GetOrDefault<string, object, int>("produceStartTime", 0),
            state = dictionary.GetOrDefault<string, object, int>("state", 0)
        };
    }

    /// <summary>
    /// Looked up on every access, so a changed level is reflected at once.
    /// </summary>
    public MarketHouseConf CurHouseConf
    {
        get { return MarketConfManager.instance.GetMarketHouseConf(level); }
    }

    /// <summary>
    /// Clamps to the top level: with level 2 and maxLevel 5 this returns the level 3 config, while
    /// at level 5 it returns the level 5 config again.
    /// </summary>
    public MarketHouseConf NextHouseConf
    {
        get
        {
            return level < CurHouseConf.maxLevel
                ? MarketConfManager.instance.GetMarketHouseConf(level + 1)
                : MarketConfManager.instance.GetMarketHouseConf(CurHouseConf.maxLevel);
        }
    }
}

public sealed class MarketConsumeLogData
{
    public int id;
    public int time;
    public int count;

    public MarketConsumeLogData(int id, int time, int count)
    {
        this.id = id;
        this.time = time;
        this.count = count;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("time", time);
        param.Add("count", count);
        return param;
    }

    /// <summary>
    /// A missing id loads as -1, and a missing time or count loads as 0.
    /// </summary>
    public static MarketConsumeLogData Load(Dictionary<string, object> dictionary)
    {
        MarketConsumeLogData data = new MarketConsumeLogData(dictionary.GetOrDefault<string, object, int>("id", -1),
            dictionary.GetOrDefault<string, object, int>("time", 0),
            dictionary.GetOrDefault<string, object, int>("count", 0));
        return data;
    }
}

public sealed class MarketGoodsUpGradeData
{
    public int id;
    public int upGradeState;
    public long upGradeEndTime;

    public MarketGoodsUpGradeData(int id, int upGradeState, long upGradeEndTime)
    {
        this.id = id;
        this.upGradeState = upGradeState;
        this.upGradeEndTime = upGradeEndTime;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("upGradeState", upGradeState);
        param.Add("upGradeEndTime", upGradeEndTime);
        return param;
    }

    /// <summary>
    /// Defaults differ per key: a missing id loads as 1000, and a missing state or end time loads
    /// as 0.
    /// </summary>
    public static MarketGoodsUpGradeData Load(Dictionary<string, object> dictionary)
    {
        MarketGoodsUpGradeData data = new MarketGoodsUpGradeData(
            dictionary.GetOrDefault<string, object, int>("id", 1000),
            dictionary.GetOrDefault<string, object, int>("upGradeState", 0),
            dictionary.GetOrDefault<string, object, int>("upGradeEndTime", 0));
        return data;
    }

    /// <summary>
    /// Clears upgrade progress while keeping id.
    /// </summary>
    public void Resert()
    {
        upGradeState = 0;
        upGradeEndTime = 0;
    }
}
