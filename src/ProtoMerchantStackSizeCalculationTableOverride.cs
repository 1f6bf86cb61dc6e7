/// <summary>
/// Copies stack-size calculation values onto an existing ProtoMerchantStackSizeCalculationTable
/// with this id, leaving the database unchanged when none is found.
/// </summary>
public class ProtoMerchantStackSizeCalculationTableOverride : ProtoOverride
{
	public int difficulty;

	public string id = string.Empty;

	public int levelToMaxInc;

	public int levelToMinInc;

	public string merchantType = string.Empty;

	public int max;

	public float maxSizeInc;

	public float minSizeInc;

	public int startMaxSize;

	public int startMinSize;

	public override void Override()
	{
		ProtoMerchantStackSizeCalculationTable protoData = SVProtoDatabase.GetDataByTypeAndId<ProtoMerchantStackSizeCalculationTable>(this.id);
		// Every field, including the float increments and the merchantType text, is overwritten
		// together, so unset values become 0 or empty text on the table.
		if (protoData != null)
		{
			protoData.id = this.id;
			protoData.difficulty = this.difficulty;
			protoData.levelToMaxInc = this.levelToMaxInc;
			protoData.levelToMinInc = this.levelToMinInc;
			protoData.max = this.max;
			protoData.maxSizeInc = this.maxSizeInc;
			protoData.merchantType = this.merchantType;
			protoData.minSizeInc = this.minSizeInc;
			protoData.startMaxSize = this.startMaxSize;
			protoData.startMinSize = this.startMinSize;
		}
	}
}
