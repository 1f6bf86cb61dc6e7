/*
 * Applies override values to the ProtoLandExpansion stored under id. When the lookup returns null,
 * it creates and registers a blank expansion, then copies each field across unconditionally.
 */
using System;

[Serializable]
public class ProtoLandExpansionOverride : ProtoOverride
{
	public int buildAmount;

	public string buildItem = string.Empty;

	public string customErrorText = string.Empty;

	public string customIcon = string.Empty;

	public string customPurchaseText = string.Empty;

	public string dc_plotContains = string.Empty;

	public string hero = string.Empty;

	public string id = string.Empty;

	public int keyCost;

	public string lootTableId = string.Empty;

	public int minUnlockLevelBuyThrough;

	public int unlockCoins;

	public int unlockLevel;

	public override void Override()
	{
		ProtoLandExpansion data = SVProtoDatabase.GetDataByTypeAndId<ProtoLandExpansion>(this.id);
		// A missing expansion gets its id before insertion, so the key it is stored under in datas
		// equals data.id.
		if (data == null)
		{
			data = new ProtoLandExpansion();
			data.id = this.id;
			SVProtoDatabase.instance.datas[data.id] = data;
		}
		// Setting id again also covers the case where an existing entry was found and the branch
		// above was skipped.
		data.id = this.id;
		data.buildAmount = this.buildAmount;
		data.buildItem = this.buildItem;
		data.customErrorText = this.customErrorText;
		data.customIcon = this.customIcon;
		data.customPurchaseText = this.customPurchaseText;
		data.dc_plotContains = this.dc_plotContains;
		data.hero = this.hero;
		data.lootTableId = this.lootTableId;
		data.minUnlockLevelBuyThrough = this.minUnlockLevelBuyThrough;
		data.unlockCoins = this.unlockCoins;
		data.unlockLevel = this.unlockLevel;
		data.keyCost = this.keyCost;
	}
}
