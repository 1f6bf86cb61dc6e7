using System.Collections.Generic;
using ProtoBuf;

// A bundle of items with their amounts.
[ProtoContract]
[ProtoDerivedFromData(127, typeof(ProtoData))]
public class ProtoInventoryBundle : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public Dictionary<string, int> items { get; set; }

    public ProtoInventoryBundle()
    {
        items = new Dictionary<string, int>();
    }
}
