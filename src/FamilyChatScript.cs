/*
 * Drives the family chat screen: it sends typed and big-face messages under a one-second cooldown,
 * draws FamilyChatManager's world list into an NGUI grid, and handles red-packet banners, dialogs
 * and the enter-show queue. Start registers AftGetWorldMsg on the manager, so each line added by
 * AddFamilyChat, including the local echo from OnSend, appends one grid item and maybe a danmu.
 * Update trims old grid items, and the drag flag holds trimming back while the player scrolls. The
 * static instance lets the manager and other code reach the screen while it exists. FamilyConWeek
 * is a separate component holding only a level value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalmeBex;
using LTComm;

public class FamilyChatScript : MonoBehaviour
{
	/// <summary>
	/// Cooldown between sends in seconds, passed to Invoke so that ChatCDCall clears chatCD
	/// afterwards.
	/// </summary>
	private const int TALK_CD_TIME = 1; // seconds
	[HideInInspector]
	public bool isEnterGroup = false;

	public GameObject enterShowObj;
	public GameObject showAnim;
	public UILabel showLabel;
	public UITable grid;
	public GameObject chatItemPrefab;
	public GameObject ScrollableHitZone;
	
	/// <summary>
	/// Pending enter shows as "player#show" strings, played one at a time by ToPlayEnterShow.
	/// </summary>
	public Queue<string> enterShowQueue = new Queue<string>();
	
	public UILabel lblNetError;
	public UILabel lblCDTips;
	
	bool chatCD = false;
	
	public SVDialog selectBigFaceDialog;
	public SVDialog openRedPacketDialog;
	
	public GameObject redPacketTitle;
	public UILabel lblRPTitle;
	
	private List<RedPacketInfo> redPacketInfos = new List<RedPacketInfo>();
	public UIDraggablePanel dragPanel;
	public GameObject spinnerSun;
	
	public SVDialog selectRedPacketPrefab;
	public SVDialog redPacketListDialog;

	public UIInput msgInput;
	
	/// <summary>
	/// Reused outgoing message; sender fields are filled once in Start, while msg, srcIcon and type
	/// are overwritten on each send.
	/// </summary>
	ChatMsg chatMsg;

	/// <summary>
	/// Same list object as FamilyChatManager.WorldMsgDatas, so lines added there appear here
	/// without copying.
	/// </summary>
	public List<ChatMsgData> worldMsgDatas;
	
	bool GetingGroupId = false;

	private SVSnappedPanel snappedPanel;
	private bool draging = false;
	
	public static FamilyChatScript instance;

	private RalmeBex.FamilyRedPack redPacketInfo;
	public RalmeBex.FamilyRedPack mRedPacketInfo
	{
		// Never returns null: creates an empty packet with an empty role list on first read.
		get
		{
			if (redPacketInfo == null)
			{
				redPacketInfo = new RalmeBex.FamilyRedPack();
				redPacketInfo.redRoles = new List<RalmeBex.FamilyRedRole>();
			}
			return redPacketInfo;
		}
		set
		{
			redPacketInfo = value;
		}
	}

	//弹幕
	public GameObject CaiseDanmu;
	public Transform damuParent;

	public GameObject redPack;

	public Dictionary<RalmeBex.FamilyRedPack, bool> hasGetted = new Dictionary<RalmeBex.FamilyRedPack, bool>();

	/// <summary>
	/// Needs FamilyChatManager.Instance to exist already. The manager's danmu delay starts here,
	/// and the red-packet button is hidden when PaymentSDK reports IsCP.
	/// </summary>
	void Start()
	{
		instance = this;
		chatMsg = new ChatMsg();
		chatMsg.srcUserId = SocialNet.UserID;
		chatMsg.dstUserId = 0;
		chatMsg.srcLevel = SVLevelManager.Instance.Level;
		chatMsg.srcIcon = string.Empty;
		chatMsg.srcName = GameRegister.getPlayerName();
		chatMsg.srcFace = PlayerPrefs.GetInt("LtIconId", 1);
		snappedPanel = ScrollableHitZone.GetComponent<SVSnappedPanel>();
		FamilyChatManager.Instance.GetWorldMsgCall += AftGetWorldMsg;
		worldMsgDatas = FamilyChatManager.Instance.WorldMsgDatas;
		FamilyChatManager.Instance.ShowDanmu();

		UIDraggablePanel dragPanelComponent = dragPanel.GetComponent<UIDraggablePanel>();
		dragPanelComponent.onDragEvent += OnDragEvent;

		//关闭充值
		if(PaymentSDK.getInstance.IsCP())
		{
			redPack.SetActive(false);
		}
	}

	/// <summary>
	/// Dragging turns off snapping so the panel doesn't pull back during the drag; AftGetWorldMsg
	/// turns snapping on again.
	/// </summary>
	public void OnDragEvent(bool start)
	{
		if(start)
		{
			snappedPanel.enabled = false;
			draging = true;
		}
		else
		{
			draging = false;
		}
	}
	/// <summary>
	/// Assigning null clears every GetWorldMsgCall and GetGroupIdCall handler, not only this
	/// screen's.
	/// </summary>
	void OnDestroy()
	{
		FamilyChatManager.Instance.GetGroupIdCall = null;
		FamilyChatManager.Instance.GetWorldMsgCall = null;
		worldMsgDatas = null;
		instance = null;
		DanmuPoolMgr.Instance.ClearPool();
		this.StopAllCoroutines();
		FamilyChatManager.Instance.CloseDanmu();
	}
	
	public void Deselect()
	{
		spinnerSun.SetActive(false);
	}
	/// <summary>
	/// While the group id is being fetched only the spinner shows; otherwise the grid is laid out
	/// and snapped to its last child.
	/// </summary>
	public void Select()
	{
		if(GetingGroupId)
		{
			spinnerSun.SetActive(true);
		}
		else
		{
			grid.Reposition();
			GameObject lastItem = null;
			foreach (Transform t in grid.gameObject.transform)
			{
				lastItem = t.gameObject;
			}
			if (lastItem != null)
			{
				snappedPanel.SelectedItem = lastItem.transform;
			}
		}
	}
	
	/// <summary>
	/// Draws only the newest line of the list, so each call accounts for one added line. Big-face
	/// lines with an icon don't become danmu. The view snaps to the new item only when dragPanel's
	/// y plus the last child's y plus 300 is above zero: panel y 700 with child y -900 gives 100,
	/// so it snaps, while panel y 500 gives -100 and the view stays where it is.
	/// </summary>
	void AftGetWorldMsg()
	{
		Transform ocupiedTransform = null;
		GameObject itemObj = null;
		if (worldMsgDatas.Count > 0)
		{
			ChatMsgData cmd = worldMsgDatas[worldMsgDatas.Count - 1];
			itemObj = NGUITools.AddChild(grid.gameObject, chatItemPrefab.gameObject);
			ChatItemScript cis = itemObj.GetComponent<ChatItemScript>();
			cis.Setup(cmd, 0, ScrollableHitZone);
			ocupiedTransform = itemObj.transform;

			if (FamilyChatManager.Instance.openDanmu && isInit)
			{
				if (!cmd.msgs[0].content.Contains("[表情]") || cmd.icon == string.Empty)
				{
					var obj = DanmuPoolMgr.Instance.GetUsableObject();
					if (obj == null)
					{
						obj = GameObject.Instantiate(CaiseDanmu);
						DanmuPoolMgr.Instance.allpoolsObjects.Add(obj);
					}
					obj.transform.parent = damuParent;
					obj.SetActive(true);
					FamilyChatDanmu danmu = obj.GetComponent<FamilyChatDanmu>();
					danmu.lable.text = cmd.msgs[0].content;
					danmu.SetName(cmd.otherId);
				}
			}
		}

		GameObject lastItem = null;
		foreach (Transform t in grid.gameObject.transform)
		{
			lastItem = t.gameObject;
		}

		float lastItemY = 0;
		if (lastItem != null)
		{
			lastItemY = lastItem.transform.localPosition.y;
		}
		float tBleft = grid.gameObject.transform.childCount * 120;
		
		if (dragPanel.transform.localPosition.y + lastItemY + 300f > 0 && ocupiedTransform != null)
		{
			snappedPanel.SelectedItem = ocupiedTransform;
		}

		grid.Reposition();
		snappedPanel.enabled = true;
	}

	IEnumerator DelayDraging()
	{
		yield return new WaitForSeconds(1);
		draging = false;
	}

	/// <summary>
	/// Once the grid passes 60 items and the player isn't dragging, the oldest children are
	/// destroyed until 50 remain, at most 10 per frame: 65 items drop to 55 and, being under 61,
	/// stay there. DestroyImmediate is needed because Destroy would leave childCount unchanged
	/// inside the loop.
	/// </summary>
	void Update()
	{
		if(!draging && grid.gameObject.transform.childCount > 60)
		{
			int i = 0;
			while (grid.gameObject.transform.childCount > 50)
			{
				foreach (Transform t in grid.gameObject.transform)
				{
					DestroyImmediate(t.gameObject);
					break;
				}
				i++;
				if (i >= 10)
				{
					break;
				}
			}
			if(i > 0)
			{
				grid.Reposition();
			}
		}
	}

	public void Setup(string message)
	{
		msgInput.text = message;
	}
	
	/// <summary>
	/// Rebuilds the whole grid from the world list and marks the last item for snapping.
	/// </summary>
	public void Setup()
	{
		foreach (Transform t in grid.gameObject.transform)
		{
			Destroy(t.gameObject);
		}

		for(int i = 0; i < worldMsgDatas.Count; i ++)
		{
			ChatMsgData cmd = worldMsgDatas[i];
			GameObject itemObj = NGUITools.AddChild(grid.gameObject, chatItemPrefab.gameObject);
			ChatItemScript cis = itemObj.GetComponent<ChatItemScript>();
			cis.Setup(cmd, 0, ScrollableHitZone);
			if(i == worldMsgDatas.Count - 1)
			{
				snappedPanel.SelectedItem = itemObj.transform;
			}
		}

		grid.Reposition();
		dragPanel.SetDragAmount(0, -10000, false);
	}
	void ChatCDCall()
	{
		chatCD = false;
	}
	
	/// <summary>
	/// Returns at once while the tip is already showing. The label rises 50 units over 0.6 s while
	/// fading in over the first 0.2 s, then fades out over 1.2 s. The closing callback hides it and
	/// moves it back, since the captured pos still holds the raised position.
	/// </summary>
	void ShowCDTips()
	{
		if(lblCDTips.gameObject.activeSelf)
		{
			return;
		}
		
		lblCDTips.gameObject.SetActive(true);
		lblCDTips.alpha = 0;
		
		float dy = 50;
		Vector3 pos = lblCDTips.gameObject.transform.localPosition;
		pos.y += dy;
		
		Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms());
		sequence.Append(Holoville.HOTween.HOTween.To(lblCDTips.gameObject.transform, 0.6f, new Holoville.HOTween.TweenParms().Prop("localPosition", pos).Ease(Holoville.HOTween.EaseType.Linear)));
		sequence.Insert(0, Holoville.HOTween.HOTween.To(lblCDTips, 0.2f, new Holoville.HOTween.TweenParms().Prop("alpha", 1f).Ease(Holoville.HOTween.EaseType.EaseInQuad)));
		sequence.Append(Holoville.HOTween.HOTween.To(lblCDTips, 1.2f, new Holoville.HOTween.TweenParms().Prop("alpha", 0f).Ease(Holoville.HOTween.EaseType.EaseInQuad)));
		sequence.AppendCallback(() => {
			lblCDTips.gameObject.SetActive(false);
			pos.y -= dy;
			lblCDTips.gameObject.transform.localPosition = pos;
		});
		sequence.Play();
	}
	/// <summary>
	/// Empty input is dropped before the cooldown check, so it costs no cooldown. srcIcon is
	/// cleared so that an earlier big-face index doesn't turn this text into an emoji line. The
	/// line is sent to the server, then echoed locally through AddFamilyChat, which fires
	/// AftGetWorldMsg.
	/// </summary>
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
		
		Invoke("ChatCDCall", TALK_CD_TIME);
		msg = NameManager.Instance.ReplaceDisallowStrs(msg);
		// 聊天，发送聊天消息
		chatMsg.msg = msg;
		chatMsg.srcIcon = string.Empty;
		
		FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_CHAT_SEND, "w", chatMsg.ToString());
		FamilyChatManager.Instance.AddFamilyChat(chatMsg);
	}
	
	/// <summary>
	/// Re-enters the family chat room on regaining focus only when the socket is down but the
	/// device network is up.
	/// </summary>
	void OnApplicationFocus(bool isFocus)
	{
		if (isFocus)
		{
			if (!SocketManager.IsOnline() && PaymentSDK.getInstance.IsNetworkOpen())
			{
				LtLog.Info("OnApplicationFocus TryEnterWorldChatRoom");
				TryEnterFamilyChatRoom();
			}
		}
	}
	
	private void TryEnterFamilyChatRoom()
	{
		FamilyHelper.Send(NetProtocols.FAMILY_CHAT_ENTER);
	}

	public static void SEnterShow(string playerName, string showName)
	{
		if (instance == null)
		{
			return;
		}
		instance.EnterShow(playerName, showName);
	}

	public void EnterShow(string playerName, string showName)
	{
		enterShowQueue.Enqueue(playerName + "#" + showName);
		ToPlayEnterShow();
	}

	/// <summary>
	/// Indexes 9 and above only play an enter show locally, with no send and no cooldown. Lower
	/// indexes are sent as "[表情]" with the index in srcIcon, which AddFamilyChat turns into
	/// "[表情]#index". Returns false only when the cooldown blocks the send.
	/// </summary>
	public bool OnBigFaceSelected(int index)
	{
		// 选中的是魔王表情
		if (index >= 9)
		{
			FamilyChatScript.SEnterShow(GameRegister.getPlayerName(), index.ToString());
		}
		else
		{
			// 正常表情

			if (chatCD)
			{
				ShowCDTips();
				return false;
			}
			chatCD = true;
			
			Invoke("ChatCDCall", TALK_CD_TIME);
			
			chatMsg.msg = "[表情]";
			chatMsg.srcIcon = index.ToString();
			
			string msg = "[表情]" + "|" + index.ToString();
			
			FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_CHAT_SEND, "w", chatMsg.ToString());
			FamilyChatManager.Instance.AddFamilyChat(chatMsg);
		}
		return true;
	}
	
	/// <summary>
	/// Maps the choice to a price: 1 gives 120, 2 gives 280, and anything else 666. The price
	/// travels as the message text with the red-packet type, and the type is reset afterwards so
	/// later text sends on the shared chatMsg aren't marked as packets.
	/// </summary>
	void OnRedPacketConfirm(int index)
	{
		int amount = 10;//红包总数
		int price = 0;//需要金额
		if( index == 1)
		{
			price = 120;
		}
		else if (index == 2)
		{
			price = 280;
		}
		else
		{
			price = 666;
		}
		chatMsg.msg = price.ToString();
		chatMsg.type = ChatManager.CHAT_TYPE_RED_PACKET;
		FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_CHAT_SEND, "w", chatMsg.ToString());
		chatMsg.type = ChatManager.CHAT_TYPE_NORMAL;
	}
	
	/// <summary>
	/// Shows a reward pickup when something was won, a coin for type 1 and a key otherwise, then
	/// routes to the next red-packet dialog.
	/// </summary>
	void RushResponse(int _id)
	{
		if (mRedPacketInfo.got > 0)
		{
			createDoober(mRedPacketInfo.got, mRedPacketInfo.type == 1);
		}
		GotRedPacket();
	}

	void OnRush()
	{
		FamilyHelper.Send(NetProtocols.FAMILY_REDPACK_RUSH, RushResponse, null);
	}

	/// <summary>
	/// If the local user is already among the claimants, the claim list opens and this dialog
	/// closes. Otherwise, while curLingqu hasn't reached maxNum, the open dialog appears; once they
	/// match, the banner hides and a notice dialog opens.
	/// </summary>
	public void GotRedPacket()
	{
		if (redPacketInfo.redRoles.Find((RalmeBex.FamilyRedRole v) => { return v.joyId == SocialNet.UserID; }) != null)
		{
			GameObject go = SVUIManager.Instance.OpenDialog(redPacketListDialog);
			RedPacketList red = go.GetComponent<RedPacketList>();
			red.SetupFamily();
			SVUIManager.Instance.CloseDialog(gameObject);
		}
		else if (redPacketInfo.maxNum != redPacketInfo.curLingqu)
		{
			GameObject go = SVUIManager.Instance.OpenDialog(openRedPacketDialog);
			OpenRedPacket red = go.GetComponent<OpenRedPacket>();
			red.Setup();
		}
		else
		{
			redPacketTitle.gameObject.SetActive(false);
			SVGenericDialog.Open("", "红包已被抢完", "确定", () => { }, null);
		}
	}

	/// <summary>
	/// Id 0 hides the banner, and 1 and 2 choose its text; any other id shows it with the text it
	/// already had.
	/// </summary>
	public static void SGotRedPacket(int id)
	{
		if (instance == null)
		{
			return;
		}
		if (id == 0)
		{
			instance.redPacketTitle.gameObject.SetActive(false);
			return;
		}
		instance.redPacketTitle.gameObject.SetActive(true);
		if (id == 1)
		{
			instance.lblRPTitle.text = "强哥发了一个红包，赶快来";
		}
		else if (id == 2)
		{
			instance.lblRPTitle.text = "有家族成员发了一个红包，赶快来";
		}
	}

	/// <summary>
	/// Result 1 opens the red-packet dialog; any other result hides the banner and opens a notice
	/// dialog.
	/// </summary>
	public void ClickRedPacket(byte result)
	{
		if (result == 1)
		{
			GameObject go = SVUIManager.Instance.OpenDialog(openRedPacketDialog);
			OpenRedPacket red = go.GetComponent<OpenRedPacket>();
		}
		else
		{
			redPacketTitle.gameObject.SetActive(false);
			SVGenericDialog.Open("", "红包已被抢完", "确定", () => { }, null);
		}
	}

	/// <summary>
	/// Places the pickup slightly right of and below this object at z -0.1, then logs the claim.
	/// </summary>
	private SVDoober createDoober(int num, bool isMoney)
	{
		GameObject coin = SVUIManager.Instance.CreateDooberForResource(isMoney ? "coin" : "key", num, Vector3.zero, 0, 0, false);
		SVDoober doober = coin.GetComponent<SVDoober>();
		Vector3 coinPos = transform.position;
		coinPos.z = -0.1f;
		coinPos.x += 0.2f;
		coinPos.y -= 0.1f;
		doober.transform.position = coinPos;
		doober.PauseTime = 1.0f;
		doober.DisperseOnMap = false;
		doober.EnableDooberSize = true;
		GameCenter.Instance.SendConsumeTypeLog(119, num, 0, 55);		//家族宣言红包
		return doober;
	}

	/// <summary>
	/// Blocked under the Pay_DxOnly pay type; otherwise opens the gift dialog with only WeixinTab
	/// and ZhifubaoTab visible and WeixinTab selected.
	/// </summary>
	public void OnSendRedpack()
	{
		if (PaymentSDK.getInstance.getPayType() == PayType.Pay_DxOnly)
		{
			ToasterHelper.ShowInfoToaster("该功能暂未开放", 1.5f);
			return;
		}
		else
		{
			GameObject go = IAPManager_New.Instance.OpenGiftDialog(3, 66, false, false, true, true);
			GiftPackageDialog gift = go.GetComponent<GiftPackageDialog>();
			GiftPackageDialog.PayGiftCallBack += payGiftCallback;
			
			gift.DuanxinTab.gameObject.SetActive(false);
			gift.YouhuiTab.gameObject.SetActive(false);
			gift.WeixinTab.gameObject.SetActive(true);
			gift.ZhifubaoTab.gameObject.SetActive(true);
			gift.WeixinTab.Select ();
		}
	}

	/// <summary>
	/// Requires a live socket, then asks for confirmation before SendFamilyRedPacket runs.
	/// </summary>
	void OnClickSendFamilyRedPack()
	{
		if (!SocketManager.IsOnline())
		{
			ToasterHelper.ShowInfoToaster("联网失败，无法发红包");
			return;
		}
		string content = "是否消耗120现金发送红包";
		string title = "本次需消耗120现金";
		PaymentSDK.getInstance.PaymentSecondComfirm(4,content, title, () => {
			SendFamilyRedPacket();
		}, null);
	}

	/// <summary>
	/// Removes 120 key from the currency inventory and sends the 120 packet through
	/// OnRedPacketConfirm(1). If the balance is short, the shortfall prompt runs instead, and its
	/// callback closes the open red-packet list and family panel.
	/// </summary>
	void SendFamilyRedPacket()
	{
		int amount = 120;
			if (SVPlayer.Instance.GetInventory("currency").GetCount("key") >= amount)
			{
				SVPlayer.Instance.GetInventory("currency").Remove("key", amount, "SendFamilyRedPacket");
				OnRedPacketConfirm(1);
				
				if (RedPacketList.instance != null)
					SVUIManager.Instance.CloseDialog(RedPacketList.instance.gameObject, false, false);
			}
			else
			{
				SVEngineNotifications.RaiseNeedMorePremiumCurrency("FamilyChatScript", "FamilyRedPack", amount, () => {
					if (RedPacketList.instance != null)
						SVUIManager.Instance.CloseDialog(RedPacketList.instance.gameObject, false, false);
					if (FamilyMainPanel.instance != null)
						SVUIManager.Instance.CloseDialog(FamilyMainPanel.instance.gameObject);
				}, false, "key");
			}
	}

	void payGiftCallback(Currency obj)
	{
	}

	void ShootDanmu()
	{


	}

	bool isInit;

	void SetInitCallback(int value)
	{
	}

	void CheckRedpackExist(int _id)
	{
	}

	void Faild()
	{
		// Hides the banner through the static instance.
		instance.redPacketTitle.SetActive(false);
	}

	/// <summary>
	/// Hides any running enter show before opening the picker, which reports each choice to
	/// OnBigFaceSelected.
	/// </summary>
	void OnBigFace()
	{
		EnterShowOver();
		GameObject go = SVUIManager.Instance.OpenDialog(selectBigFaceDialog);
		SelectBigFace sbf = go.GetComponent<SelectBigFace>();
		sbf.Setup(
			(int index) => {
				return OnBigFaceSelected(index);
			}
		);
	}

	public void EnterShowOver()
	{
		enterShowObj.SetActive(false);
	}
	
	/// <summary>
	/// Plays at most one show at a time, and only while enterShowObj is hidden. When
	/// TinyFarm.Instance exists, the entry stays queued. Each entry is split on '#' into player
	/// name and show name.
	/// </summary>
	void ToPlayEnterShow()
	{
		if(enterShowQueue.Count > 0 && !enterShowObj.activeSelf)
		{
			if(TinyFarm.Instance != null)
			{
				return;
			}
			string msg = enterShowQueue.Dequeue();
			string[] split = msg.Split('#');
			string playerName = split[0];
			string showName = split[1];
			enterShowObj.SetActive(true);
			EnterShowScript ess = enterShowObj.GetComponent<EnterShowScript>();
			ess.Setup(playerName, showName, false);
		}
	}
}

/// <summary>
/// Component holding only a level value; its Start does nothing.
/// </summary>
public class FamilyConWeek : MonoBehaviour
{

	public int level = 0;

	void Start()
	{

	}

}
