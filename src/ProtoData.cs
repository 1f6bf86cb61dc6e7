using ProtoBuf;

// Base of every entry of the game-data database: an entry is found by its id (and its class).
[ProtoContract]
public class ProtoData
{
    [ProtoMember(1, IsRequired = false)] public string id { get; set; }

    public ProtoData()
    {
    }
}
