/*
 * Shows one friend row in a private-chat list and opens the chat with that friend. Setup binds the
 * row to the friend's message record, fetching it from ChatManager or creating it there, and hooks
 * AfterAddMsg so new messages refresh the unread badge. A chat click passes the
 * SocketManager.TrySend check, then asks the server for the friend's details. The static
 * gettingUserInfo remembers which row asked, so SGotUserInfo can hand the answer to that row's
 * GotUserInfo.
 */
using UnityEngine;

public class PrivateChatItemScript : MonoBehaviour
{
	public UISprite playerIcon;
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel unreadNum;
	public UISprite unreadNotice;
	public SVDialog privateChatDialog;
	public SVDialog friendInfoDialogPrefab;

	public UISprite vip1;

	public UISprite vip2;

	public UISprite vip3;

	private FriendInfo friendInfo;
	private ChatMsgData chatMsgData;

	public void Setup(FriendInfo fi)
	{
		friendInfo = fi;
		chatMsgData = ChatManager.Instance.GetMsgData(fi.Uid);

		if (chatMsgData == null) {
			chatMsgData = ChatManager.Instance.CreateChatMsgData(fi);
		}

		// Assigned with = rather than +=, so this replaces any handler set earlier on the same
		// record, such as the one PrivateChatScript.Setup registers.
		chatMsgData.AddMsgCall = AfterAddMsg;

		playerIcon.spriteName = friendInfo._icon.iconname;
		playerName.text = friendInfo.name;
        playerLevel.text = "等级." + friendInfo.level;

		// A count of zero or below hides both badge parts; otherwise only the number text is set
		// and visibility is left as it is.
		if (chatMsgData.unreadNum <= 0) {
			unreadNotice.gameObject.SetActive(false);
			unreadNum.gameObject.SetActive(false);
		} else {
			unreadNum.text = chatMsgData.unreadNum.ToString();
		}
        // Only vip values 1, 2 and 3 turn on a badge, and nothing here turns one off.
        if (friendInfo.vip == 1)
        {
            this.vip1.gameObject.SetActive(true);
        }
        else if (friendInfo.vip == 2)
        {
            this.vip2.gameObject.SetActive(true);
        }
        else if (friendInfo.vip == 3)
        {
            this.vip3.gameObject.SetActive(true);
        }
      
	}

	private void AfterAddMsg(ChatMsgData cmd)
	{
		if (chatMsgData.unreadNum <= 0) {
			unreadNotice.gameObject.SetActive(false);
			unreadNum.gameObject.SetActive(false);
		} else {
			unreadNotice.gameObject.SetActive(true);
			unreadNum.gameObject.SetActive(true);
			unreadNum.text = chatMsgData.unreadNum.ToString();
		}
	}

	/// <summary>
	/// Static, so only one lookup is pending at a time; a later click overwrites it, and the
	/// earlier row never receives an answer.
	/// </summary>
	private static PrivateChatItemScript gettingUserInfo = null;

	private void Start()
	{
	}

	private void Update()
	{

	}

	private void OnChat()
	{
		SocketManager.Instance.TrySend(delegate(string result) {
			// An empty result means the send check passed; any other string is shown as a toast.
			if (result == string.Empty) {
				long id = 0;
				if (long.TryParse(friendInfo.id, out id)) {
					gettingUserInfo = this;
					// The user's info (online, where the socket reaches them) from the game server.
					SocialNet.sendWithCheck(delegate(HTTP.Request req) {
						if (!SocialNet.checkRequestForErrors(req)) {
							FriendInfo fi = new FriendInfo((System.Collections.Generic.Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(req.response.Text));
							SGotUserInfo((long)fi.Uid, fi.cid, fi.eid, fi.online);
						}
					}, "logic=Friend&type=3&fid={0}", id);
				}
			} else {
                ToasterHelper.ShowInfoToaster(result);
			}
		});
	}

	public static void SGotUserInfo(long uid, long cid, long eid, bool online)
	{
		// The pending row is cleared after delivery, so a repeated answer does nothing.
		if (gettingUserInfo != null) {
			gettingUserInfo.GotUserInfo(uid, cid, eid, online);
			gettingUserInfo = null;
		}
	}

	public void GotUserInfo(long uid, long cid, long eid, bool online)
	{
		// A destroyed row compares equal to null in Unity, so it skips the update; the uid must
		// also match the friend id as text.
		if (unreadNotice != null) {
			if (this.friendInfo != null && this.friendInfo.id == uid.ToString()) {
				this.friendInfo.cid = (uint)cid;
				this.friendInfo.eid = (uint)eid;
				this.friendInfo.online = online;

				// The unread count is zeroed and saved before the dialog opens.
				chatMsgData.ZeroUnReadNum();
				ChatManager.Instance.SaveChat(chatMsgData);
				unreadNotice.gameObject.SetActive(false);
				unreadNum.gameObject.SetActive(false);

				GameObject go = SVUIManager.Instance.OpenDialog(privateChatDialog);
				PrivateChatDialog dia = go.GetComponent<PrivateChatDialog>();
				dia.Setup(this.friendInfo);
			}
		}
	}

	private void OnPlayerIcon()
	{
		GameObject go = SVUIManager.Instance.OpenDialog(friendInfoDialogPrefab);
		FriendInfoDialogScript sc = go.GetComponent<FriendInfoDialogScript>();
		sc.Setup(friendInfo);
    }
}
