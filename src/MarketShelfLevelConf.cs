/*
 * Parses one shelf level record from XML: timings, restock and upgrade costs, and a goods list.
 * Each goods entry pairs a good id with its restock count, stored in the small goodsData type.
 */
using System;
using System.Collections.Generic;

public sealed class MarketShelfLevelConf
{
	public int id;

	public int kind;

	public string name;

	public int level;

	public string levelIcon;

	public int needTime;

	public int restockNum;

	public int marketLevel;

	public int hotsellTime;

	public List<goodsData> goodData;

	public int upgradeTime;

	public int upgradeCost;

	public int upgradeSpeedCost;

	public int restockSpeedCost;

	public string upgradeCostItem;

	public static MarketShelfLevelConf Load(XMLNode node)
	{
		MarketShelfLevelConf marketShelfLevelConf = new MarketShelfLevelConf();
		marketShelfLevelConf.id = Convert.ToInt32(node.GetValue("@id"));
		marketShelfLevelConf.kind = Convert.ToInt32(node.GetValue("@kind"));
		marketShelfLevelConf.name = node.GetValue("@name");
		marketShelfLevelConf.level = Convert.ToInt32(node.GetValue("@level"));
		marketShelfLevelConf.levelIcon = node.GetValue("@levelIcon");
		marketShelfLevelConf.needTime = Convert.ToInt32(node.GetValue("@needTime"));
		marketShelfLevelConf.restockNum = Convert.ToInt32(node.GetValue("@restockNum"));
		marketShelfLevelConf.marketLevel = Convert.ToInt32(node.GetValue("@marketLevel"));
		marketShelfLevelConf.hotsellTime = Convert.ToInt32(node.GetValue("@hotsellTime"));
		marketShelfLevelConf.upgradeTime = Convert.ToInt32(node.GetValue("@upgradeTime"));
		marketShelfLevelConf.upgradeCost = Convert.ToInt32(node.GetValue("@upgradeCost"));
		marketShelfLevelConf.upgradeSpeedCost = Convert.ToInt32(node.GetValue("@upgradeSpeedCost"));
		marketShelfLevelConf.restockSpeedCost = Convert.ToInt32(node.GetValue("@restockSpeedCost"));
		marketShelfLevelConf.upgradeCostItem = node.GetValue("@upgradeCostItem");
		// Entries are split on '|' and each entry on ','. "101,5|102,3" gives two items, (101, 5)
		// and (102, 3).
		string[] array = node.GetValue("@goods").Split('|');
		int num = array.Length;
		marketShelfLevelConf.goodData = new List<goodsData>();
		for (int i = 0; i < num; i++)
		{
			// A bad entry, such as one without a comma or with non-numeric text, is skipped and
			// only the record id is logged. The list can therefore be shorter than the number of
			// entries.
			try
			{
				string[] array2 = array[i].Split(',');
				goodsData item = new goodsData();
				item.goodId = Convert.ToInt32(array2[0]);
				item.restockNum = Convert.ToInt32(array2[1]);
				marketShelfLevelConf.goodData.Add(item);
			}
			catch (Exception)
			{
				UnityEngine.Debug.Log(marketShelfLevelConf.id);
			}
		}
		return marketShelfLevelConf;
	}
}
/// <summary>
/// One good id with its restock amount for a shelf level.
/// </summary>
public class goodsData
{
	public int goodId;

	public int restockNum;
}
