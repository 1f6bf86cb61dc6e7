using System.Collections.Generic;
using ProtoBuf;

// An inventory item: currencies, goods, crafted items; prices, sources, storage and merchant data.
[ProtoContract]
[ProtoDerivedFromData(110, typeof(ProtoData))]
public class ProtoInventoryItem : ProtoData
{
    [ProtoMember(60, IsRequired = false)] public bool allowMaxOverflow { get; set; }
    [ProtoMember(31, IsRequired = false)] public bool canBeVisibleBeforeAlmostUnlocked { get; set; }
    [ProtoMember(50, IsRequired = false)] public bool canSendToBackForty { get; set; }
    [ProtoMember(54, IsRequired = false)] public string craftingLocationOverride { get; set; }
    [ProtoMember(26, IsRequired = false)] public string craftingLoot { get; set; }
    [ProtoMember(53, IsRequired = false)] public int craftingRewardAmountOverride { get; set; }
    [ProtoMember(52, IsRequired = false)] public string craftingRewardOverride { get; set; }
    [ProtoMember(23, IsRequired = false)] public int creationAccelerationCashCost { get; set; }
    [ProtoMember(27, IsRequired = false)] public int creationTimeFromScratchSeconds { get; set; }
    [ProtoMember(22, IsRequired = false)] public int creationTimeSeconds { get; set; }
    [ProtoMember(44, IsRequired = false)] public int difficulty { get; set; }
    [ProtoMember(38, IsRequired = false)] public string dooberCollectSound { get; set; }
    [ProtoMember(58, IsRequired = false)] public string expansion1 { get; set; }
    [ProtoMember(59, IsRequired = false)] public string expansion2 { get; set; }
    [ProtoMember(61, IsRequired = false)] public string forEventId { get; set; }
    [ProtoMember(25, IsRequired = false)] public int hardCashPrice { get; set; }
    [ProtoMember(47, IsRequired = false)] public int hideInDragonMerchantLevel { get; set; }
    [ProtoMember(43, IsRequired = false)] public int hideInMerchantLevel { get; set; }
    [ProtoMember(15, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(51, IsRequired = false)] public bool isBasic { get; set; }
    [ProtoMember(55, IsRequired = false)] public bool isRare { get; set; }
    [ProtoMember(9, IsRequired = false)] public int levelUnlock { get; set; }
    [ProtoMember(49, IsRequired = false)] public int maxInventoryCount { get; set; }
    [ProtoMember(33, IsRequired = false)] public int maxSeafaringAmount { get; set; }
    [ProtoMember(57, IsRequired = false)] public int maxSeafaringPrice { get; set; }
    [ProtoMember(32, IsRequired = false)] public int minSeafaringAmount { get; set; }
    [ProtoMember(56, IsRequired = false)] public int minSeafaringPrice { get; set; }
    [ProtoMember(45, IsRequired = false)] public int offerPrice { get; set; }
    [ProtoMember(46, IsRequired = false)] public int offerXp { get; set; }
    [ProtoMember(62, IsRequired = false)] public int ordersBonusBarPoints { get; set; }
    [ProtoMember(3, IsRequired = false)] public KeyValuePair<string, int>[] purchaseCosts { get; set; }
    [ProtoMember(18, IsRequired = false)] public string rarity { get; set; }
    [ProtoMember(35, IsRequired = false)] public bool seafaringBlackList { get; set; }
    [ProtoMember(34, IsRequired = false)] public string seafaringCurrency { get; set; }
    [ProtoMember(24, IsRequired = false)] public int sellPrice { get; set; }
    [ProtoMember(16, IsRequired = false)] public bool showInBarn { get; set; }
    [ProtoMember(17, IsRequired = false)] public bool showInSilo { get; set; }
    [ProtoMember(19, IsRequired = false)] public string source1 { get; set; }
    [ProtoMember(20, IsRequired = false)] public string source2 { get; set; }
    [ProtoMember(21, IsRequired = false)] public string source3 { get; set; }
    [ProtoMember(28, IsRequired = false)] public int storageLimit { get; set; }

    [ProtoMember(10, IsRequired = false)] public ProtoExpression visibleExpression { get; set; }
    [ProtoMember(11, IsRequired = false)] public ProtoExpression customGrantExpression { get; set; }

    // Items kept in the barn or the silo (not currencies).
    public bool showInStorage
    {
        get { return showInBarn || showInSilo; }
    }

    public ProtoInventoryItem()
    {
        purchaseCosts = new KeyValuePair<string, int>[0];
    }
}
