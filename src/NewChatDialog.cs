/*
 * Runs the chat dialog's world, family and system-notice pages. It builds message items from
 * ChatMsgData lists, sends typed text with a one-second cooldown, and toggles the danmaku switches
 * stored in GlobalDammuManager. Handler components fill the family and notice pages when enabled
 * and call AftGetFamilyMsg or AddNotifyMsgCall as new data arrives. AddChatMsgItem is the shared
 * path: it picks the prefab for own or others' messages, counts unread, and keeps at most
 * maxMsgObjCount items per page.
 */
using System.Collections.Generic;
using UnityEngine;
using LTComm;
using System;
using System.Linq;
using System.Collections;
using Holoville.HOTween;
using RalmeBex;

public class NewChatDialog : MonoBehaviour
{
    /// <summary>
    /// Cap per parent page: adding the 51st item destroys the oldest.
    /// </summary>
    const int maxMsgObjCount = 50;
    public UIInput msgInput;
    public NewChatMessageUIItem OthersMessagePrefab;
    public NewChatMessageUIItem MineMessagePrefab;
    public NewChatNotifyUIItem NotifyMessagePrefab;
    public NewChatMessageUIItem FamilySystemMessagePrefab;
    public NewMessageDateTip ChatMessageDateTipPrefab;

    public GameObject WorldChatPage;
    public GameObject FamilyChatPage;
    public GameObject SystemInfoPage;

    public GameObject MessageEditor;
    public GameObject[] DammuSwitch;
    public GameObject[] FamilyDammuSwitch;
    public List<ChatMsgData> worldMsgDatas;
    public List<ChatMsgData> familyMsgDatas;
    /// <summary>
    /// True during the cooldown; ChatCDCall, called through Invoke after TALK_CD_TIME, clears it.
    /// </summary>
    bool chatCD = false;
    const float TALK_CD_TIME = 1f;
    /// <summary>
    /// Family messages more than two days older than the server date are skipped. With a server
    /// date of the 10th, a message from the 7th (3 days) is skipped and one from the 8th (2 days)
    /// is kept.
    /// </summary>
    const int FAMILY_SAVE_DAYS = 2;
    public EmoticonPanel emotGo;
    public GameObject uploadPrefab;
    public UILabel lblCDTips;

    public static NewChatDialog instance;
    /// <summary>
    /// Keyed by the parent object's instance id; each value is a FIFO of created items, used for
    /// the cap.
    /// </summary>
    Dictionary<string, Queue<GameObject>> MsgObjectList = new Dictionary<string, Queue<GameObject>>();
    /// <summary>
    /// Date of the last family message added. Epoch means none yet, so no date tip comes before the
    /// first one.
    /// </summary>
    public DateTime lastFamilyMsgDate = SVTime.Epoch;
    public void Awake()
    {
        instance = this;
    }

    void Start()
    {
        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.好友成群);
        openRedPack = false;
        setWorldDanmuSwitch();
        setFamilyDanmuSwitch();
    }

    public void OnEnable()
    {
        // Moves the HUD out of the way while the dialog is shown. OnDestroy resets it only when no
        // dialogs are queued and the player is not visiting.
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }
    public void OnDestroy()
    {
        if (DialogManager.Instance != null
            && DialogManager.Instance.AnyQueuedDialogs() == false
            && MarketHud.isVisitMode == false)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }
    void setWorldDanmuSwitch()
    {
        for (int i = 0; i < DammuSwitch.Length; i++)
        {
            // Only the object whose index equals the stored state is active; DanmuOn and DanmuOff
            // set that state to 1 or 0.
            DammuSwitch[i].SetActive(i == GlobalDammuManager.WorldDammuSwitchState);
        }
    }
    void setFamilyDanmuSwitch()
    {
        for (int i = 0; i < FamilyDammuSwitch.Length; i++)
        {
            FamilyDammuSwitch[i].SetActive(i == GlobalDammuManager.FamilyDammuSwitchState);
        }
    }
    void OnFamilyChatClicked()
    {
        // A family id of 0 means no family: it shows a toaster and does not open the editor.
        if (FamilyInfoMgr.Instance.mFamilyInfo.id == 0)
        {
            ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZToaster_NoFamily"), 1.5f);
            return;
        }
        foreach (var item in familyMsgDatas)
        {
            item.unreadNum = 0;
        }
        // Unread counters are zeroed first, then ChatManager recounts.
        ChatManager.Instance.UpdateUnReadNum();
        MessageEditor.SetActive(true);
    }

    void OnWorldChatClicked()
    {
        MessageEditor.SetActive(true);
    }

    void OnSystemInfoClicked()
    {
        MessageEditor.SetActive(false);
    }

    public void AddNotifyMsgCall(FmMessage fmsg, bool last)
    {
        // Skips family notices, rank notices, and notices of types below MSG_TYPE_TASK whose
        // content has fewer than three '|'-separated fields.
        if (fmsg.type == FmMessage.MSG_TYPE_FAMILY)
            return;

      
        string[] splitStrs = fmsg.content.Split('|');
        if (splitStrs.Length < 3 && fmsg.type < FmMessage.MSG_TYPE_TASK)
            return;

        if (fmsg.type == FmMessage.MSG_TYPE_RANK)
            return;

        var msgObj = NGUITools.AddChild (SystemInfoPage, NotifyMessagePrefab.gameObject);
        var notifyMsg = msgObj.GetComponent<NewChatNotifyUIItem>();
        notifyMsg.Setup (fmsg);
    }
    void OnClearNotify()
    {
        NotifyManager.Instance.ClearAll();
        ClearNotifyMsgs();
    }
    public void ClearNotifyMsgs()
    {
        // Passing true includes inactive children.
        var comps = SystemInfoPage.GetComponentsInChildren<NewChatNotifyUIItem>(true);
        foreach (var comp in comps)
        {
            Destroy(comp.gameObject);
        }
    }

    public void LoadAllCachedWorldMessage()
    {
        for (int i = 0; i < worldMsgDatas.Count; i++)
        {
            AddChatMsgItem(worldMsgDatas[i], WorldChatPage, MineMessagePrefab.gameObject, OthersMessagePrefab.gameObject);
        }
    }
    public void AftGetWorldMsg(bool cacheMessage)
    {
        // Appends only the newest entry; the list must not be empty.
        AddChatMsgItem(worldMsgDatas[worldMsgDatas.Count - 1], WorldChatPage, MineMessagePrefab.gameObject, OthersMessagePrefab.gameObject);
    }

    public void ClearAllFamilyMessage()
    {
        // The count is read once. Destroy takes effect at the end of the frame, so GetChild(i)
        // stays valid throughout the loop.
        var count = FamilyChatPage.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(FamilyChatPage.transform.GetChild(i).gameObject);
        }
    }

    public void LoadAllCachedFamilyMessage()
    {
        for (int i = 0; i < familyMsgDatas.Count; i++)
        {
            AddFamilyMsgItem(familyMsgDatas[i], FamilyChatPage, MineMessagePrefab.gameObject, OthersMessagePrefab.gameObject);
        }
    }
    public void AftGetFamilyMsg()
    {
        AddFamilyMsgItem(familyMsgDatas[familyMsgDatas.Count - 1], FamilyChatPage, MineMessagePrefab.gameObject, OthersMessagePrefab.gameObject);
    }
    void AddFamilyMsgItem(ChatMsgData cmd, GameObject parent, GameObject prefabMin, GameObject prefabOthers, bool normalOnly = true)
    {
        // Messages dated at Epoch skip the age check.
        if (cmd.date != SVTime.Epoch)
        {
            if ((SVTime.getServerTime().Date - cmd.date.Date).TotalDays > FAMILY_SAVE_DAYS)
            {
                return;
            }
        }
        
        // When the day changes, it inserts a date tip showing the previous message's date before
        // adding the new message.
        if (lastFamilyMsgDate != SVTime.Epoch && lastFamilyMsgDate.Date != cmd.date.Date)
        {
            AddTimeTip(lastFamilyMsgDate, parent, ChatMessageDateTipPrefab.gameObject);
        }
        lastFamilyMsgDate = cmd.date;
        // An otherId of 0 uses the family system prefab for both own and others' messages.
        if (cmd.otherId == 0)
        {
            AddChatMsgItem(cmd, parent, FamilySystemMessagePrefab.gameObject, FamilySystemMessagePrefab.gameObject);
        }
        else
        {
            AddChatMsgItem(cmd, parent, prefabMin, prefabOthers, normalOnly);
        }
    }
    void AddTimeTip(DateTime date, GameObject parent, GameObject prefab)
    {
        var msgObj = NGUITools.AddChild(parent, prefab);
        var timeTip = msgObj.GetComponent<NewMessageDateTip>();
        timeTip.setDate(date);
    }
    void AddChatMsgItem(ChatMsgData cmd, GameObject parent, GameObject prefabMin, GameObject prefabOthers, bool normalOnly = true)
    {
        ChatMsgContent msg = cmd.msgs[0];
        // Only messages whose first content is CHAT_TYPE_NORMAL are shown; any other type adds
        // nothing.
        if (msg.type != ChatManager.CHAT_TYPE_NORMAL)
            return;
        var msgObj = NGUITools.AddChild(parent, msg.srcUserId == SocialNet.UserID ? prefabMin : prefabOthers);

        // Unread is decremented only while the page is visible in the hierarchy.
        if (parent.gameObject.activeInHierarchy)
            cmd.unreadNum--;
        string prefabId = parent.GetInstanceID().ToString();

        if (!MsgObjectList.ContainsKey(prefabId))
        {
            MsgObjectList.Add(prefabId, new Queue<GameObject>());
        }
        MsgObjectList[prefabId].Enqueue(msgObj);
        if (MsgObjectList[prefabId].Count > maxMsgObjCount)
        {
            Destroy(MsgObjectList[prefabId].Dequeue());
        }
        var uifwd = msgObj.GetComponent<UIForwardEvents>();
        if (uifwd != null)
        {
            // Forwards the item's events to the sibling DragContent, so dragging over an item
            // scrolls the list.
            var l = parent.transform.parent.Find("DragContent");
            if (l != null)
            {
                uifwd.target = l.gameObject;
            }
        }
        var msgIU = msgObj.GetComponent<NewChatMessageUIItem>();
        msgObj.SetActive(true);
        // The object is activated before Setup is called.
        msgIU.Setup(cmd, 0);
    }

    void OnHeadIconClicked()
    {
        var targetGo = GameRegister.OpenDialog(uploadPrefab);
        CharacterHead headScript = targetGo.GetComponent<CharacterHead>();
        headScript.Setup(gameObject, PlayerPrefs.GetInt("LtIconType", GameRegister.ICON_TYPE_SYSTEM), null);
    }

    public void Update()
    {
    }

    /// <summary>
    /// Cleared by setTempWithoutDisallow to skip the disallowed-word filter for one send; OnSend
    /// sets it back to true after passing the cooldown check.
    /// </summary>
    bool useDisallow = true;
    public void setTempWithoutDisallow()
    {
        useDisallow = false;
    }

    public void OnEmot()
    {
        emotGo.Play();
    }

    public void OnSend()
    {

        string msg = msgInput.text.Trim();
        msgInput.text = string.Empty;
        if (msg == string.Empty)
        {
            return;
        }
        if (chatCD)
        {
            ShowCDTips();
            return;
        }

        chatCD = true;
        // The cooldown starts before the page check, so a family send rejected for having no
        // family still uses it up.
        Invoke("ChatCDCall", TALK_CD_TIME);

        if (useDisallow)
        {
            msg = NameManager.Instance.ReplaceDisallowStrs(msg);
        }
        useDisallow = true;
        var chatMng = LTComm.UnitySingleton<NewChatManager>.Instance;
        chatMng.playerChatMsg.msg = msg;
        chatMng.playerChatMsg.srcIcon = string.Empty;
        chatMng.playerChatMsg.vip = PlayerPrefs.GetInt("LtVip", 0);

        chatMng.playerChatMsg.date = SVTime.getServerTime().Date;

        // On the world page it sends an FmChatRequest. On the family page it sends the family
        // protocol and adds the message locally. When neither page is active, nothing is sent.
        if (WorldChatPage.activeInHierarchy)
        {
            new AlnoLor.FmChatRequest(chatMng.playerChatMsg).Send();
        }
        else if (FamilyChatPage.activeInHierarchy)
        {
            if (FamilyInfoMgr.Instance.mFamilyInfo.id == 0)
            {
                ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZToaster_NoFamily"), 1.5f);
                return;
            }
            FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_CHAT_SEND, "w", chatMng.playerChatMsg.ToString());
            FamilyChatManager.Instance.AddFamilyChat(chatMng.playerChatMsg);
        }
    }
    void ChatCDCall()
    {
        chatCD = false;
    }
    void ShowCDTips()
    {
        // Returns if the tip is already showing, so sequences do not overlap. The tip rises 50
        // units over 0.6 s while fading in over 0.2 s, then fades out over 1.2 s.
        if (lblCDTips.gameObject.activeSelf)
            return;
        lblCDTips.gameObject.SetActive(true);
        lblCDTips.alpha = 0;
        float dy = 50;
        Vector3 pos = lblCDTips.gameObject.transform.localPosition;
        pos.y += dy;
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(lblCDTips.gameObject.transform, 0.6f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.Linear)));
        seq.Insert(0, HOTween.To(lblCDTips, 0.2f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInQuad)));
        seq.Append(HOTween.To(lblCDTips, 1.2f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInQuad)));
        seq.AppendCallback(delegate
        {
            if (lblCDTips != null && lblCDTips.gameObject != null)
            {
                lblCDTips.gameObject.SetActive(false);
                // pos still holds the raised position, so subtracting dy puts the label back where
                // it started.
                pos.y -= dy;
                lblCDTips.gameObject.transform.localPosition = pos;
            }
        });
        seq.Play();
    }

    public void OnRedPacket()
    {
        // Closes this dialog before starting the red-packet selection flow, then sets the static
        // flag.
        SVUIManager.Instance.CloseDialog(gameObject, false, false);
        HUDRedPackage.OnRedPacket();
        openRedPack = true;
    }

    void DanmuOn()
    {
        GlobalDammuManager.WorldDammuSwitchState = 1;
        setWorldDanmuSwitch();
    }
    void DanmuOff()
    {
        GlobalDammuManager.WorldDammuSwitchState = 0;
        setWorldDanmuSwitch();

    }
    void FamilyDanmuOn()
    {
        GlobalDammuManager.FamilyDammuSwitchState = 1;
        setFamilyDanmuSwitch();
    }
    void FamilyDanmuOff()
    {
        GlobalDammuManager.FamilyDammuSwitchState = 0;
        setFamilyDanmuSwitch();

    }
    public void OnCloseWithoutDisperse()
    {
        SVUIManager.Instance.CloseDialog(gameObject, false, false);
    }
    public void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject, false, false);
    }

    /// <summary>
    /// Static flag, reset to false in Start each time the dialog opens.
    /// </summary>
    public static bool openRedPack = false;

    internal void Setup(string message)
    {
        msgInput.text = message;
    }
}
