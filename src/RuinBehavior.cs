// A prized-animal place on the farm: farm hands explore it for a while, then bring back loot and mastery points.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RuinBehavior : SVTouchBehavior, IUserBlobCallbacks2
{
    public GameObject[] FarmHand_Positions = new GameObject[0];
    public Vector2 PanOffset;
    public float CameraDistance = 10f;

    private long _explorationStart;
    private int _masteryPoints;
    private bool _faded;
    private readonly List<string> _heroes = new List<string>();

    private void Awake()
    {
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    // The player's tap opens the place's dialog (the entry items and farm hands to send, or the exploration's time).
    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!(gesture is SVTapEvent))
        {
            return false;
        }
        PrizedAnimalDialog dialog = SVUIManager.Instance.OpenCustomDialog<PrizedAnimalDialog>();
        if (dialog != null)
        {
            dialog.Setup(this);
        }
        return true;
    }

    public ProtoRuin ProtoData
    {
        get
        {
            SVDataScript data = GetComponent<SVDataScript>();
            string id = data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
            return SVProtoDatabase.GetDataByTypeAndId<ProtoRuin>(CraftingManager.GetBaseId(id));
        }
    }

    public FastFinish FastFinish
    {
        get
        {
            FastFinish fastFinish = GetComponent<FastFinish>();
            if (fastFinish == null)
            {
                fastFinish = gameObject.AddComponent<FastFinish>();
            }
            if (fastFinish.GetTime == null)
            {
                fastFinish.GetTime = delegate(out int duration, out long endTime)
                {
                    duration = ExplorationSeconds;
                    endTime = _explorationStart + ExplorationSeconds;
                };
                ProtoRuin proto = ProtoData;
                fastFinish.Setup("FastFinish_Exploring", InventoryHelper.HardCurrency, proto == null ? 0 : proto.fastFinishCost, null, null);
            }
            return fastFinish;
        }
    }

    private int ExplorationSeconds
    {
        get
        {
            ProtoRuin proto = ProtoData;
            return proto == null ? 0 : proto.timeRequiredForCompletionSeconds;
        }
    }

    public int NumHeroSlots
    {
        get
        {
            ProtoRuin proto = ProtoData;
            return proto == null ? 0 : proto.numHeroSlots;
        }
    }

    public int SecondsRemainingForExploration
    {
        get { return _explorationStart <= 0 ? 0 : Mathf.Max(0, (int)SVTime.SecondsUntil(_explorationStart + ExplorationSeconds)); }
    }

    public bool IsExploring
    {
        get { return _explorationStart > 0 && SecondsRemainingForExploration > 0; }
    }

    public bool ReadyToCollect()
    {
        return _explorationStart > 0 && SecondsRemainingForExploration <= 0;
    }

    public string GetTimeRemainingString()
    {
        return SVTime.SecondsAsFormattedString(SecondsRemainingForExploration, 2, "dhms%");
    }

    public Dictionary<string, int> GetEntryRequirements()
    {
        Dictionary<string, int> requirements = new Dictionary<string, int>();
        ProtoRuin proto = ProtoData;
        if (proto == null)
        {
            return requirements;
        }
        AddRequirement(requirements, proto.entryCostItem1, proto.entryCostAmount1);
        AddRequirement(requirements, proto.entryCostItem2, proto.entryCostAmount2);
        AddRequirement(requirements, proto.entryCostItem3, proto.entryCostAmount3);
        return requirements;
    }

    private static void AddRequirement(Dictionary<string, int> requirements, string item, int amount)
    {
        if (!string.IsNullOrEmpty(item) && amount > 0)
        {
            int have;
            requirements.TryGetValue(item, out have);
            requirements[item] = have + amount;
        }
    }

    // Sends the farm hands out and starts the exploration clock (the dialog has taken the entry items).
    public bool StartExploration(List<string> heroIDs)
    {
        if (IsExploring)
        {
            return false;
        }
        _heroes.Clear();
        if (heroIDs != null)
        {
            _heroes.AddRange(heroIDs);
        }
        _explorationStart = SVTime.CurrentUnix();
        SVGameManager.RequestSaveUserBlob();
        return true;
    }

    public void PerformFastFinish()
    {
        if (_explorationStart > 0)
        {
            _explorationStart = SVTime.CurrentUnix() - ExplorationSeconds;
            SVGameManager.RequestSaveUserBlob();
        }
    }

    // Hands out the loot of the finished exploration and adds its mastery points.
    public void StartDoobering()
    {
        if (!ReadyToCollect())
        {
            return;
        }
        foreach (KeyValuePair<string, int> reward in LootTableManager.Instance.RollDoobers(LootTableId, _heroes))
        {
            InventoryHelper.Currency.Add(reward.Key, reward.Value, "PrizedAnimal");
        }
        _masteryPoints += GetMasteryAddedAfterTend();
        _explorationStart = 0;
        _heroes.Clear();
        SVGameManager.RequestSaveUserBlob();
    }

    public int MasteryPoints
    {
        get { return _masteryPoints; }
    }

    public int MasteryLevel
    {
        get
        {
            ProtoMasteryLevel level = GetMasteryForPoints(_masteryPoints);
            return level == null ? 0 : level.masteryLevel;
        }
    }

    public string LootTableId
    {
        get
        {
            ProtoMasteryLevel level = GetMasteryForPoints(_masteryPoints);
            if (level != null && !string.IsNullOrEmpty(level.lootTableId))
            {
                return level.lootTableId;
            }
            ProtoRuin proto = ProtoData;
            return proto == null ? null : proto.lootTableId;
        }
    }

    private List<ProtoMasteryLevel> MasteryLevels()
    {
        ProtoRuin proto = ProtoData;
        List<ProtoMasteryLevel> levels = new List<ProtoMasteryLevel>(proto == null || proto.masteryLevels == null ? new ProtoMasteryLevel[0] : proto.masteryLevels);
        levels.Sort((a, b) => a.masteryPointsRequirement.CompareTo(b.masteryPointsRequirement));
        return levels;
    }

    // The highest mastery level reached with the points.
    public ProtoMasteryLevel GetMasteryForPoints(int points)
    {
        ProtoMasteryLevel reached = null;
        foreach (ProtoMasteryLevel level in MasteryLevels())
        {
            if (level.masteryPointsRequirement <= points)
            {
                reached = level;
            }
        }
        return reached ?? new ProtoMasteryLevel();
    }

    // Points between the current level's start and the next level; currentLevelStart is where the current level starts.
    public int GetMasteryPointsToNextLevel(int points, out int currentLevelStart)
    {
        currentLevelStart = GetMasteryForPoints(points).masteryPointsRequirement;
        foreach (ProtoMasteryLevel level in MasteryLevels())
        {
            if (level.masteryPointsRequirement > points)
            {
                return level.masteryPointsRequirement - currentLevelStart;
            }
        }
        return 0;
    }

    public float GetMasteryProgressToNextLevel(int points)
    {
        int start;
        int span = GetMasteryPointsToNextLevel(points, out start);
        return span <= 0 ? 1f : Mathf.Clamp01((points - start) / (float)span);
    }

    public int GetMasteryAddedAfterTend()
    {
        return 1 + _heroes.Count;
    }

    public bool ShouldLevelUpMasteryAfterTend()
    {
        return GetMasteryForPoints(_masteryPoints + GetMasteryAddedAfterTend()).masteryLevel > MasteryLevel;
    }

    public List<string> GetMasteryNextRewards()
    {
        List<string> ids = new List<string>();
        foreach (ProtoMasteryLevel level in MasteryLevels())
        {
            if (level.masteryLevel == MasteryLevel + 1 && !string.IsNullOrEmpty(level.lootTableId))
            {
                ids.AddRange(LootTableManager.Instance.PeekDoobers(level.lootTableId, _heroes).Keys);
            }
        }
        return ids;
    }

    public Dictionary<string, int> GetPotentialRewards()
    {
        return LootTableManager.Instance.PeekDoobers(LootTableId, _heroes);
    }

    // Bigger rewards first, then by item id.
    public int CompareReward(KeyValuePair<string, int> a, KeyValuePair<string, int> b)
    {
        int byAmount = b.Value.CompareTo(a.Value);
        return byAmount != 0 ? byAmount : string.CompareOrdinal(a.Key, b.Key);
    }

    public bool IsFaded
    {
        get { return _faded; }
    }

    public void SetFader(bool faded)
    {
        _faded = faded;
    }

    public IEnumerable<string> GetCoveredLandExpansions()
    {
        SVObstruction obstruction = GetComponent<SVObstruction>();
        LandExpansionManager manager = LandExpansionManager.Instance;
        if (manager == null)
        {
            return new string[0];
        }
        return manager.CoveredLandExpansions(transform.position, obstruction == null ? 1 : obstruction.sizeX, obstruction == null ? 1 : obstruction.sizeZ);
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("start", _explorationStart);
        blob.Add("mastery", _masteryPoints);
        blob.Add("heroes", new BlobSaveList(_heroes.GetEnumerator()));
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        _explorationStart = membersAndValues.GetOrDefault("start", 0L);
        _masteryPoints = membersAndValues.GetOrDefault("mastery", 0);
        _heroes.Clear();
        object heroes;
        if (membersAndValues.TryGetValue("heroes", out heroes) && heroes is System.Collections.IEnumerable)
        {
            foreach (object hero in (System.Collections.IEnumerable)heroes)
            {
                _heroes.Add(Convert.ToString(hero));
            }
        }
    }
}
