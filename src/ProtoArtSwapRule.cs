using ProtoBuf;

// One art-swap rule: the prefab that replaces an object, unless disabled.
[ProtoContract]
public class ProtoArtSwapRule
{
    [ProtoMember(4, IsRequired = false)] public bool disabled { get; set; }
    [ProtoMember(1, IsRequired = false)] public string id { get; set; }
    [ProtoMember(2, IsRequired = false)] public string prefab { get; set; }
}
