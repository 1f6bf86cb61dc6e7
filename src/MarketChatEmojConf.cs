/*
 * Reads an emoji record from XML: id, name, and namePrefix taken from the spriteIcon attribute.
 */
using System;

public class MarketChatEmojConf
{
	public int id;

	public string name;

	public string namePrefix;

	public static MarketChatEmojConf Load(XMLNode node)
	{
		return new MarketChatEmojConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			name = node.GetValue("@name"),
			namePrefix = node.GetValue("@spriteIcon")
		};
	}
}
