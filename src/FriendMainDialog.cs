/*
 * Hosts the friend and chat tabs. Start registers the static Instance, raises the disperse HUD
 * tween, subscribes to the chat, message and private-chat tab events, and selects the default tab;
 * OnDestroy clears the Instance and removes the subscriptions. Button handlers open the rename,
 * activity, yiYuanQiangBao and ranking dialogs.
 */
using System;
using CYRINO.Dravalin.ZMiniJSON;
using HTTP;
using LTComm;
using UnityEngine;
using RalmeBex;

public class FriendMainDialog : MonoBehaviour
{
	public GameSettingsTab defaultTab;

	public GameSettingsTab chatTab;

	public GameSettingsTab messageTab;

	public GameSettingsTab privateChatTab;

	public WorldChatScript worldChatScript;

	public ChatHistoryScript chatHistoryScript;

	public SVDialog renamePrefab;

	public static FriendMainDialog Instance;

	private ChatMsg chatMsg;

    public SVDialog yiYuanQiangBao;

	private void Start()
	{
		Instance = this;
		HUDTween.RaiseTween(HUDTweenType.disperse);
		chatTab.Selected += OnChatTabSelected;
		messageTab.Selected += OnMessageSelected;
		privateChatTab.Selected += OnPrivateChatTabSelected;
		if (defaultTab != null)
		{
			defaultTab.Select();
		}
		// Calls AddYiYuanQiangBaoMessage by name once, 10 seconds after Start.
		Invoke("AddYiYuanQiangBaoMessage", 10f);
	}

	public void AddYiYuanQiangBaoMessage()
	{
		ChatMsg chatMsg = new ChatMsg();
		chatMsg.cid = 0u;
        // Integer Random.Range excludes its upper bound, so the masked name looks like
        // "123***4567", with 100 to 998 before the stars and 1000 to 9998 after. The reward index
        // spans the whole YiYuanQiangBao.reward array.
        chatMsg.msg = string.Format("恭喜玩家{0}在开心抢宝中获得奖品{1}!", UnityEngine.Random.Range(100, 999) + "***" + UnityEngine.Random.Range(1000, 9999), YiYuanQiangBao.reward[UnityEngine.Random.Range(0, YiYuanQiangBao.reward.Length)]);
		chatMsg.srcName = "强哥";
		chatMsg.srcLevel = 99;
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		Instance = null;
		chatTab.Selected -= OnChatTabSelected;
		messageTab.Selected -= OnMessageSelected;
		privateChatTab.Selected -= OnPrivateChatTabSelected;
	}

	public void ChangeChannel()
	{
		// Channel changes reach the world chat only while its object is active.
		if (worldChatScript.gameObject.activeSelf)
		{
			worldChatScript.ChangeChannel();
		}
	}

	private void OnDialogClosing()
	{
		// During the first-time tutorial, closing completes quest FTUE_MarketSell_02 if it exists.
		// The HUD tween resets only when there is no TinyFarm instance.
		if (FTUEManager.IsFTUEActive())
		{
			string id = "FTUE_MarketSell_02";
			ProtoQuest quest = SVQuestManager.Instance.GetQuest(id);
			if (quest != null)
			{
				SVQuestManager.Instance.CompleteQuest(quest, true);
			}
		}
		if (TinyFarm.Instance == null)
		{
			HUDTween.RaiseReset(HUDTweenType.disperse);
		}
	}

	private void OnFriendsTabSelected(GameSettingsTab tab)
	{
	}

	private void OnChatTabSelected(GameSettingsTab tab)
	{
		worldChatScript.Select();
	}

	private void OnPrivateChatTabSelected(GameSettingsTab tab)
	{
		chatHistoryScript.Select();
	}

	private void OnMessageSelected(GameSettingsTab tab)
	{
		worldChatScript.Deselect();
	}

	private void setCurModel()
	{
	}

	private void OnLoadassetComplete(GameObject go)
	{
	}

	public void OnClose()
	{
		SVUIManager.Instance.CloseDialog(base.gameObject);
	}

	private void OnActivity()
	{
		// Without a network connection, a toast is shown instead of the activity page.
		if (!PaymentSDK.getInstance.IsNetworkOpen())
		{
			ToasterHelper.ShowInfoToaster("当前网络未连接！");
		}
		else
		{
			GameCenter.Instance.ShowActivityPage();
		}
	}

	private void OnYiYuanQiangBao()
	{
		SVUIManager.Instance.OpenDialog(yiYuanQiangBao);
	}

	private void OnRename()
	{
		SVUIManager.Instance.OpenDialog(renamePrefab).GetComponent<GiveNameDialog>().Setup(base.gameObject, true);
	}

	private void OnOpenRank()
	{
		SVDialog sVDialog = SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("ui-prefabs-f2m/family/paihangbang/UI_Rakinglists")).GetComponent<SVDialog>();
	}
}
