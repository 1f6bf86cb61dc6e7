
/// <summary>
/// Accepts only items in the prototype database: "barn" takes barn items not shown in the silo, and
/// "silo" takes any silo item.
/// </summary>
public class FarmDooberTarget : SVDooberTarget
{
	protected override bool IsTargetForItem(string itemName)
	{
		ProtoInventoryItem dataByTypeAndId = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(itemName);
		return !(dataByTypeAndId == null) && ((this.id == "barn" && !dataByTypeAndId.showInSilo && dataByTypeAndId.showInBarn) || (this.id == "silo" && dataByTypeAndId.showInSilo));
	}
}
