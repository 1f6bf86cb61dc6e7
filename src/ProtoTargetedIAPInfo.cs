using ProtoBuf;

// One package of a targeted in-app purchase.
[ProtoContract]
public class ProtoTargetedIAPInfo
{
    [ProtoMember(1, IsRequired = false)] public string IAPPackageName { get; set; }
}
