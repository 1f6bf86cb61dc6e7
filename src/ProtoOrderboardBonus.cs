using ProtoBuf;

// An orderboard bonus: xp and fills needed, buy-through cost and rewards.
[ProtoContract]
[ProtoDerivedFromData(232, typeof(ProtoData))]
public class ProtoOrderboardBonus : ProtoData
{
    [ProtoMember(4, IsRequired = false)] public int buythroughCost { get; set; }
    [ProtoMember(6, IsRequired = false)] public int level { get; set; }
    [ProtoMember(3, IsRequired = false)] public int numberofFills { get; set; }
    [ProtoMember(5, IsRequired = false)] public ProtoOrderboardBonusReward[] rewards { get; set; }
    [ProtoMember(2, IsRequired = false)] public int totalXP { get; set; }

    public ProtoOrderboardBonus()
    {
        rewards = new ProtoOrderboardBonusReward[0];
    }
}
