using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// World chat lines and private chats with other players; private chats are kept in files under persistentDataPath/chat.
public class ChatManager
{
    public const int MAX_WORLD_CHAT_COUNT = 50;
    public static int CHAT_TYPE_NORMAL = 0;
    public static int CHAT_TYPE_RED_PACKET = 1;
    private const char SPLIT_CH = '|';

    private static ChatManager instance;

    public static ChatManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChatManager();
            }
            return instance;
        }
    }

    private readonly Dictionary<ulong, ChatMsgData> chatMsgDatas = new Dictionary<ulong, ChatMsgData>();
    private readonly List<ChatMsgData> worldMsgDatas = new List<ChatMsgData>();
    private readonly string dirPath;

    // Raised when a world chat line arrives; the argument tells whether it came from the server's cache.
    public Action<bool> GetWorldMsgCall;

    private ChatManager()
    {
        dirPath = Path.Combine(Application.persistentDataPath, "chat");
        Directory.CreateDirectory(dirPath);
        LoadAll();
    }

    public Dictionary<ulong, ChatMsgData> ChatMsgDatas
    {
        get { return chatMsgDatas; }
    }

    public List<ChatMsgData> WorldMsgDatas
    {
        get { return worldMsgDatas; }
    }

    public int UnReadNum
    {
        get
        {
            int n = 0;
            foreach (ChatMsgData cmd in chatMsgDatas.Values)
            {
                n += cmd.unreadNum;
            }
            return n;
        }
    }

    public void UpdateUnReadNum()
    {
        SVEngineNotifications.RaiseAlertManagerUpdate();
    }

    public ChatMsgData GetMsgData(ulong uid)
    {
        ChatMsgData cmd;
        return chatMsgDatas.TryGetValue(uid, out cmd) ? cmd : null;
    }

    public ChatMsgData CreateChatMsgData(FriendInfo fi)
    {
        ChatMsgData cmd = CreateChatMsgData(fi.Uid, fi.name, fi.iconName, fi.level, fi.face);
        cmd.vip = fi.vip;
        SaveChat(cmd);
        return cmd;
    }

    public ChatMsgData CreateChatMsgData(ulong uid, string name, string icon, int level, int face)
    {
        ChatMsgData cmd = new ChatMsgData();
        cmd.otherId = uid;
        cmd.name = name;
        cmd.icon = icon;
        cmd.level = level;
        cmd.face = face;
        chatMsgDatas[uid] = cmd;
        UpdateUnReadNum();
        return cmd;
    }

    // Sends a private chat to its receiver through the server and keeps it in the local chat.
    public void SendPrivateChat(ChatMsg chat)
    {
        AlnoLor.FmRequest.Send(NetProtocols.PRIVATE_MESSAGE, "lbw", chat.dstUserId, FmMessage.MSG_TYPE_CHAT, chat.ToString());
        AddChat(chat);
    }

    public void SendPrivate(bool online, ChatMsg chat)
    {
        if (online)
        {
            SendPrivateChat(chat);
        }
        else
        {
            AddChat(chat);
        }
    }

    // One line of a chat: an emoticon line shows as its icon.
    static ChatMsgContent Content(ChatMsg chat, string time)
    {
        ChatMsgContent cmc = new ChatMsgContent();
        cmc.srcUserId = chat.srcUserId;
        cmc.type = chat.type;
        cmc.content = chat.msg;
        if (cmc.content.Contains("[表情]") && !string.IsNullOrEmpty(chat.srcIcon))
        {
            cmc.content = "[表情]#" + chat.srcIcon;
        }
        cmc.time = time;
        return cmc;
    }

    // Adds a private chat line (sent or received) to the chat with the other player.
    public void AddChat(ChatMsg chat)
    {
        ulong otherId;
        if (chat.srcUserId == SocialNet.UserID)
        {
            otherId = chat.dstUserId;
        }
        else if (chat.dstUserId == SocialNet.UserID)
        {
            otherId = chat.srcUserId;
        }
        else
        {
            return;
        }

        ChatMsgData cmd = GetMsgData(otherId);
        if (cmd == null)
        {
            bool fromOther = chat.srcUserId == otherId;
            cmd = CreateChatMsgData(otherId, fromOther ? chat.srcName : string.Empty, fromOther ? chat.srcIcon : string.Empty, fromOther ? chat.srcLevel : 0, fromOther ? chat.srcFace : 0);
            cmd.vip = fromOther ? chat.vip : 0;
        }

        ChatMsgContent cmc = Content(chat, SVTime.getServerTime().ToString("yyyy-MM-dd HH:mm"));
        cmd.msgs.Add(cmc);
        cmd.date = SVTime.getServerTime();
        if (cmc.srcUserId != SocialNet.UserID)
        {
            cmd.unreadNum++;
            UpdateUnReadNum();
        }
        SaveChat(cmd);

        if (cmd.AddMsgCall != null)
        {
            cmd.AddMsgCall(cmd);
        }
    }

    // Adds a world chat line; notify raises GetWorldMsgCall, cacheMsg tells the listeners it is an old line.
    public void AddWorldChat(ChatMsg chat, bool notify, bool cacheMsg)
    {
        ChatMsgData cmd = new ChatMsgData();
        cmd.otherId = chat.srcUserId;
        cmd.name = chat.srcName;
        cmd.icon = chat.srcIcon;
        cmd.level = chat.srcLevel;
        cmd.face = chat.srcFace;
        cmd.vip = chat.vip;
        cmd.sex = chat.sex;
        cmd.birthday = chat.birthday;
        cmd.skillLevel = chat.skillLevel;
        cmd.date = chat.date;

        ChatMsgContent cmc = Content(chat, chat.date.ToString("HH:mm"));
        cmd.msgs.Add(cmc);

        if (worldMsgDatas.Count >= MAX_WORLD_CHAT_COUNT)
        {
            worldMsgDatas.RemoveAt(0);
        }
        worldMsgDatas.Add(cmd);

        if (notify && GetWorldMsgCall != null)
        {
            GetWorldMsgCall(cacheMsg);
        }
    }

    public void ClearChatData()
    {
        worldMsgDatas.Clear();
    }

    public void SaveChat(ChatMsgData cmd)
    {
        List<string> parts = new List<string>
        {
            cmd.otherId.ToString(), Clean(cmd.name), Clean(cmd.icon), cmd.level.ToString(), cmd.unreadNum.ToString(),
            cmd.face.ToString(), cmd.vip.ToString()
        };
        foreach (ChatMsgContent c in cmd.msgs)
        {
            parts.Add(c.srcUserId.ToString());
            parts.Add(c.type.ToString());
            parts.Add(Clean(c.time));
            parts.Add(Clean(c.content));
            parts.Add(c.redPacketOpen.ToString());
        }
        File.WriteAllText(Path.Combine(dirPath, cmd.otherId.ToString()), string.Join(SPLIT_CH.ToString(), parts));
    }

    private static string Clean(string s)
    {
        return (s ?? string.Empty).Replace(SPLIT_CH, ' ');
    }

    private void LoadAll()
    {
        foreach (string file in Directory.GetFiles(dirPath))
        {
            string[] d = File.ReadAllText(file).Split(SPLIT_CH);
            ChatMsgData cmd = new ChatMsgData();
            if (d.Length < 7 || !ulong.TryParse(d[0], out cmd.otherId) || !int.TryParse(d[3], out cmd.level)
                || !int.TryParse(d[4], out cmd.unreadNum) || !int.TryParse(d[5], out cmd.face) || !int.TryParse(d[6], out cmd.vip))
            {
                continue;
            }
            cmd.name = d[1];
            cmd.icon = d[2];
            for (int i = 7; i + 5 <= d.Length; i += 5)
            {
                ChatMsgContent c = new ChatMsgContent();
                if (!ulong.TryParse(d[i], out c.srcUserId) || !int.TryParse(d[i + 1], out c.type) || !int.TryParse(d[i + 4], out c.redPacketOpen))
                {
                    continue;
                }
                c.time = d[i + 2];
                c.content = d[i + 3];
                cmd.msgs.Add(c);
            }
            chatMsgDatas[cmd.otherId] = cmd;
        }
    }
}
