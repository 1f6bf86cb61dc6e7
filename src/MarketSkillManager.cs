/*
 * Loads market skill definitions and per-level additions from two XML text assets in Awake and
 * exposes them through the static Instance. Lookups match skills by id and additions by (id,
 * level) or (type, level). Each level is read from the MarketSkill itself, whose value lives in
 * SuperMarketMgr. The class also joins all levels into an underscore string, reports whether every
 * skill is maxed, replays levels into missions and relays level-ups to static SkillLevelupEvt
 * listeners. Instance is null until Awake runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MarketSkillManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; when several instances wake, the last one wins.
    /// </summary>
    public static MarketSkillManager Instance = null;

    public TextAsset Asset_MarketSkill;
    public TextAsset Asset_MarketSkillAddition;
    public List<MarketSkill> MarketSkillList = new List<MarketSkill>();
    public List<MarketSkillAddition> MarketSkillAdditionList = new List<MarketSkillAddition>();

    /// <summary>
    /// Static, so subscribers are not tied to an instance. RaiseSkillUpGrade does nothing when
    /// there are no subscribers.
    /// </summary>
    public static event Action SkillLevelupEvt;
    public static bool ViewSkill = false;//是否是查看订单技能

    public static void RaiseSkillUpGrade()
    {
        if(SkillLevelupEvt != null)
        {
            SkillLevelupEvt();
        }
    }

    /// <summary>
    /// Joins levels in list order with underscores and no trailing separator. For example, levels
    /// 1, 0, 3, 2 give "1_0_3_2"; an empty list gives an empty string. Reading it can add SkillData
    /// entries, because each level getter may.
    /// </summary>
    public string GetSkillData
    {
        get
        {
            string tmp = string.Empty;
            for (int i = 0; i < this.MarketSkillList.Count; i++)
            {
                if (i != this.MarketSkillList.Count - 1)
                    tmp += this.MarketSkillList[i].level + "_";
                else
                    tmp += this.MarketSkillList[i].level;
            }

            return tmp;
        }
    }
	
    void Awake()
    {
        Instance = this;
        this.ReadSkillXml();
        this.ReadSkillAdditionXml();
    }
   
    /// <summary>
    /// Returns the first skill with that id, or null.
    /// </summary>
    public MarketSkill GetMarketSkill(int id)
    {
        return this.MarketSkillList.Find(delegate(MarketSkill v)
        {
            return v.id == id;
        });
    }

    /// <summary>
    /// Matches on addition type, not id, against the enum's integer value; returns null when
    /// nothing matches.
    /// </summary>
    public MarketSkillAddition GetMarketSkillAddition(SkillEffectType type, int level)
    {
        return this.MarketSkillAdditionList.Find(delegate(MarketSkillAddition v)
        {
            return v.type == (int)type && v.level == level;
        });
    }

    /// <summary>
    /// Returns every addition for that skill id and level in file order, or an empty list when none
    /// match.
    /// </summary>
    public List<MarketSkillAddition> GetMarketSkillAdditionList(int id, int level)
    {
        return this.MarketSkillAdditionList.FindAll(delegate (MarketSkillAddition v)
        {
            return v.id == id && v.level == level;
        });
    }


    /// <summary>
    /// Uses the effect type's integer as the skill id, so enum values must line up with skill ids.
    /// A missing skill yields an empty string.
    /// </summary>
    public string GetDesc(SkillEffectType effectType)
    {
        MarketSkill skill = this.GetMarketSkill((int)effectType);

        if (skill != null)
            return this.GetMarketSkillAddition(effectType, skill.level).value;
        else
            return string.Empty;
    }

    /// <summary>
    /// True only when the skill exists and its level is above 0.
    /// </summary>
    public bool JudgeSkillIsLevelUp(SkillEffectType effectType)
    {
        MarketSkill skill = this.GetMarketSkill((int)effectType);

        if (skill != null)
            return skill.level > 0;
        else
            return false;
    }
    

    /// <summary>
    /// Same id mapping as GetDesc; returns 0 when no skill has that id.
    /// </summary>
    public int GetRate(SkillEffectType effectType)
    {
        MarketSkill skill = this.GetMarketSkill((int)effectType);
        if (skill != null)
        {
            return this.GetMarketSkillAddition(effectType, skill.level).rate;
        }


        return 0;
    }
    /// <summary>
    /// A missing asset leaves the list empty. Skills are read from under the first MarketSkills
    /// element and appended in file order.
    /// </summary>
    private void ReadSkillXml()
    {
        
        if (this.Asset_MarketSkill == null)
            return;

        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(this.Asset_MarketSkill.text);

        XMLNodeList skillList = node.GetNodeList("MarketSkills>0>MarketSkill");
        for (int i = 0; i < skillList.Count; i++)
        {
            XMLNode skillNode = skillList[i] as XMLNode;
            MarketSkill skill = LoadSkill(skillNode);
            this.MarketSkillList.Add(skill);
        }
    }

    private void ReadSkillAdditionXml()
    {
        if (this.Asset_MarketSkillAddition == null)
            return;

        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(this.Asset_MarketSkillAddition.text);

        XMLNodeList skillAdditionList = node.GetNodeList("MarketSkillAdditions>0>MarketSkillAddition");
        for (int i = 0; i < skillAdditionList.Count; i++)
        {
            XMLNode additionNode = skillAdditionList[i] as XMLNode;
            MarketSkillAddition addition = LoadSkillAddition(additionNode);
            this.MarketSkillAdditionList.Add(addition);
        }

    }

    /// <summary>
    /// Numeric attributes go through Convert.ToInt32, which throws FormatException on non-numeric
    /// text.
    /// </summary>
    public static MarketSkill LoadSkill(XMLNode node)
    {
        MarketSkill skill = new MarketSkill();
        skill.id = Convert.ToInt32(node.GetValue("@id"));
        skill.name = node.GetValue("@name");
        skill.icon = node.GetValue("@icon");
        skill.desc = node.GetValue("@desc");
        skill.costIcon = node.GetValue("@costIcon");
        skill.costValue = Convert.ToInt32(node.GetValue("@costValue"));
        skill.maxLevel = Convert.ToInt32(node.GetValue("@maxLevel"));

        return skill;
    }

    public static MarketSkillAddition LoadSkillAddition(XMLNode node)
    {
        MarketSkillAddition skillAddition = new MarketSkillAddition();
        skillAddition.id = Convert.ToInt32(node.GetValue("@id"));
        skillAddition.level = Convert.ToInt32(node.GetValue("@level"));
        skillAddition.rate = Convert.ToInt32(node.GetValue("@rate"));
        skillAddition.type = Convert.ToInt32(node.GetValue("@type"));
        skillAddition.desc = node.GetValue("@desc");
        skillAddition.value = node.GetValue("@value");

        // The costItem attribute becomes a list. Item code reads index 0 and, when there are two
        // or more entries, index 1.
        skillAddition.costItems = Currency.Item.LoadList(node.GetValue("@costItem"));

        return skillAddition;
    }

    /// <summary>
    /// Stops at the first skill below its max. An empty list counts as all maxed.
    /// </summary>
    public bool SkillsMaxLevel()
    {
        bool value = true;
        for (int i = 0; i < MarketSkillList.Count; i++)
        {
            if(this.MarketSkillList[i].level < this.MarketSkillList[i].maxLevel)
            {
                value = false;
                break;
            }
        }

        return value;
    }

    /// <summary>
    /// Reports every current level to missions, using the same 0 to 3 onto 14 to 17 mapping as
    /// MarketSkillItem; other ids are skipped.
    /// </summary>
    public void InitMissionAchievement()
    {
        if (this.MarketSkillList != null && this.MarketSkillList.Count > 0)
        {
            for (int i = 0; i < this.MarketSkillList.Count; i++)
            {
                MarketSkill ms = this.MarketSkillList[i];
                if (ms.id == 0)
                {
                    MarketMissionManager.instance.OnMissionSkillLevelUp(14, ms.level);
                }
                else if (ms.id == 1)
                {
                    MarketMissionManager.instance.OnMissionSkillLevelUp(15, ms.level);
                }
                else if (ms.id == 2)
                {
                    MarketMissionManager.instance.OnMissionSkillLevelUp(16, ms.level);
                }
                else if (ms.id == 3)
                {
                    MarketMissionManager.instance.OnMissionSkillLevelUp(17, ms.level);
                }
            }
        }
    }
}
