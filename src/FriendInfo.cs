using System;
using System.Collections.Generic;

// A player as the game server describes them (friend lists, search, visits, chat partners).
public class FriendInfo : IComparable<FriendInfo>
{
    public string id = "0";
    public string name = string.Empty;
    public int level;
    public int vip;
    public int face;
    public int faceType;
    public string faceName = string.Empty;
    public int sex;
    public bool isNpc;
    public bool online;
    public bool canSteal;
    public int status;
    public int shopstatus;
    public uint cid;
    public uint eid;
    public string iconName = string.Empty;

    public FriendInfo()
    {
    }

    public FriendInfo(Dictionary<string, object> dict)
    {
        id = dict.GetOrDefault("id", id);
        name = dict.GetOrDefault("name", name);
        level = dict.GetOrDefault("level", 0);
        vip = dict.GetOrDefault("vip", 0);
        face = dict.GetOrDefault("face", 0);
        faceType = dict.GetOrDefault("faceType", 0);
        faceName = dict.GetOrDefault("faceName", faceName);
        sex = dict.GetOrDefault("sex", 0);
        isNpc = dict.GetOrDefault("isNpc", false);
        online = dict.GetOrDefault("online", false);
        status = dict.GetOrDefault("status", 0);
        shopstatus = dict.GetOrDefault("shopStatus", 0);
        cid = dict.GetOrDefault("cid", 0u);
        eid = dict.GetOrDefault("eid", 0u);
    }

    public ulong Uid
    {
        get
        {
            ulong uid;
            ulong.TryParse(id, out uid);
            return uid;
        }
    }

    public Icon _icon
    {
        get { return IconManager.getIconById(face); }
    }

    // The farm NPC "强哥" (id 0) that every player can visit.
    public static FriendInfo GetNPCInfo()
    {
        FriendInfo npc;
        if (Haoyou.friendInfoDic != null && Haoyou.friendInfoDic.TryGetValue("0", out npc))
        {
            return npc;
        }
        npc = new FriendInfo();
        npc.id = "0";
        npc.name = "强哥";
        npc.level = 99;
        npc.vip = 3;
        npc.isNpc = true;
        npc.shopstatus = 1;
        return npc;
    }

    public void FromChatMsgData(ChatMsgData cmd)
    {
        id = cmd.otherId.ToString();
        name = cmd.name;
        iconName = cmd.icon;
        level = cmd.level;
        face = cmd.face;
        vip = cmd.vip;
        faceType = 0;
        isNpc = false;
    }

    // Friend list order: online players first, then by level, then by VIP level.
    public int CompareTo(FriendInfo other)
    {
        if (other == null)
        {
            return 1;
        }
        if (online != other.online)
        {
            return online ? 1 : -1;
        }
        return level != other.level ? level.CompareTo(other.level) : vip.CompareTo(other.vip);
    }
}
