/*
 * Carries override values for a ruin and copies them onto the existing ruin record with the same
 * id; unknown ids are ignored. The ruin type arrives as an enum and is kept as its name. The cost
 * lists arrive as key-value arrays that the base class flattens to text. Override turns both back
 * into typed values.
 */
using System.Reflection;
using UnityEngine;

public class ProtoRuinOverride : ProtoOverride
{
    public string id = string.Empty;
	public int numHeroSlots;
	public int blobLoadLimit;
	public int buildAmount;
	public string buildItem = string.Empty;
	public int constructionAccelerationCashCost;
	public string constructionLoot = string.Empty;
    public int constructionSteps;
    public int constructionTimeSeconds;
	public int entryCostAmount1;
	public int entryCostAmount2;
	public int entryCostAmount3;
	public string entryCostItem1 = string.Empty;
	public string entryCostItem2 = string.Empty;
	public string entryCostItem3 = string.Empty;
	public int fastFinishCost;
	public int groupLimit;
	public string groupName = string.Empty;
	public string icon = string.Empty;
	public int levelUnlock;
	public string lootTableId = string.Empty;
	public int marketCategory;
	public string marketIcon = string.Empty;
	public int marketPriority;
	public int maxInstances;
	public string panTarget = string.Empty;
	public string prefab = string.Empty;
	/// <summary>
	/// InitWithEntryList flattens this into "&lt;itemId,amount&gt;" pieces, e.g.
	/// "&lt;wood,5&gt;&lt;stone,3&gt;".
	/// </summary>
	public string purchaseCosts = string.Empty;
	/// <summary>
	/// Name of a RuinType member, set by HandleCustomType and parsed back in Override without
	/// regard to case.
	/// </summary>
	public string ruinType = string.Empty;
	public int sellPrice;
	public bool showInMarket;
	public bool suppressAvailabilityAlert;
	public int timeRequiredForCompletionSeconds;
	public string upgradeCosts = string.Empty;
	public string visual = string.Empty;
    public string visualUI = string.Empty;

	/// <summary>
	/// Only RuinType entries are handled here. Other unrecognised member types are dropped instead
	/// of being assigned directly.
	/// </summary>
	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        if (entry.mValue != null)
        {
            if(entry.mType == typeof(RuinType))
            {
				ruinType = entry.mValue.ToString ();
            }
        }
    }

	public override void Override(){
		ProtoRuin targetTuin = SVProtoDatabase.GetDataByTypeAndId<ProtoRuin> (id);

		if (targetTuin != null) {
			targetTuin.id = id;
			targetTuin.numHeroSlots = numHeroSlots;
			targetTuin.blobLoadLimit = blobLoadLimit;
			targetTuin.buildAmount = buildAmount;
			targetTuin.buildItem = buildItem;
			targetTuin.constructionAccelerationCashCost = constructionAccelerationCashCost;
			targetTuin.constructionLoot = constructionLoot;
			targetTuin.constructionSteps = constructionSteps;
			targetTuin.constructionTimeSeconds = constructionTimeSeconds;
			targetTuin.entryCostAmount1 = entryCostAmount1;
			targetTuin.entryCostAmount2 = entryCostAmount2;
			targetTuin.entryCostAmount3 = entryCostAmount3;
			targetTuin.entryCostItem1 = entryCostItem1;
			targetTuin.entryCostItem2 = entryCostItem2;
			targetTuin.entryCostItem3 = entryCostItem3;
			targetTuin.fastFinishCost = fastFinishCost;
			targetTuin.groupLimit = groupLimit;
			targetTuin.groupName = groupName;
			targetTuin.icon = icon;
			targetTuin.levelUnlock = levelUnlock;
			targetTuin.lootTableId = lootTableId;
			targetTuin.marketCategory = marketCategory;
			targetTuin.marketIcon = marketIcon;
			targetTuin.marketPriority = marketPriority;
			targetTuin.maxInstances = maxInstances;
			targetTuin.panTarget = panTarget;
			targetTuin.prefab = prefab;
			// An empty cost string becomes an empty array, not null.
			targetTuin.purchaseCosts = CreatePairArray (purchaseCosts);
			// ruinType must hold a RuinType member name here, or Enum.Parse throws and the fields
			// after this line are left as they were.
			targetTuin.ruinType = this.CreateEnum<RuinType> (ruinType);
			targetTuin.sellPrice = sellPrice;
			targetTuin.showInMarket = showInMarket;
			targetTuin.suppressAvailabilityAlert = suppressAvailabilityAlert;
			targetTuin.timeRequiredForCompletionSeconds = timeRequiredForCompletionSeconds;
			// Upgrade costs use the same "<id,amount>" layout as purchase costs.
			targetTuin.upgradeCosts = CreatePairArray (upgradeCosts);
			targetTuin.visual = visual;
			targetTuin.visualUI = visualUI;
		}
	}
}
