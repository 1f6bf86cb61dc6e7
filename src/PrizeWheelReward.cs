/*
 * Holds one prize wheel reward read from XML attributes; spriteName picks a catalog icon when the
 * reward is an item.
 */
using System;

public class PrizeWheelReward 
{
	public int id;

	/// <summary>
	/// 1道具，2金币，3钻石
	/// </summary>
	public int type;
	public string itemId;
	public int amount;
	public int rate;
	public string name;
	public string icon;
	

	public static PrizeWheelReward Load(XMLNode node)
	{
		PrizeWheelReward r = new PrizeWheelReward();
		// Convert.ToInt32 gives 0 for a null string and throws on non-numeric text.
		r.id = Convert.ToInt32 (node.GetValue ("@id"));
		r.type = Convert.ToInt32 (node.GetValue ("@type"));
		r.itemId = node.GetValue ("@itemId");
		r.amount = Convert.ToInt32 (node.GetValue ("@amount"));
		r.rate = Convert.ToInt32 (node.GetValue ("@rate"));
		r.name = node.GetValue ("@name");
		r.icon = node.GetValue ("@icon");
		return r;
	}

	public string spriteName
	{
		get
		{
			// For items, the icon comes from the item catalog and is written back to icon; an
			// unknown id keeps the XML icon.
			if (type == 1)
			{
				ProtoInventoryItem i = ItemManager.Instance.GetItem (itemId);
				if (i != null){
					icon = i.icon;
				}
			}
			return icon;
		}
	}
}
