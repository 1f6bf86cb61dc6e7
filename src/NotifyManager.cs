/*
 * Keeps the list of notification messages. The lazy Instance loads it from a file under the
 * persistent data path on first use, and most changes rewrite that file in full, one
 * FmMessage.ToString line per message. Add caps the list, drops stale rank and family-invitation
 * entries, and then either hands the message to the page listening on addMsgCall or counts it as
 * unread. Rank messages instead raise RankMgr's unread count and never reach addMsgCall. Rank
 * content starts with a rank type and then a rank, and the rank lookups match on that first field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using RalmeBex;
using DorroLio;

public class NotifyManager {
	private const int MAX_COUNT = 20;
	private const string SPLIT_CH = "|";
	private static NotifyManager instance;
	public Action<FmMessage,bool> addMsgCall;
	public int unreadNum = 0;
	string dirPath;
	List<FmMessage> messages = new List<FmMessage>();
	
	public NotifyManager()
	{
		dirPath = Path.Combine(Application.persistentDataPath,"notify");
		Load();
	}

	public static NotifyManager Instance
	{
		get 
		{
			if ( instance == null )
			{
				instance = new NotifyManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// An empty list writes an empty file, which Load reads back as no messages.
	/// </summary>
	public void Save()
	{
		int i=0;
		var strs=new string[messages.Count];
		foreach(var x in messages)
		{
			strs[i++]=x.ToString();
		}
		if(File.Exists(dirPath))
			File.Delete(dirPath);			
		File.WriteAllLines(dirPath,strs);
	}
	/// <summary>
	/// Lines that FmMessage.Parse returns null for are skipped.
	/// </summary>
	public void Load()
	{
		if(File.Exists(dirPath))
		{
			var strs=File.ReadAllLines(dirPath);
			foreach(var x in strs)
			{
				var msg = FmMessage.Parse(x);
				if(msg!=null)messages.Add(msg);
			}
		}
	}
	
	
	/// <summary>
	/// A null message is ignored.
	/// </summary>
	public void Add(FmMessage msg)
	{
		if(msg!=null)
		{
			// Trimming runs before the duplicate checks, so the oldest message is dropped even
			// when a duplicate is also removed. With 20 stored, the count goes 19, then 18, then
			// 19 after the add.
			if(messages.Count>=MAX_COUNT)messages.RemoveAt(0);

            // Both clean-ups run for every incoming message, whatever its type.
            this.ExistOutOfDateRankBonus(msg);
            //軍團申請，只保持一個
            RemoveOldFamilyInvitation(msg);

            //處理被踢出家族,先重置家族數據
            if (msg.type == FmMessage.MSG_TYPE_FAMILY_KILLED)
                FamilyDataManager.instance.ClearAll();

			messages.Add(msg);
            if (msg.type == FmMessage.MSG_TYPE_RANK)
            {
				DorroLio.RankMgr.Instance.unreadNum++;
				SVEngineNotifications.RaiseAlertManagerUpdate();
				Save();
                return;
            }
			// While a NotifyPageScript is subscribed, the message is shown at once and isn't
			// counted as unread.
			if(addMsgCall!=null)
			{
				addMsgCall(msg,true);
			}
			else
			{
				unreadNum++;
                SVEngineNotifications.RaiseAlertManagerUpdate();
			}
			Save();
		}
		
	}


	public void Remove(FmMessage fmsg)
	{
		messages.Remove(fmsg);
		Save();
	}
	

	
	/// <summary>
	/// Reading all messages counts as viewing them: unreadNum is reset and the alert manager is
	/// notified. The live list is returned, not a copy; ClearAll swaps in a new list, which earlier
	/// callers no longer see.
	/// </summary>
	public List<FmMessage> GetAllMessages()
	{
		unreadNum=0;
		SVEngineNotifications.RaiseAlertManagerUpdate();
		return messages;
	}
	public List<FmMessage> GetMessageByType(byte type)
	{
		List<FmMessage> list = new List<FmMessage>();
		foreach(FmMessage fm in messages)
		{
			if(fm.type==type)
				list.Add(fm);
		}
		return list;
	}

    public List<FmMessage> GetAllRankMessages()
    {
        List<FmMessage> list = new List<FmMessage>();
        foreach (FmMessage fm in messages)
        {
            if (fm.type == FmMessage.MSG_TYPE_RANK)
                list.Add(fm);
        }
        return list;
    }

	/// <summary>
	/// Returns the first rank message whose first field equals type. If a rank message's first two
	/// fields don't parse, the search ends with null at that message.
	/// </summary>
	public FmMessage GetRankMessageByType(RankType type)
    {
        List<FmMessage> list = new List<FmMessage>();
        foreach (FmMessage fm in messages)
        {
            if (fm.type == FmMessage.MSG_TYPE_RANK)
                list.Add(fm);
        }

        foreach (FmMessage _msg in list)
        {
            if (_msg != null)
            {
                string[] strs = _msg.content.Split("|"[0]);
                int strSequenceNum = 0;
				int _type;
                if (!int.TryParse(strs[strSequenceNum++], out _type))
                    return null;

                int _rank = 0;
                if (!int.TryParse(strs[strSequenceNum++], out _rank))
                    return null;
				if(_type==(int)type)
                	return _msg;
            }
        }
		return null;
    }

	/// <summary>
	/// Removals here stay in memory until the next Save.
	/// </summary>
	public void RemoveRankMessageByType(RankType type) {
		List<FmMessage> list = GetAllRankMessages();
		foreach (FmMessage _msg in list) {
			if (_msg != null) {
				string[] strs = _msg.content.Split("|"[0]);
				int strSequenceNum = 0;
				int _type;
				if (!int.TryParse(strs[strSequenceNum++], out _type))
					return;

				int _rank = 0;
				if (!int.TryParse(strs[strSequenceNum++], out _rank))
					return;
				if(_type==(int)type)
					messages.Remove(_msg);
			}
		}
	}

    public void RemoveRankMessage()
    {
        List<FmMessage> list = GetAllRankMessages();
        int temp = list.Count;
        for (int i = 0; i < temp; i++)
        {
            messages.Remove(list[i]);
        }
		Save();
    }

    /// <summary>
    /// Removes every stored message of literal type 6 or FAMILY_INVITE_RESULT from the same sender,
    /// saving after each removal.
    /// </summary>
    public void RemoveOldFamilyInvitation(FmMessage fmsg)
    {
        //加入家族邀請部分
        List<FmMessage> list = messages.FindAll(v => v.type == 6
                                                            || v.type == FmMessage.MSG_TYPE_FAMILY_INVITE_RESULT);
        foreach (FmMessage _fm in list)
        {
            if (_fm.srcId == fmsg.srcId)
            {
                this.Remove(_fm);
            }
        }
    }

    /// <summary>
    /// If the new message's first field parses as an integer, every stored rank message with the
    /// same first field is removed. Decrementing i and max keeps the loop on the entry that
    /// list.Remove shifts down. Add's later Save persists these removals.
    /// </summary>
    public void ExistOutOfDateRankBonus(FmMessage msg)
    {
        int _type = 0;
        if (this.GetRankType(msg, out _type))
        {
            List<FmMessage> list = GetAllRankMessages();
            if (list.Count <= 0)
            {
                return;
            }
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                FmMessage _fm = list[i];
                if (_fm == null)
                    continue;
                int _type_c = 0;
                if (this.GetRankType(_fm, out _type_c))
                {
                    if (_type == _type_c)
                    {
                        messages.Remove(_fm);
                        list.Remove(_fm);
                        --i;
                        --max;
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the first '|' field parses as an int and writes it to _type; otherwise
    /// returns false with _type set to 0.
    /// </summary>
    public bool GetRankType(FmMessage msg, out int _type)
    {
        _type = 0;
        string[] strs = msg.content.Split("|"[0]);
        int strSequenceNum = 0;
        if (!int.TryParse(strs[strSequenceNum++], out _type))
            return false;
        return true;
    }

	public void ClearAll()
	{
		messages = new List<FmMessage>();
		Save();
	}

	
}
