/*
 * Shows the parking slots for the market being viewed, either the player's own or a visited
 * friend's. Start picks the owner id, subscribes to three market notifications and then takes one
 * of three paths: it shows unlock tips, uses cached data, or fetches park data before building.
 * UpdateParksMsg creates one park control per park on its first successful run. Later runs
 * re-apply fresh data to those pooled controls. Notification callbacks trigger either a new fetch
 * or a refresh. OnDestroy removes the subscriptions behind the same blacklist check as Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarketParksManager : MonoBehaviour
{
	public GameObject ParkPrefab;
	public GameObject ParksContainer;
	public GameObject ParkTipsPrefab;
	public GameObject ParkTips;
	/// <summary>
	/// Set in init: the own id normally, or FriendUid in visit mode. Every callback compares
	/// incoming ids against it.
	/// </summary>
	[SerializeField]private ulong parkUid;
	
	public SuperMarket CurSupermarket;

	/// <summary>
	/// The pools are filled once, on the first build. Later updates reuse these controls instead of
	/// adding children.
	/// </summary>
	private List<MarketParkControl> selfParkPool = new List<MarketParkControl>();
	private List<MarketParkControl> friendParkPool = new List<MarketParkControl>();
	
	void Awake()
	{
		// Disabling the object here keeps Start and OnDestroy from running when the network module
		// is off.
		if(!GameCenter.NeedOpenNetModule)
		{
			gameObject.SetActive(false);	
		}
	}
	
	void Start () 
	{
		// A blacklisted market skips setup and subscriptions. OnDestroy checks the same flag, so
		// subscribe and unsubscribe stay paired as long as the flag does not change in between.
		if(LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 1) return;
			
		init();
		
		MarketNotifications.MarketPriseLevel += MarketPriseLevelCallback;
		MarketNotifications.VisitMarketPark += VisitMarketParkCallback;
		MarketNotifications.ParkDataChange += ParkDataChangeCallback;
		// When the owner's parks are locked, only tips are shown, but the subscriptions remain so
		// that unlock events can later remove the tips and load data.
		if(!MarketVisitOthersManager.Instance.UserParkUnlock(parkUid))
		{
			CreateParkTips(CurSupermarket.marketLevel, ParkTipsType.Unlock);
			return;
		}
		// After an upgrade of the own market, the park lists already held in ParkSystemManager are
		// used without a new request.
		if(MarketHud.upgrade && parkUid.Equals(LTComm.Singleton<ParkSystemManager>.Instance.SelfUid))
		{
			UpdateParksMsg();			
		}
		else
		{
			GetParksData(() => UpdateParksMsg());
		}
		if(MarketHud.isVisitMode && MarketVisitOthersManager.Instance.FocusArea == VisitFocusArea.Parks)
		{
			MarketVisitOthersManager.Instance.CameraFocusArea(gameObject, 1, false, null, false, 2f, 1.1f);
		}

	}
	
	void OnDestroy()
	{
		if(LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 1) return;
			
		MarketNotifications.VisitMarketPark -= VisitMarketParkCallback;
		MarketNotifications.MarketPriseLevel -= MarketPriseLevelCallback;
		MarketNotifications.ParkDataChange -= ParkDataChangeCallback;
	}
	
	void VisitMarketParkCallback(bool friendPark)
	{
		// Only a visit to the player's own parks, with the park system unlocked, drops the tips
		// and reloads.
		if(!friendPark && parkUid == LTComm.Singleton<ParkSystemManager>.Instance.SelfUid && MarketConst.ParkSysUnlock)
		{
			if(ParkTips != null)Destroy(ParkTips);
			GetParksData(() => UpdateParksMsg());
		}
	}
	
	void ParkDataChangeCallback(ulong uid)
	{
		if(uid != parkUid) return;
		// && binds tighter than ||, so this refreshes for the own id outside visit mode when
		// unlocked, or for the friend id in visit mode.
		if(!MarketHud.isVisitMode && parkUid == LTComm.Singleton<ParkSystemManager>.Instance.SelfUid && MarketConst.ParkSysUnlock ||
			MarketHud.isVisitMode && parkUid == LTComm.Singleton<ParkSystemManager>.Instance.FriendUid)
		{
			UpdateParksMsg();
		}
	}
	
	void MarketPriseLevelCallback(int priseLevel)
	{
		// Level 8 is the same threshold UserParkUnlock applies to other players' parks.
		if(priseLevel == 8 && parkUid == LTComm.Singleton<ParkSystemManager>.Instance.SelfUid && ParkTips != null)
		{
			Destroy(ParkTips);
			if(GameCenter.NeedOpenNetModule)
			{
				GetParksData(()=>UpdateParksMsg());
			}
		} 
	}
	
	private void init()
	{
		if(!MarketHud.isVisitMode)
			parkUid = LTComm.Singleton<ParkSystemManager>.Instance.SelfUid;
		else 
		{
			parkUid = LTComm.Singleton<ParkSystemManager>.Instance.FriendUid;
		}
 	}
	
	private void GetParksData(System.Action successCallback)
	{
		// Own parks not yet received are polled by the coroutine. Every other case sends one
		// request with reconnect.
		if(!LTComm.Singleton<ParkSystemManager>.Instance.GotParksMsg && parkUid.Equals(LTComm.Singleton<ParkSystemManager>.Instance.SelfUid))
		{
			StartCoroutine(GetParksDataDelay(successCallback));

		}
		else
		{
			// The callback is cleared after its first run, so a repeated completion does not
			// refresh again.
			AlnoLor.FmRequest.SendWithReconnect(657745u, 657745, (int p) => { if (successCallback != null) { successCallback(); successCallback = null; }
				} , null, "l", parkUid);

		}
	}

	private IEnumerator GetParksDataDelay(System.Action successCallback)
	{
		// Waits one second before each resend, so the first request goes out a second after the
		// call. The loop ends only once SelfParks has an entry.
		while(LTComm.Singleton<ParkSystemManager>.Instance.SelfParks.Count == 0)
		{
			yield return new WaitForSeconds(1);
			AlnoLor.FmRequest.Send(657745u,"l", parkUid);
		}
		
		if(successCallback != null)
		{
			successCallback();
			// GotParksMsg is set only when a callback was given.
			LTComm.Singleton<ParkSystemManager>.Instance.GotParksMsg = true;
		}
	}

	private void UpdateParksMsg()
	{
		if(parkUid.Equals(LTComm.Singleton<ParkSystemManager>.Instance.SelfUid))
		{
			if(LTComm.Singleton<ParkSystemManager>.Instance.SelfParks.Count > 0) 
			{
				ParksContainer.SetActive(true);
				List<Park> parksData = LTComm.Singleton<ParkSystemManager>.Instance.SelfParks;
				// Refreshes each existing control with the Park currently stored under its ParkId.
				// Controls whose id has no match keep their old state, and parks added since the
				// first build get no control.
				if(selfParkPool.Count > 0)
				{
					for(int i = 0; i < selfParkPool.Count; i++)
					{
						Park park = LTComm.Singleton<ParkSystemManager>.Instance.GetParkById(selfParkPool[i].ParkId);
						if(park != null)
							selfParkPool[i].SetUp(park, ParkOwner.Self, CurSupermarket.Bg, parkUid);
					}
				}
				else
				{
					for(int i = 0; i < parksData.Count; i++)
					{
						GameObject go = NGUITools.AddChild(ParksContainer, ParkPrefab);
						// Position depends on park id and market size; see GetParkPosition.
						go.transform.localPosition = LTComm.Singleton<ParkSystemManager>.Instance.GetParkPosition(parksData[i].id, CurSupermarket.marketLevel);
						MarketParkControl parkControl = go.GetComponent<MarketParkControl>();
						if(parkControl != null)
						{
							parkControl.SetUp(parksData[i], ParkOwner.Self, CurSupermarket.Bg, parkUid);
							selfParkPool.Add(parkControl);
						}
					}
				}
			}
			
		}
		else 
		{
			if(LTComm.Singleton<ParkSystemManager>.Instance.FriendParks.Count > 0) 
			{
				ParksContainer.SetActive(true);
				List<Park> parksData = LTComm.Singleton<ParkSystemManager>.Instance.FriendParks;
				if(friendParkPool.Count > 0)
				{
					for(int i = 0; i < friendParkPool.Count; i++)
					{
						Park park = LTComm.Singleton<ParkSystemManager>.Instance.GetParkById(friendParkPool[i].ParkId, false);
						if(park != null)
						{
							friendParkPool[i].SetUp(park, ParkOwner.Friend, CurSupermarket.Bg, parkUid);
						}
					}
				}
				else
				{
					for(int i = 0; i < parksData.Count; i++)
					{
						GameObject go = NGUITools.AddChild(ParksContainer, ParkPrefab);
						go.transform.localPosition = LTComm.Singleton<ParkSystemManager>.Instance.GetParkPosition(parksData[i].id, CurSupermarket.marketLevel);
						MarketParkControl parkControl = go.GetComponent<MarketParkControl>();
						if(parkControl != null)
						{
							parkControl.SetUp(parksData[i], ParkOwner.Friend, CurSupermarket.Bg, parkUid);
							friendParkPool.Add(parkControl);
						}
					}
				}
				
			}
			else CreateParkTips(CurSupermarket.marketLevel, ParkTipsType.Unlock);
		}
	}
	
	private void CreateParkTips(MarketLevel level, ParkTipsType type)
	{
		// Overwrites the ParkTips reference, so later Destroy calls act only on the most recent
		// tips object.
		ParkTips = NGUITools.AddChild(ParksContainer, ParkTipsPrefab);
		ParkTips.transform.localPosition = LTComm.Singleton<ParkSystemManager>.Instance.GetParkTipsPosition(level);
		ParkTips.GetComponent<MarketParkTips>().SetUp(type, CurSupermarket.Bg);
	}
}
