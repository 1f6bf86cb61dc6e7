/*
 * Overrides an existing ProtoMotd found by id. The card type travels as text: HandleCustomType
 * stores a MotdCardType entry's ToString name in cardType, and Override turns it back with
 * CreateEnum<MotdCardType>. variants is text parsed by CreateIntArrayWithString, and the other
 * fields copy straight across.
 */
using System.Reflection;

public class ProtoMotdOverride : ProtoOverride
{
	public int levelRequirement;

	public int cooldownSeconds;

	public int limitedTimeSeconds;

	public int autopopMaxViews;

	public int autopopCooldownSeconds;

	public string id = string.Empty;

	public string experimentName = string.Empty;

	public string variants = string.Empty;

	public string prefab = string.Empty;

	public string cardType = string.Empty;

	public string marketItemId = string.Empty;

	public string cardDataProtoId = string.Empty;

	public string flashSaleId = string.Empty;

	public string heroName = string.Empty;

	public string heroAnimation = string.Empty;

	protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
	{
		// Only a non-null MotdCardType entry is handled; any other entry is ignored.
		if (entry.mValue != null && entry.mType == typeof(MotdCardType))
		{
			this.cardType = entry.mValue.ToString();
		}
	}

	public override void Override()
	{
		ProtoMotd data = SVProtoDatabase.GetDataByTypeAndId<ProtoMotd>(this.id);
		// Unknown ids are skipped; for a message that is found, every listed field is overwritten,
		// so unset strings become empty and unset numbers 0.
		if (data != null)
		{
			data.id = this.id;
			data.experimentName = this.experimentName;
			data.variants = ProtoOverride.CreateIntArrayWithString(this.variants);
			data.levelRequirement = this.levelRequirement;
			data.prefab = this.prefab;
			data.cooldownSeconds = this.cooldownSeconds;
			data.limitedTimeSeconds = this.limitedTimeSeconds;
			data.cardType = this.CreateEnum<MotdCardType>(this.cardType);
			data.marketItemId = this.marketItemId;
			data.cardDataProtoId = this.cardDataProtoId;
			data.flashSaleId = this.flashSaleId;
			data.heroName = this.heroName;
			data.heroAnimation = this.heroAnimation;
			data.autopopMaxViews = this.autopopMaxViews;
			data.autopopCooldownSeconds = this.autopopCooldownSeconds;
		}
	}
}
