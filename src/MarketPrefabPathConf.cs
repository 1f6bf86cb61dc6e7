/*
 * Reads a prefab path record from XML: an integer id, the path string and an integer level.
 */
using System;

public sealed class MarketPrefabPathConf
{
	public int id;

	public string path;

	public int level;

	public static MarketPrefabPathConf Load(XMLNode node)
	{
		return new MarketPrefabPathConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			path = node.GetValue("@path"),
			level = Convert.ToInt32(node.GetValue("@level"))
		};
	}
}
