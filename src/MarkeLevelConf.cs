/*
 * Copies one market level XML node's attributes into a sealed record: level, prise values, five
 * shelf counts, icon, name, burst NPC number and an upgrade item. Numeric attributes go through
 * Convert.ToInt32, so a null value gives 0, while non-numeric text throws a FormatException.
 */
using System;

public sealed class MarkeLevelConf
{
	public int id;

	public int level;

	public int priseLevel;

	public int prise;

	public string areaValue;

	public int iceShelf;

	public int drankShelf;

	public int snacksShelf;

	public int dailyShelf;

	public int fruitsShelf;

	public Currency.Item upgradeItems;

	public string icon;

	public string name;

	public int burstAddNpcNum;

	public static MarkeLevelConf Load(XMLNode node)
	{
		// Only the first entry of the list parsed from upgradeItems is kept, and an empty list
		// throws here.
		return new MarkeLevelConf
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			level = Convert.ToInt32(node.GetValue("@level")),
			priseLevel = Convert.ToInt32(node.GetValue("@priseLevel")),
			prise = Convert.ToInt32(node.GetValue("@prise")),
			upgradeItems = Currency.Item.LoadList(node.GetValue("@upgradeItems"))[0],
			iceShelf = Convert.ToInt32(node.GetValue("@iceShelf")),
			areaValue = node.GetValue("@areaValue"),
			drankShelf = Convert.ToInt32(node.GetValue("@drankShelf")),
			snacksShelf = Convert.ToInt32(node.GetValue("@snacksShelf")),
			dailyShelf = Convert.ToInt32(node.GetValue("@dailyShelf")),
			fruitsShelf = Convert.ToInt32(node.GetValue("@fruitsShelf")),
			icon = node.GetValue("@icon"),
			name = node.GetValue("@name"),
			burstAddNpcNum = Convert.ToInt32(node.GetValue("@burstAddNpcNum"))
		};
	}
}
