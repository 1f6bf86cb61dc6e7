using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using UnityEngine;

// Tab of players near the device: the nearby service gives their ids, the game server their descriptions,
// and each one gets a row (Haoyoutiao) in itemTable.
public class NearByPanel : MonoBehaviour
{
    public UITable itemTable;
    public GameObject itemPrefab;

    // The plain nearby tab searches when shown; subclasses (shake) search their own way.
    protected virtual void OnEnable()
    {
        if (GetType() != typeof(NearByPanel) || NearByManager.Instance == null)
        {
            return;
        }
        FriendSettingDialog.isNearBy = true;
        NearByManager.GetPlayerListHandler = uids =>
        {
            if (!string.IsNullOrEmpty(uids))
            {
                Request_FriendByIdList(uids);
            }
            else if (FriendSettingDialog.instance != null)
            {
                FriendSettingDialog.instance.spinnerSun.SetActive(false);
            }
        };
        if (FriendSettingDialog.instance != null)
        {
            FriendSettingDialog.instance.spinnerSun.SetActive(true);
        }
        itemTable.gameObject.RemoveAllChildren();
        NearByManager.Instance.getNearBy(0);
    }

    protected virtual void OnDisable()
    {
        if (GetType() == typeof(NearByPanel))
        {
            FriendSettingDialog.isNearBy = false;
        }
    }

    // Asks the game server for the players with these ids (comma separated).
    protected void Request_FriendByIdList(string uids)
    {
        SocialNet.sendWithCheck(Response_Friend, "logic=InvitationFriend&ids={0}", uids.TrimEnd(','));
    }

    protected virtual void Response_Friend(HTTP.Request obj)
    {
        FriendSettingDialog.isFresh = false;
        if (FriendSettingDialog.instance != null)
        {
            FriendSettingDialog.instance.spinnerSun.SetActive(false);
        }
        if (obj == null || SocialNet.checkRequestForErrors(obj))
        {
            return;
        }
        List<object> list = Json.Deserialize(obj.response.Text) as List<object>;
        if (list == null)
        {
            return;
        }
        foreach (object o in list)
        {
            Dictionary<string, object> d = o as Dictionary<string, object>;
            if (d == null)
            {
                continue;
            }
            FriendInfo info = new FriendInfo(d);
            if (info.id == SocialNet.UserID.ToString())
            {
                continue;
            }
            GameObject row = NGUITools.AddChild(itemTable.gameObject, itemPrefab);
            row.GetComponent<Haoyoutiao>().Setup(info);
        }
        itemTable.repositionNow = true;
    }
}
