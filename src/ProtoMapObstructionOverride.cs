/// <summary>
/// Replaces the x and y coordinate lists of an existing ProtoMapObstruction, each parsed separately
/// by CreateIntArrayWithString; nothing happens for unknown ids.
/// </summary>
public class ProtoMapObstructionOverride : ProtoOverride
{
	public string id = string.Empty;

	public string xcoords = string.Empty;

	public string ycoords = string.Empty;

	public override void Override()
	{
		ProtoMapObstruction data = SVProtoDatabase.GetDataByTypeAndId<ProtoMapObstruction>(this.id);
		if (data != null)
		{
			data.id = this.id;
			data.xcoords = ProtoOverride.CreateIntArrayWithString(this.xcoords);
			data.ycoords = ProtoOverride.CreateIntArrayWithString(this.ycoords);
		}
	}
}
