/*
 * Shows a reward's amount and icon, using the item's configured icon when the key is found in the
 * proto database and otherwise the key itself as the sprite name.
 */
using UnityEngine;

public class maintaskRewardItem : MonoBehaviour {

	public UISprite iconSP;
	public UILabel amount;

	public void SetUp(string key , int num)
	{

		this.amount.text = num.ToString();
		ProtoInventoryItem protoInventory = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(key);
		if(protoInventory != null)
		{
			UISpriteExtensions.SetSprite(iconSP , protoInventory.icon);
		}
		else
		{
			UISpriteExtensions.SetSprite(iconSP , key);
		}
	}

}
