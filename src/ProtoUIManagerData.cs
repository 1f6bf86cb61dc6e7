using ProtoBuf;

// UI manager data.
[ProtoContract]
[ProtoDerivedFromData(120, typeof(ProtoData))]
public class ProtoUIManagerData : ProtoData
{
}
