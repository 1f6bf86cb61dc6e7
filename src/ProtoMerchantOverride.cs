/*
 * Overrides a ProtoMerchant found by id, including its four gating expressions and its offer,
 * order and source lists. HandleCustomType converts expression entries to text through
 * ProtoExpressionOverride. It turns each of the three array entries into override elements and
 * appends their ToString texts to offers, orders or sources. Override reads that text back,
 * rebuilding expressions with ProtoExpressionOverride.create and element arrays with
 * CreateClassArrayWithString, then copies everything onto the merchant. Nothing is created when
 * the id is unknown.
 */
using System.Reflection;

public class ProtoMerchantOverride : ProtoOverride
{
	public int activeSeconds;

	public int blobLoadLimit;

	public int buildAmount;

	public string buildItem = string.Empty;

	/// <summary>
	/// Holds an expression as text between HandleCustomType and Override; limitedTimeExpression,
	/// openExpression and visibleExpression work the same way.
	/// </summary>
	public string buyableExpression = string.Empty;

	public int canDismissLevel;

	public bool checkCraftingAbility;

	public int constructionAccelerationCashCost;

	public int constructionSteps;

	public int constructionTimeSeconds;

	public string constructionLoot = string.Empty;

	public string description = string.Empty;

	public float goldBonusMultiplier;

	public int groupLimit;

	public string groupName = string.Empty;

	public string icon = string.Empty;

	public string id = string.Empty;

	public int levelUnlock;

	public string limitedTimeExpression = string.Empty;

	public int marketCategory;

	public string marketIcon = string.Empty;

	public int marketPriority;

	public int maxInstances;

	public int maxOffers;

	public int minOffers;

	public string name = string.Empty;

	/// <summary>
	/// Concatenated text of all offers, appended to by HandleCustomType and parsed by Override;
	/// orders and sources work the same way.
	/// </summary>
	public string offers = string.Empty;

	public int offerWaitSeconds;

	public string openExpression = string.Empty;

	public string orders = string.Empty;

	public string prefab = string.Empty;

	public string purchaseCosts = string.Empty;

	public int sellPrice;

	public bool showInMarket;

	public string sources = string.Empty;

	public bool suppressAvailabilityAlert;

	public string upgradeCosts = string.Empty;

	public string visibleExpression = string.Empty;

	public int waitSeconds;

	public float xpBonusMultiplier;

	/// <summary>
	/// Working arrays of override elements built in HandleCustomType; Override reads only the
	/// strings, not these arrays.
	/// </summary>
	protected ProtoMerchantOfferOverride[] offersArr;

	protected ProtoMerchantOrderOverride[] ordersArr;

	protected ProtoMerchantSourceOverride[] sourcesArr;

	/// <summary>
	/// Returns early for an entry with no value, so a null expression or array leaves the matching
	/// text field at its current value, which is empty by default. Expressions are matched by
	/// member name, and an expression entry with any other name is ignored. Array entries are
	/// matched by element type and need a non-empty sub-entry list.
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
				// create turns the stored expression into an override object. Its ToString text is
				// what Override later passes back to create to rebuild the rpnStream.
				this.buyableExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			else if (entry.mName == "limitedTimeExpression")
			{
				this.limitedTimeExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			else if (entry.mName == "openExpression")
			{
				this.openExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			else if (entry.mName == "visibleExpression")
			{
				this.visibleExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
		}
		else if (entry.mType == typeof(ProtoMerchantOffer[]))
		{
			if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
			{
				// Sized only on first use, so a later call loops over the first entry's count;
				// each call appends to offers rather than replacing it.
				if (this.offersArr == null)
				{
					this.offersArr = new ProtoMerchantOfferOverride[entry.mSubEntryList.Count];
				}
				for (int i = 0; i < this.offersArr.Length; i++)
				{
					// Each sub-entry's own member list describes one offer. With two sub-entries,
					// offers becomes their two texts joined end to end.
					this.offersArr[i] = ProtoOverride.Create<ProtoMerchantOffer, ProtoMerchantOfferOverride>(entry.mSubEntryList[i].mSubEntryList);
					this.offers += this.offersArr[i].ToString();
				}
			}
		}
		else if (entry.mType == typeof(ProtoMerchantOrder[]))
		{
			if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
			{
				if (this.ordersArr == null)
				{
					this.ordersArr = new ProtoMerchantOrderOverride[entry.mSubEntryList.Count];
				}
				for (int j = 0; j < this.ordersArr.Length; j++)
				{
					this.ordersArr[j] = ProtoOverride.Create<ProtoMerchantOrder, ProtoMerchantOrderOverride>(entry.mSubEntryList[j].mSubEntryList);
					this.orders += this.ordersArr[j].ToString();
				}
			}
		}
		else if (entry.mType == typeof(ProtoMerchantSource[]))
		{
			if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
			{
				if (this.sourcesArr == null)
				{
					this.sourcesArr = new ProtoMerchantSourceOverride[entry.mSubEntryList.Count];
				}
				for (int k = 0; k < this.sourcesArr.Length; k++)
				{
					this.sourcesArr[k] = ProtoOverride.Create<ProtoMerchantSource, ProtoMerchantSourceOverride>(entry.mSubEntryList[k].mSubEntryList);
					this.sources += this.sourcesArr[k].ToString();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when no merchant has this id. Otherwise every listed field is overwritten, so
	/// unset strings become empty text and unset numbers become 0.
	/// </summary>
	public override void Override()
	{
		ProtoMerchant merchant = SVProtoDatabase.GetDataByTypeAndId<ProtoMerchant>(this.id);
		if (merchant != null)
		{
			merchant.id = this.id;
			merchant.activeSeconds = this.activeSeconds;
			merchant.blobLoadLimit = this.blobLoadLimit;
			merchant.buildAmount = this.buildAmount;
			merchant.buildItem = this.buildItem;
			// Each expression is replaced by a fresh ProtoExpression, and only its rpnStream is
			// set here, from parsing the stored text. Any other state on the old expression object
			// is dropped.
			merchant.buyableExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride = ProtoExpressionOverride.create(this.buyableExpression);
			merchant.buyableExpression.rpnStream = protoExpressionOverride.rpnStream;
			merchant.canDismissLevel = this.canDismissLevel;
			merchant.checkCraftingAbility = this.checkCraftingAbility;
			merchant.constructionAccelerationCashCost = this.constructionAccelerationCashCost;
			merchant.constructionLoot = this.constructionLoot;
			merchant.constructionSteps = this.constructionSteps;
			merchant.constructionTimeSeconds = this.constructionTimeSeconds;
			merchant.description = this.description;
			merchant.goldBonusMultiplier = this.goldBonusMultiplier;
			merchant.groupLimit = this.groupLimit;
			merchant.groupName = this.groupName;
			merchant.icon = this.icon;
			merchant.levelUnlock = this.levelUnlock;
			merchant.limitedTimeExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride2 = ProtoExpressionOverride.create(this.limitedTimeExpression);
			merchant.limitedTimeExpression.rpnStream = protoExpressionOverride2.rpnStream;
			merchant.marketCategory = this.marketCategory;
			merchant.marketIcon = this.marketIcon;
			merchant.marketPriority = this.marketPriority;
			merchant.maxInstances = this.maxInstances;
			merchant.maxOffers = this.maxOffers;
			merchant.minOffers = this.minOffers;
			merchant.name = this.name;
			// A null parse result leaves the merchant's offers untouched. When the counts match,
			// the existing offer objects are updated in place and keep any field not copied below;
			// otherwise a new array of fresh offers replaces them. For example, 4 existing and 4
			// parsed offers reuse the same 4 objects, while 4 existing and 5 parsed give a new
			// 5-element array.
			ProtoMerchantOfferOverride[] offersArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoMerchantOfferOverride>(this.offers);
			if (offersArrTemp != null)
			{
				if (merchant.offers == null || merchant.offers.Length != offersArrTemp.Length)
				{
					merchant.offers = new ProtoMerchantOffer[offersArrTemp.Length];
					for (int m = 0; m < offersArrTemp.Length; m++)
					{
						merchant.offers[m] = new ProtoMerchantOffer();
					}
				}
				for (int i = 0; i < offersArrTemp.Length; i++)
				{
					merchant.offers[i].id = offersArrTemp[i].id;
					merchant.offers[i].minLevel = offersArrTemp[i].minLevel;
					merchant.offers[i].maxLevel = offersArrTemp[i].maxLevel;
					merchant.offers[i].maxSlots = offersArrTemp[i].maxSlots;
					merchant.offers[i].chances = offersArrTemp[i].chances;
					merchant.offers[i].bonus = offersArrTemp[i].bonus;
					merchant.offers[i].basePrice = offersArrTemp[i].basePrice;
					merchant.offers[i].bestTime = offersArrTemp[i].bestTime;
					merchant.offers[i].xp = offersArrTemp[i].xp;
				}
			}
			merchant.offerWaitSeconds = this.offerWaitSeconds;
			merchant.openExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride3 = ProtoExpressionOverride.create(this.openExpression);
			merchant.openExpression.rpnStream = protoExpressionOverride3.rpnStream;
			// Orders follow the same null, reuse and reallocate rules as offers. Each order's
			// offers value is assigned exactly as it comes from the parsed element.
			ProtoMerchantOrderOverride[] ordersArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoMerchantOrderOverride>(this.orders);
			if (ordersArrTemp != null)
			{
				if (merchant.orders == null || merchant.orders.Length != ordersArrTemp.Length)
				{
					merchant.orders = new ProtoMerchantOrder[ordersArrTemp.Length];
					for (int m = 0; m < ordersArrTemp.Length; m++)
					{
						merchant.orders[m] = new ProtoMerchantOrder();
					}
				}
				for (int j = 0; j < ordersArrTemp.Length; j++)
				{
					merchant.orders[j].id = ordersArrTemp[j].id;
					merchant.orders[j].lootTableId = ordersArrTemp[j].lootTableId;
					merchant.orders[j].maxLevel = ordersArrTemp[j].maxLevel;
					merchant.orders[j].merchantId = ordersArrTemp[j].merchantId;
					merchant.orders[j].minLevel = ordersArrTemp[j].minLevel;
					merchant.orders[j].offers = ordersArrTemp[j].offers;
				}
			}
			merchant.prefab = this.prefab;
			// purchaseCosts and upgradeCosts are text here and are converted by CreatePairArray
			// when assigned.
			merchant.purchaseCosts = CreatePairArray(this.purchaseCosts);
			merchant.sellPrice = this.sellPrice;
			merchant.showInMarket = this.showInMarket;
			// Sources follow the same null, reuse and reallocate rules as offers and orders.
			ProtoMerchantSourceOverride[] sourcesArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoMerchantSourceOverride>(this.sources);
			if (sourcesArrTemp != null)
			{
				if (merchant.sources == null || merchant.sources.Length != sourcesArrTemp.Length)
				{
					merchant.sources = new ProtoMerchantSource[sourcesArrTemp.Length];
					for (int m = 0; m < sourcesArrTemp.Length; m++)
					{
						merchant.sources[m] = new ProtoMerchantSource();
					}
				}
				for (int k = 0; k < sourcesArrTemp.Length; k++)
				{
					merchant.sources[k].points = sourcesArrTemp[k].points;
					merchant.sources[k].minPoints = sourcesArrTemp[k].minPoints;
					merchant.sources[k].pointMultiplier = sourcesArrTemp[k].pointMultiplier;
					merchant.sources[k].maxPoints = sourcesArrTemp[k].maxPoints;
					merchant.sources[k].chance = sourcesArrTemp[k].chance;
					merchant.sources[k].itemId = sourcesArrTemp[k].itemId;
					merchant.sources[k].maxSlots = sourcesArrTemp[k].maxSlots;
					merchant.sources[k].merchantId = sourcesArrTemp[k].merchantId;
					merchant.sources[k].pikeSpecialChance = sourcesArrTemp[k].pikeSpecialChance;
				}
			}
			merchant.suppressAvailabilityAlert = this.suppressAvailabilityAlert;
			merchant.upgradeCosts = CreatePairArray(this.upgradeCosts);
			// visibleExpression is rebuilt like the other three, so all four expressions are new
			// objects after every run.
			merchant.visibleExpression = new ProtoExpression();
			ProtoExpressionOverride protoExpressionOverride4 = ProtoExpressionOverride.create(this.visibleExpression);
			merchant.visibleExpression.rpnStream = protoExpressionOverride4.rpnStream;
			merchant.waitSeconds = this.waitSeconds;
			merchant.xpBonusMultiplier = this.xpBonusMultiplier;
		}
	}
}
