/*
 * On Start, points the dialog at ChatManager's world message list, hides the other-player
 * template's parent, subscribes to incoming world messages and loads the cached ones; OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class NewChatDiaog_WorldChatHandler : MonoBehaviour {
	public NewChatDialog dialog;
	void Start () {
		dialog.worldMsgDatas = ChatManager.Instance.WorldMsgDatas;
		dialog.OthersMessagePrefab.transform.parent.gameObject.SetActive(false);
		ChatManager.Instance.GetWorldMsgCall+=dialog.AftGetWorldMsg;
		dialog.LoadAllCachedWorldMessage();
	}
	public void OnDestroy(){
		ChatManager.Instance.GetWorldMsgCall-=dialog.AftGetWorldMsg;
	}
}
