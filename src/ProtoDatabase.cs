using System.Collections.Generic;
using ProtoBuf;

// The whole game-data file: every entry by its id.
[ProtoContract]
public class ProtoDatabase
{
    [ProtoMember(1, IsRequired = false)] public Dictionary<string, ProtoData> datas { get; set; }

    public ProtoDatabase()
    {
        datas = new Dictionary<string, ProtoData>();
    }
}
