using ProtoBuf;

// A language pack (compressed text data).
[ProtoContract]
[ProtoDerivedFromData(123, typeof(ProtoData))]
public class ProtoLanguage : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public byte[] data { get; set; }

    public ProtoLanguage()
    {
        data = new byte[0];
    }
}
