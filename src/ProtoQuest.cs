using ProtoBuf;

// A quest: requirements, tasks, actions run on start and on completion, and rewards.
[ProtoContract]
[ProtoDerivedFromData(115, typeof(ProtoData))]
public class ProtoQuest : ProtoData
{
    [ProtoMember(30, IsRequired = false)] public bool autoComplete { get; set; }
    [ProtoMember(27, IsRequired = false)] public bool autoSpawn { get; set; }
    [ProtoMember(26, IsRequired = false)] public bool autoStart { get; set; }
    [ProtoMember(17, IsRequired = false)] public string completeDialog { get; set; }
    [ProtoMember(34, IsRequired = false)] public string completeSoundId { get; set; }
    [ProtoMember(22, IsRequired = false)] public string dialog { get; set; }
    [ProtoMember(8, IsRequired = false)] public int durationSeconds { get; set; }
    [ProtoMember(19, IsRequired = false)] public string expiredDialog { get; set; }
    [ProtoMember(18, IsRequired = false)] public string expiringDialog { get; set; }
    [ProtoMember(33, IsRequired = false)] public string giverCompletionAnimation { get; set; }
    [ProtoMember(24, IsRequired = false)] public string giverIcon { get; set; }
    [ProtoMember(31, IsRequired = false)] public string giverIntroAnimation { get; set; }
    [ProtoMember(25, IsRequired = false)] public string giverName { get; set; }
    [ProtoMember(32, IsRequired = false)] public string giverProgressAnimation { get; set; }
    [ProtoMember(15, IsRequired = false)] public string introDialog { get; set; }
    [ProtoMember(29, IsRequired = false)] public SVProtoAction[] onCompleteActions { get; set; }
    [ProtoMember(28, IsRequired = false)] public SVProtoAction[] onStartActions { get; set; }
    [ProtoMember(40, IsRequired = false)] public string participationRewardGroupID { get; set; }
    [ProtoMember(16, IsRequired = false)] public string progressDialog { get; set; }
    [ProtoMember(23, IsRequired = false)] public string questIcon { get; set; }
    [ProtoMember(5, IsRequired = false)] public string questLine { get; set; }
    [ProtoMember(38, IsRequired = false)] public string questLogCellBackground { get; set; }
    [ProtoMember(39, IsRequired = false)] public ProtoQuestGroup[] rewardGroups { get; set; }
    [ProtoMember(35, IsRequired = false)] public ProtoQuestReward[] rewards { get; set; }
    [ProtoMember(14, IsRequired = false)] public bool showIntroDialog { get; set; }
    [ProtoMember(4, IsRequired = false)] public string spawnsFrom { get; set; }
    [ProtoMember(12, IsRequired = false)] public ProtoQuestTask[] tasks { get; set; }
    [ProtoMember(37, IsRequired = false)] public string timerIcon { get; set; }
    [ProtoMember(2, IsRequired = false)] public bool visible { get; set; }

    [ProtoMember(3, IsRequired = false)] public ProtoExpression requirements { get; set; }
    [ProtoMember(6, IsRequired = false)] public ProtoExpression startAfter { get; set; }
    [ProtoMember(7, IsRequired = false)] public ProtoExpression startBy { get; set; }
    [ProtoMember(9, IsRequired = false)] public ProtoExpression finishBy { get; set; }

    // Runtime state, kept by the quest manager.
    public ProtoQuestState runtimeState;
    public SVActionManager.Sequence onStartActionSequence;

    public ProtoQuestGroup GetRewardGroup(string groupId)
    {
        foreach (ProtoQuestGroup group in rewardGroups)
        {
            if (group.id == groupId)
            {
                return group;
            }
        }
        return null;
    }

    public ProtoQuestReward GetFirstGroupReward(string groupId)
    {
        foreach (ProtoQuestReward reward in rewards)
        {
            if (reward.groupId == groupId)
            {
                return reward;
            }
        }
        return null;
    }

    public ProtoQuest()
    {
        onCompleteActions = new SVProtoAction[0];
        onStartActions = new SVProtoAction[0];
        rewardGroups = new ProtoQuestGroup[0];
        rewards = new ProtoQuestReward[0];
        tasks = new ProtoQuestTask[0];
    }
}
