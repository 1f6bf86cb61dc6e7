/*
 * Replaces the stored text of an existing ProtoLanguage with this override's data, encoded as
 * UTF-8 and then zlib-compressed; ids with no entry are skipped.
 */
using Ionic.Zlib;
using System.Text;

public class ProtoLanguageOverride : ProtoOverride
{
	public string data;

	public string filename;

	public string id = string.Empty;

	public override void Override()
	{
		ProtoLanguage protoData = SVProtoDatabase.GetDataByTypeAndId<ProtoLanguage>(this.id);
		if (protoData != null)
		{
			protoData.id = this.id;
			byte[] dataBytes = ZlibStream.CompressBuffer(Encoding.UTF8.GetBytes(this.data));
			protoData.data = dataBytes;
		}
	}
}
