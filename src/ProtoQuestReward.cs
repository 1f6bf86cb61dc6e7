using ProtoBuf;

// One reward of a quest: an item and amount, or a market item, in a reward group.
[ProtoContract]
public class ProtoQuestReward
{
    [ProtoMember(2, IsRequired = false)] public int amount { get; set; }
    [ProtoMember(4, IsRequired = false)] public string groupId { get; set; }
    [ProtoMember(1, IsRequired = false)] public string item { get; set; }
    [ProtoMember(3, IsRequired = false)] public string marketItem { get; set; }

}
