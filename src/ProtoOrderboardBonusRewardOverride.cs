using System;
using System.Globalization;

// Override form of an orderboard bonus reward: "<rewardId,rewardAmount,chance>".
public class ProtoOrderboardBonusRewardOverride : ProtoOverride
{
    public string rewardId = string.Empty;
    public int rewardAmount;
    public float chance;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] parts = str.Split(',');
        if (parts.Length != 3)
        {
            return;
        }
        rewardId = parts[0].Substring(1);
        rewardAmount = Convert.ToInt32(parts[1], CultureInfo.InvariantCulture);
        chance = Convert.ToSingle(parts[2], CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2}>", rewardId, rewardAmount, chance);
    }
}
