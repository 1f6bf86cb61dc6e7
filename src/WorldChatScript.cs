using System.Collections.Generic;
using UnityEngine;

// The world chat page of the friends dialog: the lines of ChatManager's world chat, sending, and red packets.
public class WorldChatScript : MonoBehaviour
{
    public static WorldChatScript instance;

    public UITable grid;
    public GameObject chatItemPrefab;
    public GameObject ScrollableHitZone;
    public UIInput msgInput;
    public SVDialog selectRedPacketPrefab;

    private bool active;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        ChatManager.Instance.GetWorldMsgCall -= OnWorldMsg;
        if (instance == this)
        {
            instance = null;
        }
    }

    public bool IsWorldChatActive()
    {
        return active;
    }

    public void Select()
    {
        if (!active)
        {
            active = true;
            ChatManager.Instance.GetWorldMsgCall += OnWorldMsg;
            NewChatManager.Instance.TryEnterWorldChatRoom(true);
        }
        Rebuild();
    }

    public void Deselect()
    {
        active = false;
        ChatManager.Instance.GetWorldMsgCall -= OnWorldMsg;
    }

    // Joins the world chat room again and shows its lines afresh.
    public void ChangeChannel()
    {
        ChatManager.Instance.ClearChatData();
        Rebuild();
        NewChatManager.Instance.TryEnterWorldChatRoom(true);
    }

    public void Setup(string message)
    {
        msgInput.text = message;
    }

    public void OnSend()
    {
        string text = msgInput.text.Trim();
        msgInput.text = string.Empty;
        if (text == string.Empty)
        {
            return;
        }
        Send(NameManager.Instance.ReplaceDisallowStrs(text), ChatManager.CHAT_TYPE_NORMAL);
    }

    public static bool SOnRedPacket()
    {
        if (instance == null || instance.selectRedPacketPrefab == null)
        {
            return false;
        }
        GameObject go = SVUIManager.Instance.OpenDialog(instance.selectRedPacketPrefab);
        go.GetComponent<SelectRedPacketScript>().confirmCall = instance.OnRedPacketConfirm;
        return true;
    }

    private void OnRedPacketConfirm(int index)
    {
        int money = index == 1 ? 120 : (index == 2 ? 280 : 666);
        Send(money.ToString(), ChatManager.CHAT_TYPE_RED_PACKET);
    }

    private void Send(string text, int type)
    {
        if (!SocketManager.IsOnline())
        {
            ToasterHelper.ShowInfoToaster("联网失败");
            return;
        }
        ChatMsg chat = NewChatManager.Instance.playerChatMsg;
        chat.msg = text;
        chat.type = type;
        chat.srcIcon = string.Empty;
        chat.vip = PlayerPrefs.GetInt("LtVip", 0);
        chat.date = SVTime.getServerTime();
        new AlnoLor.FmChatRequest(chat).Send();
    }

    private void OnWorldMsg(bool cacheMsg)
    {
        List<ChatMsgData> lines = ChatManager.Instance.WorldMsgDatas;
        if (lines.Count > 0)
        {
            AddLine(lines[lines.Count - 1]);
            grid.repositionNow = true;
        }
    }

    private void Rebuild()
    {
        while (grid.transform.childCount > 0)
        {
            Transform child = grid.transform.GetChild(0);
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }
        foreach (ChatMsgData cmd in ChatManager.Instance.WorldMsgDatas)
        {
            AddLine(cmd);
        }
        grid.repositionNow = true;
    }

    private void AddLine(ChatMsgData cmd)
    {
        GameObject line = NGUITools.AddChild(grid.gameObject, chatItemPrefab);
        line.GetComponent<ChatItemScript>().Setup(cmd, 0, ScrollableHitZone);
    }
}
