// Runs the quests of the game data: starts them, counts their tasks on game events, completes and rewards them, saves their state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVQuestManager : LTComm.UnitySingleton<SVQuestManager>, IUserBlobCallbacks2
{
    public static event Action<string> QuestStartEvent;
    public static event Action<string> QuestCompeleEvent;

    private readonly SODictionary<SVQuestEventType> _questEvents = new SODictionary<SVQuestEventType>();

    public static bool isQuestCompleted(string questId)
    {
        return Instance.GetState(questId) == ProtoQuestState.Completed;
    }

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
        DontDestroyOnLoad(gameObject);
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
        SVEngineNotifications.ResourceChanged += OnResourceChanged;
        SVEngineNotifications.GameDidLoad += ProcessAllQuests;
        QuestHooks.GenericEvent += OnGenericEvent;
        SVGameNotifications.MarketBuyComplete += OnMarketBuyComplete;
        SVGameNotifications.BuildingConstructionComplete += OnBuildingComplete;
        SVGameNotifications.MarketSell += OnMarketSell;
        SVLevelManager.LevelUp += OnLevelUp;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SVEngineNotifications.ResourceChanged -= OnResourceChanged;
        SVEngineNotifications.GameDidLoad -= ProcessAllQuests;
        QuestHooks.GenericEvent -= OnGenericEvent;
        SVGameNotifications.MarketBuyComplete -= OnMarketBuyComplete;
        SVGameNotifications.BuildingConstructionComplete -= OnBuildingComplete;
        SVGameNotifications.MarketSell -= OnMarketSell;
        SVLevelManager.LevelUp -= OnLevelUp;
    }

    public ProtoQuest GetQuest(string questId)
    {
        return SVProtoDatabase.GetDataByTypeAndId<ProtoQuest>(questId);
    }

    public ProtoQuestState GetState(string questId)
    {
        ProtoQuest quest = GetQuest(questId);
        return quest == null ? ProtoQuestState.Locked : quest.runtimeState;
    }

    public List<ProtoQuest> GetActiveQuests()
    {
        List<ProtoQuest> quests = new List<ProtoQuest>();
        foreach (ProtoQuest quest in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (quest.runtimeState == ProtoQuestState.Active || quest.runtimeState == ProtoQuestState.Complete)
            {
                quests.Add(quest);
            }
        }
        return quests;
    }

    public List<ProtoQuest> GetVisibleQuests()
    {
        return GetActiveQuests().FindAll(q => q.visible);
    }

    public SODictionary<SVQuestEventType> GetQuestEvents()
    {
        return _questEvents;
    }

    public void StartQuest(ProtoQuest quest)
    {
        if (quest == null || quest.runtimeState == ProtoQuestState.Active || quest.runtimeState == ProtoQuestState.Complete || quest.runtimeState == ProtoQuestState.Completed)
        {
            return;
        }
        quest.runtimeState = ProtoQuestState.Active;
        if (quest.tasks != null)
        {
            foreach (ProtoQuestTask task in quest.tasks)
            {
                task.runtimeProgress = 0;
            }
        }
        if (quest.onStartActions != null && quest.onStartActions.Length > 0 && SVActionManager.Instance != null)
        {
            quest.onStartActionSequence = SVActionManager.Instance.Execute(quest.onStartActions, quest.id);
        }
        if (QuestStartEvent != null)
        {
            QuestStartEvent(quest.id);
        }
        RaiseEvent(quest, SVQuestEventType.Available);
        ProcessQuest(quest);
        SVGameManager.RequestSaveUserBlob();
    }

    // True when every task of the quest is done (tasks on owned items look at the inventory).
    public bool CheckQuest(ProtoQuest quest)
    {
        if (quest == null || quest.tasks == null)
        {
            return quest != null;
        }
        foreach (ProtoQuestTask task in quest.tasks)
        {
            if (GetTaskProgress(task) < task.amount)
            {
                return false;
            }
        }
        return true;
    }

    public void AddProgress(ProtoQuestTask task, int amount, bool save = true, bool process = true)
    {
        if (task == null || amount == 0)
        {
            return;
        }
        task.runtimeProgress = Mathf.Max(0, task.runtimeProgress + amount);
        ProtoQuest quest = FindQuestOfTask(task);
        if (quest != null)
        {
            RaiseEvent(quest, SVQuestEventType.Progress);
            ProcessQuest(quest);
        }
        if (save)
        {
            SVGameManager.RequestSaveUserBlob();
        }
    }

    // An active quest whose tasks are all done becomes complete; it finishes at once or after its dialog.
    public void ProcessQuest(ProtoQuest quest)
    {
        if (quest == null || quest.runtimeState != ProtoQuestState.Active || !CheckQuest(quest))
        {
            return;
        }
        quest.runtimeState = ProtoQuestState.Complete;
        RaiseEvent(quest, SVQuestEventType.Completable);
        if (quest.autoComplete)
        {
            CompleteQuest(quest);
        }
        else
        {
            ShowDialog(quest, delegate { CompleteQuest(quest); });
        }
    }

    // Starts the quests that begin on their own, then moves every running one on.
    public void ProcessAllQuests()
    {
        foreach (ProtoQuest quest in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (quest.runtimeState == ProtoQuestState.Locked && quest.autoStart && string.IsNullOrEmpty(quest.spawnsFrom))
            {
                StartQuest(quest);
            }
        }
        foreach (ProtoQuest quest in GetActiveQuests())
        {
            ProcessQuest(quest);
        }
    }

    public void CompleteQuest(ProtoQuest quest, bool grantRewards = true)
    {
        if (quest == null || quest.runtimeState == ProtoQuestState.Completed)
        {
            return;
        }
        quest.runtimeState = ProtoQuestState.Completed;
        if (grantRewards && quest.rewards != null)
        {
            foreach (ProtoQuestReward reward in quest.rewards)
            {
                if (!string.IsNullOrEmpty(reward.item) && string.IsNullOrEmpty(reward.groupId))
                {
                    InventoryHelper.Currency.Add(reward.item, reward.amount, "Quest_" + quest.id);
                }
            }
        }
        if (quest.onCompleteActions != null && quest.onCompleteActions.Length > 0 && SVActionManager.Instance != null)
        {
            SVActionManager.Instance.Execute(quest.onCompleteActions, quest.id);
        }
        RaiseEvent(quest, SVQuestEventType.COMPLETE);
        if (QuestCompeleEvent != null)
        {
            QuestCompeleEvent(quest.id);
        }
        foreach (ProtoQuest next in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (next.spawnsFrom == quest.id && next.runtimeState == ProtoQuestState.Locked)
            {
                StartQuest(next);
            }
        }
        SVGameManager.RequestSaveUserBlob();
    }

    public void RemoveExpiredQuest(ProtoQuest quest)
    {
        if (quest == null)
        {
            return;
        }
        quest.runtimeState = ProtoQuestState.Locked;
        RaiseEvent(quest, SVQuestEventType.Dismissed);
        SVGameManager.RequestSaveUserBlob();
    }

    // Opens the quest's dialog for its state; the action runs when it closes (at once when no dialog can be shown).
    public void ShowDialog(ProtoQuest quest, Action action)
    {
        if (quest == null)
        {
            return;
        }
        SVQuestDialogType type = quest.runtimeState == ProtoQuestState.Complete ? SVQuestDialogType.Complete
            : quest.runtimeState == ProtoQuestState.Active ? SVQuestDialogType.Progress : SVQuestDialogType.Intro;
        string dialogName = type == SVQuestDialogType.Complete ? quest.completeDialog
            : type == SVQuestDialogType.Progress ? quest.progressDialog : quest.introDialog;
        SVQuestDialog dialog = null;
        if (SVUIManager.Instance != null)
        {
            if (!string.IsNullOrEmpty(dialogName))
            {
                GameObject go = SVUIManager.Instance.OpenDialogByName(dialogName);
                dialog = go == null ? null : go.GetComponentInChildren<SVQuestDialog>();
            }
            else if (type == SVQuestDialogType.Complete)
            {
                dialog = SVUIManager.Instance.OpenCustomDialog<QuestCompleteDialog>();
            }
        }
        if (dialog != null)
        {
            dialog.Setup(quest, type, action);
        }
        else if (action != null)
        {
            action();
        }
    }

    private ProtoQuest FindQuestOfTask(ProtoQuestTask task)
    {
        ProtoQuest quest = GetQuest(task.quest);
        if (quest != null)
        {
            return quest;
        }
        foreach (ProtoQuest candidate in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (candidate.tasks != null && Array.IndexOf(candidate.tasks, task) >= 0)
            {
                return candidate;
            }
        }
        return null;
    }

    private int GetTaskProgress(ProtoQuestTask task)
    {
        switch (task.type)
        {
            case QuestTaskType.Have:
                return InventoryHelper.Currency.GetCount(task.param);
            case QuestTaskType.Level:
                return SVLevelManager.CurLevel;
            default:
                return task.runtimeProgress;
        }
    }

    private void RaiseEvent(ProtoQuest quest, SVQuestEventType eventType)
    {
        _questEvents[quest.id] = eventType;
        SVEngineNotifications.RaiseQuestEvent(quest.id, eventType);
    }

    // Counts the event for every running task of the kind whose param names the item (an empty param counts all).
    private void CountTasks(QuestTaskType type, string item, int amount)
    {
        foreach (ProtoQuest quest in GetActiveQuests())
        {
            if (quest.runtimeState != ProtoQuestState.Active || quest.tasks == null)
            {
                continue;
            }
            foreach (ProtoQuestTask task in quest.tasks)
            {
                if (task.type == type && (string.IsNullOrEmpty(task.param) || task.param == item))
                {
                    AddProgress(task, amount);
                }
            }
        }
    }

    private void OnResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow)
    {
        if (SVGameManager.VisitMode || inventoryName != InventoryHelper.CurrencyInventoryName || delta == 0)
        {
            return;
        }
        CountTasks(delta > 0 ? QuestTaskType.Collect : QuestTaskType.Spend, itemName, Math.Abs(delta));
        foreach (ProtoQuest quest in GetActiveQuests())
        {
            ProcessQuest(quest);
        }
    }

    private void OnGenericEvent(string eventId)
    {
        CountTasks(QuestTaskType.Generic, eventId, 1);
    }

    private void OnMarketBuyComplete(string itemId, IProtoMarketItem item, string categoryId, bool free)
    {
        CountTasks(QuestTaskType.Buy, itemId, 1);
    }

    private void OnBuildingComplete(string itemId)
    {
        CountTasks(QuestTaskType.Build, itemId, 1);
    }

    private void OnMarketSell(string itemId, int amount, string merchantId)
    {
        CountTasks(QuestTaskType.Sell, itemId, amount);
    }

    private void OnLevelUp(SVLevelManager levelManager, ProtoLevel protoLevel)
    {
        foreach (ProtoQuest quest in GetActiveQuests())
        {
            ProcessQuest(quest);
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (ProtoQuest quest in SVProtoDatabase.GetDataByType<ProtoQuest>().Values)
        {
            if (quest.runtimeState == ProtoQuestState.Locked)
            {
                continue;
            }
            BlobSaveDictionary entry = new BlobSaveDictionary();
            entry.Add("state", (int)quest.runtimeState);
            BlobSaveList progress = new BlobSaveList();
            if (quest.tasks != null)
            {
                foreach (ProtoQuestTask task in quest.tasks)
                {
                    progress.Add(task.runtimeProgress);
                }
            }
            entry.Add("progress", progress);
            blob.Add(quest.id, entry);
        }
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        foreach (KeyValuePair<string, object> saved in membersAndValues)
        {
            ProtoQuest quest = GetQuest(saved.Key);
            Dictionary<string, object> entry = saved.Value as Dictionary<string, object>;
            if (quest == null || entry == null)
            {
                continue;
            }
            object state;
            if (entry.TryGetValue("state", out state))
            {
                quest.runtimeState = (ProtoQuestState)Convert.ToInt32(state);
            }
            object progress;
            if (entry.TryGetValue("progress", out progress) && progress is System.Collections.IList && quest.tasks != null)
            {
                System.Collections.IList list = (System.Collections.IList)progress;
                for (int i = 0; i < quest.tasks.Length && i < list.Count; i++)
                {
                    quest.tasks[i].runtimeProgress = Convert.ToInt32(list[i]);
                }
            }
        }
    }
}
