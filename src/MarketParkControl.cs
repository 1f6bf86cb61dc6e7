/*
 * Drives one parking slot in the market scene and shows it as locked, idle or holding a car. SetUp
 * stores the park data, owner and drag background, then updateMsg picks the state. A car object is
 * created once and reused. When viewing the NPC's market, empty slots above id 2 may get a random
 * car on each refresh. The slot's event-forwarding components send input to the drag background.
 * Clicks on a locked slot check the unlock rules and open an unlock panel. Clicks on an unlocked
 * slot open an upgrade or idle-cars dialog.
 */
using UnityEngine;
using LTComm;

public class MarketParkControl : MonoBehaviour
{
    public int ParkId;

    private Park m_park;

    public ulong parkUid;

    [SerializeField]
    private ParkOwner parkOwner;

    public GameObject Lock;
    public GameObject Idle;
    public GameObject Work;
    public GameObject CarContainer;
    public GameObject CarPrefab;

    /// <summary>
    /// Created on the first car display and reused by later refreshes instead of adding another
    /// child.
    /// </summary>
    private GameObject CarObj;

    public SVDialog CarsIdelDialog;
    public SVDialog ParkUpGradeDialog;

    public UILabel lblLevel;
    public UILabel lblAdd;

    public GameObject panelRoot;
    public GameObject parkUnlockPanel;

    /// <summary>
    /// Target for every forwarded drag and press; updateMsg dereferences it, so SetUp needs a
    /// non-null bg.
    /// </summary>
    private MarketDragBg Bg;


    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    private void MarketPriseLevelCallback(int priseLevel)
    {
        updateMsg();
    }

    /// <summary>
    /// A null park is ignored and leaves the slot unchanged.
    /// </summary>
    public void SetUp(Park park, ParkOwner owner, MarketDragBg bg, ulong parkUid)
    {
        if (park != null)
        {
            m_park = park;
            parkOwner = owner;
            Bg = bg;
            this.parkUid = parkUid;
            ParkId = m_park.id;
            updateMsg();
        }
    }

    private void updateMsg()
    {
        if (!m_park.isUnlock)
        {
            Lock.SetActive(true);
            Idle.SetActive(false);
            Work.SetActive(false);
            setParkLockState();
        }
        else //如果开放了车位
        {
            if (m_park.carId.Equals(-1)) //如果车位是空的
            {
                // Only on the NPC's market (matched by uid) and only for slot ids above 2; other
                // empty slots show the idle state.
                if (this.parkUid == MarketVisitOthersManager.Instance.GetNpcUid() && ParkId > 2)
                {
                    createNpcCar();
                }
                else
                {
                    Lock.SetActive(false);
                    Idle.SetActive(true);
                    Work.SetActive(false);
                    lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), m_park.level);
                    // Rounds the bonus to a whole percent; for example an earnAdd of 0.125 gives
                    // 12.5 + 0.5 = 13, shown as "13%".
                    lblAdd.text = string.Format("{0}%", (int)(m_park.parkConf.earnAdd * 100f + 0.5f));
                }
            }
            else //如果车位是有车的
            {
                Lock.SetActive(false);
                Idle.SetActive(false);
                Work.SetActive(true);
                createCar();
            }
        }

        // Forwarding the lock and idle views to the background lets drags over a slot still scroll
        // the scene.
        Lock.GetComponent<UIForwardEvents>().target = Bg.gameObject;
        Idle.GetComponent<UIForwardEvents>().target = Bg.gameObject;
    }

    private void createCar()
    {
        // With no car object on the park, nothing is shown in the work state.
        if (m_park.car != null)
        {
            CarConf conf = MarketConfManager.instance.GetCarConf(m_park.carId, m_park.car.level);
            if (CarObj == null)
            {
                CarObj = NGUITools.AddChild(CarContainer, CarPrefab);
            }

            CarObj.GetComponent<MarketCarParking>().SetUp(m_park, parkOwner);

            UIForwardEvents forwardEvents = CarObj.GetComponent<UIForwardEvents>();
            if (forwardEvents == null)
            {
                // A component added here forwards both drag and press; an existing one keeps its
                // own settings.
                forwardEvents = CarObj.AddComponent<UIForwardEvents>();
                forwardEvents.onDrag = true;
                forwardEvents.onPress = true;
            }
            Debug.LogError(Bg == null);
            forwardEvents.target = Bg.gameObject;
        }
    }

    private void createNpcCar()
    {
        // The roll happens on every refresh, so an NPC slot may change between shown and empty.
        // Values 0 to 59, a 60% chance, show a car.
        int rndPer = Random.Range(0, 100);
        if (rndPer < 60)
        {
            Lock.SetActive(false);
            Idle.SetActive(false);
            Work.SetActive(true);

            // Random.Range with int bounds excludes the upper one, so this picks car id 5 to 10 at
            // level 1.
            CarConf conf = MarketConfManager.instance.GetCarConf(Random.Range(5, 11), 1);
            if (CarObj == null)
            {
                CarObj = NGUITools.AddChild(CarContainer, CarPrefab);
            }

            CarObj.GetComponent<MarketCarParking>().SetUp(conf);

            CarObj.GetComponent<UIForwardEvents>().target = Bg.gameObject;
        }
        else
        {
            Lock.SetActive(false);
            Idle.SetActive(true);
            Work.SetActive(false);
            lblLevel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkLevel"), m_park.level);
            lblAdd.text = string.Format("{0}%", (int)(m_park.parkConf.earnAdd * 100f + 0.5f));
        }
    }

    private void OnUnlockPark()
    {
        // Unlock handling runs only when curDecorateMode is not None.
        if (SuperMarket.Instance.curDecorateMode != MarketDecorateMode.None)
        {
            if (!MarketConst.ParkSysUnlock)
            {
                ToasterHelper.ShowUnockInfoToaster(8, 1.5f);
                return;
            }
            if (parkOwner == ParkOwner.Self)
            {
                // Unlocking needs the previous slot unlocked and the market level at least the
                // config's upgradeMarketLevel, checked in that order so only the first failing
                // rule is reported.
                bool isPrevUnlock = LTComm.Singleton<ParkSystemManager>.Instance.PrevParkUnlock(m_park.id);
                bool isMatchLvUnlock = (int)LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel >= MarketConfManager.instance.GetParkConf(m_park.id, m_park.level).upgradeMarketLevel;
                if (!isPrevUnlock)
                {
                    MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockTip_1"), 1.5f, false);
                    return;
                }
                else if (!isMatchLvUnlock)
                {
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZParkUnlockTip_2"), MarketConfManager.instance.GetParkConf(m_park.id, m_park.level).upgradeMarketLevel), 1.5f, false);
                    return;
                }
                else
                {
                    // The new panel subscribes to ClickNewOperation in its Start, which runs after
                    // this method. The raise below therefore closes earlier unlock panels but not
                    // this one.
                    GameObject go = NGUITools.AddChild(panelRoot, parkUnlockPanel);
                    go.GetComponent<MarketParkUnlockPanel>().SetUp(m_park);
                }
            }
            else
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ParkLockTips"), 1.5f, false);
            }
            MarketNotifications.RaiseClickNewOperation();
        }
    }

    private void OnPark()
    {
        if (SuperMarket.Instance.curDecorateMode != MarketDecorateMode.None)
        {
            if (!MarketConst.ParkSysUnlock)
            {
                ToasterHelper.ShowUnockInfoToaster(8, 1.5f);
                return;
            }
            if (parkOwner == ParkOwner.Self)
            {
                SVUIManager.Instance.OpenDialog(ParkUpGradeDialog).GetComponent<MarketParkUpGradePanel>().SetUp(m_park);
            }
            else
            {
                SVUIManager.Instance.OpenDialog(CarsIdelDialog).GetComponent<MarketCarsIdlePanel>().SetUp(m_park);
            }
            MarketNotifications.RaiseClickNewOperation();
        }
    }

    private void setParkLockState()
    {
        // Expects children named "bg" and "desc" under Lock.
        UISprite background = Lock.transform.Find("bg").gameObject.GetComponent<UISprite>();
        UILabel desc = Lock.transform.Find("desc").gameObject.GetComponent<UILabel>();
        if (background == null || desc == null)
            return;

        bool isPrevUnlock = LTComm.Singleton<ParkSystemManager>.Instance.PrevParkUnlock(m_park.id);
        bool isMatchLvUnlock = (int)LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel >= MarketConfManager.instance.GetParkConf(m_park.id, m_park.level).upgradeMarketLevel;

        // The sprite and text show whether both unlock rules are met now, using the same checks as
        // OnUnlockPark.
        if (isPrevUnlock && isMatchLvUnlock)
        {
            background.SetSprite("UI_tingche_weikaiqi", true, false, false, null);
            desc.text = LanguageConfManager.Instance.GetLanguageStrByKey("parkCanUnlock");
        }
        else
        {
            background.SetSprite("UI_tingche_weikaiqi3", true, false, false, null);
            desc.text = LanguageConfManager.Instance.GetLanguageStrByKey("parkNotUnlock");
        }
    }
}
