using ProtoBuf;

// One task of a quest: what to do (type, subtype, params) and how many times (amount).
[ProtoContract]
public class ProtoQuestTask
{
    [ProtoMember(6, IsRequired = false)] public int amount { get; set; }
    [ProtoMember(13, IsRequired = false)] public int hardCash { get; set; }
    [ProtoMember(7, IsRequired = false)] public bool history { get; set; }
    [ProtoMember(10, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(1, IsRequired = false)] public string id { get; set; }
    [ProtoMember(5, IsRequired = false)] public string param { get; set; }
    [ProtoMember(14, IsRequired = false)] public string param2 { get; set; }
    [ProtoMember(2, IsRequired = false)] public string quest { get; set; }
    [ProtoMember(15, IsRequired = false)] public int sale { get; set; }
    [ProtoMember(11, IsRequired = false)] public string shortcutName { get; set; }
    [ProtoMember(16, IsRequired = false)] public int softCash { get; set; }
    [ProtoMember(4, IsRequired = false)] public string subtype { get; set; }
    [ProtoMember(3, IsRequired = false)] public QuestTaskType type { get; set; }
    [ProtoMember(12, IsRequired = false)] public ProtoExpression shortcut { get; set; }

    // Runtime progress, kept by the quest manager.
    public int runtimeProgress;

    public ProtoQuestTask()
    {
    }

    public ProtoQuestTask(string id, string quest)
    {
        this.id = id;
        this.quest = quest;
    }

}
