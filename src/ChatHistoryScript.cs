/*
 * Fetches the player's friend list from the server and builds one private-chat row per friend. It
 * then adds a row for each chat partner that is not in that list. Start stores the static instance
 * and delays the first request by 0.2 seconds; Select reloads only after Start has run. The
 * response handler reports errors as toasts, clears the old rows, and rebuilds from the parsed
 * JSON. friendInfoDic, keyed by id, keeps friends unique and tells chat partners apart from
 * friends.
 */
using System;
using System.Collections.Generic;
using CYRINO.Dravalin;
using System.Linq;
using UnityEngine;

public class ChatHistoryScript : MonoBehaviour
{
	public UITable chatGrid;
	public GameObject chatHistoryItemPrefab;
	public GameObject ScrollableHitZone;			//this object's attached UIForwardEvents component will be fed input events from the prefabs
	public GameObject lblNetError;
	public GameObject spinnerSun;
	public GameObject privateChatItemPrefab;

	Dictionary<string, FriendInfo> friendInfoDic = new Dictionary<string, FriendInfo>();
	List<FriendCard> friendCardList = new List<FriendCard>();

	bool isStart = false;

	[HideInInspector]
	public static FriendInfo friendInfo = null;
	static ChatHistoryScript instance;

	public static ChatHistoryScript Instance()
	{
		return instance;
	}

	// Use this for initialization
	void Start () 
	{
		instance = this;
		isStart = true;
		Invoke("Request_GetMyFriendList", 0.2f);
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Sends the same request without showing the spinner or clearing rows up front. The response
	/// handler still clears and rebuilds.
	/// </summary>
	public void RefreshFriends()
	{
		SocialNet.sendWithCheck(Response_GetMyFriendList,"logic=Friend&type=2");
	}

	public void Request_GetMyFriendList()
	{
		spinnerSun.SetActive(true);
		lblNetError.SetActive(false);
		// Each child is detached before NGUITools.Destroy so that childCount drops right away.
		// Destruction is deferred, so without the detach the loop would never end.
		while (chatGrid.transform.childCount > 0)
		{
			var c = chatGrid.transform.GetChild(0);
			c.parent = null;
			NGUITools.Destroy(c.gameObject);
		}
		friendInfoDic.Clear();
		friendCardList.Clear();
		SocialNet.sendWithCheck(Response_GetMyFriendList,"logic=Friend&type=2");
	}

	 public void Select()
	 {
		if (isStart)
		{
			Request_GetMyFriendList();
		}
	 }

	void Response_GetMyFriendList(HTTP.Request request)
	{
		// Stops early if the panel's objects were destroyed before the response arrived.
		if(spinnerSun == null)
		   return;

		spinnerSun.SetActive(false);
		
		if(lblNetError == null)
		   return;
		
		if(SocialNet.checkRequestForErrors(request))
		{
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}

		while (chatGrid.transform.childCount > 0)
		{
			var c = chatGrid.transform.GetChild(0);
			c.parent = null;
			NGUITools.Destroy(c.gameObject);
		}

		friendInfoDic.Clear();
		friendCardList.Clear();
		
		// The cast assumes the top-level JSON is an object. When parsing yields null, the text is
		// split on commas and the second field is shown as the message.
		Dictionary<string, object> dic = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(request.response.Text);
		if(dic == null)
		{
			var ary = request.response.Text.Split(new char[]{','});
			if(ary.Length >= 2)
			   ToasterHelper.ShowInfoToaster(ary[1]);
			return;
		}
		object objStr = null;
		if (dic.TryGetValue("error", out objStr))
		{
			ToasterHelper.ShowInfoToaster(objStr as string);
			return;
		}

		addFriendToList(dic);
	}
	
	private void addFriendToList(Dictionary<string, object> dic)
	{
		// Stored as strings, with "-1" when the server omits a count.
		string curNum = LTUtil.GetOrDefault(dic, "curNum", "-1");
		string maxNum = LTUtil.GetOrDefault(dic, "maxNum", "-1");
		PlayerPrefs.SetString("friendCurNum", curNum);
		PlayerPrefs.SetString("friendMaxNum", maxNum);

		List<Dictionary<string, object>> array = LTUtil.GetList(dic, "userList");
		foreach (Dictionary<string, object> element in array)
		{
			FriendInfo fi = new FriendInfo(element);
			// When ids repeat, the first entry is kept.
			if (friendInfoDic.ContainsKey(fi.id) == false)
				friendInfoDic.Add(fi.id, fi);
		}
		
		foreach( var element in friendInfoDic.Values)
		{
			// An entry with id "0" gets no row, but it stays in the dictionary.
			if(element.id.Equals("0"))
				continue;

			long userId = 0;
			long.TryParse(element.id, out userId); 
			
			GameObject obj = NGUITools.AddChild(chatGrid.gameObject, privateChatItemPrefab);
			Vector3 v = obj.transform.localPosition;
			obj.transform.localPosition = new Vector3(v.x, v.y, -2);
			
			if (ScrollableHitZone != null)
			{
				UIForwardEvents fe = obj.gameObject.AddComponent<UIForwardEvents>();
				fe.onDrag = true;
				fe.onPress = true;
				fe.onClick = true;
				fe.target = ScrollableHitZone;
			}
			
			PrivateChatItemScript itemScript = obj.GetComponent<PrivateChatItemScript>();
			itemScript.Setup(element);
			v = obj.transform.localPosition;
		}

		// A chat partner whose otherId matches a friend id is skipped. Every other partner gets a
		// row built through FromChatMsgData.
		Dictionary<ulong, ChatMsgData> dict =ChatManager.Instance.ChatMsgDatas;
		foreach( var element in dict.Values)
		{
			if(friendInfoDic.ContainsKey(element.otherId.ToString()))
			    continue;
			
			GameObject obj = NGUITools.AddChild(chatGrid.gameObject, privateChatItemPrefab);
			Vector3 v = obj.transform.localPosition;
			obj.transform.localPosition = new Vector3(v.x, v.y, -2);
			
			if (ScrollableHitZone != null)
			{
				UIForwardEvents fe = obj.gameObject.AddComponent<UIForwardEvents>();
				fe.onDrag = true;
				fe.onPress = true;
				fe.onClick = true;
				fe.target = ScrollableHitZone;
			}

			FriendInfo fi = new FriendInfo();
			fi.FromChatMsgData(element);
			PrivateChatItemScript itemScript = obj.GetComponent<PrivateChatItemScript>();
			itemScript.Setup(fi);
		}

		// Asks the table to lay out the new rows on its next update.
		chatGrid.repositionNow = true;
	}
}
