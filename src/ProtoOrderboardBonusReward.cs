using ProtoBuf;

// One possible reward of an orderboard bonus.
[ProtoContract]
public class ProtoOrderboardBonusReward
{
    [ProtoMember(3, IsRequired = false)] public float chance { get; set; }
    [ProtoMember(2, IsRequired = false)] public int rewardAmount { get; set; }
    [ProtoMember(1, IsRequired = false)] public string rewardId { get; set; }
}
