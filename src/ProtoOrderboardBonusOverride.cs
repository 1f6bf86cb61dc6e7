/*
 * Carries override values for an order-board bonus, with its nested rewards flattened into one
 * string. While the fields are being filled, HandleCustomType turns each nested reward entry into
 * a reward override and appends its text to rewards. Override later splits that text back into
 * reward overrides and copies ids and amounts onto the record found by id. Ids that are not in the
 * database are left alone.
 */
using System.Reflection;
using UnityEngine;
public class ProtoOrderboardBonusOverride : ProtoOverride
{
    public string id = string.Empty;
	public int totalXP;
	public int numberofFills;
	public int buythroughCost;
	public int level;
    public string rewards = string.Empty;
    /// <summary>
    /// Allocated from the count of the first reward entry handled, then reused afterwards.
    /// </summary>
    private ProtoOrderboardBonusRewardOverride[] rewardsarr;
    protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        if (entry.mType == typeof(ProtoOrderboardBonusReward[]) && entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
        {
            if (rewardsarr == null)
            {
                rewardsarr = new ProtoOrderboardBonusRewardOverride[entry.mSubEntryList.Count];
            }
            for (int i = 0; i < rewardsarr.Length; i++)
            {
                // Each reward's own member entries sit one level deeper, in the sub-entry's own
                // sub-entry list.
                rewardsarr[i] = ProtoOverride.Create<ProtoOrderboardBonusReward, ProtoOrderboardBonusRewardOverride>(entry.mSubEntryList[i].mSubEntryList);
                rewards += rewardsarr[i].ToString();
            }
        }
    }

    public override void Override()
    {
        var targetOrderBoardBonus = SVProtoDatabase.GetDataByTypeAndId<ProtoOrderboardBonus>(id);
        if (targetOrderBoardBonus != null)
        {
            targetOrderBoardBonus.id = id;
            targetOrderBoardBonus.totalXP = totalXP;
            targetOrderBoardBonus.numberofFills = numberofFills;
            targetOrderBoardBonus.buythroughCost = buythroughCost;
            targetOrderBoardBonus.level = level;

            // This is null when rewards contains no '>', and then the record's rewards stay as
            // they were.
            ProtoOrderboardBonusRewardOverride[] createdRewards = ProtoOverride.CreateClassArrayWithString<ProtoOrderboardBonusRewardOverride>(rewards);
            if (createdRewards != null)
            {
                // A new array is built only when the count changes. Otherwise the existing reward
                // objects are updated in place, so their fields other than rewardId and
                // rewardAmount are kept.
                if (targetOrderBoardBonus.rewards == null || targetOrderBoardBonus.rewards.Length != createdRewards.Length)
                {
                    targetOrderBoardBonus.rewards = new ProtoOrderboardBonusReward[createdRewards.Length];
                    for (int i = 0; i < createdRewards.Length; i++)
                    {
                        targetOrderBoardBonus.rewards[i] = new ProtoOrderboardBonusReward();
                    }
                }
                for (int i = 0; i < createdRewards.Length; i++)
                {
                    targetOrderBoardBonus.rewards[i].rewardId = createdRewards[i].rewardId;
                    targetOrderBoardBonus.rewards[i].rewardAmount = createdRewards[i].rewardAmount;
                }

            }

        }
    }
}
