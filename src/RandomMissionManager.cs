using System;
using System.Collections.Generic;

// Today's random market missions: a new list each day, a new mission in place of each collected one,
// progress saved in the user blob. The callers count progress on the missions themselves.
public class RandomMissionManager : IUserBlobCallbacks2
{
    public const int DailyCount = 3;

    private static RandomMissionManager _instance;

    public static RandomMissionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RandomMissionManager();
                SVGameManager.Instance.RegisterComponentForUserBlob(_instance);
            }
            return _instance;
        }
    }

    public List<RandomMission> dailyMissionDatas = new List<RandomMission>();

    // the day (China time) the list was made for
    private int missionDay = -1;

    private static int Today
    {
        get { return (int)((SVTime.ServerTimeUnix() + 8 * 3600) / 86400); }
    }

    // Makes today's list when the day has changed.
    public void InitDailyMissionsList()
    {
        if (missionDay == Today && dailyMissionDatas.Count > 0)
        {
            return;
        }
        missionDay = Today;
        dailyMissionDatas.Clear();
        for (int i = 0; i < DailyCount; i++)
        {
            if (GetRandommision() == null)
            {
                break;
            }
        }
        SVGameManager.RequestSaveUserBlob();
    }

    // Adds one more mission of a kind not in today's list and returns it (null when no kind is left).
    public RandomMission GetRandommision()
    {
        List<int> kinds = new List<int>();
        foreach (RandomMissionType type in Enum.GetValues(typeof(RandomMissionType)))
        {
            int kind = (int)type;
            if (kinds.Contains(kind) || dailyMissionDatas.Exists(v => v.missionType == kind))
            {
                continue;
            }
            if (type == RandomMissionType.售出物品 && (MarketConfManager.instance == null || MarketConfManager.instance.markeGoods.Count == 0))
            {
                continue;
            }
            if (type == RandomMissionType.邀请明星 && (MarketConfManager.instance == null || MarketConfManager.instance.marketStarNpcs.Count == 0))
            {
                continue;
            }
            kinds.Add(kind);
        }
        if (kinds.Count == 0)
        {
            return null;
        }
        RandomMission mission = new RandomMission();
        mission.missionType = kinds[UnityEngine.Random.Range(0, kinds.Count)];
        mission.rewardgrade = UnityEngine.Random.Range(1, 4);
        mission.targetNum = TargetFor((RandomMissionType)mission.missionType, mission.rewardgrade);
        if (mission.missionType == (int)RandomMissionType.售出物品)
        {
            List<MarketGoodConf> goods = MarketConfManager.instance.markeGoods.FindAll(v => v.categoryRate > 0);   // goods that shelves sell
            mission.missionName = goods[UnityEngine.Random.Range(0, goods.Count)].id.ToString();
        }
        else if (mission.missionType == (int)RandomMissionType.邀请明星)
        {
            List<int> stars = new List<int>(MarketConfManager.instance.marketStarNpcs.Keys);
            mission.missionName = stars[UnityEngine.Random.Range(0, stars.Count)].ToString();
        }
        dailyMissionDatas.Add(mission);
        return mission;
    }

    private static int TargetFor(RandomMissionType type, int grade)
    {
        switch (type)
        {
            case RandomMissionType.进货物品: return 10 * grade;
            case RandomMissionType.售出物品: return 5 * grade;
            case RandomMissionType.清理垃圾: return 3 * grade;
            case RandomMissionType.商业街获得金币: return 2 * grade;
            case RandomMissionType.住宅获得好评: return 20 * grade;
            case RandomMissionType.获得销售额: return 500 * grade;
            case RandomMissionType.举办双十一:
            case RandomMissionType.设置热卖: return grade;
            default: return 1;
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        BlobSaveList list = new BlobSaveList();
        foreach (RandomMission mission in dailyMissionDatas)
        {
            BlobSaveDictionary entry = new BlobSaveDictionary();
            entry.Add("type", mission.missionType);
            entry.Add("name", mission.missionName);
            entry.Add("target", mission.targetNum);
            entry.Add("complete", mission.completeNum);
            entry.Add("grade", mission.rewardgrade);
            list.Add(entry);
        }
        blob.Add("day", missionDay);
        blob.Add("missions", list);
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        if (dictionary == null)
        {
            return;
        }
        missionDay = dictionary.GetOrDefault("day", -1);
        dailyMissionDatas.Clear();
        List<Dictionary<string, object>> list = dictionary.GetList("missions");
        if (list == null)
        {
            return;
        }
        foreach (Dictionary<string, object> entry in list)
        {
            RandomMission mission = new RandomMission();
            mission.missionType = entry.GetOrDefault("type", 0);
            mission.missionName = entry.GetOrDefault("name", string.Empty);
            mission.targetNum = entry.GetOrDefault("target", 1);
            mission.completeNum = entry.GetOrDefault("complete", 0);
            mission.rewardgrade = entry.GetOrDefault("grade", 1);
            dailyMissionDatas.Add(mission);
        }
    }
}
