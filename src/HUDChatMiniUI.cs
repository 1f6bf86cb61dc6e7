/*
 * Shows the latest world and family chat lines as a list on the HUD and can launch a barrage for
 * new ones. Start subscribes to the chat managers' message callbacks and replays cached world
 * messages. Each callback takes the last entry of the message list, filters it, and clones the
 * hidden cell template. At most maxMsgQueue cells are kept. Visibility follows the market level
 * event and the chat-open flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using RalmeBex;
using LTComm;

/// <summary>
/// 主界面Mini版聊天UI挂载在HUD下
/// </summary>
public class HUDChatMiniUI : MonoBehaviour
{
    public HUDChatMiniUICell HUDChatMiniUICellPrefab;

    private List<ChatMsgData> worldMsgDatas;
    private List<ChatMsgData> familyMsgDatas;   

    public static HUDChatMiniUI instance;

    //刷新缓冲数据
    private bool isLoadCache = false;

    /// <summary>
    /// With 20, adding the 21st cell destroys the oldest one, so the list never holds more than 20
    /// cells.
    /// </summary>
    private const int maxMsgQueue = 20;

    public string formatWorldChat = "[00FFFF][世界][-][00FFFF][{0}][-] [FFAC00]{1}[-]";
    public string formatFamilyChat = "[00FFFF][家族][-][00FFFF][{0}][-] [FFAC00]{1}[-]";
    public string formatWorldChat_EnUS = "[00FFFF][World][-][00FFFF][{0}][-] [FFAC00]{1}[-]";
    public string formatFamilyChat_EnUS = "[00FFFF][Family][-][00FFFF][{0}][-] [FFAC00]{1}[-]";

    /// <summary>
    /// Holds cells in creation order with the oldest at the front, so trimming removes the oldest
    /// line.
    /// </summary>
    Queue<GameObject> msgQueue = new Queue<GameObject>();

	// Use this for initialization
	public void Awake () 
	{
        instance = this;

        // Unsubscribed in OnDestroy, so the event does not reach a destroyed panel.
        MarketNotifications.MarketPriseLevel += this.MarketPriseLevel;

        // On pads, the parent is moved to x = -183.
        if (SVUIManager.Instance != null && SVUIManager.Instance.isPad ())
        {
            Vector3 pos = this.transform.parent.localPosition;
            pos.x = -183f;
            this.transform.parent.localPosition = pos;
        }
    }
	
    void MarketPriseLevel(int priseLevel)
    {
        // The panel shows only when the level is at least 7 and chat is open. At level 6 it stays
        // hidden even with chat open.
        if (priseLevel >= 7&&MarketConst.ChatOpen)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    private void OnEnable ()
    {
        // If chat is closed, the object deactivates again as soon as it is enabled.
        if(MarketConst.ChatOpen)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
	// Use this for initialization
	void Start () 
	{
        NewChatManager.Instance.TryEnterWorldChatRoom(true);
        ChatManager.Instance.GetWorldMsgCall += AftGetWorldMsg;
        // The template stays inactive; AddLastChatMsg activates each clone.
        HUDChatMiniUICellPrefab.gameObject.SetActive (false);
        worldMsgDatas = ChatManager.Instance.WorldMsgDatas;
        //支持加载缓存消息
        LoadAllCachedWorldMessage();

        FamilyChatManager.Instance.GetFamilyMsgCall += AftGetFamilyMsg;
        familyMsgDatas = FamilyChatManager.Instance.FamilyMsgDatas;
	}

    public void OnDestroy() {
        ChatManager.Instance.GetWorldMsgCall -= AftGetWorldMsg;
        FamilyChatManager.Instance.GetFamilyMsgCall -= AftGetFamilyMsg;

        MarketNotifications.MarketPriseLevel -= this.MarketPriseLevel;
    }

    void AftGetFamilyMsg()
    {
        //加载缓存消息的时候，不刷新界面
        if (LTComm.UnitySingleton<NewChatManager>.Instance.isFamilyChatCache) return;

        // No family line is added while the chat manager is loading the family cache. Only the
        // newest family entry is shown, with a barrage when the family switch is on. The format is
        // the Chinese one for Chinese and the English one otherwise.
        AddLastChatMsg(GlobalDammuManager.isFamilyDammuOn,familyMsgDatas[familyMsgDatas.Count - 1],GameCenter.Instance.GameLanguage == SystemLanguage.Chinese ? formatFamilyChat : formatFamilyChat_EnUS);
    }
    //读取全部缓存世界消息，不走飞屏显示
    void LoadAllCachedWorldMessage()
    {
        // Cached world messages are shown without a barrage.
        for (int i = 0; i < worldMsgDatas.Count; i++) {
            AddLastChatMsg(false,worldMsgDatas[i], GameCenter.Instance.GameLanguage == SystemLanguage.Chinese ? formatWorldChat : formatWorldChat_EnUS);
        }
    }

    //以Mini形式显示
    //以飞屏形式显示最后一条
    void AftGetWorldMsg(bool cacheMsg)
    {
        // Once a live message has arrived, later cached messages are dropped.
        if (isLoadCache && cacheMsg) return; 
        if(!cacheMsg) isLoadCache = true;

        // A barrage fires only for a live message with the world switch on. Example: a cached
        // message shows with no barrage. A live one then sets the flag and fires a barrage if the
        // switch is on. A cached one after that returns early.
        AddLastChatMsg(isLoadCache && !cacheMsg && GlobalDammuManager.isWorldDammuOn, worldMsgDatas[worldMsgDatas.Count - 1], GameCenter.Instance.GameLanguage == SystemLanguage.Chinese ? formatWorldChat : formatWorldChat_EnUS);
    }

    void AddLastChatMsg(bool withBarrage, ChatMsgData cmd,string showFormat) {
        if (worldMsgDatas.Count > 0)
        {
            // Ignored content gets neither a barrage nor a cell.
            if (checkIgnore(cmd.msgs[0].content))
            {
                return;
            }

            // Content starting with "[Hide]" still gets a cell, but no barrage.
            if (withBarrage && !cmd.msgs[0].content.StartsWith("[Hide]"))
            {
                GlobalDammuManager.instance.OneShoot(cmd);
            }

            //显示底部API
            GameObject Origin = HUDChatMiniUICellPrefab.transform.parent.gameObject;
            // The clone goes under the template's parent, so it joins the same layout.
            GameObject NewChatMsg = NGUITools.AddChild(Origin, HUDChatMiniUICellPrefab.gameObject);
            HUDChatMiniUICell hmsgBoard = NewChatMsg.GetComponent<HUDChatMiniUICell>();
            NewChatMsg.SetActive(true);

            hmsgBoard.Setup(cmd, 0, showFormat);
            msgQueue.Enqueue(NewChatMsg);

            if (msgQueue.Count > maxMsgQueue)
            {
                Destroy(msgQueue.Dequeue());
            }
        }
    }

    public void OnMiniChatClicked()
    {
        // Clicks are ignored while the tutorial is active.
        if (!FTUEManager.IsFTUEActive())
        {
            UIRoot.SetFtueBg(false);
            GameCenter.Instance.SendPageTypeLog(2, "主界面", "MINI聊天窗口", "点击");
            EnterNewChat();
        }
    }

    public static void EnterNewChat()
    {
        // The dialog is loaded and opened only when no instance exists, so repeated clicks open
        // just one.
        if (NewChatDialog.instance == null)
        {
            SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui/prefabs/friend/NEWMessage"));
        }
    }

    /// <summary>
    /// True for content with the emoji marker, for content with a fixed string, or for a prize
    /// announcement that contains both phrases.
    /// </summary>
    bool checkIgnore(string p) {
        return p.Contains("[表情]") 
            || p.Contains("123456789我")
            || (p.Contains("恭喜玩家") && p.Contains("抢宝中获得奖品"));
    }

    public static void Hide()
    {
        if (instance != null) instance.gameObject.SetActive(false);
    }

    public void Show()
    {
        if (instance != null) instance.gameObject.SetActive(true);
    }
}
