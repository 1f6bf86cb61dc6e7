/*
 * Dialog for writing and sending a friend request to one player. OpenPanel loads and opens the
 * prefab. Init must follow, because it stores the target uid, the friend and the success callback.
 * OnSend posts the request with the label's text, runs the callback and closes the dialog. OnVisit
 * follows the same visit flow as FriendDetails, but its button is hidden by Init.
 */
using UnityEngine;
using RalmeBex;

public class FriendQuestMessage : MonoBehaviour
{

    MarketFriend marketFriend = null;
    /// <summary>
    /// A copy of the friend's uid taken in Init, which OnSend and OnVisit use.
    /// </summary>
    ulong targetUid;
    public UIInput input;
    public UILabel lblAddMsg;
    System.Action succcall = null;
    public GameObject btnVisit = null;
    

    static public FriendQuestMessage OpenPanel()
    {
        // Opens the dialog from the prefab and returns its component so the caller can call Init
        // on it.
        return SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("uiprefabfolder/FriendQuestMessage")).GetComponent<FriendQuestMessage>();
    }

    public void Init(MarketFriend friend, System.Action succcall) 
    {
        this.marketFriend = friend;
        targetUid = marketFriend.uid;
        this.succcall = succcall;

        // The input and the label both start with the localized default request text, so sending
        // without editing still passes the empty check.
        input.text = LanguageConfManager.Instance.GetLanguageStrByKey("AddQuestMsg");
        lblAddMsg.text = LanguageConfManager.Instance.GetLanguageStrByKey("AddQuestMsg");
        btnVisit.SetActive(false);
    }

    public void OnSend()
    {
        // The check reads lblAddMsg rather than the input, and an empty label only shows a toast.
        if (string.IsNullOrEmpty(lblAddMsg.text))
        {
            ToasterHelper.ShowInfoToaster(LanguageConfManager.Instance.GetLanguageStrByKey("emptyInviteTextTip"));
            return;
        }
        // Sends the target uid with the message text. After success it runs the caller's callback
        // (FriendSystemCell uses it to relabel its button) and then closes.
        AlnoLor.FmRequest.SendWithReconnect(FriendCommand.sendFriendRequest, FriendCommand.sendFriendRequest, (int p) =>
        {
            LtLog.Error("OnSendSuccess" + targetUid);
            succcall();
            SVUIManager.Instance.CloseDialog(gameObject);
        }, null, "lw", targetUid, lblAddMsg.text);
    }

    public void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    void OnVisit()
    {
        SuperMarket friend_market = MarketHud.Instance.friend_Market;
        // Refuses to visit when the open friend market already belongs to this uid.
        if (friend_market != null && targetUid == LTComm.Singleton<ParkSystemManager>.Instance.FriendUid)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InOthersMarket"), 1.5f, false);
            return;
        }

        MarketVisitOthersManager.Instance.Visit(targetUid, VisitFocusArea.Parks, delegate()
        {
            // 更新当前拜访信息字典
            MarketVisitOthersManager.Instance.UpdateOthersInofDic(targetUid, new OthersInfo(marketFriend.name, marketFriend.headIcon));

            if (friend_market != null)
            {
                friend_market.DestroyMarket(1.5f);
            }

            this.OnClose();
            SVUIManager.Instance.CloseDialog(FriendSystemPanel.instance.gameObject);
        });
    }
}
