using ProtoBuf;

// An obstacle of the world: removal cost, time and loot.
[ProtoContract]
[ProtoDerivedFromData(208, typeof(ProtoData))]
public class ProtoObstacles : ProtoData
{
    [ProtoMember(8, IsRequired = false)] public bool allowKeyBuyout { get; set; }
    [ProtoMember(3, IsRequired = false)] public int costAmount { get; set; }
    [ProtoMember(4, IsRequired = false)] public string costType { get; set; }
    [ProtoMember(6, IsRequired = false)] public string lootTableId { get; set; }
    [ProtoMember(7, IsRequired = false)] public string prefab { get; set; }
    [ProtoMember(5, IsRequired = false)] public float removeDurationSeconds { get; set; }
}
