/*
 * Overrides an existing ProtoMill found by id. HandleCustomType handles only ProtoExpression
 * entries, matching buyableExpression, limitedTimeExpression and visibleExpression by member name.
 * It stores each one as the ToString text of a ProtoExpressionOverride. Override rebuilds those
 * three as new ProtoExpression objects from that text and copies the other fields straight across,
 * converting purchaseCosts and upgradeCosts with CreatePairArray.
 */
using System.Reflection;

public class ProtoMillOverride : ProtoOverride
{
	public bool allowKeyBuyout;

	public int blobLoadLimit;

	public int buildAmount;

	public string buildItem = string.Empty;

	/// <summary>
	/// Expression kept as text between HandleCustomType and Override; limitedTimeExpression and
	/// visibleExpression work the same way.
	/// </summary>
	public string buyableExpression = string.Empty;

	public string collectSound = string.Empty;

	public int constructionAccelerationCashCost;

	public int constructionSteps;

	public int constructionTimeSeconds;

	public string constructionLoot = string.Empty;

	public int costAmount;

	public string costType = string.Empty;

	public string description = string.Empty;

	public int fastFinishCost;

	public int groupLimit;

	public string groupName = string.Empty;

	public int growthTimeSeconds;

	public int harvestGrowthRate;

	public string icon = string.Empty;

	public string id = string.Empty;

	public int itemCap;

	public int levelUnlock;

	public string limitedTimeExpression = string.Empty;

	public string lootItem = string.Empty;

	public string lootTableId = string.Empty;

	public int marketCategory;

	public string marketIcon = string.Empty;

	public int marketPriority;

	public int maxInstances;

	public string name = string.Empty;

	public string onTapToolCompleteSound = string.Empty;

	public string onTapToolInteractSound = string.Empty;

	public string prefab = string.Empty;

	public string purchaseCosts = string.Empty;

	public int sellPrice;

	public bool showInMarket;

	public bool suppressAvailabilityAlert;

	public string upgradeCosts = string.Empty;

	public string visibleExpression = string.Empty;

	public string visual = string.Empty;

	public string visualUI = string.Empty;

	public int waitTime;

	/// <summary>
	/// An entry with no value returns at once and leaves the text field at its current value, empty
	/// by default. Expression entries with other names, and entries of any other type, are ignored.
	/// </summary>
	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
	{
		if (entry.mValue == null)
		{
			return;
		}
		if (entry.mType == typeof(ProtoExpression))
		{
			if (entry.mName == "buyableExpression")
			{
				this.buyableExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			else if (entry.mName == "limitedTimeExpression")
			{
				this.limitedTimeExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			else if (entry.mName == "visibleExpression")
			{
				this.visibleExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
		}
	}

	/// <summary>
	/// Nothing happens when no mill has this id. Otherwise each listed field is overwritten, so
	/// unset strings become empty text and unset numbers or flags become 0 or false.
	/// </summary>
	public override void Override()
	{
		ProtoMill mill = SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(this.id);
		if (mill != null)
		{
			mill.id = this.id;
			mill.allowKeyBuyout = this.allowKeyBuyout;
			mill.blobLoadLimit = this.blobLoadLimit;
			mill.buildAmount = this.buildAmount;
			mill.buildItem = this.buildItem;
			// A fresh ProtoExpression replaces the old one, and only its rpnStream is set, from
			// parsing the stored text. Even when the stored text is empty, the mill still gets a
			// new ProtoExpression object.
			mill.buyableExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride = ProtoExpressionOverride.create(this.buyableExpression);
			mill.buyableExpression.rpnStream = protoExpressionOverride.rpnStream;
			mill.collectSound = this.collectSound;
			mill.constructionAccelerationCashCost = this.constructionAccelerationCashCost;
			mill.constructionLoot = this.constructionLoot;
			mill.constructionSteps = this.constructionSteps;
			mill.constructionTimeSeconds = this.constructionTimeSeconds;
			mill.costAmount = this.costAmount;
			mill.costType = this.costType;
			mill.description = this.description;
			mill.fastFinishCost = this.fastFinishCost;
			mill.groupLimit = this.groupLimit;
			mill.groupName = this.groupName;
			mill.growthTimeSeconds = this.growthTimeSeconds;
			mill.harvestGrowthRate = this.harvestGrowthRate;
			mill.icon = this.icon;
			mill.itemCap = this.itemCap;
			mill.levelUnlock = this.levelUnlock;
			// limitedTimeExpression goes through the same rebuild, independently of the other two
			// expressions.
			mill.limitedTimeExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride2 = ProtoExpressionOverride.create(this.limitedTimeExpression);
			mill.limitedTimeExpression.rpnStream = protoExpressionOverride2.rpnStream;
			mill.lootItem = this.lootItem;
			mill.lootTableId = this.lootTableId;
			mill.marketCategory = this.marketCategory;
			mill.marketIcon = this.marketIcon;
			mill.marketPriority = this.marketPriority;
			mill.maxInstances = this.maxInstances;
			mill.name = this.name;
			mill.onTapToolCompleteSound = this.onTapToolCompleteSound;
			mill.onTapToolInteractSound = this.onTapToolInteractSound;
			mill.prefab = this.prefab;
			// Cost lists are text here and are converted by CreatePairArray when assigned.
			mill.purchaseCosts = CreatePairArray(this.purchaseCosts);
			mill.sellPrice = this.sellPrice;
			mill.showInMarket = this.showInMarket;
			mill.suppressAvailabilityAlert = this.suppressAvailabilityAlert;
			mill.upgradeCosts = CreatePairArray(this.upgradeCosts);
			mill.visibleExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride3 = ProtoExpressionOverride.create(this.visibleExpression);
			mill.visibleExpression.rpnStream = protoExpressionOverride3.rpnStream;
			mill.visual = this.visual;
			mill.visualUI = this.visualUI;
			mill.waitTime = this.waitTime;
		}
	}
}
