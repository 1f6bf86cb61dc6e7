// A running limited-time event of the game data: its phases (each a quest), tabs, timing and progress.
using System;
using System.Collections.Generic;

public class SVEvent
{
    protected ProtoEvent data;

    public long startTime;
    public long endTime;
    public bool isEventStarted;
    public bool isEventFtueStarted;
    public bool isCollected;

    public SVEvent(ProtoEvent eventConfig)
    {
        data = eventConfig;
    }

    public string id
    {
        get { return data == null ? null : data.id; }
    }

    public ProtoEvent Data
    {
        get { return data; }
    }

    public string bonusQuestId
    {
        get { return data == null ? null : data.bonusQuestID; }
    }

    public ProtoEventGemTab[] Tabs
    {
        get { return data == null || data.gemTabs == null ? new ProtoEventGemTab[0] : data.gemTabs; }
    }

    public string GetEventStatsGenus()
    {
        return data == null || string.IsNullOrEmpty(data.statsId) ? id : data.statsId;
    }

    public int GetLevelUnlock()
    {
        return data == null ? 0 : data.levelUnlock;
    }

    public string GetLockContentPrefab()
    {
        return data == null ? null : data.lockContentPrefab;
    }

    public List<string> GetEventBuildingsNames()
    {
        List<string> names = new List<string>();
        if (data != null && !string.IsNullOrEmpty(data.eventBuildingsPrefabNames))
        {
            foreach (string name in data.eventBuildingsPrefabNames.Split(','))
            {
                if (name.Trim().Length > 0)
                {
                    names.Add(name.Trim());
                }
            }
        }
        return names;
    }

    public List<ProtoPhase> GetPhases()
    {
        return new List<ProtoPhase>(data == null || data.phases == null ? new ProtoPhase[0] : data.phases);
    }

    public static bool IsPhaseComplete(ProtoPhase phase)
    {
        ProtoQuest quest = phase == null ? null : phase.quest;
        return quest != null && (quest.runtimeState == ProtoQuestState.Complete || quest.runtimeState == ProtoQuestState.Completed);
    }

    // The first phase not yet done (the last one once all are done).
    public ProtoPhase GetCurrentPhase()
    {
        foreach (ProtoPhase phase in GetPhases())
        {
            if (!IsPhaseComplete(phase))
            {
                return phase;
            }
        }
        return GetLastPhase();
    }

    public ProtoPhase GetLastPhase()
    {
        List<ProtoPhase> phases = GetPhases();
        return phases.Count == 0 ? null : phases[phases.Count - 1];
    }

    public List<ProtoEventIntermediateReward> GetIntermediateRewards(string phaseName)
    {
        List<ProtoEventIntermediateReward> rewards = new List<ProtoEventIntermediateReward>();
        foreach (ProtoPhase phase in GetPhases())
        {
            if (phase.name == phaseName && phase.intermediateRewards != null)
            {
                rewards.AddRange(phase.intermediateRewards);
            }
        }
        return rewards;
    }

    public int GetPhaseTotalItemCount(string phaseName)
    {
        int total = 0;
        foreach (ProtoPhase phase in GetPhases())
        {
            ProtoQuest quest = phase.name == phaseName ? phase.quest : null;
            if (quest != null && quest.tasks != null)
            {
                foreach (ProtoQuestTask task in quest.tasks)
                {
                    total += task.amount;
                }
            }
        }
        return total;
    }

    public int GetPhaseCompletedItemCount(ProtoPhase phase)
    {
        int done = 0;
        ProtoQuest quest = phase == null ? null : phase.quest;
        if (quest != null && quest.tasks != null)
        {
            foreach (ProtoQuestTask task in quest.tasks)
            {
                done += IsPhaseComplete(phase) ? task.amount : Math.Min(task.runtimeProgress, task.amount);
            }
        }
        return done;
    }

    public bool isStarted()
    {
        return isEventStarted;
    }

    public void SetEventFtueStarted()
    {
        isEventFtueStarted = true;
        SVGameManager.RequestSaveUserBlob();
    }

    public bool IsComplete()
    {
        List<ProtoPhase> phases = GetPhases();
        return phases.Count > 0 && phases.TrueForAll(IsPhaseComplete);
    }

    public bool IsCompleteAndCollected()
    {
        return IsComplete() && isCollected;
    }
}
