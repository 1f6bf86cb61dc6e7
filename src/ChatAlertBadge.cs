/*
 * Shows the chat manager's unread count, capped at 99, on the sibling alert badge, refreshing at
 * Start and on each alert manager update until this object is destroyed.
 */
using UnityEngine;

public class ChatAlertBadge : MonoBehaviour
{
	private SVAlertBadge _alertBadge;
	
	void AutoUpdate()
	{
		if (_alertBadge != null)
		{
			int personal = ChatManager.Instance.UnReadNum;
			_alertBadge.UpdateNumAlerts(personal >= 99 ? 99 : personal);
		}
	}
	
	void OnAlertManagerUpdate()
	{
		AutoUpdate();
	}
	
	void OnDestroy()
	{
		SVEngineNotifications.AlertManagerUpdate -= OnAlertManagerUpdate;
	}
	
	// Use this for initialization
	void Start () 
	{
		_alertBadge = (SVAlertBadge)GetComponent("SVAlertBadge");
		
		SVEngineNotifications.AlertManagerUpdate += OnAlertManagerUpdate;
		
		AutoUpdate();
	}
}
