using ProtoBuf;

// A marketing popup.
[ProtoContract]
[ProtoDerivedFromData(114, typeof(ProtoData))]
public class ProtoMarketingPopup : ProtoData
{
    [ProtoMember(3, IsRequired = false)] public bool retry { get; set; }
}
