/*
 * Shows the player's stored QR code and adds friends from scanned codes. OnScan installs a result
 * handler on NearByManager and opens the scan page. A result with status 1 and a non-empty fuid
 * goes to Request_AddFriend, which shows the settings dialog spinner and sends the request.
 * Response_AddFriend hides the spinner, reports any error, and on success refreshes the friend
 * lists and trade offers. The connecting flag blocks a second request while one is pending.
 */
using System;
using System.Collections.Generic;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;

using UnityEngine;

public class QrCodePanel : MonoBehaviour 
{
	public UITexture texture_myQrCode;

	private bool connecting = false;

	void Start () 
	{
		setup ();
	}

	void Update () 
	{
	
	}

    void OnDestroy()
    {
        // Stops coroutines such as the texture load started in setup.
        StopAllCoroutines();
    }

	void setup()
	{
		string local_qrCodePath = PlayerPrefs.GetString ("LtMyQrCodePath", string.Empty);
		// An empty stored path means no code has been saved, so the texture stays blank.
		if (!local_qrCodePath.Equals (string.Empty)) 
		{
			StartCoroutine(IconManager.LoadFriTexture(texture_myQrCode, local_qrCodePath));
		}
	}

	void Request_AddFriend(string fuid)
	{
		if (connecting)
			return;

		connecting = true;

		FriendSettingDialog.isFresh = true;
		FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(true);
		SocialNet.sendWithCheck(Response_AddFriend, "logic=Friend&type=1&fid={0}", 
			fuid);
	}

	System.Collections.IEnumerator RequestAddFriendTimeOut ()
	{
		// After six seconds, a request that is still pending is dropped with a timeout toast.
		yield return new WaitForSeconds(6);

		if (connecting) {
			connecting = false;
			FriendSettingDialog.isFresh = false;
			FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(false);
			ToasterHelper.ShowInfoToaster("连接超时，请稍后重试");
		}
	}

	void Response_AddFriend(HTTP.Request request)
	{
		// State is reset before any check, so every response, failed or not, releases the flag and
		// the spinner.
		connecting = false;
		FriendSettingDialog.isFresh = false;
		FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(false);

		if (SocialNet.checkRequestForErrors(request, false)) {
			ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
			return;
		}

		var resp = (Dictionary<string, object>)Json.Deserialize(request.response.Text);
		object errMsg = null;
		// A reply that passes the transport check can still carry an error key, whose message is
		// shown.
		if (resp.TryGetValue("error", out errMsg)) {
			ToasterHelper.ShowInfoToaster(errMsg as string);
			return;
		}

		ToasterHelper.ShowInfoToaster("添加好友成功");

        //刷新
        SocialNet.log(23, string.Empty);//添加好友(申请或接受)后发送log
        Haoyou.RefreshFriends();
		FriendInvitationDialog.Request_GetFriendList ();

		TradeBuyPanel_New.RefreshFriendOffers ();
	}

	void OnSend()
	{
        GameCenter.Instance.ShareToWX(true, 2, string.Empty);
    }

	void OnScan()
	{
        NearByManager.QrCodePageHandler = (result) => 
		{
			var resp = (Dictionary<string, object>)Json.Deserialize(result);

			// Missing keys fall back to 0 and an empty string, so a malformed result shows the
			// failure toast.
			int status = resp.GetOrDefault("status", 0);
			string fuid = resp.GetOrDefault("fuid", string.Empty);
			if (status == 1 && !fuid.Equals(string.Empty)) 
			{
				Request_AddFriend(fuid);
			} 
			else 
			{
				ToasterHelper.ShowInfoToaster("添加好友失败");
			}   
        };

		NearByManager.Instance.OpenQrCodePage();
	}

}
