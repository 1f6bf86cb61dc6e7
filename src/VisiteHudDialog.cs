/*
 * HUD dialog for visiting another player's market. Init stores a UserInfo_VisitHud and fills in
 * the avatar, name, level, prestige icons and friend buttons from it. Awake sends a request when
 * the friend list is empty, and Start registers the static instance and sets IgnoreOpen on the
 * SVDialog if there is one. OnAddFriend sends an add request with the visited uid and swaps the
 * Add button for Sent when the reply arrives. BackHome raises VisitMarketPark with false and
 * closes the dialog, and destruction calls MarketHud's OnBack.
 */
using UnityEngine;

public class VisiteHudDialog : MonoBehaviour
{
    public static VisiteHudDialog instance = null;

    public UISprite spriteIcon;
    public UILabel lblName;
    public UILabel lblMarketLevel;
    public GameObject[] market_level;
    public GameObject btnAdd;
    public GameObject btnSent;

    UserInfo_VisitHud userInfo;


    public void Init(UserInfo_VisitHud data)
    {
        // A null argument is ignored, so earlier data and widgets stay as they were.
        if (data == null) { return; }

        userInfo = data;

        updateUserInfo();
    }

    void Awake()
    {
        if (FriendSystemManager.FriendList.Count == 0)
        {
            AlnoLor.FmRequest.Send(657665u);
        }
    }

    void Start()
    {
        instance = this;

        SVDialog dialog = GetComponent<SVDialog>();
        if (dialog != null) dialog.IgnoreOpen = true;

    }

    void updateUserInfo()
    {
        MarketIconManager.SetUserIcon(userInfo.icon, spriteIcon);

        lblName.text = userInfo.name;

        lblMarketLevel.text = userInfo.marketLevel.ToString();

        int priselevel = MarketConfManager.instance.GetPriseLevel(userInfo.marketPrise);
        MarketPriseLevelConf priseLevelConf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(priselevel);
        // Every icon object gets the prestige sprite, but only the first smallLevel of them are
        // active. When no conf matches, the icons are left untouched.
        if (priseLevelConf != null)
        {
            for (int i = 0; i < market_level.Length; i++)
            {
                market_level[i].GetComponent<UISprite>().spriteName = priseLevelConf.icon;
                market_level[i].SetActive(i < priseLevelConf.smallLevel ? true : false);
            }
        }

        // Friends see neither button. Others see Add, and Sent appears only after OnAddFriend's
        // reply.
        if (FriendSystemManager.isFriend(userInfo.uid))
        {
            btnAdd.SetActive(false);
            btnSent.SetActive(false);
        }else
        {
            btnAdd.SetActive(true);
            btnSent.SetActive(false);
        }

    }


    void OnFriend()
    {
        FriendSystemManager.OpendFriendDialog();
    }


    void BackHome()
    {
        MarketNotifications.RaiseVisitMarketPark(false);
        SVUIManager.Instance.CloseDialog(this.gameObject, false, true);

    }

    void OnDestroy()
    {
        MarketHud.Instance.OnBack();
    }

    void OnAddFriend()
    {

        AlnoLor.FmRequest.SendWithReconnect(657667u, 657667, (p) => {

            btnAdd.SetActive(false);
            btnSent.SetActive(true);
        }, null, "lw", userInfo.uid, "AddQuestMsg");

    }
}


/// <summary>
/// Plain holder for the visited player's id, avatar index, name, prestige value and market level,
/// filled in by its constructor.
/// </summary>
public class UserInfo_VisitHud
{
    public ulong uid;
    public int icon;
    public string name;
    public int marketPrise;
    public int marketLevel;

    public UserInfo_VisitHud(ulong uid,int icon,string name,int marketPrise,int marketLevel)
    {
        this.uid = uid;
        this.icon = icon;
        this.name = name;
        this.marketPrise = marketPrise;
        this.marketLevel = marketLevel;
    }
}
