using ProtoBuf;

// A group of quest rewards (e.g. an event rank range), granted when its requirements hold.
[ProtoContract]
public class ProtoQuestGroup
{
    [ProtoMember(3, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(1, IsRequired = false)] public string id { get; set; }
    [ProtoMember(4, IsRequired = false)] public string locKey { get; set; }
    [ProtoMember(5, IsRequired = false)] public string shortKey { get; set; }
    [ProtoMember(2, IsRequired = false)] public ProtoExpression requirements { get; set; }

}
