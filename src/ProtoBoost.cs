using ProtoBuf;

// A boost that is bought for a while: what it raises, by how much, for how long and at what price.
[ProtoContract]
[ProtoDerivedFromData(129, typeof(ProtoData))]
public class ProtoBoost : ProtoData
{
    [ProtoMember(4, IsRequired = false)] public int amount { get; set; }
    [ProtoMember(9, IsRequired = false)] public string color { get; set; }
    [ProtoMember(5, IsRequired = false)] public string currency { get; set; }
    [ProtoMember(7, IsRequired = false)] public int duration { get; set; }
    [ProtoMember(8, IsRequired = false)] public string iconName { get; set; }
    [ProtoMember(6, IsRequired = false)] public int price { get; set; }
    [ProtoMember(3, IsRequired = false)] public string property { get; set; }
    [ProtoMember(2, IsRequired = false)] public string typeID { get; set; }
    public int GetPrice()
    {
        return price;
    }

}
