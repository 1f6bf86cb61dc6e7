/*
 * Overrides the fixed, random and hero drop lists of an existing ProtoLootTable. HandleCustomType
 * turns a member entry holding one of the three loot arrays into override elements. It then
 * appends each element's ToString text to the matching string field. Override parses those strings
 * back with CreateClassArrayWithString and copies each element onto the table, so the strings are
 * what carry drop data from one method to the other.
 */
using System.Reflection;

public class ProtoLootTableOverride : ProtoOverride
{
	/// <summary>
	/// Concatenated text of the fixed drops. It starts empty, and each HandleCustomType pass
	/// appends to it instead of replacing it.
	/// </summary>
	public string fixedDrops = string.Empty;

	public string heroDrops = string.Empty;

	public string id = string.Empty;

	public string randomDrops = string.Empty;

	/// <summary>
	/// Working arrays filled by HandleCustomType; Override reads only the strings built from them,
	/// never these arrays.
	/// </summary>
	protected ProtoFixedLootInfoOverride[] fixedDropArr;

	protected ProtoHeroLootInfoOverride[] heroDropArr;

	protected ProtoRandomLootInfoOverride[] randomDropsArr;

	/// <summary>
	/// Dispatches on the entry's declared array type. Each branch needs a non-empty sub-entry list,
	/// and each sub-entry's own list describes one element. Entries of any other type are ignored.
	/// </summary>
	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
	{
		if (entry.mType == typeof(ProtoFixedLootInfo[]))
		{
			if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
			{
				// The array is sized only when first needed, so a later call loops over the count
				// taken from the first entry.
				if (this.fixedDropArr == null)
				{
					this.fixedDropArr = new ProtoFixedLootInfoOverride[entry.mSubEntryList.Count];
				}
				for (int i = 0; i < this.fixedDropArr.Length; i++)
				{
					// Builds one element from the sub-entry's member list and appends its text.
					// With two sub-entries, fixedDrops ends up as their two texts joined end to
					// end.
					this.fixedDropArr[i] = ProtoOverride.Create<ProtoFixedLootInfo, ProtoFixedLootInfoOverride>(entry.mSubEntryList[i].mSubEntryList);
					this.fixedDrops += this.fixedDropArr[i].ToString();
				}
			}
		}
		else if (entry.mType == typeof(ProtoRandomLootInfo[]))
		{
			if (entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
			{
				if (this.randomDropsArr == null)
				{
					this.randomDropsArr = new ProtoRandomLootInfoOverride[entry.mSubEntryList.Count];
				}
				for (int j = 0; j < this.randomDropsArr.Length; j++)
				{
					this.randomDropsArr[j] = ProtoOverride.Create<ProtoRandomLootInfo, ProtoRandomLootInfoOverride>(entry.mSubEntryList[j].mSubEntryList);
					this.randomDrops += this.randomDropsArr[j].ToString();
				}
			}
		}
		else if (entry.mType == typeof(ProtoHeroLootInfo[]) && entry.mSubEntryList != null && entry.mSubEntryList.Count > 0)
		{
			if (this.heroDropArr == null)
			{
				this.heroDropArr = new ProtoHeroLootInfoOverride[entry.mSubEntryList.Count];
			}
			for (int k = 0; k < this.heroDropArr.Length; k++)
			{
				this.heroDropArr[k] = ProtoOverride.Create<ProtoHeroLootInfo, ProtoHeroLootInfoOverride>(entry.mSubEntryList[k].mSubEntryList);
				this.heroDrops += this.heroDropArr[k].ToString();
			}
		}
	}

	/// <summary>
	/// Does nothing when no table has this id. For each drop kind, a null parse result leaves that
	/// list on the table as it was.
	/// </summary>
	public override void Override()
	{
		ProtoLootTable lootTable = SVProtoDatabase.GetDataByTypeAndId<ProtoLootTable>(this.id);
		if (lootTable != null)
		{
			ProtoFixedLootInfoOverride[] fixedDropArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoFixedLootInfoOverride>(this.fixedDrops);
			if (fixedDropArrTemp != null)
			{
				// When the counts match, existing element objects are reused, so any field not
				// copied below keeps its old value. Otherwise a new array of fresh elements
				// replaces the list. For example, a table with 3 fixed drops and 2 parsed ones
				// gets a new 2-element array, while 3 parsed ones update the same 3 objects in
				// place.
				if (lootTable.fixedDrops == null || lootTable.fixedDrops.Length != fixedDropArrTemp.Length)
				{
					lootTable.fixedDrops = new ProtoFixedLootInfo[fixedDropArrTemp.Length];
					for (int i = 0; i < fixedDropArrTemp.Length; i++)
					{
						lootTable.fixedDrops[i] = new ProtoFixedLootInfo();
					}
				}
				for (int j = 0; j < fixedDropArrTemp.Length; j++)
				{
					lootTable.fixedDrops[j].item = fixedDropArrTemp[j].item;
					lootTable.fixedDrops[j].amount = fixedDropArrTemp[j].amount;
					lootTable.fixedDrops[j].dooberAmount = fixedDropArrTemp[j].dooberAmount;
					lootTable.fixedDrops[j].maxDoober = fixedDropArrTemp[j].maxDoober;
					lootTable.fixedDrops[j].amountExpression = fixedDropArrTemp[j].amountExpression;
					lootTable.fixedDrops[j].filterExpression = fixedDropArrTemp[j].filterExpression;
					lootTable.fixedDrops[j].showInUI = fixedDropArrTemp[j].showInUI;
				}
			}
			ProtoRandomLootInfoOverride[] randomDropsArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoRandomLootInfoOverride>(this.randomDrops);
			if (randomDropsArrTemp != null)
			{
				// Random drops follow the same reuse-or-reallocate rule, also copying dropRate and
				// xorGroup.
				if (lootTable.randomDrops == null || lootTable.randomDrops.Length != randomDropsArrTemp.Length)
				{
					lootTable.randomDrops = new ProtoRandomLootInfo[randomDropsArrTemp.Length];
					for (int k = 0; k < randomDropsArrTemp.Length; k++)
					{
						lootTable.randomDrops[k] = new ProtoRandomLootInfo();
					}
				}
				for (int l = 0; l < randomDropsArrTemp.Length; l++)
				{
					lootTable.randomDrops[l].item = randomDropsArrTemp[l].item;
					lootTable.randomDrops[l].amount = randomDropsArrTemp[l].amount;
					lootTable.randomDrops[l].dooberAmount = randomDropsArrTemp[l].dooberAmount;
					lootTable.randomDrops[l].maxDoober = randomDropsArrTemp[l].maxDoober;
					lootTable.randomDrops[l].dropRate = randomDropsArrTemp[l].dropRate;
					lootTable.randomDrops[l].xorGroup = randomDropsArrTemp[l].xorGroup;
				}
			}
			ProtoHeroLootInfoOverride[] heroDropArrTemp = ProtoOverride.CreateClassArrayWithString<ProtoHeroLootInfoOverride>(this.heroDrops);
			if (heroDropArrTemp != null)
			{
				// Hero drops follow the same rule, also copying hero, dropRate, addAmount and
				// firstTimeGuarantee.
				if (lootTable.heroDrops == null || lootTable.heroDrops.Length != heroDropArrTemp.Length)
				{
					lootTable.heroDrops = new ProtoHeroLootInfo[heroDropArrTemp.Length];
					for (int m = 0; m < heroDropArrTemp.Length; m++)
					{
						lootTable.heroDrops[m] = new ProtoHeroLootInfo();
					}
				}
				for (int n = 0; n < heroDropArrTemp.Length; n++)
				{
					lootTable.heroDrops[n].item = heroDropArrTemp[n].item;
					lootTable.heroDrops[n].amount = heroDropArrTemp[n].amount;
					lootTable.heroDrops[n].dooberAmount = heroDropArrTemp[n].dooberAmount;
					lootTable.heroDrops[n].maxDoober = heroDropArrTemp[n].maxDoober;
					lootTable.heroDrops[n].hero = heroDropArrTemp[n].hero;
					lootTable.heroDrops[n].dropRate = heroDropArrTemp[n].dropRate;
					lootTable.heroDrops[n].addAmount = heroDropArrTemp[n].addAmount;
					lootTable.heroDrops[n].firstTimeGuarantee = heroDropArrTemp[n].firstTimeGuarantee;
				}
			}
		}
	}
}
