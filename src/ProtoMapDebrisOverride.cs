/// <summary>
/// Replaces the x and y coordinate lists of an existing ProtoMapDebris by parsing each text field
/// with CreateIntArrayWithString; unknown ids are left alone.
/// </summary>
public class ProtoMapDebrisOverride : ProtoOverride
{
	public string id = string.Empty;

	public string xcoords = string.Empty;

	public string ycoords = string.Empty;

	public override void Override()
	{
		ProtoMapDebris data = SVProtoDatabase.GetDataByTypeAndId<ProtoMapDebris>(this.id);
		if (data != null)
		{
			data.id = this.id;
			data.xcoords = ProtoOverride.CreateIntArrayWithString(this.xcoords);
			data.ycoords = ProtoOverride.CreateIntArrayWithString(this.ycoords);
		}
	}
}
