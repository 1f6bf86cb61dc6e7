/*
 * Overrides the amount, drop rates, levels and item of an existing social daily bonus reward found
 * by id; unknown ids are ignored. HandleCustomType stores the category enum as its name, and
 * Override parses it back without regard to case.
 */
using System.Reflection;
public class ProtoSocialDailyBonusRewardOverride : ProtoOverride
{
    public string id = string.Empty;
	public string category = string.Empty;
	public int amount;
	public float dropRate;
	public string itemId = string.Empty;
	public int maxLevel;
	public int spinLevel;
	public float spinLevel1DropRate;
	public float spinLevel2DropRate;
	public float spinLevel3DropRate;
	public float spinLevel4DropRate;

	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        if (entry.mValue != null)
        {
            // Only the category enum needs custom handling. Other unrecognised member types are
            // dropped.
            if(entry.mType == typeof(SocialDailyBonusRewardType))
            {
				category = entry.mValue.ToString ();
            }
        }
    }

	public override void Override(){
		ProtoSocialDailyBonusReward socialDailyBonusReward = SVProtoDatabase.GetDataByTypeAndId<ProtoSocialDailyBonusReward> (id);
		if (socialDailyBonusReward != null) {
			socialDailyBonusReward.id = id;
			socialDailyBonusReward.amount = amount;
			// category must name a SocialDailyBonusRewardType member, or Enum.Parse throws after
			// the id and amount are already written.
			socialDailyBonusReward.category = this.CreateEnum<SocialDailyBonusRewardType> (category);
			socialDailyBonusReward.dropRate = dropRate;
			socialDailyBonusReward.itemId = itemId;
			socialDailyBonusReward.maxLevel = maxLevel;
			socialDailyBonusReward.spinLevel = spinLevel;
			socialDailyBonusReward.spinLevel1DropRate = spinLevel1DropRate;
			socialDailyBonusReward.spinLevel2DropRate = spinLevel2DropRate;
			socialDailyBonusReward.spinLevel3DropRate = spinLevel3DropRate;
			socialDailyBonusReward.spinLevel4DropRate = spinLevel4DropRate;
		}

	}
}
