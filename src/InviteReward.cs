/*
 * Describes one invite reward read from an XML node. spriteName fills in an empty icon from the
 * inventory item's icon the first time it is read.
 */
using UnityEngine;

public class InviteReward
{
	public int id;
	public int type;
	public string itemId;
	public int amount;
	public int invite;
	public string name;
	public string icon;

	public InviteReward ()
	{
	}

	public static InviteReward Load (XMLNode node)
	{
		InviteReward inviteReward = new InviteReward ();
		inviteReward.id = System.Convert.ToInt32 (node.GetValue ("@id"));
		inviteReward.type = System.Convert.ToInt32 (node.GetValue ("@type"));
		inviteReward.itemId = node.GetValue ("@itemId");
		inviteReward.amount = System.Convert.ToInt32 (node.GetValue ("@amount"));
		inviteReward.invite = System.Convert.ToInt32 (node.GetValue ("@invite"));
		inviteReward.name = node.GetValue ("@name");
		inviteReward.icon = node.GetValue ("@icon");
		return inviteReward;
	}

	public string spriteName {
		get {
			// The item's icon is written back into icon, so the lookup happens once. If the item
			// is unknown, an empty string is returned.
			if (icon.Equals (string.Empty)) {
				ProtoInventoryItem item = ItemManager.Instance.GetItem (itemId);
				if (item != null) {
					icon = item.icon;
				}
			}
			return icon;
		}
	}
}
