using ProtoBuf;

// An achievement: its store ids, steps and loot.
[ProtoContract]
[ProtoDerivedFromData(125, typeof(ProtoData))]
public class ProtoAchievement : ProtoData
{
    [ProtoMember(14, IsRequired = false)] public string altLoot { get; set; }
    [ProtoMember(3, IsRequired = false)] public string gameCenterId { get; set; }
    [ProtoMember(4, IsRequired = false)] public string googlePlayId { get; set; }
    [ProtoMember(7, IsRequired = false)] public string googlePlayIdProduction { get; set; }
    [ProtoMember(12, IsRequired = false)] public string group { get; set; }
    [ProtoMember(8, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(11, IsRequired = false)] public int levelUnlock { get; set; }
    [ProtoMember(5, IsRequired = false)] public string loot { get; set; }
    [ProtoMember(9, IsRequired = false)] public string rewardItem { get; set; }
    [ProtoMember(13, IsRequired = false)] public int sequence { get; set; }
    [ProtoMember(10, IsRequired = false)] public int steps { get; set; }
}
