/*
 * Lists the player's friends as invitation cells. When the owning FarmSceneDialog is in forced
 * flow, it walks a tutorial that points a bouncing arrow at one control and disables the other
 * BoxColliders. Setup requests the friend list and starts step 0. The reply fills friendInfoDic,
 * and a coroutine waits for the opening event before building cells. FlowStep is static, and each
 * UpdateFlow call runs the current step and then advances it by one.
 */
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using UnityEngine;

public class FriendInvitationDialog : MonoBehaviour 
{
	public UITable sellGrid;
	public GameObject sellCellPrefab;
	public GameObject scrollableHitZone;
	public GameObject SpinnerPrefab;
	public SVDialog nominatePrefab;
	public GameObject nominateBtn;
	public GameObject closeBtn;
	public static FriendInvitationDialog Instance;
	[HideInInspector]
	public GameObject _parent;
	private Dictionary<string, FriendInfo> friendInfoDic;
	public static FriendInfo FlowFriInfo;
	/// <summary>
	/// Stays at -1 until Setup sets it to 0; UpdateFlow's default case handles any step past 4.
	/// </summary>
	public static int FlowStep = -1;
	private FriendSettingDialog friendSetting;
	private bool finishedOpening = false;
	
	void Awake ()
	{
		Instance = this;
		
		// finishedOpening becomes true on the first DialogFinishOpening event after Awake; OnClose
		// and nominateFriend do nothing before that.
		SVDialog.DialogFinishOpening += OnDialogFinishedOpening;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	void OnDestroy ()
	{
        SVDialog.DialogFinishOpening -= OnDialogFinishedOpening;
		
		StopAllCoroutines ();
		
		Instance = null;
	}
	
	void OnClose ()
	{
		if(!finishedOpening)
		{
			return;
		}
		
		SVUIManager.Instance.CloseDialog (gameObject);
		
		UpdateFlow ();
	}
	
	void OnDialogFinishedOpening()
	{
		finishedOpening = true;
	}
	
	public void Setup (GameObject parent)
	{
		_parent = parent;
		
		friendInfoDic = new Dictionary<string, FriendInfo> ();
		
		Request_GetFriendList ();
		
		FlowStep = 0;
		UpdateFlow ();
	}
	
	public static void Request_GetFriendList ()
	{
		if(Instance == null)
		{
			return;
		}
		
		SocialNet.sendWithCheck(Instance.Response_GetFriendList, "logic=Friend&type=2");
	}
	
	void Response_GetFriendList (HTTP.Request req)
	{
		if(SocialNet.checkRequestForErrors(req))
		{
			ToasterHelper.ShowInfoToaster (SocialNet.sendWithCheckResult);
			
			// A failed fetch at step 2 still advances the flow, so the tutorial continues.
			if(Instance != null && FlowStep == 2)
			{
				Instance.UpdateFlow ();
			}
			
			return;
		}
		
		Dictionary<string, object> dic = Json.Deserialize (req.response.Text) as Dictionary<string, object>;
		
		object error = null;

		if(dic.TryGetValue ("error", out error))
		{
			ToasterHelper.ShowInfoToaster (error as string);
			return;
		}
		
		addFriendToList (dic);
		
		StartCoroutine (waitDialogFinishOpen ());
	}
	
	IEnumerator waitDialogFinishOpen ()
	{
		while(!finishedOpening)
		{
			yield return null;
		}
		
		PopulateCell ();
		
		if(Instance != null)
		{
			// Rebuilt cells bring new colliders, so step 1 disables them again except on the
			// nominate button; step 2 runs UpdateFlow instead.
			if(FlowStep == 1)
			{
			disEnabledOtherBox (gameObject, nominateBtn);
			}
			else if (FlowStep == 2)
			{
				Instance.UpdateFlow ();
			}
		}
	}
	
	void addFriendToList (Dictionary<string, object> dic)
	{
		friendInfoDic.Clear ();
		
		List<Dictionary<string,object>> nearList = dic.GetList("userList");
		
		foreach(Dictionary<string,object>child in nearList)
		{
			FriendInfo fInfo = new FriendInfo(child);
			
			// Only entries with a face above 0 are listed. A repeated id would make Dictionary.Add
			// throw.
			if(fInfo.face > 0)
			{
				friendInfoDic.Add (fInfo.id, fInfo);
			}
		}
	}
	
	void PopulateCell ()
	{
		while(sellGrid.transform.childCount > 0)
		{
			Transform child = sellGrid.transform.GetChild (0);
			
			// Detaching first makes childCount drop on each pass; destruction is deferred, so
			// otherwise the loop would not end.
			child.parent = null;
			
			NGUITools.Destroy (child.gameObject);
		}
		
		foreach(KeyValuePair<string,FriendInfo> pair in friendInfoDic)
		{
			GameObject obj = NGUITools.AddChild (sellGrid.gameObject, sellCellPrefab);
			FriendInvitationCell cell = obj.GetComponent <FriendInvitationCell> ();
			
			cell.Setup (this, pair.Value);

			if(scrollableHitZone != null)
			{
				// Cells forward drag, click and scroll, but not press, to the hit zone.
				UIForwardEvents events = cell.gameObject.AddComponent <UIForwardEvents> ();
				events.onDrag = true;
				events.onPress = false;
				events.onClick = true;
				events.onScroll = true;
				events.target = scrollableHitZone;
			}
			obj.GetComponent<Haoyoutiao>().friendInfo = pair.Value;
		}
		
		// With exactly 2 friends, clamping is off and the table grows upward; with 5, clamping is
		// on and it grows downward. The hit zone collider is enabled only above 3 friends.
		scrollableHitZone.GetComponent<SVSnappedPanel> ().TargetClampingEnabled = friendInfoDic.Count != 2;
		scrollableHitZone.GetComponent<Collider> ().enabled = friendInfoDic.Count > 3;
		sellGrid.GetComponent<UITable> ().direction = friendInfoDic.Count == 2 ?
		UITable.Direction.Up : UITable.Direction.Down;
		
		sellGrid.Reposition ();
		
		SpinnerPrefab.gameObject.SetActive (false);
	}
	
	void nominateFriend ()
	{
		if(!finishedOpening)
		{
			return;
		}
		
		// Opens the friend settings on the nearby tab. In forced flow, the arrow is removed and
		// every collider in that dialog is disabled, since a null exception enables none.
		SVUIManager.Instance.QueueOrOpenDialog (nominatePrefab, false, (obj) => 
		{
			friendSetting = obj.GetComponent <FriendSettingDialog> ();
			friendSetting.defaultTab = friendSetting.nearbyTab;
			
			FarmSceneDialog fsd = _parent.GetComponent <FarmSceneDialog> ();
			
			if(fsd != null && fsd.ForcedFlow)
			{
				BouncyArrow.RemoveArrow ();

			    disEnabledOtherBox (obj, null);//make other nwark's buttons unable to interact
			}
		});
	}
	
	public void UpdateFlow ()
	{
		if(Instance == null)
		{
			return;
		}
		
		FarmSceneDialog fsd = _parent.GetComponent <FarmSceneDialog> ();
		
		// Steps run only when the parent has a FarmSceneDialog in forced flow; otherwise FlowStep
		// does not change.
		if(fsd == null || !fsd.ForcedFlow)
		{
			return;
		}
		
		switch(FlowStep)
		{
		case 0:
			BouncyArrow.AttachArrow (nominateBtn, BouncyArrow.ArrowDirection.Left);
			disEnabledOtherBox (gameObject, nominateBtn);
			break;
		case 1:
			// Step 1 stores the first nearby portrait's friend in FlowFriInfo and points at its
			// add-friend button.
			NearByPanel portrait = friendSetting.nearbyTab.target.GetComponent <NearByPanel> ();
			Haoyoutiao firstFriPortrait = portrait.itemTable.GetComponentInChildren<Haoyoutiao> ();
			
			if(firstFriPortrait != null)
			{
				FlowFriInfo = firstFriPortrait.friendInfo;

				BouncyArrow.AttachArrow 
					(firstFriPortrait.jiahaoyouBtn.gameObject, BouncyArrow.ArrowDirection.Left);
			
				disEnabledOtherBox 
					(friendSetting.gameObject,
					 firstFriPortrait.jiahaoyouBtn.gameObject);
			}
			break;
		case 2:
			BouncyArrow.RemoveArrow ();
			
			BouncyArrow.AttachArrow(friendSetting.closeBtn, BouncyArrow.ArrowDirection.Left);
			disEnabledOtherBox (friendSetting.gameObject, friendSetting.closeBtn);
			break;
		case 3:
			BouncyArrow.RemoveArrow ();
			
			// Step 3 selects the cell for FlowFriInfo and points at its invite button. If the grid
			// is empty or no cell matches, it clears FlowFriInfo and moves on. Example: at step 3
			// with no match, FlowStep becomes 4, the nested call runs case 4 and leaves 5, and the
			// return skips the final increment.
			if(sellGrid.transform.childCount <= 0)
			{
				FlowFriInfo = null;
				FlowStep ++;
				UpdateFlow ();
				return;
			}

			for(int i = 0; i < sellGrid.transform.childCount; i ++)
			{
				FriendInvitationCell cell = sellGrid.transform.GetChild (i).gameObject.
					GetComponent <FriendInvitationCell> ();
				
				if(cell.FriInfo.id == FlowFriInfo.id)
				{
					scrollableHitZone.GetComponent<SVSnappedPanel>().
						SelectedItem = cell.gameObject.transform;
					
					BouncyArrow.AttachArrow(cell.invitationBtn, BouncyArrow.ArrowDirection.Left);
					
					disEnabledOtherBox (gameObject, cell.invitationBtn);

					break;
				}
				
				if(i == (sellGrid.transform.childCount - 1))
				{
					FlowFriInfo = null;
					FlowStep ++;
					UpdateFlow ();
					return;
				}
			}
			break;
		case 4:
			BouncyArrow.RemoveArrow ();
			
			BouncyArrow.AttachArrow (closeBtn,BouncyArrow.ArrowDirection.Left);
			disEnabledOtherBox (gameObject, closeBtn);
			break;
		default:
			BouncyArrow.RemoveArrow ();
			
			// The explore button is refreshed only when FlowFriInfo was cleared or never set.
			if (FlowFriInfo == null)
			{
				fsd.RefreshExploreButton ();
			}

			break;
		}
		
		FlowStep ++;
	}
	
	public void JumpFlowStep (int jump)
	{
		// Example: at step 2, JumpFlowStep(1) runs case 3 directly.
		FlowStep += jump;
		
		UpdateFlow ();
	}
	
	void disEnabledOtherBox (GameObject root, GameObject obj)
	{
		// Only BoxColliders on active objects under root are disabled. The exception's Collider is
		// then re-enabled; a null exception leaves everything disabled.
		foreach (BoxCollider collider in root.GetComponentsInChildren<BoxCollider> ())
		{
			collider.enabled = false;
		}
		
		if(obj != null && obj.GetComponent<Collider> () != null)
		{
			obj.GetComponent<Collider> ().enabled = true;
		}
	}
}
