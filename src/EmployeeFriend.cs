/*
 * Shows a popup card for another player met through the employee feature, with their name, age,
 * constellation, icon and market prize level. From the card the player can either send a friend
 * request or visit that player's market. Init fills the card and picks which of the two buttons to
 * show, and the handlers set up in Awake act on the info that Init stored. The static cache holds
 * uids that already got a friend request in this process, so their add button stays darkened and
 * does not resend.
 */
using UnityEngine;
using System.Collections.Generic;
using AlnoLor;

public class EmployeeFriendInfo
{
    public string name;
    public int face;
    public string birthday;
    public int level;
    public long uid;
}

public class EmployeeFriend : MonoBehaviour
{
    public static Dictionary<long, byte> cache = new Dictionary<long, byte>();

    public UISprite spriteIcon;
    public UILabel lblName;
    public UILabel lblPriseLevel;
    public UILabel lblAge;
    public UILabel lblXingZuo;
    public GameObject[] market_level;
    public UIEventListener btn_addFirend;
    public UIEventListener btn_visit;
    public UIEventListener btn_close;
    /// <summary>
    /// This flag is static, so the followed-friends list is requested once per process, by the
    /// first card's Awake.
    /// </summary>
    private static bool isFriendInit = false;
    private bool isSend = false;
    private EmployeeFriendInfo info;
    public UILabel uid;

    void Awake()
    {
        if (!isFriendInit)
        {
            isFriendInit = true;
            FmRequest.Send(FmCode.GetFollowingFriendsList);
        }

        btn_close.onClick += go => { SVUIManager.Instance.CloseDialog(gameObject, false); };
        btn_addFirend.onClick += go =>
            {
                // isSend blocks repeat taps on this card while a request is pending; the cache
                // blocks requests to the same uid from later cards.
                if (isSend)
                    return;

                if (info == null)
                    return;

                if (cache.ContainsKey(info.uid))
                    return;

                isSend = true;
                // The success callback darkens the add button, closes the card and records the uid
                // in the cache.
                FmRequest.SendWithReconnect(FmCode.AddUserAsFriend, FmCode.AddAddFollowFriend, (i) =>
                {
                    btn_addFirend.transform.Find("Sprite").GetComponent<UISprite>().color = Color.black;
                    SVUIManager.Instance.CloseDialog(gameObject, false);
                    cache[info.uid] = 0x01;
                }, null, "lw", info.uid, "AddQuestMsg");
            };
        btn_visit.onClick += go =>
            {
                SVUIManager.Instance.CloseDialog(gameObject, false);
                // Marks the open employee dialog as leaving for a visit before closing it.
                if (EmployeeManager.Instance.Employeeobj != null)
                {
                    EmployeeManager.Instance.Employeeobj.GetComponent<Employee>().isVisit = true;
                    SVUIManager.Instance.CloseDialog(EmployeeManager.Instance.Employeeobj, false);
                }
                // Once the visit loads, this stores the friend's name and face for the visited
                // market and closes the friend market dialog if one is open.
                MarketVisitOthersManager.Instance.Visit((ulong)info.uid, VisitFocusArea.Parks, () =>
                    {
                        MarketVisitOthersManager.Instance.UpdateOthersInofDic((ulong)info.uid, new OthersInfo(info.name, info.face));
                        SuperMarket market = MarketHud.Instance.friend_Market;
                        if (market != null)
                        {
                            SVUIManager.Instance.CloseDialog(market.gameObject, false);
                        }
                    });
            };
    }

    public void Init(EmployeeFriendInfo info, bool isFriend)
    {
        this.info = info;
        lblName.text = info.name;
        lblAge.text = MarketTools.GetAgeByBirthday(info.birthday).ToString();
        lblXingZuo.text = MarketTools.GetConstellByBirthday(info.birthday);
        MarketIconManager.SetUserIcon(info.face, spriteIcon);
        MarketPriseLevelConf conf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel((int)info.level);
        if (conf != null)
        {
            for (int i = 0; i < market_level.Length; i++)
            {
                market_level[i].GetComponent<UISprite>().spriteName = conf.icon;
                // Shows as many level icons as smallLevel; for example, smallLevel 3 shows the
                // first three.
                market_level[i].SetActive((i < conf.smallLevel ? true : false));
            }
        }
        btn_visit.gameObject.SetActive(isFriend);
        btn_addFirend.gameObject.SetActive(!isFriend);
        // A non-friend already requested in this process gets the darkened add button.
        if (!isFriend && cache.ContainsKey(info.uid))
        {
            btn_addFirend.transform.Find("Sprite").GetComponent<UISprite>().color = Color.black;
        }
        uid.text = "UID:" + info.uid;
    }
}
