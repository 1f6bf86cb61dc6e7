/*
 * Defines the rows of the family configuration tables and how each row is read from one XML
 * element. Each class has a static Load that builds a fresh instance from the element's
 * attributes. Numeric attributes are converted with Convert.ToInt32 and text attributes are copied
 * as they are. FamilyConfManager calls most of these loaders once per matching element and
 * searches the resulting lists by these fields.
 */
using System;
using System.Collections.Generic;

namespace RalmeBex
{
	public class FamilySkillConf
	{
		public int id;
		public string[] catogorys;
		public int level;

		/// <summary>
		/// Numeric attributes must hold integer text. Convert.ToInt32 throws FormatException on
		/// anything else and turns a null value into 0.
		/// </summary>
		public static FamilySkillConf Load(XMLNode node)
		{
			FamilySkillConf conf = new FamilySkillConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			// The category list is the comma-separated attribute split without trimming, so "1, 2"
			// yields " 2" as the second element.
			conf.catogorys = Convert.ToString(node.GetValue("@catogorys")).Split(',');
			conf.level = Convert.ToInt32(node.GetValue("@level"));
			return conf;
		}
	}

	/// <summary>
	/// getDesc searches these rows by catogory and level together.
	/// </summary>
	public class FamilySkillDescConf
	{
		public int catogory;
		public int level;
		public int amount;
		public string desc;

		public static FamilySkillDescConf Load(XMLNode node)
		{
			FamilySkillDescConf conf = new FamilySkillDescConf();
			conf.catogory = Convert.ToInt32(node.GetValue("@catogory"));
			conf.level = Convert.ToInt32(node.GetValue("@level"));
			conf.amount = Convert.ToInt32(node.GetValue("@amount"));
			conf.desc = node.GetValue("@desc");
			return conf;
		}
	}

	public class FamilyTaskConf
	{
		public int id;
		public int type;
		public string item;
		public string name;
		public string itemName;
		public int level;
		public int sumNum;
		public int perNum;
		public int Contribution;
		public string desc;
		public string icon;
		public string atlasName;
		public int taskType;
		public string jump;
		public int cost;
		public int submitCoins;
		public int submitXp;
		public List<Currency.Item> rewards;

		public static FamilyTaskConf Load(XMLNode node)
		{
			FamilyTaskConf conf = new FamilyTaskConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.type = Convert.ToInt32(node.GetValue("@type"));
			conf.item = node.GetValue("@item");
			conf.name = node.GetValue("@name");
			conf.itemName = node.GetValue("@itemName");
			// level comes from the familyLevel attribute and atlasName below from atlas, so the
			// field names differ from the XML names.
			conf.level = Convert.ToInt32(node.GetValue("@familyLevel"));
			conf.sumNum = Convert.ToInt32(node.GetValue("@sumNum"));
			conf.perNum = Convert.ToInt32(node.GetValue("@perNum"));
			conf.Contribution = Convert.ToInt32(node.GetValue("@Contribution"));
			conf.desc = node.GetValue("@desc");
			conf.icon = node.GetValue("@icon");
			conf.atlasName = node.GetValue("@atlas");
			conf.taskType = Convert.ToInt32(node.GetValue("@taskType"));
			conf.jump = node.GetValue("@jump");
			conf.cost = Convert.ToInt32(node.GetValue("@cost"));
			conf.submitCoins = Convert.ToInt32(node.GetValue("@submitCoins"));
			conf.submitXp = Convert.ToInt32(node.GetValue("@submitXp"));
			// The reward string is passed to Currency.Item.LoadList, which defines its format.
			conf.rewards = Currency.Item.LoadList(node.GetValue("@rewards"));
			return conf;
		}
	}

	/// <summary>
	/// One table holds every kind of gift. FamilyConfManager tells them apart by type and, in some
	/// lookups, also by familylevel, job or level.
	/// </summary>
	public class FamilyGiftConf
	{
		public int id;
		public int payId;
		public int type;
		public int familylevel;
		public int rankmin;
		public int rankmax;
		public int level;
		public string name;
		public int dialog;
		public int job;
		public int odds;
		public string icon;
		public float cd;
		public List<Currency.Item> bonus;
		public List<Currency.Item> extra;

		public static FamilyGiftConf Load(XMLNode node)
		{
			FamilyGiftConf conf = new FamilyGiftConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.payId = Convert.ToInt32(node.GetValue("@payId"));
			conf.type = Convert.ToInt32(node.GetValue("@type"));
			conf.familylevel = Convert.ToInt32(node.GetValue("@familylevel"));
			conf.rankmin = Convert.ToInt32(node.GetValue("@rankmin"));
			conf.rankmax = Convert.ToInt32(node.GetValue("@rankmax"));
			conf.level = Convert.ToInt32(node.GetValue("@level"));
			conf.name = node.GetValue("@name");
			conf.dialog = Convert.ToInt32(node.GetValue("@dialog"));
			conf.job = Convert.ToInt32(node.GetValue("@job"));
			conf.odds = Convert.ToInt32(node.GetValue("@odds"));
			conf.icon = node.GetValue("@icon");
			// cd is a float but is parsed with ToInt32, so the attribute must be whole-number
			// text; "1.5" would throw.
			conf.cd = Convert.ToInt32(node.GetValue("@cd"));
			conf.bonus = Currency.Item.LoadList(node.GetValue("@bonus"));
			conf.extra = Currency.Item.LoadList(node.GetValue("@extra"));
			return conf;
		}
	}

	public class FamilyTaskRewardConf
	{
		public int id;
		public int times;
		public int cost;
		public string itemName;
		public string name;
		public int count;
		public string desc;
		public string icon;
		public string atlasName;
		public int rawardNum;

		public static FamilyTaskRewardConf Load(XMLNode node)
		{
			FamilyTaskRewardConf conf = new FamilyTaskRewardConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.times = Convert.ToInt32(node.GetValue("@times"));
			conf.cost = Convert.ToInt32(node.GetValue("@cost"));
			conf.itemName = node.GetValue("@itemName");
			conf.name = node.GetValue("@name");
			conf.count = Convert.ToInt32(node.GetValue("@count"));
			conf.desc = node.GetValue("@desc");
			conf.icon = node.GetValue("@icon");
			conf.atlasName = node.GetValue("@atlas");
			conf.rawardNum = Convert.ToInt32(node.GetValue("@rawardNum"));
			return conf;
		}
	}

	/// <summary>
	/// needContri reads the contribution attribute, and the value in the last row is reported as
	/// the maximum family XP.
	/// </summary>
	public class FamilyLevelConf
	{
		public int id;
		public int level;
		public int needContri;

		public static FamilyLevelConf Load(XMLNode node)
		{
			FamilyLevelConf conf = new FamilyLevelConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.level = Convert.ToInt32(node.GetValue("@level"));
			conf.needContri = Convert.ToInt32(node.GetValue("@contribution"));
			return conf;
		}
	}

	/// <summary>
	/// time, weekofday and intervaltime stay strings and are matched by exact string equality in
	/// getNewsConf, so their text must match the caller's text exactly.
	/// </summary>
	public class FamilyNewsConf
	{
		public int id;
		public int type;
		public string item;
		public string content;
		public string time;
		public string weekofday;
		public string intervaltime;

		public static FamilyNewsConf Load(XMLNode node)
		{
			FamilyNewsConf conf = new FamilyNewsConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.type = Convert.ToInt32(node.GetValue("@type"));
			conf.item = node.GetValue("@item");
			conf.content = node.GetValue("@content");
			conf.time = node.GetValue("@time");
			conf.weekofday = node.GetValue("@weekofday");
			conf.intervaltime = node.GetValue("@intervaltime");
			return conf;
		}
	}

	/// <summary>
	/// id is text, not a number, and is handed out as a localization key.
	/// </summary>
	public class RankTipConf
	{
		public string id;
		public int type;
		public string tip;

		public static RankTipConf Load(XMLNode node)
		{
			RankTipConf conf = new RankTipConf();
			conf.id = node.GetValue("@id");
			conf.type = Convert.ToInt32(node.GetValue("@type"));
			conf.tip = node.GetValue("@tip");
			return conf;
		}
	}

	/// <summary>
	/// Has the same columns as FamilyGiftConf. getRankingGiftConf uses type, rankmin and rankmax,
	/// where rankmax -1 means no upper bound.
	/// </summary>
	public class RankBonusConf
	{
		public int id;
		public int payId;
		public int type;
		public int familylevel;
		public int rankmin;
		public int rankmax;
		public int level;
		public string name;
		public int dialog;
		public int job;
		public int odds;
		public string icon;
		public float cd;
		public List<Currency.Item> bonus;
		public List<Currency.Item> extra;

		public static RankBonusConf Load(XMLNode node)
		{
			RankBonusConf conf = new RankBonusConf();
			conf.id = Convert.ToInt32(node.GetValue("@id"));
			conf.payId = Convert.ToInt32(node.GetValue("@payId"));
			conf.type = Convert.ToInt32(node.GetValue("@type"));
			conf.familylevel = Convert.ToInt32(node.GetValue("@familylevel"));
			conf.rankmin = Convert.ToInt32(node.GetValue("@rankmin"));
			conf.rankmax = Convert.ToInt32(node.GetValue("@rankmax"));
			conf.level = Convert.ToInt32(node.GetValue("@level"));
			conf.name = node.GetValue("@name");
			conf.dialog = Convert.ToInt32(node.GetValue("@dialog"));
			conf.job = Convert.ToInt32(node.GetValue("@job"));
			conf.odds = Convert.ToInt32(node.GetValue("@odds"));
			conf.icon = node.GetValue("@icon");
			conf.cd = Convert.ToInt32(node.GetValue("@cd"));
			conf.bonus = Currency.Item.LoadList(node.GetValue("@bonus"));
			conf.extra = Currency.Item.LoadList(node.GetValue("@extra"));
			return conf;
		}
	}
}
