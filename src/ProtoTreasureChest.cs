using ProtoBuf;

// A treasure chest: its prefab and loot table.
[ProtoContract]
[ProtoDerivedFromData(219, typeof(ProtoData))]
public class ProtoTreasureChest : ProtoData
{
    [ProtoMember(3, IsRequired = false)] public string lootTableId { get; set; }
    [ProtoMember(2, IsRequired = false)] public string prefab { get; set; }
}
