using ProtoBuf;

// A set of art-swap rules (prefab replacements).
[ProtoContract]
[ProtoDerivedFromData(124, typeof(ProtoData))]
public class ProtoArtSwap : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public ProtoArtSwapRule[] rules { get; set; }

    public ProtoArtSwap()
    {
        rules = new ProtoArtSwapRule[0];
    }
}
