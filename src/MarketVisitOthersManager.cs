/*
 * Starts visits to other players' markets, handles camera focus, caches other players' display
 * info and decides whether a player's parks are unlocked. Visit takes one of two routes. For the
 * derived NPC id it loads a bundled blob; for any other id it requests the friend's data. Both
 * routes set FriendUid, run a cloud transition, switch on visit mode, store FocusArea and run the
 * callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using AlnoLor;

public class MarketVisitOthersManager : MonoBehaviour
{
	public static MarketVisitOthersManager Instance;
	public TextAsset NpcBlob;
	
	public Dictionary<ulong, OthersInfo> dicOthersInfo = new Dictionary<ulong, OthersInfo>();
	public System.Action visitCallback;
	[HideInInspector]
	public VisitFocusArea FocusArea;
	void Awake()
	{
		Instance = this;
	}

	public void Visit(ulong visitUid, VisitFocusArea area, System.Action visitCallback = null)
	{
		// The player's own derived NPC id is served from the bundled NpcBlob asset instead of the
		// server.
		if(visitUid == GetNpcUid())
		{
			MarketTools.VirtualNetTip(()=>
			{
				if(LTComm.Singleton<ParkSystemManager>.Instance != null)
				{
					LTComm.Singleton<ParkSystemManager>.Instance.FriendUid = visitUid;
				}
				LtLog.Error("visitUid:"+ visitUid);
				UIRoot.yunShow(false, ()=>
				{
					// Decodes and decompresses the bundled blob, writes it to local storage as
					// "FriendBlob", then loads it by that name.
					byte[] mCompressedContents = SVBlobIO.decodeCompressed(SVBlobIO.doDecode(NpcBlob.bytes));
					SVBlobIO blobIO = new SVBlobIO("FriendBlob", false);
					blobIO.CompressedContents = mCompressedContents;
					System.GC.Collect();
					blobIO.WriteContentsToLocalStorageImmediate();
					if(MarketDataManager.Instance != null)
					{
						MarketDataManager.Instance.LoadFriendBlob("FriendBlob");
					}
				}, 1f);
				MarketHud.isVisitMode = true;
				FocusArea = area;
				if(visitCallback != null)
				{
					visitCallback();
					visitCallback = null;
				}
			}, 2f);
		}
		else
		{
			FmRequest.SendWithReconnect(657671u, 657671, (int code) =>
			{
				if(EmployeeManager.Instance != null)
				{
					EmployeeManager.Instance.VisitClear();
				}
				// Without received visit bytes, the request route stops before entering visit
				// mode. The employee clear above has already run.
				if(FriendSystemManager.visitHomeBytes == null) {return;}
				if(LTComm.Singleton<ParkSystemManager>.Instance != null)
				{
					LTComm.Singleton<ParkSystemManager>.Instance.FriendUid = visitUid;
				}
				LtLog.Error("visitUid:"+ visitUid);
				UIRoot.yunShow(false, ()=>
				{
					MarketDataManager.Instance.ReceiveFriendBlob();
				}, 1f);

				MarketHud.isVisitMode = true;
				FocusArea = area;
				if(visitCallback != null)
				{
					visitCallback();
					visitCallback = null;
				}
			}, null, "lb", visitUid, 0);
		}
		// This reset runs immediately, before either asynchronous route completes.
		MarketTools.NpcBuyerNumber_OthersMarket = 0;
    }
    
    public void CameraFocusArea(GameObject target, float second=0.5f, bool lockTarget = false, System.Action  callback=null
		, bool changeCameraSize=false,float oldCameraSize = 2f, float targetCameraSize = 1.1f)
	{
		// Adds a spring component to the drag background when none exists, then acts only if an
		// instance is available afterwards.
		if (MarketSpringBg.instance == null)
		{
			MarketDragBg drag = FindObjectOfType<MarketDragBg>();
			if (drag != null)
			{				
				drag.gameObject.AddComponent<MarketSpringBg>();
			}
		}
		
		if(MarketSpringBg.instance != null)
		{
			MarketSpringBg.instance.DoAction(target, second, lockTarget, callback, changeCameraSize, oldCameraSize, targetCameraSize);
		}
	}
	
	public void UpdateOthersInofDic(ulong otherUid, OthersInfo info)
	{
		if(info == null) return;
		// Inserts or overwrites the entry; a null info is ignored.
		if(dicOthersInfo.ContainsKey(otherUid))
		{
			dicOthersInfo[otherUid] = info;
		}
		else
		{
			dicOthersInfo.Add(otherUid, info);
		}
	}
	
	public OthersInfo GetOthersInfoByUid(ulong uid)
	{
		if(dicOthersInfo.ContainsKey(uid))
		{
			return dicOthersInfo[uid];
		}
		return null;
	}

	
	public ulong GetNpcUid()
	{
		ulong socialID = SocialNet.UserID;
		// Prefixes "999" to the decimal user id, so 12345 becomes 99912345. Ids of 16 or more
		// digits exceed long.MaxValue, and Convert.ToInt64 throws OverflowException.
		string strNum = "999" + socialID;
		long longNum = System.Convert.ToInt64(strNum);
		return (ulong)longNum;
	}

	public bool UserParkUnlock(ulong uid)
	{
		bool unlock = false;
		// The own parks follow the park-system unlock flag. Any other player's parks unlock when
		// the current prise maps to level 8 or higher.
		if(uid.Equals(LTComm.Singleton<ParkSystemManager>.Instance.SelfUid))
		{
			unlock = MarketConst.ParkSysUnlock;
		}
		else
		{
			int priselevel = MarketHud.cur_Prise;
			int calulateLevel = MarketConfManager.instance.GetPriseLevel(priselevel);
			unlock =  calulateLevel >= 8;
		}
		return unlock;
	}
}

public class OthersInfo
{
	public string name;
	public int iconId;
	
	public OthersInfo(string name, int iconId)
	{
		this.name = name;
		this.iconId = iconId;
	}
}
