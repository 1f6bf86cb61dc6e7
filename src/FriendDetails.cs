/*
 * Shows a detail dialog for one friend and carries out visiting or deleting that friend. SetUp
 * stores the friend and fills the icon, labels, level sprites and buttons. OnVisit and OnDelete
 * both read the stored friend, so SetUp must run before either is triggered. A visit enters the
 * friend's market through the visit manager; its callback records the friend's name and icon,
 * removes any friend market already shown, and closes this dialog and the friend panel. A delete
 * opens a confirmation dialog and sends the delete request only if the uid is still in the local
 * friend list; on success it raises the delete event so the list tab rebuilds.
 */
using UnityEngine;

public class FriendDetails : MonoBehaviour {
    MarketFriend marketFriend = null;
    public UISprite spriteIcon = null;
    public UILabel lblName = null;
    public UILabel lblNo = null;
    public UILabel lblNoTitle = null;
    public UILabel lblPriseLevel = null;
    public UILabel lblAge = null;
    public UILabel lblXingZuo = null;
    public GameObject[] market_level = null;
    public GameObject btnDelete = null;
    public GameObject btnVisit = null;

    /// <summary>
    /// A null friend returns early, so the previous friend and every label stay as they were.
    /// </summary>
    public void SetUp (MarketFriend marketFriend) {
        if (marketFriend == null) {
            return;
        }
        this.marketFriend = marketFriend;
        updateMsg();
    }
    void updateMsg()
    {
        MarketIconManager.SetUserIcon(marketFriend.headIcon, spriteIcon);
        lblName.text = marketFriend.name;


        // NPC entries have no number to show, so the uid label and its title are hidden for them.
        if (marketFriend.isNpc) {
            lblNo.gameObject.SetActive(false);
            lblNoTitle.gameObject.SetActive(false);
        }else {
            lblNo.gameObject.SetActive(true);
            lblNoTitle.gameObject.SetActive(true);
            lblNo.text = marketFriend.uid.ToString();
        }

        // Age and constellation both come from the birthday string. Invite-list entries that are
        // not NPCs never have a birthday read, so for them it stays an empty string.
        lblAge.text = MarketTools.GetAgeByBirthday(marketFriend.birthday).ToString();
        lblXingZuo.text = MarketTools.GetConstellByBirthday(marketFriend.birthday);
        lblPriseLevel.text = marketFriend.marketLevel.ToString();

        // Each object in market_level gets the level's icon, but only the first smallLevel are
        // active. For example, smallLevel 3 with five objects shows indices 0 to 2. A null conf
        // leaves every sprite as it was.
        MarketPriseLevelConf conf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(marketFriend.marketLevel);
        if (conf != null) {
            for (int i = 0; i < market_level.Length; i++) {
                market_level[i].GetComponent<UISprite>().spriteName = conf.icon;
                market_level[i].SetActive(i < conf.smallLevel ? true : false);
            }
        }

        // The delete button is hidden for NPCs, while the visit button is shown in both cases.
        if (marketFriend.isNpc) {
            btnDelete.SetActive(false);
            btnVisit.SetActive(true);
        }else {
            btnDelete.SetActive(true);
            btnVisit.SetActive(true);
        }
    }

    void OnVisit() {
        SuperMarket friend_market = MarketHud.Instance.friend_Market;
        // Stops a second visit to the market that is already open, meaning a friend market exists
        // and its FriendUid equals this friend's uid.
        if (friend_market != null && marketFriend.uid == LTComm.Singleton<ParkSystemManager>.Instance.FriendUid) {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InOthersMarket"), 1.5f, false);
            return;
        }

        // The bookkeeping and closing steps run only from the callback that Visit invokes.
        MarketVisitOthersManager.Instance.Visit(marketFriend.uid, VisitFocusArea.Parks, delegate() {
            // 更新当前拜访信息字典
            MarketVisitOthersManager.Instance.UpdateOthersInofDic(marketFriend.uid, new OthersInfo(marketFriend.name, marketFriend.headIcon));

            if (friend_market != null) {
                friend_market.DestroyMarket(1.5f);
            }

            this.OnClose();
            SVUIManager.Instance.CloseDialog(FriendSystemPanel.instance.gameObject);
        });
    }

    void OnDelete() {
        // The button labels are cancel then OK, and SetButtonCallbacks below keeps the same order.
        var dialog = SVGenericMultifunctionDialog.Open(string.Empty, LanguageConfManager.Instance.GetLanguageStrByKey("DeleteFriendAlert")
            , new []{ LanguageConfManager.Instance.GetLanguageStrByKey("XCancel"), LanguageConfManager.Instance.GetLanguageStrByKey("OK")});

        System.Action deleteCallback = delegate() {
            // If the uid is no longer in FriendList, nothing is sent and the confirmation dialog
            // stays open.
            if (FriendSystemManager.isFriend(marketFriend.uid))
            {
                // On success it closes the confirmation dialog and this one, then raises
                // OnDeleteFriend so FriendListContent rebuilds its grid.
                AlnoLor.FmRequest.SendWithReconnect(FriendCommand.deleteFriend, FriendCommand.deleteFriend, (int p) =>
                    {
                        SVUIManager.Instance.CloseDialog(dialog.gameObject);
                        this.OnClose();
                        FriendSystemManager.RaiseDeleteFriend();
                    },null,"l",(long)marketFriend.uid);
            }
        };
        System.Action cancelCallback = delegate() {

            SVUIManager.Instance.CloseDialog(dialog.gameObject);
        };
        // Automatic dismissal is turned off so that only the two callbacks close the dialog. A
        // confirmed delete therefore keeps it open until the request succeeds.
        dialog.DismissOnAnyButton = false;
        dialog.DismissOnFocusOutside = false;
        dialog.SetButtonCallbacks(new[] {
            cancelCallback,
            deleteCallback,
        });
        // Tapping outside the dialog acts like the cancel button.
        dialog.SetOutOfBoundsCallback(cancelCallback);
    }

    /// <summary>
    /// Closes only this details dialog; the friend panel stays open.
    /// </summary>
    void OnClose() {
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
