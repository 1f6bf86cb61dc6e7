using System.Collections.Generic;
using LTNet;

// A system message with awards, as read from the socket: id, kind, title, time and the awards (item -> amount).
public class MessageAwardInfo : IData
{
    public string id = string.Empty;
    public SysMsgType type;
    public string title = string.Empty;
    public long time;
    public Dictionary<string, object> awards = new Dictionary<string, object>();

    public void Serialize(DataStream writer)
    {
        writer.WriteString16(id);
        writer.WriteByte((byte)type);
        writer.WriteString16(title);
        writer.WriteInt64(time);
        writer.WriteByte((byte)awards.Count);
        foreach (KeyValuePair<string, object> kv in awards)
        {
            writer.WriteString16(kv.Key);
            writer.WriteInt32(System.Convert.ToInt32(kv.Value));
        }
    }

    public void Deserialize(DataStream reader)
    {
        id = reader.ReadString16();
        type = (SysMsgType)reader.ReadByte();
        title = reader.ReadString16();
        time = reader.ReadInt64();
        awards.Clear();
        int n = reader.ReadByte();
        for (int i = 0; i < n; i++)
        {
            string key = reader.ReadString16();
            awards[key] = reader.ReadInt32();
        }
    }
}
