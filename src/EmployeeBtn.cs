/*
 * Drives one shop's employee slot in the market scene. It shows whether a star worker is busy
 * there, counts down the remaining work time, and opens the employee dialog on tap.
 * EmployeeManager creates it, assigns shopControl and feeds it through SetInfo, which stores the
 * ShopWorkInfo, switches between the empty and busy layouts, and starts or stops the countdown.
 * Update ticks RemainTime each frame; when it reaches zero, Update may send a completion request
 * and then resets the slot through OnCompete. Start and shop-upgrade notifications run
 * CheckUnlock, which shows either the locked badge or the slot and resizes the tap collider to
 * match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using AlnoLor;

public class EmployeeBtn : MonoBehaviour
{
    public UIEventListener listener;
    public UISprite Head;
    public UILabel TimeRemain;
    public UILabel StateLabel;

    public ShopWorkInfo info;
    public GameObject TimeObj;
    public GameObject Add;
    public GameObject Complete;
    public Transform roleParent;
    [HideInInspector]
    public GameObject starObj;
    public GameObject root;
    public GameObject bg;
    public GameObject taizi;
    public GameObject unlockObj;

    /// <summary>
    /// Collider geometry captured in Awake. It is restored whenever the slot shows as unlocked,
    /// after being shrunk to the locked badge area.
    /// </summary>
    private Vector3 normalColliderCenter;
    private Vector3 normalColliderSize;
    public BoxCollider boxCollider;

    public int id;

    /// <summary>
    /// True only while a job info is set. It gates the countdown in Update and the resync in
    /// OnApplicationPause.
    /// </summary>
    private bool _run;
    public Vector3 uniScale = Vector3.one;
    public Vector3 uniLocalPos = Vector3.zero;
    public int starID;
    public int starLevel;
    public long workID;
    private bool visit;
    /// <summary>
    /// Seconds left on the current job, kept as a double so per-frame deltas accumulate without
    /// rounding.
    /// </summary>
    private double RemainTime;
    public double employeeRemainTime { get { return RemainTime; } }
    public MarketShopControl shopControl;
    /// <summary>
    /// Shop level from config at which the slot unlocks. It is filled in Start and shown in the
    /// locked toast.
    /// </summary>
    private int unlockLevel;

    void Awake()
    {
        normalColliderCenter = GetComponent<BoxCollider>().center;
        normalColliderSize = GetComponent<BoxCollider>().size;
        if (listener == null)
        {
            listener = GetComponent<UIEventListener>();
        }
        gameObject.SetActive(true);
        // The tap handler checks, in order, decorate mode, unlock state, network reachability and
        // the employee server connection. It stops at the first failing check, showing a toast for
        // every check except the first, and only then opens the EmployeeHud dialog. Taps do
        // nothing while curDecorateMode is None.
        listener.onClick += (obj) =>
        {
            if (SuperMarket.Instance.curDecorateMode == MarketDecorateMode.None)
                return;
            OnTap();
            if (!shopControl.ShopData.employUnlock)
            {
                if (MarketHud.isVisitMode)
                    MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("WUnLocke"), 1.5f, false);
                else
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("LdaiyanUnlock"), unlockLevel), 1.5f, false);
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InterNetClose"), 1.5f, false);
                return;
            }
            if (!EmployeeNetAssist.isConnect)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("EmployeeUnConnect"), 1.5f, false);
                return;
            }

            SVDialog hudPrefab = Resources.Load<SVDialog>("prefab_res/Resources/" + "supermarket/" + "EmployeeHud");

            // In the own market, the dialog manages this slot's job. While visiting, an empty slot
            // offers to apply for work at the friend's shop, and a busy one only shows the job.
            if (!MarketHud.isVisitMode)
            {
                SVUIManager.Instance.OpenDialog(hudPrefab).GetComponent<Employee>().HudInit(info, RemainTime, id);
            }
            else
            {
                if (info == null)
                    SVUIManager.Instance.OpenDialog(hudPrefab).GetComponent<Employee>().ApplyWork((long)ParkSystemManager.Instance.FriendUid, id);
                else
                    SVUIManager.Instance.OpenDialog(hudPrefab).GetComponent<Employee>().ViewWork(info, RemainTime, (long)ParkSystemManager.Instance.FriendUid, id);
            }
        };

        _run = false;
        Head.gameObject.SetActive(false);
        TimeObj.SetActive(false);
    }

    private void Start()
    {
        // Looks up the unlock level for this shop's category. CheckUnlock compares against it, so
        // this lookup has to come first.
        unlockLevel = GlobalConfigSingleton.config.employeeUnlocks.Find(v => v.shop == shopControl.ShopData.CurShopConf.category).level;
        CheckUnlock();
        // Only the own market listens for upgrades. Removing a handler that was never added, as
        // OnDestroy may do, has no effect on a C# event.
        if (MarketHud.isVisitMode)
            return;
        MarketNotifications.MarketShopUpGrade += MarketShopUpGrade;
    }

    /// <summary>
    /// In visit mode, the friend's employUnlock flag is taken as is. In the own market, a
    /// still-locked shop whose curLevel has reached unlockLevel is unlocked right here by setting
    /// employUnlock. For example, unlockLevel 5 and curLevel 5 takes the last branch.
    /// </summary>
    void CheckUnlock()
    {
        if (MarketHud.isVisitMode)
        {
            if (shopControl.ShopData.employUnlock)
            {
                root.SetActive(true);
                unlockObj.SetActive(false);
                boxCollider.center = normalColliderCenter;
                boxCollider.size = normalColliderSize;
            }
            else
            {
                unlockObj.SetActive(true);
                root.SetActive(false);
                TimeObj.SetActive(false);
                // While locked, the collider is moved down and resized to 180 by 180 so taps land
                // on the lock badge, where the click handler shows the unlock toast.
                boxCollider.center = new Vector3(0, -180f);
                boxCollider.size = new Vector3(180, 180);
            }
        }
        else
        {
            if (shopControl.ShopData.employUnlock)
            {
                root.SetActive(true);
                unlockObj.SetActive(false);
                boxCollider.center = normalColliderCenter;
                boxCollider.size = normalColliderSize;
            }
            else if (shopControl.ShopData.curLevel < unlockLevel)
            {
                unlockObj.SetActive(true);
                root.SetActive(false);
                TimeObj.SetActive(false);
                boxCollider.center = new Vector3(0, -180f);
                boxCollider.size = new Vector3(180, 180);
            }
            else
            {
                root.SetActive(true);
                unlockObj.SetActive(false);
                boxCollider.center = normalColliderCenter;
                boxCollider.size = normalColliderSize;
                shopControl.ShopData.employUnlock = true;
            }
        }

    }

    void OnDestroy()
    {
        MarketNotifications.MarketShopUpGrade -= MarketShopUpGrade;
    }

    /// <summary>
    /// Reacts only to level or star upgrades of this slot's own shop.
    /// </summary>
    void MarketShopUpGrade(MarketShopData arg1, JzUpgradeType arg2)
    {
        if (shopControl.ShopData.id == arg1.id)
        {
            if (arg2 == JzUpgradeType.Upgrade || arg2 == JzUpgradeType.Star)
            {
                CheckUnlock();
            }
        }
    }

    /// <summary>
    /// On resume, the countdown is recomputed from the unbiased clock, because Update only adds
    /// frame time. EndTime is treated as the milliseconds remaining at the moment SetInfo stamped
    /// time. For example, EndTime 60000 with 20 s elapsed gives 40 seconds.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (_run)
            {
                RemainTime = (info.EndTime - ((UnbiasedTime.Instance.Now() - time).TotalMilliseconds)) / 1000;
            }
        }
    }

    /// <summary>
    /// A null info resets the slot to its empty, recruitable layout. A non-null info shows the
    /// worker's head and timer, starts the countdown and stamps time for later resyncs. visit
    /// records that the slot belongs to another player's shop, which Update uses to build the
    /// completion request.
    /// </summary>
    public void SetInfo(ShopWorkInfo info, int id, bool visit)
    {
        Head.gameObject.SetActive(info != null);
        TimeObj.SetActive(info != null);


        _run = (info != null);
        this.id = id;
        if (info != null)
        {
            starID = info.starID;
            starLevel = info.starLevel;
            workID = info.EmployeeID;
        }
        this.info = info;
        if (info != null)
        {
            RemainTime = info.EndTime / 1000d;
        }
        Add.SetActive(info == null);
        this.visit = visit;

        if (info != null)
        {
            MarketIconManager.SetUserIcon(info.WorkerFace, Head);
            MarketStarNpcConf conf = MarketConfManager.instance.GetStarNpc(info.starID);

            // The star model is created once and kept while the slot stays busy; it is destroyed
            // only when the slot is cleared further down. Its scale is multiplied by 100, so 0.01
            // becomes 1.
            if (conf != null && starObj == null)
            {
                starObj = NGUITools.AddChild(roleParent.gameObject, Resources.Load<GameObject>(conf.prefab));
                Vector3 scale = starObj.transform.localScale;
                scale *= 100;
                starObj.transform.localScale = scale;
            }
            bg.SetActive(false);
            // The busy layout scales the root to 75% of uniScale and lowers it by 5 units, with
            // taizi shown.
            root.transform.localScale = uniScale * .75f;
            root.transform.localPosition = uniLocalPos + new Vector3(0, -5);
            StateLabel.gameObject.SetActive(false);
			taizi.SetActive(true);
            StateLabel.GetComponent<LanguageLocalization>().key = "StarAreBusy";
        }
        else
        {
            bg.SetActive(true);
            root.transform.localScale = uniScale;
			root.transform.localPosition = uniLocalPos;
            StateLabel.gameObject.SetActive(true);
			taizi.SetActive(false);
            StateLabel.GetComponent<LanguageLocalization>().key = MarketHud.isVisitMode ? "LGoDiayan" : "Lzhaogong";
        }

        if (info == null && starObj!=null)
            DestroyImmediate(starObj);

        time = UnbiasedTime.Instance.Now();

        if (MarketHud.isVisitMode)
        {
            gameObject.name = "employee(Clone)isVisitMode" + id;
        }
    }

    private DateTime time;

    void Update()
    {
        if (!_run) return;

        // Worked example: 3725.4 s gives hou 1, min 125/60 = 2, sec 3725 - 3600 - 120 = 5,
        // displayed as 01:02:05.
        RemainTime = RemainTime - Time.deltaTime;
        int hou = (int)RemainTime / 3600;
        int min = (int)(RemainTime % 3600) / 60;
        int sec = (int)RemainTime - hou * 3600 - min * 60;
        string str = string.Format("{0:D2}:{1:D2}:{2:D2}", hou, min, sec);
        TimeRemain.text = str;
        if (RemainTime <= 0 && info != null)
        {
            Head.gameObject.SetActive(false);
            TimeObj.SetActive(false);
            _run = false;
            Add.SetActive(true);
            time = UnbiasedTime.Instance.Now();
            Complete.SetActive(false);
            StateLabel.gameObject.SetActive(false);

            // The completion request is sent when the local player is the worker or when the slot
            // is in their own market; otherwise the slot is only reset locally. For a visit, the
            // request carries the employer's id; in the own market, it carries the worker's id.
            // The star id is added in both cases.
            if (info.EmployeeID == (long)SocialNet.UserID || !visit)
            {
                int isVisitInt = visit ? 1 : 0;
                long uid = visit ? info.EmployerID : info.EmployeeID;
                FmRequest.Send(FmCode.EmployeeComplete, "bli", isVisitInt, uid, starID);
                OnCompete();
            }
            else
            {
                OnCompete();
            }
        }
    }

    /// <summary>
    /// Removes the finished job from the shared EmployeeNetAssist list before resetting the slot to
    /// empty.
    /// </summary>
    void OnCompete()
    { 
        EmployeeNetAssist.infoList.Remove(info);
        SetInfo(null, id, visit);
    }

    /// <summary>
    /// Plays the default clip on the first animation component and the first particle system of an
    /// attached TapReactionAnimation, skipping any that is missing. It returns true in every case.
    /// </summary>
    bool OnTap()
    {
        TapReactionAnimation animation = GetComponent<TapReactionAnimation>();

        if (animation != null)
        {
            if (animation.animComponents.Length > 0 && animation.animComponents[0] != null)
            {
                if (animation.defaultAnimation != null)
                {
                    animation.animComponents[0].Play(animation.defaultAnimation.name);
                }
            }

            if (animation.particleSystems.Length > 0 && animation.particleSystems[0] != null)
            {
                animation.particleSystems[0].Play();
            }
        }

        return true;
    }
}
