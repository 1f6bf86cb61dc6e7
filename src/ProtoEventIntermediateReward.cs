using ProtoBuf;

// A reward granted within an event phase once itemCountRequired is reached.
[ProtoContract]
public class ProtoEventIntermediateReward
{
    [ProtoMember(2, IsRequired = false)] public int itemCountRequired { get; set; }
    [ProtoMember(1, IsRequired = false)] public string phaseName { get; set; }
    [ProtoMember(3, IsRequired = false)] public ProtoQuestReward reward { get; set; }

    // Runtime: granted already.
    public bool runtimeClaimed;

}
