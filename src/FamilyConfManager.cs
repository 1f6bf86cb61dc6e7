/*
 * Loads the family feature's XML configuration tables from assigned text assets into public lists
 * on one scene-wide instance, then answers lookups against them. Awake publishes the instance and
 * Start calls LoadData, so lookups made before Start see empty lists. Most lookups are linear
 * searches that return the first match in file order, or null when none matches. The max-level and
 * random-tip helpers instead throw when their table is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RalmeBex;

public class FamilyConfManager : MonoBehaviour {

	public static FamilyConfManager instance;
	public TextAsset skillData;
	public TextAsset skillDesc;
	public TextAsset task;
	public TextAsset gift;
	public TextAsset taskReward;
	public TextAsset leveAsset;
	public TextAsset newsAsset;
	public TextAsset rankTip;
	public TextAsset rankBonus;

	public List<FamilySkillConf> skillConf = new List<FamilySkillConf>();
	public List<FamilySkillDescConf> skillDescConf = new List<FamilySkillDescConf>();
	public List<FamilyTaskConf> taskConf = new List<FamilyTaskConf>();
	public List<FamilyGiftConf> giftConf = new List<FamilyGiftConf>();
	public List<FamilyTaskRewardConf> taskRewardConf = new List<FamilyTaskRewardConf>();
	public List<FamilyLevelConf> levelConf = new List<FamilyLevelConf>();
	public List<FamilyNewsConf> newsConf = new List<FamilyNewsConf>();
	public List<RankTipConf> rankTipConf = new List<RankTipConf>();
	public List<RankBonusConf> rankBonusConf = new List<RankBonusConf>();

	void Awake() 
	{
		instance = this;
	}
	void Start()
	{
		LoadData();
	}
	public void LoadData() 
	{
		// One parser is reused for every asset, and each table is parsed in turn. An unassigned
		// asset makes .text throw, so the tables after it stay empty. Rows are appended without
		// clearing, so a second call to LoadData duplicates every table.
		XMLParser parser = new XMLParser();
		XMLNode xmlNode = null;
		XMLNodeList nodes = null;
		
		xmlNode = parser.Parse(rankTip.text);
		// Takes the RankTip elements under the first RankTips element. Each one becomes one entry,
		// kept in document order, and the random tip helpers later sample from these entries.
		nodes = xmlNode.GetNodeList("RankTips>0>RankTip");
		
		for (int i = 0; i < nodes.Count; i++) 
		{
			XMLNode node = nodes[i] as XMLNode;
			RankTipConf con = RankTipConf.Load(node);
			rankTipConf.Add(con);
		}
		
		xmlNode = parser.Parse(rankBonus.text);
		nodes = xmlNode.GetNodeList("RankBonuss>0>RankBonus");
		
		for (int i = 0; i < nodes.Count; i++) 
		{
			XMLNode node = nodes[i] as XMLNode;
			RankBonusConf con = RankBonusConf.Load(node);
			rankBonusConf.Add(con);
		}
		// The remaining tables use the same pattern in compact form. The order of levelConf
		// matters because GetMaxFamilyLevel and GetMaxFamilyXp read its last entry.
		foreach (XMLNode node in parser.Parse(leveAsset.text).GetNodeList("FamilyLevels>0>FamilyLevel")) levelConf.Add(FamilyLevelConf.Load(node));
		foreach (XMLNode node in parser.Parse(taskReward.text).GetNodeList("FamilyTaskRewards>0>FamilyTaskReward")) taskRewardConf.Add(FamilyTaskRewardConf.Load(node));
		foreach (XMLNode node in parser.Parse(newsAsset.text).GetNodeList("FamilyNewss>0>FamilyNews")) newsConf.Add(FamilyNewsConf.Load(node));
		foreach (XMLNode node in parser.Parse(task.text).GetNodeList("FamilyTasks>0>FamilyTask")) taskConf.Add(FamilyTaskConf.Load(node));
		foreach (XMLNode node in parser.Parse(gift.text).GetNodeList("FamilyGifts>0>FamilyGift")) giftConf.Add(FamilyGiftConf.Load(node));
	}
	public FamilySkillConf getData(int level) {
		return skillConf.Find(v => v.level == level);
	}
	
	public FamilySkillDescConf getDesc(int level, int catogory) {
		return skillDescConf.Find(v => (v.level == level && v.catogory == catogory));
	}
	
	public FamilyTaskConf getTaskConf(int id) 
	{
		return taskConf.Find(v => v.id == id);
	}

	/// <summary>
	/// The signin, AD and Con gift lookups run the same query, so they differ only by the type
	/// value the caller passes. Each returns the first gift of that type.
	/// </summary>
	public FamilyGiftConf getSigninGiftConf(int _type) 
	{
		return giftConf.Find(v => v.type == _type);
	}
	public FamilyGiftConf getADConGiftConf(int _type) 
	{
		return giftConf.Find(v => v.type == _type);
	}
	public FamilyGiftConf getWelfareGiftConf(int _type, int _familylevel) 
	{
		return giftConf.Find(v => (v.type == _type && v.familylevel == _familylevel));
	}
	public FamilyGiftConf getWelfareGiftConf(int _type, FamilyJob job) 
	{
		return giftConf.Find(v => (v.job == (int)job && v.type == _type));
	}
	/// <summary>
	/// Walks the bonus tiers of one type in file order and returns the first tier whose range
	/// contains the ranking; rankmax -1 marks a tier with no upper bound. With tiers 1..3, 4..10
	/// and 11..-1, ranking 25 skips the first two and matches the third. Overlapping tiers resolve
	/// to whichever comes first, and a ranking below every rankmin gives null.
	/// </summary>
	public RankBonusConf getRankingGiftConf(int _type, int _ranking) 
	{
		List<RankBonusConf> rankBonus = rankBonusConf.FindAll(v => v.type == _type);
		foreach (RankBonusConf conf in rankBonus)
		{
			if (conf.rankmax == -1)
			{
				if (_ranking >= conf.rankmin)
				{
					return conf;
				}
			}
			else
			{
				if (_ranking >= conf.rankmin && _ranking <= conf.rankmax)
				{
					return conf;
				}
			}
		}
		return null;
	}
	
	public FamilyGiftConf getConGiftConf(int _type) 
	{
		return giftConf.Find(v => v.type == _type);
	}
	public FamilyGiftConf getConWeekGiftConf(int _type, int _level= 0)
	{
		return giftConf.Find(v => (v.type == _type && v.level == _level));
	}
	public FamilyLevelConf getLevelConf(int _level) 
	{
		return levelConf.Find(v => v.level == _level);
	}
	/// <summary>
	/// Assumes levelConf is sorted with the highest level last. An empty table throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public int GetMaxFamilyLevel()
	{
		int count = levelConf.Count;
		return levelConf[count - 1].level;
	}
	public int GetMaxFamilyXp()
	{
		int count = levelConf.Count;
		return levelConf[count - 1].needContri;
	}
	/// <summary>
	/// Expects at least four values, in the order type, time, weekofday, intervaltime, and fewer
	/// throws IndexOutOfRangeException. An interval match takes precedence over a time match. A
	/// time with an empty weekofday matches only entries whose weekofday is null. With neither
	/// interval nor time the result is null, not an empty list. For example (3, "12:00", null,
	/// null) returns the type-3 entries at "12:00" that have no weekday.
	/// </summary>
	public List<FamilyNewsConf> getNewsConf(params object[] values) 
	{
		int type = Convert.ToInt32(values[0]);
		string time= null;
		if (values[1]!= null) {
			time= values[1].ToString();
		}
		string weekofday= null;
		if (values[2] != null) {
			weekofday= values[2].ToString();
		}
		string intervaltime= null;
		if (values[3] != null) {
			intervaltime= values[3].ToString();
		}
		
		List<FamilyNewsConf> newsConfs = newsConf.FindAll(v => v.type == type);

		if(newsConfs!= null)
		{
			if(!string.IsNullOrEmpty(intervaltime)){
				return newsConfs.FindAll(v => v.intervaltime == intervaltime);
			}
			else
			if(!string.IsNullOrEmpty(time))
			{
				if(string.IsNullOrEmpty(weekofday))
				{
					return newsConfs.FindAll(v => (v.time == time && v.weekofday == null));
				}
				else
				{
					return newsConfs.FindAll(v => (v.time == time && v.weekofday == weekofday));
				}
			}
		}
	
		return null;
	}
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so every tip of the type can be
	/// chosen. With no tips of that type the index 0 is out of range and the call throws.
	/// </summary>
	public string GetRankTipByType(int _type)
	{
		List<RankTipConf> tipConf = rankTipConf.FindAll( v => v.type == _type);
		int index = UnityEngine.Random.Range(0, tipConf.Count);
		return tipConf[index].tip;
	}
	public string GetRankTipLocalizationKey(int _type)
	{
		// Makes the same random pick as GetRankTipByType but returns the row id. Separate calls
		// draw independently, so the key and a tip fetched apart need not come from the same row.
		List<RankTipConf> tipConf = rankTipConf.FindAll( v => v.type == _type);
		int index = UnityEngine.Random.Range(0, tipConf.Count);
		return tipConf[index].id;
	}
}
