using System;
using System.Collections.Generic;
using UnityEngine;

// A chat with one other player (or one world/family chat entry): who they are and the lines said.
public class ChatMsgData
{
    public ulong otherId;
    public string name = string.Empty;
    public string icon = string.Empty;
    public int level;
    public int unreadNum;
    public int face;
    public int vip;
    public int sex;
    public string birthday = string.Empty;
    public string skillLevel = string.Empty;
    public string allyName = string.Empty;
    public DateTime date = SVTime.Epoch;
    public GameObject chatItem;
    public List<ChatMsgContent> msgs = new List<ChatMsgContent>();
    public Action<ChatMsgData> AddMsgCall;

    // The head picture of the other player, from the face id.
    public Icon _icon
    {
        get { return IconManager.getIconById(face); }
    }

    public void ZeroUnReadNum()
    {
        if (unreadNum == 0)
        {
            return;
        }
        unreadNum = 0;
        if (ChatManager.Instance != null)
        {
            ChatManager.Instance.UpdateUnReadNum();
        }
    }
}
