/*
 * Keeps an alert badge showing the unread rank message count, capped at 99, and refreshes it at
 * start and on each alert manager update until the object is destroyed.
 */
using UnityEngine;
using DorroLio;

public class RankAlertBadge : MonoBehaviour
{
	private SVAlertBadge _alertBadge;

	void AutoUpdate()
	{
		if (_alertBadge != null)
		{
			int num = RankMgr.Instance.unreadNum;
			// 150 unread messages show as 99; 12 show as 12.
			_alertBadge.UpdateNumAlerts (num >= 99 ? 99 : num);
		}
	}
    
	void OnAlertManagerUpdate()
	{
		AutoUpdate ();
	}

	void OnDestroy()
	{
		SVEngineNotifications.AlertManagerUpdate -= OnAlertManagerUpdate;
	}

	void Start()
	{
		this._alertBadge = (SVAlertBadge)base.GetComponent ("SVAlertBadge");
		SVEngineNotifications.AlertManagerUpdate += OnAlertManagerUpdate;

		AutoUpdate ();

	}
}
