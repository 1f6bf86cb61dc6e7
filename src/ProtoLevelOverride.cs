/// <summary>
/// Copies level settings onto an existing ProtoLevel found by id; if the lookup returns null,
/// nothing is created or changed.
/// </summary>
public class ProtoLevelOverride : ProtoOverride
{
	public int boostCoinPriceMultiplier;

	public int coinsPerCrown;

	public int crateSize;

	public int desiredMins;

	public string id = string.Empty;

	public int level;

	public int marketItemLevelReveal;

	public int xpRequirement;

	public override void Override()
	{
		ProtoLevel protoData = SVProtoDatabase.GetDataByTypeAndId<ProtoLevel>(this.id);
		// All seven values plus id are overwritten together, so an override has to carry every
		// field and not just the ones that differ.
		if (protoData != null)
		{
			protoData.id = this.id;
			protoData.boostCoinPriceMultiplier = this.boostCoinPriceMultiplier;
			protoData.coinsPerCrown = this.coinsPerCrown;
			protoData.crateSize = this.crateSize;
			protoData.desiredMins = this.desiredMins;
			protoData.level = this.level;
			protoData.marketItemLevelReveal = this.marketItemLevelReveal;
			protoData.xpRequirement = this.xpRequirement;
		}
	}
}
