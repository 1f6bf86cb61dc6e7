/*
 * Data types for market skills. MarketSkill holds one XML definition; its lock flag lives in
 * PlayerPrefs and its level in SuperMarketMgr.skillDatas. MarketSkillAddition is one per-level
 * effect row with its cost list. SkillData is the saved id and level pair, converted to and from a
 * dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketSkill
{
    public int id;
    public string name;
    public string icon;
    public string desc;
    public string costIcon;
    public int costValue;
    public int maxLevel;
    /// <summary>
    /// Stored as 1 or 0 under a per-id key and saved right away.
    /// </summary>
    public bool isLock
    {
        get
        {
            return PlayerPrefs.GetInt("MarketSkillLock" + this.id, 0).Equals(1);
        }
        set
        {
            PlayerPrefs.SetInt("MarketSkillLock" + this.id, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Getting the level creates a SkillData entry when none exists, seeded from the per-id
    /// PlayerPrefs key (default 0). Setting it updates or adds the entry but writes nothing to
    /// PlayerPrefs.
    /// </summary>
    public int level
    {
        get
        {
            SkillData tmp = LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Find(delegate (SkillData v) { return v.id == this.id; });
            if (tmp != null)
            {
                return tmp.level;
            }
            else
            {
                tmp = new SkillData()
                {
                    id = id,
                    level = PlayerPrefs.GetInt("MarketSkillLevel" + this.id, 0)
                };
                LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Add(tmp);

                return tmp.level;
            }
            
        }
        set
        {
            SkillData tmp = LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Find(delegate (SkillData v) { return v.id == this.id; });
            if(tmp != null)
            {
                tmp.level = value;
            }
            else
            {
                tmp = new SkillData()
                {
                    id = id,
                    level = value
                };
                LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Add(tmp);
            }
        }
    }
}


public class MarketSkillAddition
{
    public int id;
    public int level;
    public int rate;
    public int type;
    public string desc;
    public string value;
    public List<Currency.Item> costItems;
}

public class SkillData
{
    public int id;
    public int level;  

    public BlobSaveDictionary Save()
    {
        BlobSaveDictionary save = new BlobSaveDictionary();
        save.Add("id", this.id);
        save.Add("level", this.level);

        return save;
    }

    /// <summary>
    /// Missing keys give an id of -1 and a level of 0.
    /// </summary>
    public static SkillData Load(Dictionary<string, object> dictionary)
    {
        SkillData data = new SkillData()
        {
            id = dictionary.GetOrDefault("id", -1),
            level = dictionary.GetOrDefault("level", 0),
        };
        
        return data;
    }
}
