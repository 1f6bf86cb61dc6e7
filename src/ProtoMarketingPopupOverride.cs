/// <summary>
/// Sets the retry flag on an existing ProtoMarketingPopup with this id; nothing happens when no
/// popup has that id.
/// </summary>
public class ProtoMarketingPopupOverride : ProtoOverride
{
	public string id = string.Empty;

	public bool retry;

	public override void Override()
	{
		ProtoMarketingPopup protoData = SVProtoDatabase.GetDataByTypeAndId<ProtoMarketingPopup>(this.id);
		if (protoData != null)
		{
			protoData.id = this.id;
			protoData.retry = this.retry;
		}
	}
}
