// One crafting order: what is made, how many, from what, and when it is done.
using System.Collections.Generic;

public class CraftingJob
{
    public string WorkshopId;
    public string RewardName;
    public int RewardCount;
    public Dictionary<string, int> Recipe = new Dictionary<string, int>();
    public int DurationSeconds;
    public long StartTime;
    public int AccelerationCost;

    public long EndTime
    {
        get { return StartTime + DurationSeconds; }
    }

    public bool IsDone
    {
        get { return StartTime > 0 && SVTime.CurrentUnix() >= EndTime; }
    }

    public BlobSaveDictionary ToBlob()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("workshop", WorkshopId);
        blob.Add("item", RewardName);
        blob.Add("count", RewardCount);
        blob.Add("seconds", DurationSeconds);
        blob.Add("start", StartTime);
        blob.Add("cost", AccelerationCost);
        return blob;
    }

    public static CraftingJob FromBlob(Dictionary<string, object> data)
    {
        CraftingJob job = new CraftingJob();
        job.WorkshopId = data.GetOrDefault("workshop", string.Empty);
        job.RewardName = data.GetOrDefault("item", string.Empty);
        job.RewardCount = data.GetOrDefault("count", 0);
        job.DurationSeconds = data.GetOrDefault("seconds", 0);
        job.StartTime = data.GetOrDefault("start", 0L);
        job.AccelerationCost = data.GetOrDefault("cost", 0);
        return job;
    }
}
