/*
 * Holds one market house level record parsed from XML attributes, including population, star,
 * produce time, haoping and the first upgrade cost item. maxLevel is not stored per record; it is
 * asked of MarketConfManager on each read. iconScale is parsed with the invariant culture, so
 * "1.5" reads the same under any locale.
 */
using System;

public sealed class MarketHouseConf
{
	public int level;

	public int population;

	public Currency.Item upGradeCost;

	public int star;

	public int ProduceTime;

	public int haoping;

	public string name = string.Empty;

	public string desc = string.Empty;

	public string icon = string.Empty;

	public float iconScale = 1f;

	public int maxLevel
	{
		get
		{
			return MarketConfManager.instance.GetMarketHouseMaxlevel();
		}
	}

	public static MarketHouseConf Load(XMLNode node)
	{
		return new MarketHouseConf
		{
			ProduceTime = Convert.ToInt32(node.GetValue("@ProduceTime")),
			haoping = Convert.ToInt32(node.GetValue("@haoping")),
			level = Convert.ToInt32(node.GetValue("@level")),
			name = node.GetValue("@name"),
			desc = node.GetValue("@desc"),
			icon = node.GetValue("@icon"),
			population = Convert.ToInt32(node.GetValue("@population")),
			upGradeCost = Currency.Item.LoadList(node.GetValue("@upGradeCost"))[0],
			iconScale = float.Parse(node.GetValue("@iconScale"), System.Globalization.CultureInfo.InvariantCulture),
			star = Convert.ToInt32(node.GetValue("@star"))
		};
	}
}
