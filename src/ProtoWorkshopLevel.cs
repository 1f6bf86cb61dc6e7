using System.Collections.Generic;
using ProtoBuf;

// A workshop level: queue limit, upgrade costs and discounts.
[ProtoContract]
[ProtoDerivedFromData(226, typeof(ProtoData))]
public class ProtoWorkshopLevel : ProtoData
{
    [ProtoMember(5, IsRequired = false)] public float ingredientDiscount { get; set; }
    [ProtoMember(2, IsRequired = false)] public int limit { get; set; }
    [ProtoMember(4, IsRequired = false)] public float timeDiscount { get; set; }
    [ProtoMember(3, IsRequired = false)] public KeyValuePair<string, int>[] upgradeCosts { get; set; }

    public ProtoWorkshopLevel()
    {
        upgradeCosts = new KeyValuePair<string, int>[0];
    }
}
