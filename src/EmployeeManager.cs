/*
 * Coordinates the employee feature for the market. It receives server updates through
 * EmployeeNetAssist events and pushes them into one EmployeeBtn per shop, keeping separate caches
 * for the own market and the visited one. EmployeeInit builds or reuses the buttons and places
 * them; EmployeeUpdate and AwardUpdate refresh a single shop when a job starts or ends;
 * ShopWorkTimeInit copies per-shop counts and bonuses. The class also tracks the player's own job
 * in another player's shop, a 600-second cooldown saved in PlayerPrefs, a reconnect loop and a
 * loop that re-requests stars whose endTime is zero. Awake and Start do nothing unless
 * MarketConst.EmployeeOpen is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using AlnoLor;

/// <summary>
/// One job at a shop as sent by the server. EndTime is in milliseconds and is read as time
/// remaining, and WorkTime is in minutes. The employer is the shop owner and the employee is the
/// worker.
/// </summary>
public class ShopWorkInfo
{
    public string Head;
    public long EndTime;
    public int CoinAddition;
    public int PointAddition;
    public int CoinAward;
    public int PointAward;
    public long EmployeeID;
    public string WorkerName;
    public int WorkerFace;
    public int WorkerLevel;
    public string WorkerBirthday;
    public int ShopId;
    public long EmployerID;
    public int WorkTime;
    public int starID;
    public int starLevel;
}

/// <summary>
/// Per-shop job count and bonuses, applied by ShopWorkTimeInit.
/// </summary>
public class ShopWorkCount
{
    public int ShopId;
    public int Count;
    public int CoinAddition;
    public int PointAddition;
}

/// <summary>
/// The local player's own job elsewhere. FriendId is the employer, and a positive value turns on
/// tracking in UpdateAward.
/// </summary>
public class SelfWorkInfo
{
    public long FriendId;
    public int ShopId;
    public long EndTime;
}

/// <summary>
/// Sent when a job ends. Count becomes the shop's WorkCount, and starID is used to find the star to
/// remove.
/// </summary>
public class ShopAwardInfo
{
    public long EmployerID;
    public int ShopId;
    public int Count;
    public long EmployeeID;
    public int starID;
}

/// <summary>
/// A star at work for an employer. An endTime of 0 makes CheckUnCompleteStar re-request it.
/// </summary>
public class WorkStar
{
    public long EmployerID;
    public int starID;
    public int shopID;
    public long endTime;
    public long endTimeStamp;
}

public class EmployeeManager : MonoBehaviour
{
    public UIEventListener listener;
    public static EmployeeManager Instance;

    public double remainTime;
    public int Coin;
    public int Point;
    public long FriendId;
    private ShopWorkInfo info;
    GameObject EMP;
    public string[] Item = { "coin", "YJ_A" };


    string[] shopNames = { "Pet", "Breakfast", "Coffee", "Baber", "Move" };
    Dictionary<string, ShopEmployee> shopDic = new Dictionary<string, ShopEmployee>();
    /// <summary>
    /// Buttons keyed by ShopID: Btn_cache for the own market and VisitBtn_cache for the visited
    /// one. Clear and VisitClear only drop these references; they do not destroy the objects.
    /// </summary>
    public Dictionary<int, EmployeeBtn> Btn_cache = new Dictionary<int, EmployeeBtn>();

    Dictionary<string, ShopEmployee> VisitshopDic = new Dictionary<string, ShopEmployee>();
    public Dictionary<int, EmployeeBtn> VisitBtn_cache = new Dictionary<int, EmployeeBtn>();

    private bool _run;
    public GameObject Employeeobj;
    public List<MarketCurrency> BoothUnlockCost;
    private DateTime time;

    public BindableProperty<float> coolingOff = new BindableProperty<float>();

    public void UpdateAward(SelfWorkInfo info)
    {
        // This only turns tracking on. A zero FriendId leaves _run as it was while still
        // overwriting FriendId.
        _run = info.FriendId > 0 ? true : _run;
        FriendId = info.FriendId;
    }

    public void Awake()
    {
        if (!MarketConst.EmployeeOpen)
        {
            return;
        }

        Instance = this;

        listener = GetComponent<UIEventListener>();
        // The pref holds the epoch second when the cooldown started, so the remaining time is
        // start + 600 - now, floored at 0. For example, a start 200 s ago leaves 400. When the
        // pref is missing, the default now - 600 yields 0.
        double delta = (UnbiasedTime.Instance.Now() - new DateTime(1970, 1, 1)).TotalSeconds;
        coolingOff.Value = Mathf.Max(0, -(int)(delta) + 600 + PlayerPrefs.GetInt("EmployeeCoolTime", (int)(delta) - 600));
        // When a cooldown begins, the current second is saved as its start. When it ends, a start
        // 600 s in the past is saved so the next launch computes 0.
        coolingOff.OnChanged += (oldVal, newVal) =>
        {
            if (oldVal <= 0 && newVal > 0)
            {
                var timeSpan = (UnbiasedTime.Instance.Now() - new DateTime(1970, 1, 1));
                PlayerPrefs.SetInt("EmployeeCoolTime", (int)timeSpan.TotalSeconds);
            }
            else if (oldVal > 10 && newVal == 0)//在计数结束后，设置下值，以免离线的时候把值搞错
            {
                DateTime MarketTime = UnbiasedTime.Instance.Now().AddSeconds(-600);
                TimeSpan timeSpan = (MarketTime - new DateTime(1970, 1, 1));
                PlayerPrefs.SetInt("EmployeeCoolTime", (int)timeSpan.TotalSeconds);
            }
        };
        if (listener == null)
        {
            listener = gameObject.AddComponent<UIEventListener>();
        }
        listener.onClick += (obj) =>
        {
            return;
        };

        EmployeeNetAssist.UpdateWorkInfoList += EmployeeInit;
        EmployeeNetAssist.UpdateWorkInfo += EmployeeUpdate;
        EmployeeNetAssist.UpdateWorkCount += ShopWorkTimeInit;
        EmployeeNetAssist.UpdateSelfWorkInfo += UpdateAward;
        EmployeeNetAssist.UpdateAward += AwardUpdate;
        EmployeeNetAssist.UpdateWorkStar += StarUpdate;
        StartCoroutine(CheckUnCompleteStar());
    }

    private void StarUpdate(List<WorkStar> obj)
    {
    }

    void Start()
    {
        if (!MarketConst.EmployeeOpen)
        {
            return;
        }
        StartCoroutine(ReConnet());
        // Builds empty buttons for every open shop immediately, before any server data arrives.
        EmployeeInit(new List<ShopWorkInfo>(), (long)SocialNet.UserID);
    }

    /// <summary>
    /// Checks once a second until EmployeeNetAssist reports a connection. It sends a reconnect
    /// request each time, except while visiting, when it only waits.
    /// </summary>
    IEnumerator ReConnet()
    {
        while (!EmployeeNetAssist.isConnect)
        {
            yield return new WaitForSeconds(1);
            if (!MarketHud.isVisitMode)
                FmRequest.Send(FmCode.EmployeeReConnect, "l", SocialNet.UserID);
        }
    }

    /// <summary>
    /// Same unbiased-clock resync as in EmployeeBtn, applied to the player's own job in another
    /// shop.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (_run && info != null)
            {
                remainTime = (info.EndTime - ((UnbiasedTime.Instance.Now() - time).TotalMilliseconds)) / 1000;
            }
        }
    }

    void Update()
    {
        if (coolingOff.Value > 0)
        {
            coolingOff.Value -= Time.deltaTime;
        }

        if (!_run) return;
    }

    /// <summary>
    /// Routes one job update to the button in the own or the visit cache, depending on whether the
    /// local player is the employer. Shops without a cached button are ignored.
    /// </summary>
    public void EmployeeUpdate(ShopWorkInfo info)
    {
        bool isSelf = (info.EmployerID == (long)SocialNet.UserID);
        MarketShopControl[] shops = isSelf ? MarketShopsManager.Instance.MarketShops : MarketShopsManager.VisitInstance.MarketShops;
        Dictionary<int, EmployeeBtn> dic = isSelf ? Btn_cache : VisitBtn_cache;
        if (dic.ContainsKey(info.ShopId))
        {
            var btn = dic[info.ShopId];
            btn.SetInfo(info, btn.id, !isSelf);
            if (info != null)
            {
                // Employee.Interval is one static value shared by every shop, so the latest update
                // sets it.
                Employee.Interval = info.WorkTime * SecondsConst.SECONDS_IN_MINUTE;
            }
            if (info.EmployeeID == (long)SocialNet.UserID)//返回结果如果是指定店铺的自己的店员,保存下来用于倒计时完成时的操作
            {
                FriendId = info.EmployerID;
                _run = true;
                remainTime = info.EndTime / 1000d;
                this.info = info;
                time = UnbiasedTime.Instance.Now();
            }
            // Only the own market's shop controls get their bonuses and total work time updated.
            if (isSelf) // 更多的明细
            {
                for (int i = 0; i < MarketShopsManager.Instance.MarketShops.Length; i++)
                {
                    MarketShopControl shop = MarketShopsManager.Instance.MarketShops[i];
                    if (shop.ShopID == info.ShopId)//这是Control是有引用的,不用赋值
                    {
                        shop.CoinAddition = info.CoinAddition;
                        shop.PointAddition = info.PointAddition;
                        shop.AllTime = info.WorkTime;
                    }
                }
            }
        }
    }

    public void AwardUpdate(ShopAwardInfo info)
    {
        // A job ending at someone else's shop matters only while visiting. It clears that visit
        // button and removes the job and its star from the shared lists, raising StarEndWord
        // before the star is removed.
        if (info.EmployerID != (long)SocialNet.UserID)
        {
            if (MarketHud.isVisitMode)//访问店铺的打烊
            {
                EmployeeBtn btn = null;
                if (VisitBtn_cache.TryGetValue(info.ShopId, out btn))
                {
                    btn.Complete.SetActive(false);
                    btn.SetInfo(null, info.ShopId, true);
                    //从缓存中移除打烊明星信息,并删除打烊明星
                    ShopWorkInfo sInfo = null;
                    if (EmployeeNetAssist.infoList != null)
                    {
                        sInfo = EmployeeNetAssist.infoList.Find(v => { return v.EmployerID == info.EmployerID && v.ShopId == info.ShopId; });
                        if (sInfo != null)
                        {
                            EmployeeNetAssist.infoList.Remove(sInfo);
                        }
                        WorkStar star = EmployeeNetAssist.workStarList.Find(v => { return v.EmployerID == info.EmployerID && v.starID == info.starID; });
                        if (star != null)
                        {
                            if (EmployeeNetAssist.StarEndWord != null)
                            {
                                EmployeeNetAssist.StarEndWord(star);
                            }
                            EmployeeNetAssist.workStarList.Remove(star);
                        }
                    }
                }
            }
            return;
        }
        // For an own shop, this clears the slot and sets the shop's WorkCount to the server's
        // Count.
        EmployeeBtn btn2 = null;
        if (Btn_cache.TryGetValue(info.ShopId, out btn2))
        {
            btn2.Complete.SetActive(false);
            btn2.SetInfo(null, info.ShopId, true);
        }

        //刷新数量
        for (int i = 0; i < MarketShopsManager.Instance.MarketShops.Length; i++)
        {
            if (info.ShopId != MarketShopsManager.Instance.MarketShops[i].ShopID)
                continue;

            MarketShopsManager.Instance.MarketShops[i].WorkCount = info.Count;
        }
    }

    /// <summary>
    /// Picks own or visit shops, parent and cache from MarketHud.isVisitMode. For each shop it
    /// finds the job in list, instantiates a button from the employee prefab the first time and
    /// caches it by ShopID, places it at the configured position for the market level and shop
    /// category, and then fills it. A shop whose state is 0 gets no button, but its job still sets
    /// Employee.Interval. Any uid other than the local user's marks the buttons as visiting.
    /// </summary>
    public void EmployeeInit(List<ShopWorkInfo> list, long uid)
    {
        bool isVisit = MarketHud.isVisitMode;
        MarketShopControl[] shops = isVisit ? MarketShopsManager.VisitInstance.MarketShops : MarketShopsManager.Instance.MarketShops;
        Transform parentTrans = isVisit ? MarketShopsManager.VisitInstance.transform : MarketShopsManager.Instance.transform;
        Dictionary<int, EmployeeBtn> cacheDic = MarketHud.isVisitMode ? VisitBtn_cache : Btn_cache;
        MarketLevel curMarketLevel = MarketHud.isVisitMode ? MarketHud.Instance.friend_Market.marketLevel : SuperMarketMgr.Instance.mMarketLevel;

        for (int i = 0; i < shops.Length; i++)
        {
            MarketShopControl shop = shops[i];
            ShopWorkInfo temp = list.Find(v => { return v.ShopId == shop.ShopID; });
            if (temp != null)
            {
                Employee.Interval = temp.WorkTime * SecondsConst.SECONDS_IN_MINUTE;
            }
            if (shop.ShopData.state == 0)
                continue;

            Transform trans;
            if (!cacheDic.ContainsKey(shop.ShopID))
            {
                trans = Instantiate(GetEmp()).transform;
                EmployeeBtn btn = trans.GetComponent<EmployeeBtn>();
                btn.shopControl = shop;
                cacheDic.Add(shop.ShopID, btn);
                // Passing false keeps the prefab's local transform rather than its world pose.
                trans.SetParent(parentTrans, false);
            }
            else
                trans = cacheDic[shop.ShopID].transform;

            Vector3 pos = GlobalConfigSingleton.config.GetShopEmployeePos(curMarketLevel, (ShopCategory)shop.ShopData.category);
            trans.localPosition = pos;

            trans.GetComponent<EmployeeBtn>().SetInfo(temp, shop.ShopID, uid != (long)SocialNet.UserID);
            if (temp != null)
            {
                shop.CoinAddition = temp.CoinAddition;
                shop.PointAddition = temp.PointAddition;
                shop.AllTime = temp.WorkTime;
            }
            trans.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs only for the own market. It copies each shop's count and bonuses and, where a cached
    /// button has a job, updates that job's bonuses too. Shops missing from list are left
    /// unchanged.
    /// </summary>
    public void ShopWorkTimeInit(List<ShopWorkCount> list)
    {
        if (!MarketConst.EmployeeOpen)
        {
            return;
        }

        if (MarketHud.isVisitMode)
            return;
        MarketShopControl[] shops = MarketShopsManager.Instance.MarketShops;
        Dictionary<int, EmployeeBtn> cacheDic = MarketHud.isVisitMode ? VisitBtn_cache : Btn_cache;

        for (int i = 0; i < shops.Length; i++)
        {
            MarketShopControl shop = shops[i];
            ShopWorkCount count = list.Find(v => { return v.ShopId == shop.ShopID; });
            if (count != null)
            {
                shop.CoinAddition = count.CoinAddition;
                shop.PointAddition = count.PointAddition;
                shop.WorkCount = count.Count;
            }

            if (count != null && cacheDic.ContainsKey(count.ShopId))
            {
                if (cacheDic[count.ShopId].info != null)
                {
                    cacheDic[count.ShopId].info.CoinAddition = count.CoinAddition;
                    cacheDic[count.ShopId].info.PointAddition = count.PointAddition;
                }
            }
        }
    }

    public void VisitClear()
    {
        VisitBtn_cache.Clear();
        VisitshopDic.Clear();
    }

    public void Clear()
    {
        Btn_cache.Clear();
        shopDic.Clear();
    }

    /// <summary>
    /// Loads the employee prefab once and reuses it for every later call.
    /// </summary>
    GameObject GetEmp()
    {
        if (EMP == null)
        {
            EMP = Resources.Load<GameObject>("prefab_res/Resources/" + "supermarket/employee");
        }
        return EMP;
    }

    public int[] adapter = { 301, 601, 701, 201, 101 };

    /// <summary>
    /// Runs for the object's lifetime. Each frame it scans workStarList, and for each star with
    /// endTime 0 it asks the server again and waits 2 s before moving on. The loop rereads Count
    /// after each wait, since the list can change in the meantime.
    /// </summary>
    IEnumerator CheckUnCompleteStar()
    {
        while (true)
        {
            if (EmployeeNetAssist.workStarList != null && EmployeeNetAssist.workStarList.Count > 0)
            {
                for (int i = 0; i < EmployeeNetAssist.workStarList.Count; i++)
                {
                    WorkStar star = EmployeeNetAssist.workStarList[i];
                    if (star.endTime == 0)
                    {
                        FmRequest.Send(FmCode.EmployeeUnCompleteStar, "bli", 1, star.EmployerID, star.starID);
                        yield return new WaitForSeconds(2);
                    }
                }
            }
            yield return null;
        }
    }
}
