using ProtoBuf;

// One card of a deck, drawn with its chance.
[ProtoContract]
public class ProtoRandomCard
{
    [ProtoMember(2, IsRequired = false)] public float chance { get; set; }
    [ProtoMember(1, IsRequired = false)] public string item { get; set; }
}
