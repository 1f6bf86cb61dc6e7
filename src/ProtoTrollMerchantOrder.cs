using System.Collections.Generic;
using ProtoBuf;

// An order of the troll merchant: what it costs, what it rewards, its state and end time.
[ProtoContract]
public class ProtoTrollMerchantOrder
{
    [ProtoMember(7, IsRequired = false)] public Dictionary<string, int> cost { get; set; }
    [ProtoMember(10, IsRequired = false)] public long endtime { get; set; }
    [ProtoMember(1, IsRequired = false)] public string id { get; set; }
    [ProtoMember(5, IsRequired = false)] public string lootTableId { get; set; }
    [ProtoMember(4, IsRequired = false)] public int maxLevel { get; set; }
    [ProtoMember(2, IsRequired = false)] public string merchantId { get; set; }
    [ProtoMember(3, IsRequired = false)] public int minLevel { get; set; }
    [ProtoMember(6, IsRequired = false)] public ProtoMerchantOffer[] offers { get; set; }
    [ProtoMember(8, IsRequired = false)] public Dictionary<string, int> reward { get; set; }
    [ProtoMember(9, IsRequired = false)] public string state { get; set; }

    public ProtoTrollMerchantOrder()
    {
        cost = new Dictionary<string, int>();
        offers = new ProtoMerchantOffer[0];
        reward = new Dictionary<string, int>();
    }
}
