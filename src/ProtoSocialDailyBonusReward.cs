using ProtoBuf;

// A reward of the social daily bonus wheel, with its drop rate per spin level.
[ProtoContract]
[ProtoDerivedFromData(221, typeof(ProtoData))]
public class ProtoSocialDailyBonusReward : ProtoData
{
    [ProtoMember(3, IsRequired = false)] public int amount { get; set; }
    [ProtoMember(5, IsRequired = false)] public SocialDailyBonusRewardType category { get; set; }
    [ProtoMember(7, IsRequired = false)] public float dropRate { get; set; }
    [ProtoMember(2, IsRequired = false)] public string itemId { get; set; }
    [ProtoMember(12, IsRequired = false)] public int maxLevel { get; set; }
    [ProtoMember(6, IsRequired = false)] public int spinLevel { get; set; }
    [ProtoMember(8, IsRequired = false)] public float spinLevel1DropRate { get; set; }
    [ProtoMember(9, IsRequired = false)] public float spinLevel2DropRate { get; set; }
    [ProtoMember(10, IsRequired = false)] public float spinLevel3DropRate { get; set; }
    [ProtoMember(11, IsRequired = false)] public float spinLevel4DropRate { get; set; }
}
