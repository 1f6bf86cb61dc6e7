using System.Collections.Generic;
using ProtoBuf;

// A level of a storage (barn or silo): capacity and upgrade costs.
[ProtoContract]
[ProtoDerivedFromData(211, typeof(ProtoData))]
public class ProtoStorageLevel : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public int level { get; set; }
    [ProtoMember(3, IsRequired = false)] public int totalItems { get; set; }
    [ProtoMember(5, IsRequired = false)] public FarmStorageType type { get; set; }
    [ProtoMember(4, IsRequired = false)] public KeyValuePair<string, int>[] upgradeCosts { get; set; }

    public ProtoStorageLevel()
    {
        upgradeCosts = new KeyValuePair<string, int>[0];
    }
}
