/*
 * Copies override values for one inventory item onto the ProtoInventoryItem stored in
 * SVProtoDatabase under the same id. Override looks the item up first. If the lookup returns null,
 * it creates a blank item and registers it under that id, so unlike most override types here it
 * can add new items. Every field is then copied one to one. The exception is purchaseCosts, which
 * is held here as text and converted by CreatePairArray.
 */
using UnityEngine;

/// <summary>
/// Each public field feeds the ProtoInventoryItem field of the same name. String fields start as
/// empty text rather than null, so an unset string overwrites the target with an empty string.
/// Unset numbers and flags overwrite it with 0 or false.
/// </summary>
public class ProtoInventoryItemOverride : ProtoOverride
{
	/// <summary>
	/// Serves as the database key for the lookup and is also written back onto the item, so the
	/// stored id and the key match.
	/// </summary>
	public string id = string.Empty;
	public bool allowMaxOverflow;
	public bool canBeVisibleBeforeAlmostUnlocked;
	public bool canSendToBackForty;
	public string craftingLocationOverride = string.Empty;
	public string craftingLoot = string.Empty;
	public int craftingRewardAmountOverride;
	public string craftingRewardOverride = string.Empty;
	public int creationAccelerationCashCost;
	public int creationTimeFromScratchSeconds;
	public int creationTimeSeconds;
	public int difficulty;
	public string dooberCollectSound = string.Empty;
	public string expansion1 = string.Empty;
	public string expansion2 = string.Empty;
	public string forEventId = string.Empty;
	public int hardCashPrice;
	public int hideInDragonMerchantLevel;
	public int hideInMerchantLevel;
	public string icon = string.Empty;
	public bool isBasic;
	public bool isRare;
	public int levelUnlock;
	public int maxInventoryCount;
	public int maxSeafaringAmount;
	public int maxSeafaringPrice;
	public int minSeafaringAmount;
	public int minSeafaringPrice;
	public int offerPrice;
	public int offerXp;
	public int ordersBonusBarPoints;
	/// <summary>
	/// Held as text and turned into the item's value by CreatePairArray when Override runs.
	/// </summary>
	public string purchaseCosts = string.Empty;
	public string rarity = string.Empty;
	public bool seafaringBlackList;
	public string seafaringCurrency = string.Empty;
	public int sellPrice;
	public bool showInBarn;
	public bool showInSilo;
	public string source1 = string.Empty;
	public string source2 = string.Empty;
	public string source3 = string.Empty;
	public int storageLimit;
		
	/// <summary>
	/// Writes every field onto the database item with this id, creating that item first when the
	/// lookup finds nothing.
	/// </summary>
	public override void Override()
	{
		ProtoInventoryItem inventoryItem = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(this.id);
		if (inventoryItem == null)
		{
			inventoryItem = new ProtoInventoryItem();
			// The indexer assignment adds the new item under this id, so the copy below fills in a
			// registered object and later lookups by the same id find it.
			SVProtoDatabase.instance.datas[this.id] = inventoryItem;
		}
		
		if (inventoryItem != null)
		{
			// Each assignment below is unconditional, so the override replaces all listed values
			// rather than merging them. For example, an override whose sellPrice was left at 0
			// sets the item's sellPrice to 0.
			inventoryItem.id = this.id;
			inventoryItem.allowMaxOverflow = this.allowMaxOverflow;
			inventoryItem.canBeVisibleBeforeAlmostUnlocked = this.canBeVisibleBeforeAlmostUnlocked;
			inventoryItem.canSendToBackForty = this.canSendToBackForty;
			inventoryItem.craftingLocationOverride = this.craftingLocationOverride;
			inventoryItem.craftingLoot = this.craftingLoot;
			inventoryItem.craftingRewardAmountOverride = this.craftingRewardAmountOverride;
			inventoryItem.craftingRewardOverride = this.craftingRewardOverride;
			inventoryItem.creationAccelerationCashCost = this.creationAccelerationCashCost;
			inventoryItem.creationTimeFromScratchSeconds = this.creationTimeFromScratchSeconds;
			inventoryItem.creationTimeSeconds = this.creationTimeSeconds;
			inventoryItem.difficulty = this.difficulty;
			inventoryItem.dooberCollectSound = this.dooberCollectSound;
			inventoryItem.expansion1 = this.expansion1;
			inventoryItem.expansion2 = this.expansion2;
			inventoryItem.forEventId = this.forEventId;
			inventoryItem.hardCashPrice = this.hardCashPrice;
			inventoryItem.hideInDragonMerchantLevel = this.hideInDragonMerchantLevel;
			inventoryItem.hideInMerchantLevel = this.hideInMerchantLevel;
			inventoryItem.icon = this.icon;
			inventoryItem.isBasic = this.isBasic;
			inventoryItem.isRare = this.isRare;
			inventoryItem.levelUnlock = this.levelUnlock;
			inventoryItem.maxInventoryCount = this.maxInventoryCount;
			inventoryItem.maxSeafaringAmount = this.maxSeafaringAmount;
			inventoryItem.maxSeafaringPrice = this.maxSeafaringPrice;
			inventoryItem.minSeafaringAmount = this.minSeafaringAmount;
			inventoryItem.minSeafaringPrice = this.minSeafaringPrice;
			inventoryItem.offerPrice = this.offerPrice;
			inventoryItem.offerXp = this.offerXp;
			inventoryItem.ordersBonusBarPoints = this.ordersBonusBarPoints;
			inventoryItem.purchaseCosts = CreatePairArray(this.purchaseCosts);
			inventoryItem.rarity = this.rarity;
			inventoryItem.seafaringBlackList = this.seafaringBlackList;
			inventoryItem.seafaringCurrency = this.seafaringCurrency;
			inventoryItem.sellPrice = this.sellPrice;
			inventoryItem.showInBarn = this.showInBarn;
			inventoryItem.showInSilo = this.showInSilo;
			inventoryItem.source1 = this.source1;
			inventoryItem.source2 = this.source2;
			inventoryItem.source3 = this.source3;
			inventoryItem.storageLimit = this.storageLimit;
		}
	}
}
