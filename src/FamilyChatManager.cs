/*
 * Keeps the player's private conversations and the in-memory family chat lines. Private
 * conversations live in chatMsgDatas, and each is saved to one text file named after the other
 * player's id. Awake loads them all, and AddChat and CreateChatMsgData update the dictionary and
 * rewrite the file through SaveChat. Family lines arrive through AddFamilyChat, which fills the
 * two capped lists and fires GetWorldMsgCall and GetFamilyMsgCall so the chat screen can draw
 * them. The single instance is reached through Instance, and its openDanmu flag decides whether
 * new lines are also shown as danmu.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LTComm;
using RalmeBex;

public class FamilyChatManager : MonoBehaviour
{
	/// <summary>
	/// Cap on the in-memory family and world line lists; AddFamilyChat trims both lists to this
	/// size, dropping the oldest line first.
	/// </summary>
	public const int MAX_FAMILY_CHAT_COUNT = 50;
	private string groupId = string.Empty;
	public Action GetGroupIdCall;
	public byte canDrawRedPack;
	public Action GetWorldMsgCall;
	public Action GetFamilyMsgCall;
	private string dirPath;
	/// <summary>
	/// Field separator of the per-conversation save files; MakeChatDataStr swaps it for a space
	/// inside free text so that LoadFromFile can split the file on it.
	/// </summary>
	static string SPLIT_CH = "|";
	public int unReadNum;
	public static int CHAT_TYPE_NORMAL = 0;
	public static int CHAT_TYPE_RED_PACKET = 1;
	/// <summary>
	/// Private conversations keyed by the other party's user id; each entry is mirrored to a file
	/// named after that id.
	/// </summary>
	private Dictionary<ulong, ChatMsgData> chatMsgDatas = new Dictionary<ulong, ChatMsgData>();

	/// <summary>
	/// Family chat lines for the chat screen, one single-message ChatMsgData per line, held in
	/// memory only; FamilyChatScript keeps a reference to this same list.
	/// </summary>
	private List<ChatMsgData> worldMsgDatas = new List<ChatMsgData>();

	private List<ChatMsgData> familyMsgDatas = new List<ChatMsgData>();

	private static FamilyChatManager instance;
	public string GroupId
	{
		get
		{
			return groupId;
		}
		// Fires GetGroupIdCall only for a non-empty id, so clearing the id doesn't notify
		// listeners.
		set
		{
			groupId = value;
			if(groupId != string.Empty && GetGroupIdCall != null)
			{
				GetGroupIdCall();
			}
		}
	}
	public List<ChatMsgData> WorldMsgDatas
	{
		get
		{
			return worldMsgDatas;
		}
	}
	public List<ChatMsgData> FamilyMsgDatas
	{
		get
		{
			return familyMsgDatas;
		}
	}
	/// <summary>
	/// Sums unread counts across all private conversations, recomputed on every read.
	/// </summary>
	public int UnReadNum
	{
		get
		{
			int unReadNum = 0;
			foreach(var chat in chatMsgDatas.Values)
			{
				unReadNum += chat.unreadNum;
			}
			return unReadNum;
		}
	}
	public int FamilyUnreadnum
	{
		get
		{
			int unReadNum = 0;
			foreach(var chat in familyMsgDatas)
			{
				unReadNum += chat.unreadNum;
			}
			return unReadNum;
		}
	}
	
	public static FamilyChatManager Instance
	{
		get
		{
			return instance;
		}
	}
	private int familyRedpackId;
	public int mFamilyRedpackId
	{
		get
		{
			return familyRedpackId;
		}
		// Setting the id also refreshes the red-packet banner through
		// FamilyChatScript.SGotRedPacket: 0 hides it, and 1 or 2 pick its text.
		set
		{
			familyRedpackId = value;
			FamilyChatScript.SGotRedPacket(familyRedpackId);
		}
	}
	/// <summary>
	/// Publishes the singleton, makes sure the save folder under persistentDataPath exists, then
	/// loads every saved conversation; LoadAll reads dirPath, so it has to run after the path is
	/// set.
	/// </summary>
	void Awake()
	{
		instance = this;
		dirPath = Path.Combine(Application.persistentDataPath, "familychat");
		if (!Directory.Exists(dirPath))
		{
			Directory.CreateDirectory(dirPath);
		}
		LoadAll();
	}

	public Dictionary<ulong, ChatMsgData> ChatMsgDatas
	{
		get
		{
			return chatMsgDatas;
		}
	}

	public ChatMsgData GetMsgData(ulong uid)
	{
		if(chatMsgDatas.ContainsKey(uid))
		{
			return chatMsgDatas[uid];
		}

		return null;
	}
	
	public ChatMsgData CreateChatMsgData(FriendInfo fi)
	{
		ChatMsgData cmd = CreateChatMsgData(fi.Uid, fi.name, fi.iconName, fi.level, fi.face);
		
		SaveChat(cmd);
		
		return cmd;
	}

	/// <summary>
	/// Only messages where the local user is sender or receiver are stored, and the other party's
	/// id selects the conversation. A new conversation takes name, icon, level and face from the
	/// message only when the other party sent it, since the message carries sender details only.
	/// Emoji messages ("[表情]" text with a non-empty srcIcon) are stored as "[表情]#" plus the icon.
	/// Messages from others raise unreadNum, then the whole conversation is rewritten to disk and
	/// AddMsgCall is notified.
	/// </summary>
	public void AddChat(ChatMsg chat)
	{
		ulong otherId = 0;
		if(SocialNet.UserID == chat.srcUserId)
		{
			otherId = chat.dstUserId;
		}
		else if(SocialNet.UserID == chat.dstUserId)
		{
			otherId = chat.srcUserId;
		}
		else
		{
			return;
		}
		
		ChatMsgData cmd = GetMsgData(otherId);
		if(cmd == null)
		{
			bool fromOther = chat.srcUserId == otherId;
			cmd = CreateChatMsgData(otherId, fromOther ? chat.srcName : string.Empty, fromOther ? chat.srcIcon : string.Empty, fromOther ? chat.srcLevel : 0, fromOther ? chat.srcFace : 0);
			SaveChat(cmd);
		}
		
		ChatMsgContent cmc = new ChatMsgContent();
		cmc.srcUserId = chat.srcUserId;
		if(chat.srcUserId == otherId)
		{
			cmd.face = chat.srcFace;
		}
		cmc.content = chat.msg;

		if(cmc.content.Contains("[表情]") && chat.srcIcon != string.Empty)
		{
			cmc.content = "[表情]#" + chat.srcIcon;
		}
		cmc.time = string.Empty;
		cmc.redPacketOpen = 0;

		cmd.msgs.Add(cmc);
		if(cmc.srcUserId != SocialNet.UserID)
		{
			cmd.unreadNum ++;
			UpdateUnReadNum();
		}

		SaveChat(cmd);

		if(cmd.AddMsgCall != null)
		{
			cmd.AddMsgCall(cmd);
		}
	}

	public void UpdateUnReadNum()
	{
		SVEngineNotifications.RaiseAlertManagerUpdate();
	}
	
	/// <summary>
	/// Registers a fresh conversation with zero unread messages; Dictionary.Add throws if uid is
	/// already present, so uid must not be in chatMsgDatas yet.
	/// </summary>
	public ChatMsgData CreateChatMsgData(ulong uid, string name, string icon, int level, int face)
	{
		ChatMsgData cmd = GetMsgData(uid);
		
		cmd = new ChatMsgData();
		cmd.otherId = uid;
		cmd.name = name;
		cmd.face = face;
		cmd.icon = icon;
		cmd.level = level;
		cmd.unreadNum = 0;
		
		chatMsgDatas.Add(cmd.otherId, cmd);

		UpdateUnReadNum();
		
		return cmd;
	}

	/// <summary>
	/// Serialises a conversation as one line: otherId|name|icon|level|unreadNum|face|vip, then five
	/// fields per message: srcUserId|type|time|content|redPacketOpen. For example, id 42 named
	/// "A|B" with level 3, face 1, vip 0 and no messages gives "42|A B|icon|3|0|1|0".
	/// </summary>
	string MakeChatDataStr(ChatMsgData cmd)
	{
		string chatStr = cmd.otherId + SPLIT_CH
			+ (cmd.name ?? string.Empty).Replace(SPLIT_CH, " ") + SPLIT_CH
			+ (cmd.icon ?? string.Empty).Replace(SPLIT_CH, " ") + SPLIT_CH
			+ cmd.level + SPLIT_CH
			+ cmd.unreadNum + SPLIT_CH
			+ cmd.face + SPLIT_CH
		    + cmd.vip;
		foreach (ChatMsgContent content in cmd.msgs)
		{
			chatStr += SPLIT_CH + content.srcUserId + SPLIT_CH + content.type + SPLIT_CH + content.time + SPLIT_CH + (content.content ?? string.Empty).Replace(SPLIT_CH, " ") + SPLIT_CH + content.redPacketOpen;
		}

		return chatStr;
	}

	public void SaveChat(ChatMsgData cmd)
	{
		string chatStr = MakeChatDataStr(cmd);
		string fullPath = Path.Combine(dirPath, cmd.otherId.ToString());
		
		File.WriteAllText(fullPath, chatStr);
	}

	/// <summary>
	/// A file whose name isn't a number is looked up as id 0. Unread counts are reset to zero on
	/// load, so only messages received this session count as unread.
	/// </summary>
	public void LoadAll()
	{
		DirectoryInfo directory = new DirectoryInfo(dirPath);
		foreach(FileInfo file in directory.GetFiles())
		{
			ulong id = 0;
			ulong.TryParse(file.Name, out id);
			ChatMsgData data = LoadFromFile(id);
			if(data != null)
			{
				data.unreadNum = 0;
				chatMsgDatas.Add(data.otherId, data);
			}
			UpdateUnReadNum();
		}
	}

	/// <summary>
	/// Returns null for a missing or empty file, and deletes a file with fewer than six fields. A
	/// header field that fails to parse aborts the load, while a message record that fails to parse
	/// is skipped. Records are read five fields at a time and a trailing partial record is ignored:
	/// 7 header fields plus 12 more give two messages, with the last two fields dropped.
	/// </summary>
	ChatMsgData LoadFromFile(ulong uid)
	{
		string fullPath = Path.Combine(dirPath, uid.ToString());
		if (!IsValid(fullPath))
		{
			return null;
		}
		
		string contents = File.ReadAllText(fullPath);		
		string[] data = contents.Split(SPLIT_CH[0]);
		if (data.Length < 6)
		{
			File.Delete(fullPath);
			return null;
		}
		
		int i = 0;
		ChatMsgData cmd = new ChatMsgData();
		if (!ulong.TryParse(data[i++], out cmd.otherId)) { return null; }
		cmd.name = data[i++];
		cmd.icon = data[i++];
		if (!int.TryParse(data[i++], out cmd.level)) { return null; }
		if (!int.TryParse(data[i++], out cmd.unreadNum)) { return null; }
		if (!int.TryParse(data[i++], out cmd.face)) { return null; }
		if (!int.TryParse(data[i++], out cmd.vip)) { return null; }

		int dataLen = 5;	// userId + type + time + msg + red
		for (; i + dataLen <= data.Length; i += dataLen)
		{
			ChatMsgContent cmc = new ChatMsgContent();
			if (!ulong.TryParse(data[i], out cmc.srcUserId)) { continue; }
			if (!int.TryParse(data[i+1], out cmc.type)) { continue; }
			cmc.time = data[i+2];
			cmc.content = data[i+3];
			if (!int.TryParse(data[i+4], out cmc.redPacketOpen)) { continue; }
			cmd.msgs.Add(cmc);
		}
		
		return cmd;
	}

	public void DeleteChat(ulong uid)
	{

	}
	
	bool IsValid(string fullPath)
	{
		if (!File.Exists(fullPath))
		{
			return false;
		}
		
		FileInfo fileInfo = new FileInfo(fullPath);
		if (fileInfo.Length < 1)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Each line becomes its own ChatMsgData holding the sender's profile and one message. The
	/// world list is trimmed before adding and the family list after, so both stay at
	/// MAX_FAMILY_CHAT_COUNT: with 50 lines, world drops one then adds, while family adds to 51
	/// then drops one. Listeners run only after both lists are updated.
	/// </summary>
	public void AddFamilyChat(ChatMsg cm, bool local = true)
	{
		ChatMsgData ch = new ChatMsgData();
		ch.otherId = cm.srcUserId;
		ch.name = cm.srcName;
		ch.icon = cm.srcIcon;
		ch.level = cm.srcLevel;
		ch.face = cm.srcFace;
		ch.vip = cm.vip;
		
		ChatMsgContent cmc = new ChatMsgContent();
		cmc.srcUserId = cm.srcUserId;
		cmc.type = CHAT_TYPE_NORMAL;
		cmc.content = cm.msg;
		
		if(cmc.content.Contains("[表情]") && cm.srcIcon != string.Empty)
		{
			cmc.content = "[表情]#" + ch.icon;
		}

		cmc.time = string.Empty;
		ch.msgs.Add(cmc);

		if(worldMsgDatas.Count >= MAX_FAMILY_CHAT_COUNT)
		{
			worldMsgDatas.RemoveAt(0);
		}
		worldMsgDatas.Add(ch);
		familyMsgDatas.Add(ch);    // the family's lines as the chat dialog and the HUD's mini chat read them
		if (familyMsgDatas.Count > MAX_FAMILY_CHAT_COUNT) familyMsgDatas.RemoveAt(0);

		if(GetWorldMsgCall != null)
		{
			GetWorldMsgCall();
		}
		if (GetFamilyMsgCall != null) GetFamilyMsgCall();
	}

	/// <summary>
	/// Turns openDanmu on two seconds after it starts.
	/// </summary>
	IEnumerator OpenDanmu()
	{
		yield return new WaitForSeconds(2);
		openDanmu = true;
	}

	public bool openDanmu;
	public void ShowDanmu()
	{
		// Started by name because CloseDanmu stops it by name, and Unity's string StopCoroutine
		// only halts coroutines that were started with a string.
		Instance.StartCoroutine("OpenDanmu");
	}
	public void CloseDanmu()
	{
		if (Instance != null)
		{
			Instance.StopCoroutine("OpenDanmu");
			openDanmu = false;
		}
	}

	/// <summary>
	/// Adds a chat item for worldMsgDatas[i] to the open chat screen's grid and shows its first
	/// message as a pooled danmu, creating and registering a new danmu object when the pool has
	/// none free; returns early when no chat screen exists.
	/// </summary>
	void AftGetWorldMsg(int i)
	{
		Transform ocupiedTransform = null;
		GameObject itemObj = null;

		GameObject lastItem = null;

		if (FamilyChatScript.instance == null)
		{
			return;
		}

		foreach (Transform t in FamilyChatScript.instance.grid.gameObject.transform)
		{
			lastItem = t.gameObject;
		}

		ChatMsgData cmd = worldMsgDatas[i];
		itemObj = NGUITools.AddChild(FamilyChatScript.instance.grid.gameObject, FamilyChatScript.instance.chatItemPrefab.gameObject);
		ChatItemScript cis = itemObj.GetComponent<ChatItemScript>();
		cis.Setup(cmd, 0, FamilyChatScript.instance.ScrollableHitZone);
		ocupiedTransform = itemObj.transform;
		var obj = DanmuPoolMgr.Instance.GetUsableObject();
		if (obj == null)
		{
			obj = GameObject.Instantiate(FamilyChatScript.instance.CaiseDanmu);
			DanmuPoolMgr.Instance.allpoolsObjects.Add(obj);
		}
		obj.transform.parent = FamilyChatScript.instance.damuParent;
		obj.SetActive(true);
		RalmeBex.FamilyChatDanmu danmu = obj.GetComponent<RalmeBex.FamilyChatDanmu>();
		danmu.lable.text = cmd.msgs[0].content;
		danmu.SetName(cmd.otherId);
	}

	IEnumerator wait(float time)
	{
		yield return new WaitForSeconds(time);
		yield break;
	}
	/// <summary>
	/// Ends the danmu delay and any other coroutine running on this object.
	/// </summary>
	void OnDestroy()
	{
		this.StopAllCoroutines();
	}
}
