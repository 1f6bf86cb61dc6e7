using System;

public sealed class MarketShelfSelectConf
{
	public int id;

	public string arrShelfKind;

	/// <summary>
	/// arrShelfKind is kept as the raw attribute string, unparsed.
	/// </summary>
	public static MarketShelfSelectConf Load(XMLNode node)
	{
		return new MarketShelfSelectConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			arrShelfKind = node.GetValue("@arrShelfKind")
		};
	}
}
