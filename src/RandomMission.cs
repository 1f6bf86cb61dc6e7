// One of today's random market missions (kinds: RandomMissionType). missionName is the good id for
// "sell goods" and the star NPC id for "invite a star".
public class RandomMission
{
    public int missionType;
    public string missionName = string.Empty;
    public int targetNum;
    public int completeNum;
    // 1..3, picks the reward row (DailyRandomMissionReward.grade)
    public int rewardgrade = 1;

    public string missionIcon
    {
        get { return "dailyMission_" + missionType; }
    }

    public string MissionDesc
    {
        get
        {
            string format = LanguageConfManager.Instance != null
                ? LanguageConfManager.Instance.GetLanguageStrByKey("ZDailyMissionDesc_" + missionType) : string.Empty;
            if (string.IsNullOrEmpty(format))
            {
                format = ((RandomMissionType)missionType).ToString() + " {0}";
            }
            return string.Format(format, targetNum, TargetName);
        }
    }

    // What the mission names: the good or the star NPC.
    public string TargetName
    {
        get
        {
            if (MarketConfManager.instance == null || string.IsNullOrEmpty(missionName))
            {
                return string.Empty;
            }
            if (missionType == (int)RandomMissionType.售出物品)
            {
                MarketGoodConf good = MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(missionName));
                return good != null ? good.name : missionName;
            }
            if (missionType == (int)RandomMissionType.邀请明星)
            {
                MarketStarNpcConf star = MarketConfManager.instance.GetStarNpc(System.Convert.ToInt32(missionName));
                return star != null ? star.name : missionName;
            }
            return string.Empty;
        }
    }
}
