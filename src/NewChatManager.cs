/*
 * Singleton helper for chat that maps message text to a face sprite name, sends world-room and
 * family-chat entry requests, and builds the local player's outgoing ChatMsg from player settings.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using AlnoLor;
using LTComm;
using MiniJSON;

public class NewChatManager : UnitySingleton<NewChatManager> {
	public string[] faceNames = new string[] {
		"bqjx","bqsx","bqjy","bqsb","bqbq","bqfh","bqgl","bqsmm"
	};
	private List<ChatMsgData> worldMsgDatas;
	public bool isFamilyChatCache = true;
	public bool familyChatCacheReaded = false;

	public string getBaseFaceName(string msg)
	{
		int index = ParseFaceIndex(msg);
		return faceNames[index];
	}
	/// <summary>
	/// Reads the number after the first '#' as a 1-based face index. For example, "x#3" gives
	/// 3-1=2, which is "bqjx"'s neighbour "bqsx"... index 2 is "bqjy". Text with no '#', a
	/// non-number, or a number outside 1..8 such as "x#99" all end at index 0.
	/// </summary>
	private int ParseFaceIndex(string str)
	{
		string[] strs = str.Split('#');
		if(strs.Length < 2) str = "0";
		else str = strs[1];
		int i = 0;
		int.TryParse(str,out i);
		i--;
		if(i < 0 || i >= faceNames.Length) i = 0;
		return i;
	}
	public void TryEnterWorldChatRoom(bool force)
	{
		FmRequest.Send(656903u,"i",1);
	}
	public void EnterFamilyChat()
	{
		// The flag is set before sending, so the enter request goes out only once until something
		// resets this public flag.
		if (!familyChatCacheReaded)
		{
			familyChatCacheReaded = true;
			RalmeBex.FamilyHelper.SendWithoutCallback(NetProtocols.FAMILY_CHAT_ENTER);
		}
	}
	public void LeaveFamilyChat()
	{
	}
	ChatMsg _chatMsg;
	public ChatMsg playerChatMsg{
		// Built lazily once with fixed profile fields, and the same instance is returned to every
		// caller; only srcLevel is refreshed on each read.
		get{
			if(_chatMsg == null){
				_chatMsg = new ChatMsg();
				_chatMsg.srcUserId = SocialNet.UserID;
				_chatMsg.dstUserId = 0;
				_chatMsg.srcIcon = string.Empty;
				_chatMsg.srcName = GameRegister.getPlayerName();
				_chatMsg.srcFace = PlayerPrefs.GetInt("LtIconId",14);
				_chatMsg.birthday = GameRegister.PlayerBirthday;
				_chatMsg.city = "..";
				_chatMsg.charmValue = 1;
				_chatMsg.constellation = "..";
				_chatMsg.signature = "..";
				_chatMsg.skillLevel=("..");	
				_chatMsg.sex = 1;	
			}
			_chatMsg.srcLevel = SuperMarketMgr.Instance.curPriseLevel;
			return _chatMsg;
		}
	}
}
