/*
 * Holds one goods definition loaded from XML. Per-level icons, prices, upgrade times and upgrade
 * costs are stored as '|'-separated strings and parsed again on every read. The current level is
 * kept in PlayerPrefs under a key built from the id, so every per-level getter follows it, and
 * setting level saves at once. The localized name and the icon choice come from the language and
 * game managers.
 */
using System;
using UnityEngine;

public sealed class MarketGoodConf
{
	public int id;

	public string name;

	public int kind;

	public int unlockPrise;

	/// <summary>
	/// Fixed at three slots, so Load accepts at most three needPrise values; unfilled slots stay 0.
	/// </summary>
	public int[] needPrise = new int[3];

	public bool needAuthorize;

	public bool authorizeByCoin = true;

	public int authorizeCoin;

	public int authorizeDiamond;

	public int timeConsuming;

	public int restockDiamond;

	public int rewardPrise;

	public int offlineSellDuration;

	public int offlineSellOdds;

	public float iconScale;

	public int categoryRate;

	public string iconStr;

	public string iconUSStr;

	public string shelfIconStr;

	public string restockPriceStr;

	public string sellPriceStr;

	public string upgradeTimeStr;

	public string upgradeCostStr;

	public string icon
	{
		get
		{
			string[] array = iconStr.Split('|');
			// Picks the entry for the current level and falls back to the first entry when the
			// list is too short. For example, "a|b|c" gives "b" at level 2 and "a" at level 5.
			if (array.Length >= level)
			{
				return array[level - 1];
			}
			return array[0];
		}
	}

	public string iconUS
	{
		get
		{
			string[] array = iconUSStr.Split('|');
			if (array.Length >= level)
			{
				return array[level - 1];
			}
			return array[0];
		}
	}

	public string shelfIcon
	{
		get
		{
			string[] array = shelfIconStr.Split('|');
			if (array.Length >= level)
			{
				return array[level - 1];
			}
			return array[0];
		}
	}

	public int restockPrice
	{
		get
		{
			string[] array = restockPriceStr.Split('|');
			if (array.Length >= level)
			{
				return Convert.ToInt32(array[level - 1]);
			}
			return Convert.ToInt32(array[0]);
		}
	}

	public int sellPrice
	{
		get
		{
			string[] array = sellPriceStr.Split('|');
			if (array.Length >= level)
			{
				return Convert.ToInt32(array[level - 1]);
			}
			return Convert.ToInt32(array[0]);
		}
	}

	public int upgradeTime
	{
		get
		{
			string[] array = upgradeTimeStr.Split('|');
			if (array.Length >= level)
			{
				return Convert.ToInt32(array[level - 1]);
			}
			return Convert.ToInt32(array[0]);
		}
	}

	public Currency.Item upgradeCost
	{
		get
		{
			string[] array = upgradeCostStr.Split('|');
			if (array.Length >= level)
			{
				return new Currency.Item(array[level - 1]);
			}
			return new Currency.Item(array[0]);
		}
	}

	public int level
	{
		get
		{
			// Unset levels default to 1, which matches the level - 1 indexing used by the getters
			// above.
			return PlayerPrefs.GetInt("market_goods_level" + id, 1);
		}
		set
		{
			PlayerPrefs.SetInt("market_goods_level" + id, value);
			// Saved immediately, so the new level survives a restart without waiting for another
			// PlayerPrefs flush.
			PlayerPrefs.Save();
		}
	}

	public static MarketGoodConf Load(XMLNode node)
	{
		MarketGoodConf marketGoodConf = new MarketGoodConf();
		marketGoodConf.id = Convert.ToInt32(node.GetValue("@id"));
		marketGoodConf.name = node.GetValue("@desc");
		marketGoodConf.kind = Convert.ToInt32(node.GetValue("@kind"));
		marketGoodConf.unlockPrise = Convert.ToInt32(node.GetValue("@unlockPrise"));
		// Any text other than "0" counts as needing authorization, including an empty string.
		marketGoodConf.needAuthorize = ((!node.GetValue("@authorize").Equals("0")) ? true : false);
		// TryParse leaves the field at 0 when the attribute is missing or not numeric, instead of
		// throwing as Convert.ToInt32 does elsewhere.
		int.TryParse(node.GetValue("@authorizeCoin"), out marketGoodConf.authorizeCoin);
		int.TryParse(node.GetValue("@authorizeDiamond"), out marketGoodConf.authorizeDiamond);
		marketGoodConf.timeConsuming = Convert.ToInt32(node.GetValue("@timeConsuming"));
		marketGoodConf.restockDiamond = Convert.ToInt32(node.GetValue("@restockDiamond"));
		marketGoodConf.rewardPrise = Convert.ToInt32(node.GetValue("@rewardPrise"));
		marketGoodConf.offlineSellDuration = Convert.ToInt32(node.GetValue("@offlineSellDuration"));
		marketGoodConf.offlineSellOdds = Convert.ToInt32(node.GetValue("@offlineSellOdds"));
		// Invariant culture makes "1.5" parse the same under locales that use a comma decimal
		// separator.
		marketGoodConf.iconScale = float.Parse(node.GetValue("@iconScale"), System.Globalization.CultureInfo.InvariantCulture);
		marketGoodConf.categoryRate = Convert.ToInt32(node.GetValue("@categoryRate"));
		// Must run after authorizeCoin is parsed: coin authorization is chosen whenever the coin
		// cost is nonzero, which overrides the field's true default.
		marketGoodConf.authorizeByCoin = ((marketGoodConf.authorizeCoin != 0) ? true : false);
		marketGoodConf.iconStr = node.GetValue("@icon");
		marketGoodConf.iconUSStr = node.GetValue("@iconUS");
		marketGoodConf.shelfIconStr = node.GetValue("@shelfIcon");
		marketGoodConf.restockPriceStr = node.GetValue("@restockPrice");
		marketGoodConf.sellPriceStr = node.GetValue("@sellPrice");
		marketGoodConf.upgradeTimeStr = node.GetValue("@upgradeTime");
		marketGoodConf.upgradeCostStr = node.GetValue("@upgradeCost");
		string value = node.GetValue("@needPrise");
		string[] array = value.Split('|');
		// Writes positionally, so "10|20" fills needPrise[0] and needPrise[1]; a fourth value
		// would throw IndexOutOfRangeException.
		for (int i = 0; i < array.Length; i++)
		{
			marketGoodConf.needPrise[i] = Convert.ToInt32(array[i]);
		}
		return marketGoodConf;
	}

	public string NameForCureentLanguage()
	{
		// For id 7, the lookup key is "ZGoodsName_7".
		return LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("ZGoodsName_{0}", id));
	}

	public string IconForCurrentLanguage()
	{
		// Only SystemLanguage.Chinese uses the icon list; every other language gets the iconUS
		// list.
		if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
		{
			return icon;
		}
		return iconUS;
	}

	public string IconShelfForCurrentLanguage()
	{
		if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
		{
			return shelfIcon;
		}
		return shelfIcon;
	}
}
