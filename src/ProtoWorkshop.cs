using System.Collections.Generic;
using ProtoBuf;

// A workshop building that crafts items.
[ProtoContract]
[ProtoDerivedFromData(210, typeof(ProtoData))]
public class ProtoWorkshop : ProtoData, IProtoSpawner
{
    [ProtoMember(42, IsRequired = false)] public int blobLoadLimit { get; set; }
    [ProtoMember(37, IsRequired = false)] public int buildAmount { get; set; }
    [ProtoMember(36, IsRequired = false)] public string buildItem { get; set; }
    [ProtoMember(22, IsRequired = false)] public int constructionAccelerationCashCost { get; set; }
    [ProtoMember(30, IsRequired = false)] public string constructionLoot { get; set; }
    [ProtoMember(23, IsRequired = false)] public int constructionSteps { get; set; }
    [ProtoMember(21, IsRequired = false)] public int constructionTimeSeconds { get; set; }
    [ProtoMember(20, IsRequired = false)] public string description { get; set; }
    [ProtoMember(35, IsRequired = false)] public int groupLimit { get; set; }
    [ProtoMember(34, IsRequired = false)] public string groupName { get; set; }
    [ProtoMember(19, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(12, IsRequired = false)] public int levelUnlock { get; set; }
    [ProtoMember(40, IsRequired = false)] public int marketCategory { get; set; }
    [ProtoMember(5, IsRequired = false)] public string marketIcon { get; set; }
    [ProtoMember(15, IsRequired = false)] public int marketPriority { get; set; }
    [ProtoMember(16, IsRequired = false)] public int maxInstances { get; set; }
    [ProtoMember(18, IsRequired = false)] public string name { get; set; }
    [ProtoMember(17, IsRequired = false)] public string prefab { get; set; }
    [ProtoMember(6, IsRequired = false)] public KeyValuePair<string, int>[] purchaseCosts { get; set; }
    [ProtoMember(38, IsRequired = false)] public int sellPrice { get; set; }
    [ProtoMember(14, IsRequired = false)] public bool showInMarket { get; set; }
    [ProtoMember(31, IsRequired = false)] public string spawnName { get; set; }
    [ProtoMember(39, IsRequired = false)] public bool suppressAvailabilityAlert { get; set; }
    [ProtoMember(24, IsRequired = false)] public KeyValuePair<string, int>[] upgradeCosts { get; set; }

    // Whether this workshop crafts the item: the item names it as a source or as its crafting location.
    public bool MayCraft(string itemName)
    {
        ProtoInventoryItem item = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(itemName);
        return item != null && (item.craftingLocationOverride == id || item.source1 == id || item.source2 == id || item.source3 == id);
    }

    public ProtoWorkshop()
    {
        purchaseCosts = new KeyValuePair<string, int>[0];
        upgradeCosts = new KeyValuePair<string, int>[0];
    }
}
