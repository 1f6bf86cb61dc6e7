using System;
using System.Collections.Generic;

// Rewards of a daily random mission of one kind and grade (config RandomMissionRewards>0>RandomMissionReward).
public class DailyRandomMissionReward
{
    public int kind;
    public int grade;
    public List<MainTaskReward> taskReward = new List<MainTaskReward>();

    public static DailyRandomMissionReward Load(XMLNode node)
    {
        DailyRandomMissionReward reward = new DailyRandomMissionReward();
        reward.kind = Convert.ToInt32(node.GetValue("@kind"));
        reward.grade = Convert.ToInt32(node.GetValue("@grade"));
        foreach (string item in node.GetValue("@reward").Split('|'))
        {
            string[] parts = item.Split(',');
            reward.taskReward.Add(new MainTaskReward(parts[0], Convert.ToInt32(parts[1])));
        }
        return reward;
    }
}
