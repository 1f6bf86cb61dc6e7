/*
 * Parses two XML record kinds: NPC counts tied to a market level, and a direction vector for the
 * path between two named points.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class MarketNpcConf
{
	public int id;

	public int goodsNum;

	public int normalNum;

	public int burstNum;

	public MarketLevel level;

	public static MarketNpcConf Load(XMLNode node)
	{
		// goodsNum is not read here and keeps 0. MarketLevel is a direct cast of the integer
		// attribute, so any number passes through unchecked.
		return new MarketNpcConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			normalNum = Convert.ToInt32(node.GetValue("@normalNum")),
			burstNum = Convert.ToInt32(node.GetValue("@burstNum")),
			level = (MarketLevel)Convert.ToInt32(node.GetValue("@MarketLevel"))
		};
	}
}
public sealed class MarketPathDirectionConf
{
	public string id;

	public string from;

	public string to;

	public Vector3 direction;

	public static MarketPathDirectionConf Load(XMLNode node)
	{
		MarketPathDirectionConf marketPathDirectionConf = new MarketPathDirectionConf();
		marketPathDirectionConf.id = node.GetValue("@id");
		marketPathDirectionConf.from = node.GetValue("@from");
		marketPathDirectionConf.to = node.GetValue("@to");
		// Removes every parenthesis, then splits on commas. "(1.5, 0, -2)" becomes "1.5", " 0", "
		// -2", which gives Vector3(1.5, 0, -2); the leading spaces are accepted by float parsing.
		// Fewer than three parts throws.
		string text = Regex.Replace(node.GetValue("@direction"), "[()]", string.Empty);
		string[] array = text.Split(',');
		float x = Convert.ToSingle(array[0], System.Globalization.CultureInfo.InvariantCulture);
		float y = Convert.ToSingle(array[1], System.Globalization.CultureInfo.InvariantCulture);
		float z = Convert.ToSingle(array[2], System.Globalization.CultureInfo.InvariantCulture);
		marketPathDirectionConf.direction = new Vector3(x, y, z);
		return marketPathDirectionConf;
	}
}
