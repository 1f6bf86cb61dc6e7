using System.Collections.Generic;

// An event-points boost bought from the event merchant: adds its percent to every event point earned
// for its duration from the start time. Saved with the event merchant's data.
public class Boost
{
    public ProtoBoost Data;
    public long StartTime;

    public Boost(ProtoBoost data, long startTime)
    {
        Data = data;
        StartTime = startTime;
    }

    public bool IsActive()
    {
        return Data != null && GetRemainingDuration() > 0f;
    }

    public float GetRemainingDuration()
    {
        return Data == null ? 0f : System.Math.Max(0f, SVTime.SecondsUntil(StartTime + Data.duration));
    }

    // Points with the boost's percent added.
    public int Apply(int points)
    {
        if (!IsActive())
        {
            return points;
        }
        return points + points * Data.amount / 100;
    }

    public void GetBlobDataToSave(BlobSaveDictionary blob)
    {
        blob["boostId"] = Data.id;
        blob["boostStart"] = StartTime;
    }

    public static Boost RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        string id = membersAndValues.GetOrDefault("boostId", string.Empty);
        ProtoBoost data = string.IsNullOrEmpty(id) ? null : SVProtoDatabase.GetDataByTypeAndId<ProtoBoost>(id);
        if (data == null)
        {
            return null;
        }
        Boost boost = new Boost(data, membersAndValues.GetOrDefault("boostStart", 0L));
        return boost.IsActive() ? boost : null;
    }

    // Whether a boost of this type was ever bought (the first one is bought without confirming).
    public static bool HasActivatedType(string typeID)
    {
        return InventoryHelper.GetFlag("BoostActivated_" + typeID) == 1;
    }

    public static void SetActivatedType(string typeID)
    {
        InventoryHelper.SetFlag("BoostActivated_" + typeID, 1);
    }

    // The boosts sold for an event (their typeID is the event's id), cheapest first.
    public static List<ProtoBoost> GetAllBoostsByType(string typeID)
    {
        List<ProtoBoost> boosts = new List<ProtoBoost>();
        foreach (ProtoBoost boost in SVProtoDatabase.GetDataByType<ProtoBoost>().Values)
        {
            if (boost.typeID == typeID)
            {
                boosts.Add(boost);
            }
        }
        boosts.Sort((a, b) => a.GetPrice().CompareTo(b.GetPrice()));
        return boosts;
    }
}
