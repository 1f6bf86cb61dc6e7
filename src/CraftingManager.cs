// Runs the workshops' crafting: one job at a time per workshop, later ones wait; a finished job's items go to the inventory.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CraftingManager : LTComm.UnitySingleton<CraftingManager>, IUserBlobCallbacks2
{
    private readonly Dictionary<string, CraftingJob> _current = new Dictionary<string, CraftingJob>();
    private readonly Dictionary<string, List<CraftingJob>> _waiting = new Dictionary<string, List<CraftingJob>>();

    // An instance id "Workshop#2" belongs to the workshop "Workshop".
    public static string GetBaseId(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return id;
        }
        int mark = id.IndexOf('#');
        return mark < 0 ? id : id.Substring(0, mark);
    }

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
        DontDestroyOnLoad(gameObject);
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    private void Update()
    {
        foreach (string workshop in new List<string>(_current.Keys))
        {
            CraftingJob job = _current[workshop];
            if (job.IsDone)
            {
                FinishJob(workshop);
            }
        }
    }

    public CraftingJob GetJobByName(string workshopId)
    {
        CraftingJob job;
        return workshopId != null && _current.TryGetValue(workshopId, out job) ? job : null;
    }

    public List<CraftingJob> GetWaitingJobs(string workshopId)
    {
        List<CraftingJob> jobs;
        if (!_waiting.TryGetValue(workshopId ?? string.Empty, out jobs))
        {
            jobs = new List<CraftingJob>();
            _waiting[workshopId ?? string.Empty] = jobs;
        }
        return jobs;
    }

    public CraftingState GetState(string workshopId)
    {
        CraftingJob job = GetJobByName(workshopId);
        if (job == null)
        {
            return CraftingState.Ground;
        }
        return job.IsDone ? CraftingState.Done : CraftingState.Working;
    }

    // Takes the recipe (buying what is missing with premium currency) and starts or queues the job; false when it cannot be paid.
    public bool StartWork(string workshopId, Dictionary<string, int> recipe, int seconds, string itemName, int itemCount, int accelerationCost, Action onStarted)
    {
        if (recipe != null && recipe.Count > 0 && !InventoryHelper.DeductRequirements(recipe, InventoryHelper.Currency, "Crafting_" + itemName))
        {
            return false;
        }
        CraftingJob job = new CraftingJob();
        job.WorkshopId = workshopId;
        job.RewardName = itemName;
        job.RewardCount = itemCount;
        job.DurationSeconds = Mathf.Max(0, seconds);
        job.AccelerationCost = accelerationCost;
        if (recipe != null)
        {
            job.Recipe = new Dictionary<string, int>(recipe);
        }
        if (GetJobByName(workshopId) == null)
        {
            job.StartTime = SVTime.CurrentUnix();
            _current[workshopId] = job;
        }
        else
        {
            GetWaitingJobs(workshopId).Add(job);
        }
        SVGameManager.RequestSaveUserBlob();
        if (onStarted != null)
        {
            onStarted();
        }
        return true;
    }

    // Ends the running job now (the premium price is paid by the caller).
    public void FastFinishJob(string workshopId)
    {
        CraftingJob job = GetJobByName(workshopId);
        if (job != null)
        {
            job.StartTime = SVTime.CurrentUnix() - job.DurationSeconds;
            FinishJob(workshopId);
        }
    }

    private void FinishJob(string workshopId)
    {
        CraftingJob job = GetJobByName(workshopId);
        if (job == null)
        {
            return;
        }
        _current.Remove(workshopId);
        InventoryHelper.Currency.Add(job.RewardName, job.RewardCount, "Crafting_" + workshopId);
        List<CraftingJob> waiting = GetWaitingJobs(workshopId);
        if (waiting.Count > 0)
        {
            CraftingJob next = waiting[0];
            waiting.RemoveAt(0);
            next.StartTime = SVTime.CurrentUnix();
            _current[workshopId] = next;
        }
        SVGameManager.RequestSaveUserBlob();
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        BlobSaveList jobs = new BlobSaveList();
        foreach (CraftingJob job in _current.Values)
        {
            jobs.Add(job.ToBlob());
        }
        foreach (List<CraftingJob> waiting in _waiting.Values)
        {
            foreach (CraftingJob job in waiting)
            {
                jobs.Add(job.ToBlob());
            }
        }
        blob.Add("jobs", jobs);
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        _current.Clear();
        _waiting.Clear();
        object list;
        if (!membersAndValues.TryGetValue("jobs", out list) || !(list is System.Collections.IEnumerable))
        {
            return;
        }
        foreach (object entry in (System.Collections.IEnumerable)list)
        {
            Dictionary<string, object> data = entry as Dictionary<string, object>;
            if (data == null)
            {
                continue;
            }
            CraftingJob job = CraftingJob.FromBlob(data);
            if (job.StartTime > 0 && !_current.ContainsKey(job.WorkshopId))
            {
                _current[job.WorkshopId] = job;
            }
            else
            {
                GetWaitingJobs(job.WorkshopId).Add(job);
            }
        }
    }
}
