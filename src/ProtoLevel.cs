using ProtoBuf;

// A player level: total xp needed to reach it, and level-scaled values.
[ProtoContract]
[ProtoDerivedFromData(111, typeof(ProtoData))]
public class ProtoLevel : ProtoData
{
    [ProtoMember(8, IsRequired = false)] public int boostCoinPriceMultiplier { get; set; }
    [ProtoMember(5, IsRequired = false)] public int coinsPerCrown { get; set; }
    [ProtoMember(7, IsRequired = false)] public int crateSize { get; set; }
    [ProtoMember(4, IsRequired = false)] public int desiredMins { get; set; }
    [ProtoMember(2, IsRequired = false)] public int level { get; set; }
    [ProtoMember(6, IsRequired = false)] public int marketItemLevelReveal { get; set; }
    [ProtoMember(3, IsRequired = false)] public int xpRequirement { get; set; }
}
