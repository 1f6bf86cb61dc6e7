using ProtoBuf;

// The items a troll merchant asks for and offers.
[ProtoContract]
[ProtoDerivedFromData(222, typeof(ProtoData))]
public class ProtoTrollMerchantItemMap : ProtoData
{
    [ProtoMember(48, IsRequired = false)] public string[] ingredients { get; set; }
    [ProtoMember(2, IsRequired = false)] public string merchantId { get; set; }
    [ProtoMember(49, IsRequired = false)] public string[] trollofferitems { get; set; }

    public ProtoTrollMerchantItemMap()
    {
        ingredients = new string[0];
        trollofferitems = new string[0];
    }
}
