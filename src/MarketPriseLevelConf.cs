/*
 * Reads one prise level record from XML attributes: the integers id, level, smallLevel and prise,
 * plus description and icon strings. Integers are parsed with Convert.ToInt32, which throws on
 * non-numeric text.
 */
using System;

public sealed class MarketPriseLevelConf
{
	public int id;

	public int level;

	public int prise;

	public string levelDesc;

	public string icon;

	public int smallLevel;

	public static MarketPriseLevelConf Load(XMLNode node)
	{
		return new MarketPriseLevelConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			level = Convert.ToInt32(node.GetValue("@level")),
			prise = Convert.ToInt32(node.GetValue("@prise")),
			levelDesc = node.GetValue("@levelDesc"),
			icon = node.GetValue("@icon"),
			smallLevel = Convert.ToInt32(node.GetValue("@smallLevel"))
		};
	}
}
