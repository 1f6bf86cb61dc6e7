/*
 * Defines a star NPC: per-level tables loaded from XML for hearts, energy, coins, countdown,
 * stroll time, fan count, XP and upgrade items. It also holds the ItemCount helper, which parses
 * "id,count" strings, displays them and deducts them from the inventory. Level and xp are fetched
 * from MarketStarNpcManager by id, and most value getters index their table by that level, clamped
 * to the last entry. Unlock requires SuperMarketMgr's current prise level to reach the first
 * unlock condition value, and the NPC is free when its unlock item count is zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketStarNpcConf
{
	/// <summary>
	/// An item id and amount parsed from an "id,count" string.
	/// </summary>
	public struct ItemCount
	{
		public string itemID;

		public int count;

		/// <summary>
		/// "coin,500" gives ("coin", 500). A null or empty string gives an empty id with count 0,
		/// and a string without a comma throws when the count is read.
		/// </summary>
		public ItemCount(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				itemID = string.Empty;
				count = 0;
				return;
			}
			string[] array = str.Split(',');
			itemID = array[0];
			count = int.Parse(array[1]);
		}

		/// <summary>
		/// Looks the item up by id and uses its icon both for choosing the atlas and as the sprite
		/// name.
		/// </summary>
		public void SetSprite(UISprite s)
		{
			ProtoInventoryItem item = ItemManager.Instance.GetItem(itemID);
			s.atlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon, null);
			s.spriteName = item.icon;
		}

		public void SetCount(UILabel label)
		{
			label.text = count.ToString();
		}

		/// <summary>
		/// Ordered checks. A count of 0 or less succeeds without touching the inventory. Enough
		/// currency removes the count and reports coin or key spending to SuperMarketMgr before
		/// calling success. Otherwise, with no fail callback, a need-more-currency notification is
		/// raised; with one, fail is called. The callbacks receive a copy of this struct.
		/// </summary>
		public void DeductItem(Action<ItemCount> success, string logInfo, Action<ItemCount> fail = null)
		{
			if (count <= 0)
			{
				success(this);
			}
			else if (InventoryHelper.Currency.GetCount(itemID) >= count)
			{
				InventoryHelper.Currency.Remove(itemID, count, logInfo);
				if (itemID == "coin" || itemID == "key")
				{
					LTComm.Singleton<SuperMarketMgr>.Instance.CountForStarUpgrade(itemID, count);
				}
				success(this);
			}
			else if (fail == null)
			{
				SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, count, (Action)null, false, itemID);
			}
			else
			{
				fail(this);
			}
		}
	}

	public int id;

	public string name;

	/// <summary>
	/// Split on ','; only the first value is read, as the required prise level.
	/// </summary>
	public string[] unlockConditionConfig;

	public string unlockNeedItemConfig;

	/// <summary>
	/// One "id,count" string per level, split on '|'.
	/// </summary>
	public string[] upgradeNeedItemConfig;

	public int[] upgradeNeedXpConfig;

	public int[] upgradeGiveXpConfig;

	public int preferecesItem;

	public string prefab;

	public string headIcon;

	public string nameIcon;

	public int decEnergyCount;

	public int[] countDownConfig;

	public int[] addHeartConfig;

	public int[] addEnergyConfig;

	public int[] addCoinConfig;

	public string[] InDoorTextConfig;

	public string[] OutDoorTextSuccessConfig;

	public string[] OutDoorTextFailConfig;

	public float[] strollTimeConfig;

	public int maxLv;

	public string customerAdditionType;

	public int[] customerAdditionValueConfig;

	public int[] starFanCountConfig;

	/// <summary>
	/// Built from the Workincome list, one coin item per comma-separated value.
	/// </summary>
	public List<StoreCurrency.Item> Awarditems;

	private MarketGoodConf _getPreferecesItem;

	/// <summary>
	/// True when unlockNeedItemConfig is empty or its count is 0, since ItemCount parses an empty
	/// string to count 0.
	/// </summary>
	public bool free
	{
		get
		{
			return unlockNeedItemValue.count == 0;
		}
	}

	public float strollTime
	{
		get
		{
			return getValueBuyLevel(strollTimeConfig);
		}
	}

	public int starFanCount
	{
		get
		{
			return getValueBuyLevel(starFanCountConfig);
		}
	}

	public int starFanCountNext
	{
		get
		{
			return getValueBuyLevel(starFanCountConfig, true);
		}
	}

	public static MarketStarNpcConf Load(XMLNode node)
	{
		MarketStarNpcConf marketStarNpcConf = new MarketStarNpcConf();
		marketStarNpcConf.id = Convert.ToInt32(node.GetValue("@id"));
		// Name and nameIcon are resolved through the language table at load time, so they hold the
		// language active when Load ran.
		marketStarNpcConf.name = LanguageConfManager.Instance.GetLanguageStrByKey(node.GetValue("@Name"));
		marketStarNpcConf.unlockConditionConfig = node.GetValue("@unlockConditionConfig").Split(',');
		marketStarNpcConf.unlockNeedItemConfig = node.GetValue("@unlockNeedItemConfig");
		marketStarNpcConf.customerAdditionType = node.GetValue("@customerAdditionType");
		marketStarNpcConf.customerAdditionValueConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@customerAdditionValueConfig"));
		marketStarNpcConf.upgradeNeedItemConfig = node.GetValue("@upgradeNeedItemConfig").Split('|');
		marketStarNpcConf.upgradeNeedXpConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@upgradeNeedXpConfig"));
		marketStarNpcConf.upgradeGiveXpConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@upgradeGiveXpConfig"));
		marketStarNpcConf.preferecesItem = Convert.ToInt32(node.GetValue("@preferecesItem"));
		marketStarNpcConf.prefab = node.GetValue("@prefab");
		marketStarNpcConf.headIcon = node.GetValue("@headIcon");
		marketStarNpcConf.nameIcon = LanguageConfManager.Instance.GetLanguageStrByKey(node.GetValue("@nameIcon"));
		marketStarNpcConf.decEnergyCount = Convert.ToInt32(node.GetValue("@decEnergyCount"));
		marketStarNpcConf.countDownConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@countDownConfig"));
		marketStarNpcConf.addHeartConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@addHeartConfig"));
		marketStarNpcConf.addEnergyConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@addEnergyConfig"));
		marketStarNpcConf.addCoinConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@addCoinConfig"));
		marketStarNpcConf.InDoorTextConfig = node.GetValue("@InDoorTextConfig").Split('|');
		marketStarNpcConf.OutDoorTextSuccessConfig = node.GetValue("@OutDoorTextSuccessConfig").Split('|');
		marketStarNpcConf.OutDoorTextFailConfig = node.GetValue("@OutDoorTextFailConfig").Split('|');
		marketStarNpcConf.maxLv = Convert.ToInt32(node.GetValue("@maxLv"));
		marketStarNpcConf.strollTimeConfig = MarketStarNpcManager.getFloatArrayByString(node.GetValue("@strollTime"));
		marketStarNpcConf.starFanCountConfig = MarketStarNpcManager.getIntArrayByString(node.GetValue("@starFanCount"));
		marketStarNpcConf.Awarditems = new List<StoreCurrency.Item>();
		string[] array = node.GetValue("@Workincome").Split(',');
		foreach (string itemStr in array)
		{
			// Each value is wrapped as "coin,<value>,", so "5,10" yields two coin items.
			StoreCurrency.Item item = new StoreCurrency.Item("coin," + itemStr + ",");
			marketStarNpcConf.Awarditems.Add(item);
		}
		return marketStarNpcConf;
	}

	public int level
	{
		get
		{
			return MarketStarNpcManager.instance.getNpcLevel(id);
		}
	}

	public int xp
	{
		get
		{
			return MarketStarNpcManager.instance.getNpcXp(id);
		}
	}

	public int addHeartValue
	{
		get
		{
			return getValueBuyLevel(addHeartConfig);
		}
	}

	public int addHeartValueNext
	{
		get
		{
			return getValueBuyLevel(addHeartConfig, true);
		}
	}

	public int addDiyanNext
	{
		get
		{
			return getDaiyanValueBuyLevel();
		}
	}

	public int countDownValue
	{
		get
		{
			return getValueBuyLevel(countDownConfig);
		}
	}

	public int addEnergyValue
	{
		get
		{
			return getValueBuyLevel(addEnergyConfig);
		}
	}

	public int addCoinValue
	{
		get
		{
			return getValueBuyLevel(addCoinConfig);
		}
	}

	public int customerAdditionValue
	{
		get
		{
			return getValueBuyLevel(customerAdditionValueConfig);
		}
	}

	/// <summary>
	/// Each read picks a random key from the list, so two reads can return different texts.
	/// </summary>
	public string InDoorText
	{
		get
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey(InDoorTextConfig[UnityEngine.Random.Range(0, InDoorTextConfig.Length)]);
		}
	}

	public string OutDoorTextSuccess
	{
		get
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey(OutDoorTextSuccessConfig[UnityEngine.Random.Range(0, OutDoorTextSuccessConfig.Length)]);
		}
	}

	public string OutDoorTextFail
	{
		get
		{
			return LanguageConfManager.Instance.GetLanguageStrByKey(OutDoorTextFailConfig[UnityEngine.Random.Range(0, OutDoorTextFailConfig.Length)]);
		}
	}

	public int unlockNeedPriseLevel
	{
		get
		{
			return Convert.ToInt32(unlockConditionConfig[0]);
		}
	}

	public bool isUnlockConditionAchieved
	{
		get
		{
			return LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel >= unlockNeedPriseLevel;
		}
	}

	/// <summary>
	/// The table is indexed by the level itself, not level - 1, and clamped to the last entry. With
	/// [10, 20, 30, 40], level 2 gives 30, next gives 40, and level 5 gives 40.
	/// </summary>
	private int getValueBuyLevel(int[] values, bool next = false)
	{
		int val = level + ((!next) ? 0 : 1);
		int num = Mathf.Min(val, values.Length - 1);
		return values[num];
	}

	/// <summary>
	/// Below maxLv it returns the next level's Workincome amount, otherwise the amount at maxLv.
	/// With maxLv 3, level 1 reads index 2 and level 3 reads index 3, so Awarditems needs at least
	/// maxLv + 1 entries.
	/// </summary>
	private int getDaiyanValueBuyLevel()
	{
		if (level < maxLv)
		{
			return Awarditems[level + 1].amount;
		}
		return Awarditems[maxLv].amount;
	}

	private float getValueBuyLevel(float[] values)
	{
		int num = Mathf.Min(level, values.Length - 1);
		return values[num];
	}

	private string getValueBuyLevel(string[] values)
	{
		int num = Mathf.Min(level, values.Length - 1);
		return values[num];
	}

	/// <summary>
	/// The lookup runs once and is cached. A failed lookup leaves the cache null, so it is retried
	/// on the next read.
	/// </summary>
	public MarketGoodConf preferecesItemGood
	{
		get
		{
			if (_getPreferecesItem == null)
			{
				_getPreferecesItem = MarketConfManager.instance.markeGoods.Find((MarketGoodConf v) => v.id == preferecesItem);
			}
			return _getPreferecesItem;
		}
	}

	public ItemCount unlockNeedItemValue
	{
		get
		{
			return new ItemCount(unlockNeedItemConfig);
		}
	}

	public ItemCount upgradeNeedItemValue
	{
		get
		{
			// Picks this level's "id,count" string with the same clamping, then parses it; an
			// empty slot means no item is required.
			return new ItemCount(getValueBuyLevel(upgradeNeedItemConfig));
		}
	}

	public int upgradeGiveXpValue
	{
		get
		{
			return getValueBuyLevel(upgradeGiveXpConfig);
		}
	}

	public int upgradeNeedXpValue
	{
		get
		{
			return getValueBuyLevel(upgradeNeedXpConfig);
		}
	}
}
