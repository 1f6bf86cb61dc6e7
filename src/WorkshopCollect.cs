// A workshop on the farm: its level (craft limit, upgrades), its waiting queue slots, and its crafting jobs.
using System.Collections.Generic;
using UnityEngine;

public class WorkshopCollect : SVTouchBehavior, IUserBlobCallbacks2
{
    // The workshop states as the crafting dialog names them.
    public static class State
    {
        public const CraftingState Ground = CraftingState.Ground;
        public const CraftingState Working = CraftingState.Working;
        public const CraftingState Done = CraftingState.Done;
    }

    private static readonly List<WorkshopCollect> _instances = new List<WorkshopCollect>();

    private int _level;
    private int _queueSlots = 1;
    private bool _dialogOpen;

    public static WorkshopCollect GetInstanceById(string id)
    {
        foreach (WorkshopCollect workshop in _instances)
        {
            if (workshop != null && (workshop.GetId() == id || CraftingManager.GetBaseId(workshop.GetId()) == id))
            {
                return workshop;
            }
        }
        return null;
    }

    public static WorkshopCollect GetInstanceByIdHashSet(HashSet<string> ids)
    {
        foreach (WorkshopCollect workshop in _instances)
        {
            if (workshop != null && (ids.Contains(workshop.GetId()) || ids.Contains(CraftingManager.GetBaseId(workshop.GetId()))))
            {
                return workshop;
            }
        }
        return null;
    }

    private void Awake()
    {
        _instances.Add(this);
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    private void OnDestroy()
    {
        _instances.Remove(this);
        SVGameManager.Instance.UnregisterComponentForUserBlob(this);
    }

    public string GetId()
    {
        SVDataScript data = GetComponent<SVDataScript>();
        return data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
    }

    public ProtoWorkshop Proto
    {
        get { return SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshop>(CraftingManager.GetBaseId(GetId())); }
    }

    public int GetLevel()
    {
        return _level;
    }

    // The workshop level data is stored as "<groupName>,<level>".
    public ProtoWorkshopLevel LevelData(int level)
    {
        ProtoWorkshop proto = Proto;
        string group = proto != null && !string.IsNullOrEmpty(proto.groupName) ? proto.groupName : CraftingManager.GetBaseId(GetId());
        return SVProtoDatabase.GetDataByTypeAndId<ProtoWorkshopLevel>(group + "," + level);
    }

    public int GetLimit()
    {
        ProtoWorkshopLevel level = LevelData(_level);
        return level != null && level.limit > 0 ? level.limit : 1;
    }

    public KeyValuePair<string, int>[] LevelUpRequirements
    {
        get
        {
            ProtoWorkshopLevel next = LevelData(_level + 1);
            return next == null ? null : next.upgradeCosts;
        }
    }

    public bool CanPurchaseUpgrade
    {
        get
        {
            ProtoWorkshopLevel next = LevelData(_level + 1);
            return next != null && InventoryHelper.CheckItems(next.upgradeCosts, InventoryHelper.Currency);
        }
    }

    // Pays the next level's costs (buying missing items through) and raises the level.
    public bool PerformUpgrade()
    {
        ProtoWorkshopLevel next = LevelData(_level + 1);
        if (next == null || !InventoryHelper.DeductRequirements(next.upgradeCosts, InventoryHelper.Currency, "Workshop_Upgrade"))
        {
            return false;
        }
        _level++;
        SVGameManager.RequestSaveUserBlob();
        return true;
    }

    public int WaitingQueueSlots
    {
        get { return _queueSlots; }
    }

    public List<CraftingJob> WaitingJobQueue
    {
        get { return CraftingManager.Instance.GetWaitingJobs(GetId()); }
    }

    public int WaitingJobCount
    {
        get { return WaitingJobQueue.Count; }
    }

    // Premium price of the next queue slot: 5 for each slot already owned.
    public int QueueSlotCost
    {
        get { return 5 * _queueSlots; }
    }

    public void BuyQueueSlot(SVButtonCallDelegate button)
    {
        string currency = InventoryHelper.HardCurrency;
        int cost = QueueSlotCost;
        InventoryHelper.ConfirmCurrencyDeduction(currency, cost, InventoryHelper.Currency, "Workshop_QueueSlot", delegate
        {
            if (InventoryHelper.Currency.Remove(currency, cost, "Workshop_QueueSlot"))
            {
                _queueSlots++;
                SVGameManager.RequestSaveUserBlob();
            }
        });
    }

    // Offers to finish the running job at once; once it is finished, then runs.
    public void PopGenericFastFinishDialog(System.Action then)
    {
        FastFinish fastFinish = GetComponent<FastFinish>();
        if (fastFinish == null)
        {
            fastFinish = gameObject.AddComponent<FastFinish>();
        }
        string id = GetId();
        fastFinish.OnFastFinish = delegate(int remaining, int total, int cost)
        {
            CraftingManager.Instance.FastFinishJob(id);
            if (then != null)
            {
                then();
            }
        };
        fastFinish.ShowFastFinishPrompt(fastFinish.PromptPrefab);
    }

    // The player's tap opens the workshop's crafting dialog.
    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!(gesture is SVTapEvent))
        {
            return false;
        }
        OpenDialog();
        SVUIManager.Instance.OpenCustomDialog<CraftingDialog>().Setup(this);
        return true;
    }

    public bool IsDialogOpen
    {
        get { return _dialogOpen; }
    }

    public void OpenDialog()
    {
        _dialogOpen = true;
    }

    public void DismissDialog()
    {
        _dialogOpen = false;
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("level", _level);
        blob.Add("slots", _queueSlots);
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        _level = membersAndValues.GetOrDefault("level", 0);
        _queueSlots = Mathf.Max(1, membersAndValues.GetOrDefault("slots", 1));
    }
}
