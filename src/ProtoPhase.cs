using System.Collections.Generic;
using ProtoBuf;

// One phase of an event: its quest, its reward and its intermediate rewards.
[ProtoContract]
public class ProtoPhase
{
    [ProtoMember(8, IsRequired = false)] public float buyDiscount { get; set; }
    [ProtoMember(7, IsRequired = false)] public string hudQuestId { get; set; }
    [ProtoMember(3, IsRequired = false)] public ProtoEventIntermediateReward[] intermediateRewards { get; set; }
    [ProtoMember(2, IsRequired = false)] public string name { get; set; }
    [ProtoMember(6, IsRequired = false)] public string questId { get; set; }
    [ProtoMember(5, IsRequired = false)] public int rewardAmount { get; set; }
    [ProtoMember(4, IsRequired = false)] public string rewardId { get; set; }

    // The quest of the phase and its reward.
    public ProtoQuest quest
    {
        get { return SVProtoDatabase.GetDataByTypeAndId<ProtoQuest>(questId); }
    }

    public KeyValuePair<string, int> reward
    {
        get { return new KeyValuePair<string, int>(rewardId, rewardAmount); }
    }

    public ProtoPhase()
    {
        intermediateRewards = new ProtoEventIntermediateReward[0];
    }
}
