/*
 * Nearby-player panel that refreshes when the device is shaken. Each frame it compares the
 * accelerometer's y reading with the previous frame. A rise of more than 1 clears the listed
 * players and asks NearByManager for a new list, and Response_Friend then shows either the empty
 * panel or the list panel. FriendSettingDialog.isFresh marks a request in flight and blocks new
 * ones.
 */
using UnityEngine;

public class ShakePanel : NearByPanel
{
    public GameObject nonePanel;
    public GameObject refindPanel;

    private float old_y;
    private float new_y;
    
    private float d_y;
    private int index;

    // Use this for initialization
    void Start ()
    {
        setup();
    }

    // Update is called once per frame
    void Update ()
	{
        new_y = Input.acceleration.y;
        d_y = new_y - old_y;
        old_y = new_y;

        // Only an upward jump counts. For example, -0.3 to 0.8 gives 1.1 and triggers a refresh,
        // while the reverse motion gives -1.1.
        if (d_y > 1f)
        {
            index++;
            refind();
        }
    }

    private void setup()
    {
        old_y = 0f;
        new_y = 0f;
        d_y = 0f;
        index = 0;
        nonePanel.SetActive(itemTable.transform.childCount == 0);
        refindPanel.SetActive(itemTable.transform.childCount > 0);
    }

    private void shake()
    {
        if (FriendSettingDialog.isFresh)
            return;

        // An empty id string ends the refresh and hides the spinner. Otherwise the ids go to
        // Request_FriendByIdList.
        NearByManager.GetPlayerListHandler = (string uids) =>
        {
            if(!uids.Equals(string.Empty))
            {
                Request_FriendByIdList(uids);
            }
            else
            {
                FriendSettingDialog.isFresh = false;
                FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(false);
            }
        };

        FriendSettingDialog.isFresh = true;
        FriendSettingDialog.instance.spinnerSun.gameObject.SetActive(true);
        NearByManager.Instance.GetShakePlayerList();
    }

    protected override void Response_Friend(HTTP.Request obj)
    {
        base.Response_Friend(obj);
        setup();

        if (SocialNet.checkRequestForErrors(obj))
        {
            // setup may have just shown the empty panel, so on error it is hidden again.
            nonePanel.SetActive(false);
        }
    }

    private void refind()
    {
        if (FriendSettingDialog.isFresh)
            return;

        while (itemTable.transform.childCount > 0)
        {
            Transform toGo = itemTable.transform.GetChild(0);
            // Detaching first lowers childCount at once, which the loop needs in order to end,
            // since destruction need not be immediate.
            toGo.parent = null;
            NGUITools.Destroy(toGo.gameObject);
        }

        shake();
    }

    private void OnReFind() //现在改名叫附近玩家
    {
        refind();
    }
}
