/// <summary>
/// Copies zone layout settings onto the ProtoMapZone stored under id, first creating and
/// registering a blank zone if the lookup returns null.
/// </summary>
public class ProtoMapZoneOverride : ProtoOverride
{
	public string content = string.Empty;

	public string id = string.Empty;

	public bool isActive;

	public bool isEverything;

	public string sceneFileName = string.Empty;

	public string sceneRootNode = string.Empty;

	public int tilesX;

	public int tilesY;

	public int xTileOrigin;

	public int yTileOrigin;

	public override void Override()
	{
		ProtoMapZone protoData = SVProtoDatabase.GetDataByTypeAndId<ProtoMapZone>(this.id);
		if (protoData == null)
		{
			protoData = new ProtoMapZone();
			SVProtoDatabase.instance.datas[this.id] = protoData;
		}
		protoData.id = this.id;
		// content is text here and is turned into the zone's value by CreateDic_String_Bytes. The
		// remaining fields are copied directly and unconditionally.
		protoData.content = CreateDic_String_Bytes(this.content);
		protoData.isActive = this.isActive;
		protoData.isEverything = this.isEverything;
		protoData.sceneFileName = this.sceneFileName;
		protoData.sceneRootNode = this.sceneRootNode;
		protoData.tilesX = this.tilesX;
		protoData.tilesY = this.tilesY;
		protoData.xTileOrigin = this.xTileOrigin;
		protoData.yTileOrigin = this.yTileOrigin;
	}
}
