/*
 * Reads a shelf kind record from XML, linking a kind number to a market level and a categoryRate
 * value.
 */
using System;

public sealed class MarketShelfKindConf
{
	public int kind;

	public int marketLevel;

	public int categoryRate;

	public static MarketShelfKindConf Load(XMLNode node)
	{
		return new MarketShelfKindConf
		{
			kind = Convert.ToInt32(node.GetValue("@kind")),
			marketLevel = Convert.ToInt32(node.GetValue("@marketLevel")),
			categoryRate = Convert.ToInt32(node.GetValue("@categoryRate"))
		};
	}
}
