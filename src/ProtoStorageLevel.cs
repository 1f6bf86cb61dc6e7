using System.Collections.Generic;
using Newtonsoft.Json;
using ProtoBuf;

// A level of a storage (barn or silo): capacity and upgrade costs.
[ProtoContract]
[ProtoDerivedFromData(211, typeof(ProtoData))]
public class ProtoStorageLevel : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public int level { get; set; }
    [ProtoMember(3, IsRequired = false)] public int totalItems { get; set; }
    // In the data file "type" names the data class, so the storage's own type is read from "storageType".
    [ProtoMember(5, IsRequired = false)] [JsonProperty("storageType")] public FarmStorageType type { get; set; }
    [ProtoMember(4, IsRequired = false)] public KeyValuePair<string, int>[] upgradeCosts { get; set; }

    public ProtoStorageLevel()
    {
        upgradeCosts = new KeyValuePair<string, int>[0];
    }
}
