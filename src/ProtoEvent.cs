using ProtoBuf;

// A timed game event: phases, prefabs, dialogs, tabs and leaderboard.
[ProtoContract]
[ProtoDerivedFromData(128, typeof(ProtoData))]
public class ProtoEvent : ProtoData
{
    [ProtoMember(23, IsRequired = false)] public string bonusQuestID { get; set; }
    [ProtoMember(4, IsRequired = false)] public string buildingPrefabName { get; set; }
    [ProtoMember(14, IsRequired = false)] public string eventBuildingsPrefabNames { get; set; }
    [ProtoMember(20, IsRequired = false)] public string eventClassType { get; set; }
    [ProtoMember(18, IsRequired = false)] public ProtoEventGemTab[] gemTabs { get; set; }
    [ProtoMember(9, IsRequired = false)] public string hudPrefab { get; set; }
    [ProtoMember(19, IsRequired = false)] public string leaderboardKey { get; set; }
    [ProtoMember(13, IsRequired = false)] public int levelUnlock { get; set; }
    [ProtoMember(16, IsRequired = false)] public string lockContentPrefab { get; set; }
    [ProtoMember(7, IsRequired = false)] public string managerDialogName { get; set; }
    [ProtoMember(2, IsRequired = false)] public ProtoPhase[] phases { get; set; }
    [ProtoMember(8, IsRequired = false)] public string rewardDialogName { get; set; }
    [ProtoMember(15, IsRequired = false)] public string statsId { get; set; }
    [ProtoMember(21, IsRequired = false)] public ProtoExpression leaderboardTierSelector { get; set; }

    public ProtoEvent()
    {
        gemTabs = new ProtoEventGemTab[0];
        phases = new ProtoPhase[0];
    }
}
