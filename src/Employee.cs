using UnityEngine;

// The employee dialog of a shop: which player's shop (UserId, ShopId) it is about, the work running there
// and its remaining time. Star NPCs sent to work from the star panel go to this shop.
public class Employee : MonoBehaviour
{
    // length of one work shift in seconds (from the server's work info)
    public static int Interval;

    public long UserId;
    public int ShopId;
    public bool isVisit;
    public ShopWorkInfo Info;
    public double RemainTime;

    void Awake()
    {
        if (EmployeeManager.Instance != null)
        {
            EmployeeManager.Instance.Employeeobj = gameObject;
        }
    }

    void OnDestroy()
    {
        if (EmployeeManager.Instance != null && EmployeeManager.Instance.Employeeobj == gameObject)
        {
            EmployeeManager.Instance.Employeeobj = null;
        }
    }

    // The player's own shop.
    public void HudInit(ShopWorkInfo info, double remainTime, int shopId)
    {
        Show(info, remainTime, (long)SocialNet.UserID, shopId, false);
    }

    // A friend's shop where nobody works yet: the player may apply.
    public void ApplyWork(long friendUid, int shopId)
    {
        Show(null, 0, friendUid, shopId, true);
    }

    // A friend's shop with work running.
    public void ViewWork(ShopWorkInfo info, double remainTime, long friendUid, int shopId)
    {
        Show(info, remainTime, friendUid, shopId, true);
    }

    void Show(ShopWorkInfo info, double remainTime, long userId, int shopId, bool visit)
    {
        Info = info;
        RemainTime = remainTime;
        UserId = userId;
        ShopId = shopId;
        isVisit = visit;
    }

    // The work button at a friend's shop: the star panel, whose stars' work buttons send one of them to work here. A shop
    // takes one star at a time: with work running there the dialog only shows it.
    void OnWork()
    {
        if (Info != null)
        {
            return;
        }
        SVUIManager.Instance.OpenDialog(MarketHud.Instance.starNpcDialog);
    }

    void Update()
    {
        if (RemainTime > 0)
        {
            RemainTime -= Time.deltaTime;
        }
    }
}
