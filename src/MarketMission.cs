using System;
using System.Collections.Generic;

// An achievement mission of the market (config missionDatas>0>missionData) with its three stars,
// and the player's progress on it (kept by MarketMissionManager).
public class MarketMission
{
    public int id;
    // the game event that advances it (see MarketMissionManager)
    public int missionType;
    // the same, as the mission log reads it
    public int type
    {
        get { return missionType; }
    }

    // for shop missions the shop category, otherwise -1
    public int target = -1;
    public string icon;
    // the count needed for star 1, 2 and 3
    public int[] misstionNum = new int[3];
    public List<MainTaskReward> missionReward = new List<MainTaskReward>();
    public UserIconEarn userIconEarn;

    // stars collected (0..3) and progress
    public int level;
    public int missonCompleteNum;
    public bool isCollect0;
    public bool isCollect1;
    public bool isCollect2;

    // true when the next star is reached and not collected yet
    public bool AbleEarn
    {
        get { return level < 3 && missonCompleteNum >= misstionNum[level]; }
    }

    public static MarketMission LoadMission(XMLNode node)
    {
        MarketMission mission = new MarketMission();
        mission.id = Convert.ToInt32(node.GetValue("@id"));
        mission.missionType = Convert.ToInt32(node.GetValue("@type"));
        string target = node.GetValue("@target");
        if (!string.IsNullOrEmpty(target))
        {
            mission.target = Convert.ToInt32(target);
        }
        mission.icon = node.GetValue("@icon");
        string[] nums = node.GetValue("@num").Split(',');
        for (int i = 0; i < 3; i++)
        {
            mission.misstionNum[i] = Convert.ToInt32(nums[Math.Min(i, nums.Length - 1)]);
        }
        foreach (string reward in node.GetValue("@reward").Split('|'))
        {
            string[] item = reward.Split(',');
            mission.missionReward.Add(new MainTaskReward(item[0], Convert.ToInt32(item[1])));
        }
        string icon = node.GetValue("@userIcon");
        if (!string.IsNullOrEmpty(icon))
        {
            string[] parts = icon.Split(',');
            mission.userIconEarn = new UserIconEarn(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]));
        }
        else
        {
            mission.userIconEarn = new UserIconEarn(0, 0);
        }
        return mission;
    }
}
