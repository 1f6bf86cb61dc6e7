using System;
using LTNet;

// One chat message as sent on the socket (world chat) or packed in a private message ("|"-separated, text last).
public class ChatMsg : IData
{
    public const string SPLIT_CH = "|";

    public ulong srcUserId;
    public ulong dstUserId;
    public uint cid;
    public uint eid;
    public int type;
    public int srcLevel;
    public int srcFace;
    public int vip;
    public int sex;
    public int charmValue;
    public string srcName = string.Empty;
    public string srcIcon = string.Empty;
    public string msg = string.Empty;
    public string birthday = string.Empty;
    public string city = string.Empty;
    public string constellation = string.Empty;
    public string signature = string.Empty;
    public string skillLevel = string.Empty;
    public DateTime date = SVTime.Epoch;

    public void Serialize(DataStream writer)
    {
        writer.WriteUInt64(srcUserId);
        writer.WriteUInt64(dstUserId);
        writer.WriteUInt32(cid);
        writer.WriteUInt32(eid);
        writer.WriteByte((byte)type);
        writer.WriteInt32(srcLevel);
        writer.WriteInt32(srcFace);
        writer.WriteInt32(vip);
        writer.WriteByte((byte)sex);
        writer.WriteInt32(charmValue);
        writer.WriteString16(srcName);
        writer.WriteString16(srcIcon);
        writer.WriteString16(msg);
        writer.WriteString16(birthday);
        writer.WriteString16(city);
        writer.WriteString16(constellation);
        writer.WriteString16(signature);
        writer.WriteString16(skillLevel);
        writer.WriteInt64(UnixSeconds(date));
    }

    public void Deserialize(DataStream reader)
    {
        srcUserId = reader.ReadUInt64();
        dstUserId = reader.ReadUInt64();
        cid = reader.ReadUInt32();
        eid = reader.ReadUInt32();
        type = reader.ReadByte();
        srcLevel = reader.ReadInt32();
        srcFace = reader.ReadInt32();
        vip = reader.ReadInt32();
        sex = reader.ReadByte();
        charmValue = reader.ReadInt32();
        srcName = reader.ReadString16();
        srcIcon = reader.ReadString16();
        msg = reader.ReadString16();
        birthday = reader.ReadString16();
        city = reader.ReadString16();
        constellation = reader.ReadString16();
        signature = reader.ReadString16();
        skillLevel = reader.ReadString16();
        date = SVTime.Epoch.AddSeconds(reader.ReadInt64());
    }

    private static long UnixSeconds(DateTime d)
    {
        return d <= SVTime.Epoch ? 0 : (long)(d - SVTime.Epoch).TotalSeconds;
    }

    // {src}|{dst}|{cid}|{eid}|{type}|{level}|{face}|{vip}|{name}|{icon}|{msg}
    public override string ToString()
    {
        return srcUserId + SPLIT_CH + dstUserId + SPLIT_CH + cid + SPLIT_CH + eid + SPLIT_CH + type + SPLIT_CH
            + srcLevel + SPLIT_CH + srcFace + SPLIT_CH + vip + SPLIT_CH
            + (srcName ?? string.Empty).Replace(SPLIT_CH, " ") + SPLIT_CH + (srcIcon ?? string.Empty).Replace(SPLIT_CH, " ") + SPLIT_CH + msg;
    }

    public static ChatMsg Parse(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        string[] s = str.Split(SPLIT_CH[0]);
        if (s.Length < 11)
        {
            return null;
        }
        ChatMsg chat = new ChatMsg();
        if (!ulong.TryParse(s[0], out chat.srcUserId) || !ulong.TryParse(s[1], out chat.dstUserId)
            || !uint.TryParse(s[2], out chat.cid) || !uint.TryParse(s[3], out chat.eid) || !int.TryParse(s[4], out chat.type)
            || !int.TryParse(s[5], out chat.srcLevel) || !int.TryParse(s[6], out chat.srcFace) || !int.TryParse(s[7], out chat.vip))
        {
            return null;
        }
        chat.srcName = s[8];
        chat.srcIcon = s[9];
        chat.msg = string.Join(SPLIT_CH, s, 10, s.Length - 10);
        chat.date = SVTime.getServerTime();
        return chat;
    }
}
