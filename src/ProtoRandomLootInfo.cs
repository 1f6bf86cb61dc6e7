using ProtoBuf;

// A random drop of a loot table: dropped with the chance dropRate; drops of one xorGroup exclude each other.
[ProtoContract]
[ProtoDerivedFromData(401, typeof(ProtoFixedLootInfo))]
public class ProtoRandomLootInfo : ProtoFixedLootInfo
{
    public ProtoRandomLootInfo()
    {
    }

    [ProtoMember(8, IsRequired = false)]
    public float dropRate;

    [ProtoMember(9, IsRequired = false)]
    public string xorGroup;

    [ProtoMember(10, IsRequired = false)]
    public ProtoExpression dropRateExpression { get; set; }
}
