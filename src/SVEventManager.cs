// Runs the limited-time events: which are active (started with a start and end time), their phases' completion and their end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVEventManager : MonoBehaviour, IUserBlobCallbacks2
{
    public delegate void EventActiveHandler(SVEvent activeEvent);
    public delegate void EventEndHandler(SVEvent finishedEvent);

    public static event EventActiveHandler OnEventActive;
    public static event EventActiveHandler OnEventEligible;
    public static event EventEndHandler OnEventEnding;
    public static event EventEndHandler OnEventEnd;

    // Events end "soon" within this many seconds of their end time.
    public const int EndingSoonSeconds = SVTime.SECONDS_PER_DAY;

    public static SVEventManager Instance;

    private readonly Dictionary<string, SVEvent> _events = new Dictionary<string, SVEvent>();
    private readonly HashSet<string> _endingTold = new HashSet<string>();
    // The events told eligible and active in this run (an event restored from the save is told again at the next start).
    private readonly HashSet<string> _eligibleTold = new HashSet<string>();
    private readonly HashSet<string> _activeTold = new HashSet<string>();

    private void Awake()
    {
        Instance = this;
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public static bool IsEventFeatureEnabled()
    {
        return SVProtoDatabase.GetDataByType<ProtoEvent>().Count > 0;
    }

    // Starts the event of the game data for the given time span; it becomes active once the player's level allows it.
    // Nothing is saved here: the span comes from the data again at the next start (its end is saved). A span starts from
    // no points (the event merchant counts them under the event's id).
    public SVEvent StartEvent(string eventId, long startTime, long endTime)
    {
        ProtoEvent proto = SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>(eventId);
        if (proto == null)
        {
            return null;
        }
        SVPlayer.Instance.GetInventory(EventMerchantComponent.EventPointsCurrencyKey).SetCount(eventId, 0, "EventStart");
        SVEvent evt = proto.eventClassType == "OfferEvent" ? new OfferEvent(proto) : new SVEvent(proto);
        evt.startTime = startTime;
        evt.endTime = endTime;
        _events[eventId] = evt;
        _eligibleTold.Add(eventId);
        _activeTold.Remove(eventId);
        _endingTold.Remove(eventId);
        if (OnEventEligible != null)
        {
            OnEventEligible(evt);
        }
        CheckEvents();
        return evt;
    }

    private void Update()
    {
        // The events wait for the publisher session that their leaderboards are called in (the startup's sign-in opens it
        // after the load), so that an event's first score reaches its leaderboard.
        if (DapiClientV2.Singleton.CurrentSessionObject == null)
        {
            return;
        }
        if (SVGameManager.Instance != null && SVGameManager.Instance.IsLoaded && !SVGameManager.VisitMode)
        {
            StartScheduledEvents();
        }
        CheckEvents();
    }

    // The events' clock (the "events" feature offset moves it, as other features' clocks move).
    public static long Now()
    {
        return SVTime.CurrentUnixWithFeatureOffset(FeatureTime);
    }

    public const string FeatureTime = "events";

    // The time span of an event in its data: its bonus quest starts after startAfter and finishes by finishBy.
    public static bool GetScheduledTime(ProtoEvent proto, out long startTime, out long endTime)
    {
        ProtoQuest quest = proto == null ? null : SVProtoDatabase.GetDataByTypeAndId<ProtoQuest>(proto.bonusQuestID);
        startTime = quest == null || quest.startAfter == null ? 0L : quest.startAfter.EvaluateOrDefault(0L);
        endTime = quest == null || quest.finishBy == null ? 0L : quest.finishBy.EvaluateOrDefault(0L);
        return endTime > startTime;
    }

    // Starts each event of the game data that is within its time span and not yet known to the player for this span (a
    // span that repeats starts the event again once the past span's end is told, and not in the run that told the past
    // span active: the event's building takes one event a run, so the next span waits for the next start).
    private void StartScheduledEvents()
    {
        long now = Now();
        foreach (ProtoEvent proto in SVProtoDatabase.GetDataByType<ProtoEvent>().Values)
        {
            long startTime, endTime;
            SVEvent known = GetEventById(proto.id);
            if (GetScheduledTime(proto, out startTime, out endTime) && now >= startTime && now < endTime && (known == null
                || known.endTime <= startTime && (known.isCollected || !known.isEventStarted) && !_activeTold.Contains(proto.id)))
            {
                StartEvent(proto.id, startTime, endTime);
            }
            else if (IsEventActive(proto.id) && _eligibleTold.Add(proto.id) && OnEventEligible != null)
            {
                OnEventEligible(GetEventById(proto.id));
            }
        }
    }

    private void CheckEvents()
    {
        long now = Now();
        foreach (SVEvent evt in new List<SVEvent>(_events.Values))
        {
            if (IsEventActive(evt.id) && _activeTold.Add(evt.id))
            {
                evt.isEventStarted = true;
                if (OnEventActive != null)
                {
                    OnEventActive(evt);
                }
            }
            if (evt.isEventStarted && evt.endTime - now <= EndingSoonSeconds && now < evt.endTime && _endingTold.Add(evt.id))
            {
                if (OnEventEnding != null)
                {
                    OnEventEnding(evt);
                }
            }
            if (evt.isEventStarted && now >= evt.endTime && !evt.isCollected)
            {
                EndEvent(evt.id);
            }
        }
    }

    public SVEvent GetEventById(string eventId)
    {
        SVEvent evt;
        return eventId != null && _events.TryGetValue(eventId, out evt) ? evt : null;
    }

    public bool IsEventActive(string eventId)
    {
        SVEvent evt = GetEventById(eventId);
        long now = Now();
        return evt != null && !evt.isCollected && now >= evt.startTime && now < evt.endTime && SVLevelManager.CurLevel >= evt.GetLevelUnlock();
    }

    // The first active event that this run has told active (a restored one is not before its leaderboard is set up).
    public string GetFirstActiveEventId()
    {
        foreach (SVEvent evt in _events.Values)
        {
            if (_activeTold.Contains(evt.id) && IsEventActive(evt.id))
            {
                return evt.id;
            }
        }
        return null;
    }

    public List<SVEvent> GetExpiredEventsPreviouslyStarted()
    {
        List<SVEvent> expired = new List<SVEvent>();
        long now = Now();
        foreach (SVEvent evt in _events.Values)
        {
            if (evt.isEventStarted && now >= evt.endTime)
            {
                expired.Add(evt);
            }
        }
        return expired;
    }

    public string GetEventBuildingPrefab(string eventId)
    {
        SVEvent evt = GetEventById(eventId);
        return evt == null || evt.Data == null ? null : evt.Data.buildingPrefabName;
    }

    public SVEvent GetEventByPhase(ProtoPhase phase)
    {
        foreach (SVEvent evt in _events.Values)
        {
            if (evt.GetPhases().Contains(phase))
            {
                return evt;
            }
        }
        return null;
    }

    public ProtoPhase GetPhaseByRewardItemId(string itemId)
    {
        foreach (SVEvent evt in _events.Values)
        {
            foreach (ProtoPhase phase in evt.GetPhases())
            {
                if (phase.rewardId == itemId)
                {
                    return phase;
                }
            }
        }
        return null;
    }

    // Premium currency buying the rest of the current phase's items.
    public int GetCurrentPhaseCompletionCost(string eventId)
    {
        SVEvent evt = GetEventById(eventId);
        ProtoPhase phase = evt == null ? null : evt.GetCurrentPhase();
        ProtoQuest quest = phase == null ? null : phase.quest;
        if (quest == null || quest.tasks == null)
        {
            return 0;
        }
        Dictionary<string, int> missing = new Dictionary<string, int>();
        foreach (ProtoQuestTask task in quest.tasks)
        {
            int left = task.amount - task.runtimeProgress;
            if (left > 0 && !string.IsNullOrEmpty(task.param))
            {
                missing[task.param] = left;
            }
        }
        return InventoryHelper.GetRemainingItemsCost(missing, new SVInventory("none"));
    }

    // Coins paid for the event items left in the inventory when the event is over.
    public int GetEventInventoryCleanupPrice(SVEvent evt)
    {
        int price = 0;
        HashSet<string> counted = new HashSet<string>();
        if (evt == null)
        {
            return 0;
        }
        foreach (ProtoPhase phase in evt.GetPhases())
        {
            ProtoQuest quest = phase.quest;
            if (quest == null || quest.tasks == null)
            {
                continue;
            }
            foreach (ProtoQuestTask task in quest.tasks)
            {
                ProtoInventoryItem item = ItemManager.Instance.GetItem(task.param);
                if (item != null && counted.Add(item.id))
                {
                    price += InventoryHelper.Currency.GetCount(item.id) * item.sellPrice;
                }
            }
        }
        return price;
    }

    public void SetPhaseComplete(ProtoPhase phase, bool grantReward)
    {
        if (phase == null)
        {
            return;
        }
        ProtoQuest quest = phase.quest;
        if (quest != null)
        {
            SVQuestManager.Instance.CompleteQuest(quest, false);
        }
        if (grantReward && !string.IsNullOrEmpty(phase.rewardId) && phase.rewardAmount > 0)
        {
            InventoryHelper.Currency.Add(phase.rewardId, phase.rewardAmount, "EventPhaseReward");
        }
        SVGameManager.RequestSaveUserBlob();
    }

    public void EndEvent(string eventId)
    {
        SVEvent evt = GetEventById(eventId);
        if (evt == null || evt.isCollected)
        {
            return;
        }
        evt.isCollected = true;
        SVGameManager.RequestSaveUserBlob();
        if (OnEventEnd != null)
        {
            OnEventEnd(evt);
        }
    }

    // Opens the active event's manager dialog (named by the event data) and sets it up with the event.
    public void ShowEventManagerDialog(string eventId)
    {
        SVEvent evt = GetEventById(eventId);
        if (evt == null || !IsEventActive(eventId) || evt.Data == null || string.IsNullOrEmpty(evt.Data.managerDialogName) || SVUIManager.Instance == null)
        {
            return;
        }
        GameObject dialog = SVUIManager.Instance.OpenDialogByName(evt.Data.managerDialogName);
        ISVEventUI ui = dialog == null ? null : dialog.GetComponentInChildren(typeof(ISVEventUI)) as ISVEventUI;
        if (ui != null)
        {
            ui.Setup(evt);
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (SVEvent evt in _events.Values)
        {
            BlobSaveDictionary entry = new BlobSaveDictionary();
            entry.Add("start", evt.startTime);
            entry.Add("end", evt.endTime);
            entry.Add("started", evt.isEventStarted);
            entry.Add("ftue", evt.isEventFtueStarted);
            entry.Add("collected", evt.isCollected);
            blob.Add(evt.id, entry);
        }
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        // The restored events are new objects: they are told eligible and active again (a save that arrives after the start).
        _events.Clear();
        _eligibleTold.Clear();
        _activeTold.Clear();
        _endingTold.Clear();
        foreach (KeyValuePair<string, object> saved in membersAndValues)
        {
            Dictionary<string, object> entry = saved.Value as Dictionary<string, object>;
            ProtoEvent proto = SVProtoDatabase.GetDataByTypeAndId<ProtoEvent>(saved.Key);
            if (entry == null || proto == null)
            {
                continue;
            }
            SVEvent evt = proto.eventClassType == "OfferEvent" ? new OfferEvent(proto) : new SVEvent(proto);
            evt.startTime = entry.GetOrDefault("start", 0L);
            evt.endTime = entry.GetOrDefault("end", 0L);
            evt.isEventStarted = entry.GetOrDefault("started", false);
            evt.isEventFtueStarted = entry.GetOrDefault("ftue", false);
            evt.isCollected = entry.GetOrDefault("collected", false);
            _events[saved.Key] = evt;
        }
    }
}
