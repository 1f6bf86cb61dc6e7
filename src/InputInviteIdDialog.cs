/*
 * Dialog that takes an inviter's numeric id, sends it through NearByManager and shows a spinner
 * while it waits. On a status of 1 in the reply, it records that an id was entered, plays three
 * reward doobers, saves the user blob, refreshes the parent panel and closes. Setup must be called
 * before a reply arrives, because the success path calls the parent.
 */
using System.Collections.Generic;
using CYRINO.Dravalin;
using UnityEngine;

public class InputInviteIdDialog : MonoBehaviour
{
	public UIInput input_InviteId;
	public GameObject spinnerObj;
	private FindFriendPanel _parent ;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void Setup (FindFriendPanel parent)
	{
		_parent = parent;
	}

	private void sendInviteIdSuccess ()
	{
		PlayerPrefs.SetInt ("LtInputInviteId", 1);
		PlayerPrefs.Save();
		// Coins, keys and shovels each get three doobers; the index separates the three reward
		// streams.
		DooberReward(gameObject.transform.position, "coin", 200, 3, 0);
		DooberReward(gameObject.transform.position, "key", 50, 3, 1);
		DooberReward(gameObject.transform.position, "Shovel_01", 3, 3, 2);
		SVGameManager.Instance.SaveUserBlob(true);
		_parent.SetupWithInputInviteIdBtn();
	}

	/// <summary>
	/// Creates a doober, moves it to loc, and sets a one-second pause, a fully transparent text
	/// colour and no size change.
	/// </summary>
	private void DooberReward (Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
	{      
		
		GameObject doober = SVUIManager.Instance.CreateMyDoober (item, amount, loc, 0f, true, doorAmount, index); 
		MyDoober myDoober = doober.GetComponent<MyDoober> ();
		myDoober.transform.position = loc;
		myDoober.pauseTime = 1f;
		myDoober.textColor = new Color (1, 1, 1, 0);
		myDoober.enableDooberSize = false;
		
	}
	private void OnConfirm ()
	{
			
		long inputuid;
		// Only a number is accepted, but the original text is what gets sent.
		if (!long.TryParse (input_InviteId.text, out inputuid)) {
			ToasterHelper.ShowInfoToaster ("请输入正确的ID");
			return;
		}
		// The handler is stored in a static slot before the request starts, so it is in place when
		// the reply arrives.
		NearByManager.SetInviteFriendHandler = (string result) => {
			// The spinner is hidden first, so the OnClose call below is not blocked by its own
			// guard.
			spinnerObj.SetActive (false);
			Dictionary<string, object> dataDict = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize (result);
			int status = dataDict.GetOrDefault ("status", 0);
			string msg = string.Empty;
			if (status == 1) {
				msg = "发送成功";
				sendInviteIdSuccess ();
				OnClose ();
			} else {
				// When the reply has no msg field, the default text is shown.
				msg = dataDict.GetOrDefault ("msg", "网络连接异常");
			}
			ToasterHelper.ShowInfoToaster (msg);
		};
		spinnerObj.SetActive (true);
		NearByManager.Instance.SetInviteFriendUid (input_InviteId.text);
	}
	
	private void OnClose ()
	{
		// Closing is refused while a request is pending.
		if (spinnerObj.activeInHierarchy) {
			return;
		}
		SVUIManager.Instance.CloseDialog (gameObject);
	}
}
