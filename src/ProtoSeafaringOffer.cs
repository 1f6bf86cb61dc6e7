using ProtoBuf;

// A seafaring (trade) offer.
[ProtoContract]
[ProtoDerivedFromData(213, typeof(ProtoData))]
public class ProtoSeafaringOffer : ProtoData
{
    [ProtoMember(3, IsRequired = false)] public bool rentable { get; set; }
}
