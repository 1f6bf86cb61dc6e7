using System;
using System.Collections.Generic;

// Counts the market's achievement missions up on game events, tells how many missions of each tab
// can be collected, and saves the progress in the user blob.
// Mission types: 0 clean rubbish, 1-5 sell goods of that kind (good id / 1000), 6 restock, 7 log-in days,
// 8 burst, 9 star visit, 10 market level, 11 shelf upgrade, 12 reputation level, 13 income,
// 14-17 skill levels, 18 shop level (target = shop category), 19 paid purchase (MissionEnums.PaySuccess), 20 hot sale.
public class MarketMissionManager : IUserBlobCallbacks2
{
    public const int LogInType = 7;
    public const int ShopLevelType = 18;
    public const int HotSellType = 20;

    private static MarketMissionManager _instance;

    public static MarketMissionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MarketMissionManager();
                SVGameManager.Instance.RegisterComponentForUserBlob(_instance);
            }
            return _instance;
        }
    }

    private int lastLogInDay = -1;

    private static List<MarketMission> Missions
    {
        get { return MarketConfManager.instance != null ? MarketConfManager.instance.marketMisssionList : new List<MarketMission>(); }
    }

    // Adds num to every mission counting this event.
    public void OnMissionProcessChanged(int missionType, int num = 1)
    {
        foreach (MarketMission mission in Missions)
        {
            if (mission.missionType == missionType)
            {
                mission.missonCompleteNum = Math.Min(mission.missonCompleteNum + num, mission.misstionNum[2]);
            }
        }
    }

    public void OnMissionProcessChanged(MissionEnums missionType, int num = 1)
    {
        OnMissionProcessChanged((int)missionType, num);
    }

    // A shelf set to hot sale.
    public void OnMissionProcessChanged(TitlesType title, int num = 1)
    {
        if (title == TitlesType.热卖)
        {
            OnMissionProcessChanged(HotSellType, num);
        }
    }

    public void OnMissionSellGoods(int goodsKind, int num)
    {
        OnMissionProcessChanged(goodsKind, num);
    }

    public void OnMissionMarketLevelUp(int missionType, int level)
    {
        SetReached(missionType, -1, level);
    }

    public void OnMissionPriseChange(int missionType, int level)
    {
        SetReached(missionType, -1, level);
    }

    public void OnMissionSkillLevelUp(int missionType, int level)
    {
        SetReached(missionType, -1, level);
    }

    public void OnMissionShopsLevelUp(ShopCategory category, int level)
    {
        SetReached(ShopLevelType, (int)category, level);
    }

    // Counts one log-in per day.
    public void OnMissionLogInGame()
    {
        int today = (int)(SVTime.ServerTimeUnix() / 86400);
        if (today != lastLogInDay)
        {
            lastLogInDay = today;
            OnMissionProcessChanged(LogInType, 1);
        }
    }

    // Missions on a level keep the highest level reached.
    private void SetReached(int missionType, int target, int value)
    {
        foreach (MarketMission mission in Missions)
        {
            if (mission.missionType == missionType && (target < 0 || mission.target < 0 || mission.target == target))
            {
                mission.missonCompleteNum = Math.Max(mission.missonCompleteNum, Math.Min(value, mission.misstionNum[2]));
            }
        }
    }

    public int AchievementMissionAbleEarns()
    {
        int count = 0;
        foreach (MarketMission mission in Missions)
        {
            if (mission.AbleEarn)
            {
                count++;
            }
        }
        return count;
    }

    public int DailyMissionAbleEarns()
    {
        int count = 0;
        foreach (RandomMission mission in RandomMissionManager.instance.dailyMissionDatas)
        {
            if (mission.completeNum >= mission.targetNum)
            {
                count++;
            }
        }
        return count;
    }

    public int MainMissionAbleEarns()
    {
        int count = 0;
        foreach (int kind in MainMissionKinds())
        {
            if (MainMissionAbleEarn(kind))
            {
                count++;
            }
        }
        return count;
    }

    // The main-mission kind to show next: one whose current task can be collected, else the same kind.
    public int GetMainMissionToshow(int kind)
    {
        foreach (int other in MainMissionKinds())
        {
            if (MainMissionAbleEarn(other))
            {
                return other;
            }
        }
        return kind;
    }

    private static List<int> MainMissionKinds()
    {
        List<int> kinds = new List<int>();
        if (MarketConfManager.instance == null)
        {
            return kinds;
        }
        foreach (MainTask task in MarketConfManager.instance.mainTaskList)
        {
            if (!kinds.Contains(task.TaskKind))
            {
                kinds.Add(task.TaskKind);
            }
        }
        return kinds;
    }

    private static bool MainMissionAbleEarn(int kind)
    {
        if (MainTaskManager.instance == null)
        {
            return false;
        }
        MainTask task = MainTaskManager.instance.GetMissionById(kind, MainTaskManager.instance.GetCurMainMissionIdByKind(kind));
        return task != null && !MainTaskManager.instance.GetMainMissionsEarn(kind, task.Taskid) && task.ableEarn();
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        BlobSaveDictionary missions = new BlobSaveDictionary();
        foreach (MarketMission mission in Missions)
        {
            BlobSaveDictionary entry = new BlobSaveDictionary();
            entry.Add("level", mission.level);
            entry.Add("num", mission.missonCompleteNum);
            entry.Add("c0", mission.isCollect0 ? 1 : 0);
            entry.Add("c1", mission.isCollect1 ? 1 : 0);
            entry.Add("c2", mission.isCollect2 ? 1 : 0);
            missions.Add(mission.id.ToString(), entry);
        }
        blob.Add("missions", missions);
        blob.Add("loginDay", lastLogInDay);
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        if (dictionary == null)
        {
            return;
        }
        lastLogInDay = dictionary.GetOrDefault("loginDay", -1);
        Dictionary<string, object> missions = dictionary.GetDictionary("missions");
        if (missions == null)
        {
            return;
        }
        foreach (MarketMission mission in Missions)
        {
            Dictionary<string, object> entry = missions.GetDictionary(mission.id.ToString());
            if (entry == null)
            {
                continue;
            }
            mission.level = entry.GetOrDefault("level", 0);
            mission.missonCompleteNum = entry.GetOrDefault("num", 0);
            mission.isCollect0 = entry.GetOrDefault("c0", 0) == 1;
            mission.isCollect1 = entry.GetOrDefault("c1", 0) == 1;
            mission.isCollect2 = entry.GetOrDefault("c2", 0) == 1;
        }
    }
}
