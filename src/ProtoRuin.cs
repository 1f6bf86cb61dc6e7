using System.Collections.Generic;
using ProtoBuf;

// A ruin (castle keep, prized animal place): entry costs, hero slots, loot and mastery.
[ProtoContract]
[ProtoDerivedFromData(209, typeof(ProtoData))]
public class ProtoRuin : ProtoData
{
    [ProtoMember(36, IsRequired = false)] public int blobLoadLimit { get; set; }
    [ProtoMember(27, IsRequired = false)] public int buildAmount { get; set; }
    [ProtoMember(26, IsRequired = false)] public string buildItem { get; set; }
    [ProtoMember(31, IsRequired = false)] public int constructionAccelerationCashCost { get; set; }
    [ProtoMember(34, IsRequired = false)] public string constructionLoot { get; set; }
    [ProtoMember(32, IsRequired = false)] public int constructionSteps { get; set; }
    [ProtoMember(30, IsRequired = false)] public int constructionTimeSeconds { get; set; }
    [ProtoMember(6, IsRequired = false)] public int entryCostAmount1 { get; set; }
    [ProtoMember(8, IsRequired = false)] public int entryCostAmount2 { get; set; }
    [ProtoMember(10, IsRequired = false)] public int entryCostAmount3 { get; set; }
    [ProtoMember(5, IsRequired = false)] public string entryCostItem1 { get; set; }
    [ProtoMember(7, IsRequired = false)] public string entryCostItem2 { get; set; }
    [ProtoMember(9, IsRequired = false)] public string entryCostItem3 { get; set; }
    [ProtoMember(12, IsRequired = false)] public int fastFinishCost { get; set; }
    [ProtoMember(25, IsRequired = false)] public int groupLimit { get; set; }
    [ProtoMember(24, IsRequired = false)] public string groupName { get; set; }
    [ProtoMember(4, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(17, IsRequired = false)] public int levelUnlock { get; set; }
    [ProtoMember(2, IsRequired = false)] public string lootTableId { get; set; }
    [ProtoMember(35, IsRequired = false)] public int marketCategory { get; set; }
    [ProtoMember(15, IsRequired = false)] public string marketIcon { get; set; }
    [ProtoMember(20, IsRequired = false)] public int marketPriority { get; set; }
    [ProtoMember(52, IsRequired = false)] public ProtoMasteryLevel[] masteryLevels { get; set; }
    [ProtoMember(21, IsRequired = false)] public int maxInstances { get; set; }
    [ProtoMember(13, IsRequired = false)] public int numHeroSlots { get; set; }
    [ProtoMember(14, IsRequired = false)] public string panTarget { get; set; }
    [ProtoMember(3, IsRequired = false)] public string prefab { get; set; }
    [ProtoMember(16, IsRequired = false)] public KeyValuePair<string, int>[] purchaseCosts { get; set; }
    [ProtoMember(51, IsRequired = false)] public RuinType ruinType { get; set; }
    [ProtoMember(28, IsRequired = false)] public int sellPrice { get; set; }
    [ProtoMember(19, IsRequired = false)] public bool showInMarket { get; set; }
    [ProtoMember(29, IsRequired = false)] public bool suppressAvailabilityAlert { get; set; }
    [ProtoMember(11, IsRequired = false)] public int timeRequiredForCompletionSeconds { get; set; }
    [ProtoMember(33, IsRequired = false)] public KeyValuePair<string, int>[] upgradeCosts { get; set; }
    [ProtoMember(54, IsRequired = false)] public string visual { get; set; }
    [ProtoMember(55, IsRequired = false)] public string visualUI { get; set; }

    // The ruin's kind, as stats and purchase tracking name it.
    public string TrackType
    {
        get { return ruinType.ToString(); }
    }

    public ProtoRuin()
    {
        masteryLevels = new ProtoMasteryLevel[0];
        purchaseCosts = new KeyValuePair<string, int>[0];
        upgradeCosts = new KeyValuePair<string, int>[0];
    }
}
