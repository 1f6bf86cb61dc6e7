/*
 * Builds a container config record from an XML node's attributes. The three numeric attributes go
 * through Convert.ToInt32, so non-numeric text throws, while ContainerId is kept as text.
 */
using UnityEngine;
using System;

public sealed class MarketContainerConf
{
	public int marketLevel;
	public int kind;
	public int line;
	public string ContainerId;

	public static MarketContainerConf Load(XMLNode node)
	{
		MarketContainerConf conf = new MarketContainerConf()
		{
			marketLevel = Convert.ToInt32(node.GetValue("@marketLevel")),
			kind = Convert.ToInt32(node.GetValue("@kind")),
			line = Convert.ToInt32(node.GetValue("@line")),
			ContainerId = node.GetValue("@ContainerId"),
		};

		return conf;
	}
}
