using System.Collections.Generic;

// The supermarket's guide (FTUE) quests, run through SVQuestManager. A guide quest that the game data
// does not hold counts as completed: there is nothing to guide.
public static class MarketGuideManager
{
    // The main guide chain of the market, in order, then the star guide and the first star's visit (once the star guide's
    // requirements hold: the market's third prise level); the other guides (shops, house, factory, storage)
    // are started by the objects they explain, and the energy guide (_07) is finished by the HUD at the first full energy.
    static readonly string[] guideChain =
    {
        "QST_FTUE_SuperMarket_01",
        "QST_FTUE_SuperMarket_02",
        "QST_FTUE_SuperMarket_03",
        "QST_FTUE_SuperMarket_04",
        "QST_FTUE_SuperMarket_05",
        "QST_FTUE_SuperMarket_06",
        "QST_FTUE_SuperMarket_Robot",
        "QST_FTUE_SuperMarket_RobotEnd",
        "QST_FTUE_SuperMarket_StarNpc",
        "QST_FTUE_SuperMarket_StarNpc_1",
    };

    public static bool IsQuestCompleted(string questId)
    {
        return IsQuestCompleted(SVQuestManager.Instance.GetQuest(questId));
    }

    public static bool IsQuestCompleted(ProtoQuest quest)
    {
        return quest == null || quest.runtimeState == ProtoQuestState.Completed;
    }

    public static bool IsQuestActived(string questId)
    {
        return QuestState(questId) == ProtoQuestState.Active;
    }

    public static ProtoQuestState QuestState(string questId)
    {
        return SVQuestManager.Instance.GetState(questId);
    }

    public static bool GetQuest(string questId, out ProtoQuest quest)
    {
        quest = SVQuestManager.Instance.GetQuest(questId);
        return quest != null;
    }

    public static void StartQuest(string questId)
    {
        StartQuest(SVQuestManager.Instance.GetQuest(questId));
    }

    public static void StartQuest(ProtoQuest quest)
    {
        if (quest == null)
        {
            return;
        }
        LocalMonitor.cur_quest = quest;
        SVQuestManager.Instance.StartQuest(quest);
    }

    // The first guide of the main chain that is not finished yet, or null when the chain is done or its next guide's
    // requirements do not hold yet.
    public static ProtoQuest GetUnConmletedQuest()
    {
        foreach (string questId in guideChain)
        {
            ProtoQuest quest = SVQuestManager.Instance.GetQuest(questId);
            if (quest != null && quest.runtimeState != ProtoQuestState.Completed)
            {
                bool waits = quest.runtimeState == ProtoQuestState.Locked && quest.requirements != null && !quest.requirements.EvaluateOrDefault(true);
                return waits ? null : quest;
            }
        }
        return null;
    }

    public static bool IsFactoryComplete()
    {
        return IsQuestCompleted("QST_FTUE_SuperMarket_Factory_01");
    }

    // Puts every market guide back to its start (debug reset of the market).
    public static void ClearAll()
    {
        foreach (ProtoQuest quest in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (quest.id == null || !(quest.id.StartsWith("QST_FTUE_SuperMarket") || quest.id.StartsWith("QST_FTUE_StorageHouse")))
            {
                continue;
            }
            quest.runtimeState = ProtoQuestState.Locked;
            if (quest.tasks != null)
            {
                foreach (ProtoQuestTask task in quest.tasks)
                {
                    task.runtimeProgress = 0;
                }
            }
        }
        LocalMonitor.cur_quest = null;
    }
}
