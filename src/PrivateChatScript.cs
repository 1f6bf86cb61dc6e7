/*
 * Shows the message history with one friend and sends new text messages. Setup clears the item
 * table, binds to the friend's message record, registers AfterAddMsg, prebuilds a ChatMsg with
 * sender and receiver details, and then creates one item per stored message. OnSend reuses that
 * same ChatMsg and fills in only the text and type, so Setup must run before any send.
 */
using UnityEngine;

public class PrivateChatScript : MonoBehaviour
{
	public UITable grid;
	public GameObject chatItemPrefab;
	public GameObject ScrollableHitZone;

	private FriendInfo friendInfo;
	private ChatMsgData chatMsgData;

	public UIInput msgInput;
	private ChatMsg chatMsg;

	public SVDialog selectRedPacketPrefab;

    private ChatHistoryScript chatHistoryScript;

	private void Start()
	{
	}

	private void Update() 
	{
	}

	/// <summary>
	/// Adds an item only for the newest message, at index Count - 1; with 5 messages it shows index
	/// 4. An empty list adds nothing, but the table is still repositioned.
	/// </summary>
	public void AfterAddMsg(ChatMsgData cmd)
	{
		Transform obj = null;

		if (chatMsgData.msgs.Count > 0) {
			GameObject go = NGUITools.AddChild(grid.gameObject, chatItemPrefab.gameObject);
			ChatItemScript its = go.GetComponent<ChatItemScript>();
			its.Setup(chatMsgData, chatMsgData.msgs.Count-1, ScrollableHitZone);
		}

		grid.Reposition();

		if (obj != null) {
			SVSnappedPanel snaped = ScrollableHitZone.GetComponent<SVSnappedPanel>();
			snaped.SelectedItem = obj;
		}
	}

	private void OnDisable()
	{
    }

	private void OnEnable()
	{
	}

	public void Setup(FriendInfo fi, ChatHistoryScript chatHistory)
	{
		this.chatHistoryScript = chatHistory;

		//Clear history chat to setup new one
		foreach (Transform g in grid.gameObject.transform) {
			Destroy(g.gameObject);
		}

		friendInfo = fi;

		chatMsgData = ChatManager.Instance.GetMsgData(fi.Uid);

		if (chatMsgData == null) {
			chatMsgData = ChatManager.Instance.CreateChatMsgData(fi);
		}

		chatMsgData.AddMsgCall = AfterAddMsg;

		// Built once per Setup; cid and eid are numbers copied now, so later changes to the friend
		// info do not reach this message.
		chatMsg = new ChatMsg();
		chatMsg.srcUserId = SocialNet.UserID;
		chatMsg.dstUserId = friendInfo.Uid;
		chatMsg.cid = friendInfo.cid;
		chatMsg.eid = friendInfo.eid;
		chatMsg.srcLevel = SVLevelManager.Instance.Level;
		chatMsg.srcIcon = string.Empty;
		chatMsg.srcName = GameRegister.getPlayerName();
		chatMsg.srcFace = PlayerPrefs.GetInt ("LtIconId", 1);
		chatMsg.vip = this.friendInfo.vip;

		for (int i = 0; i < chatMsgData.msgs.Count; i++) 
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, chatItemPrefab.gameObject);
			ChatItemScript its = go.GetComponent<ChatItemScript>();
			its.Setup(chatMsgData, i, ScrollableHitZone);
		}

		grid.Reposition();
	}

	private void OnSend()
	{
        string chatContent = msgInput.text;

        // Empty input is ignored, but whitespace-only text is still sent.
        if (chatContent == string.Empty) {
			return;
		}

		msgInput.text = string.Empty;
		chatMsg.msg = chatContent;
		chatMsg.type = ChatManager.CHAT_TYPE_NORMAL;

		// The friend's online flag is passed along with the message.
		ChatManager.Instance.SendPrivate(friendInfo.online, chatMsg);
	}

	private void OnRedPacket()
	{
		SVUIManager.Instance.OpenDialog(selectRedPacketPrefab);
	}

}
