/// <summary>
/// Declares enums and one struct of frame statistics that are shared across the game. Most enums
/// number implicitly from 0 in declaration order. Where explicit values appear, several names alias
/// one value and some sequences start at 1 or skip numbers. Any stored or transmitted integer must
/// therefore be read against those values rather than against positions.
/// </summary>
public enum MagicCardDialogState
{
    ShowState,
    StartState,
    PlayState,
    EndState,
}

public enum MissionCategory
{
    Main,
    Daily,
    Achievement,
}

/// <summary>
/// Members number implicitly from 0 to 24 in declaration order, so inserting or reordering one
/// changes the value of every member after it.
/// </summary>
public enum MissionIndexNumber
{
    清理垃圾,
    卖出日用品,
    卖出水果,
    卖出饮料,
    卖出冰棒,
    卖出零食,
    进货商品,
    设置热卖,
    举办双十一,
    接待明星,
    扩建超市,
    升级货架,
    好评等级,
    营业额,
    速递技能,
    精算技能,
    魅力技能,
    扩容技能,
    连续登陆,
    接待人次,
    早餐店升级,
    宠物店升级,
    咖啡店升级,
    理发店升级,
    电影院升级,
}

/// <summary>
/// Shares its first three names and values with MissionCategory, but the two are separate types;
/// converting between them through int matches only those three, and Active (3) has no counterpart.
/// </summary>
public enum MissiontType
{
    Main,
    Daily,
    Achievement,
    Active,
}

public enum ModuleKey
{
    firebase_wheel,
    firebase_newHand,
}

/// <summary>
/// Default is an alias of Normal (both 0), so Juese follows as 1, not 2; an alias does not use up a
/// number.
/// </summary>
public enum MonthCardCMType
{
    Normal,
    Default = Normal,
    Juese,
    LiBao,
    Xingxiang,
    Others,
}

public enum MotdCardType
{
    StarterPack,
    FreeGiftWithPurchase,
    FlashSale,
    RateThisGame,
    FacebookConnect,
    StarterPackAndroid,
    StarterPackKindle,
    LapserPack,
    SpeedSeed,
    MusicPromoKeithUrban,
    SiloIntro,
    SiloTeaser,
    PrizedHorse,
    WelcomeWagon,
    CaliforniaCow,
    CaliforniaCowEnded,
    EventComingsoon,
    EndOfEvent,
    HeroHouse,
    PremiumFH,
    EventIntro,
    ZadeCrossPromo,
    RepeatBuyer,
    Boosts,
    EventExpiringSoon,
}

public enum NewsType
{
    GONGGAO,
    TONGZHI,
    TISHI,
    HAOWEN,
}

public enum NotificationAggregation
{
    AdventureReady,
    CraftReady,
    EventCraftReady,
    CollectReady,
    BuildingReady,
    EdictReady,
    None,
}

public enum NotificationSubtype
{
    Adventure,
    Craft,
    Collect,
    Building,
    Reactivation,
    Others,
    End,
}

/// <summary>
/// Numbering starts at 1, so InPay is 2 and BuyerHouse is 14; the default value 0 matches no
/// member.
/// </summary>
public enum NpcBubbleKey
{
    EnterGate = 1,
    InPay,
    InPayQueue,
    AfterPay,
    FewGoods,
    ExistGoods,
    UnPay,
    OutWelcome,
    NoGoods,
    FansWelcome,
    RobotRestock,
    RobotSweep,
    BuyerShopEnd,
    BuyerHouse,
}

/// <summary>
/// Also starts at 1, so Robot is 4 and 0 matches no member.
/// </summary>
public enum NpcBubbleType
{
    Cashier = 1,
    Buyer,
    LiyiGirl,
    Robot,
}

public enum OfflineType
{
    HOME,
    QUIT,
}

public enum PageLogEnumFrom
{
    主界面,
    选择角色界面,
    超市等级排行榜,
    超市日营业额排行榜,
    每日任务界面,
    玩家注册时间,
    超市商品授权界面,
    商品升级界面,
    住宅升级界面,
    离线状态,
    超市界面,
    超市升级界面,
    排行榜icon,
    上一次超市在线时长,
    退出游戏按钮,
    清理垃圾,
    超市进货界面,
    超市货架升级界面,
    商铺升级界面,
    货架升级加速,
    机器人购买界面,
    装饰一键设置,
    超市进货确认界面,
    仓库界面,
    福利界面,
    装饰界面,
    技能升级界面,
    明星界面,
}

public enum PageNo
{
    None,
    DingDan,
    RenWu,
    JianZhu,
    JiaZu,
    MuChang,
    LiaoTianShi,
    HaoYouFanHui,
    ChaoSHi,
    HuoBan,
    TanWei,
    QianDao,
}

public enum ParkOwner
{
    Self,
    Friend,
    Npc,
}

public enum ParkTipsType
{
    Unlock,
    Offline,
}

/// <summary>
/// Paypoint_null and Paypoint_RoleStart both equal 0. Values 0–32 are single pay points. 101–113
/// form a block whose ends carry the names Paypoint_BigPay_Start (equal to Paypoint_BigPay_6) and
/// Paypoint_BigPay_Max, and 200–201 stand apart from it.
/// </summary>
public enum PayPoint
{
    Paypoint_null = 0,
    Paypoint_RoleStart = 0,
    Paypoint_Hawaii = 1,
    Paypoint_Pilot = 2,
    Paypoint_Panda = 3,
    Paypoint_Magician = 4,
    Paypoint_QuickBuild = 5,
    Paypoint_ClearObstacle = 6,
    Paypoint_RoleUp = 7,
    Paypoint_RoleUp10 = 8,
    Paypoint_SecondPrize = 9,
    Paypoint_FirstPrize = 10,
    Paypoint_SpecialPrize = 11,
    Paypoint_Coin2400 = 12,
    Paypoint_Diamond60 = 13,
    Paypoint_Diamond120 = 14,
    Paypoint_Diamond280 = 15,
    Paypoint_FirstPay = 16,
    Paypoint_ChaoZhi = 17,
    Paypoint_Supremacy = 18,
    Paypoint_Storage = 19,
    Paypoint_MonthCard = 20,
    Paypoint_MoneyGift6 = 21,
    Paypoint_MoneyGift12 = 22,
    Paypoint_MoneyGift25 = 23,
    Paypoint_Skin1 = 24,
    Paypoint_Skin2 = 25,
    Paypoint_Skin3 = 26,
    Paypoint_Skin4 = 27,
    Paypoint_Skin5 = 28,
    Paypoint_Skin6 = 29,
    Paypoint_HongBao = 30,
    Paypoint_XinShou = 31,
    Paypoint_YiYuanQiangBao = 32,
    Paypoint_BigPay_Start = 101,
    Paypoint_BigPay_6 = 101,
    Paypoint_BigPay_12diamond = 102,
    Paypoint_BigPay_28 = 103,
    Paypoint_BigPay_50 = 104,
    Paypoint_BigPay_198 = 105,
    Paypoint_BigPay_12coin = 106,
    Paypoint_BigPay_NewYear = 107,
    Paypoint_BigPay_MonthCard = 108,
    Paypoint_BigPay_ChaoZhi = 109,
    Paypoint_BigPay_Supremacy = 110,
    Paypoint_BigPay_Storage = 111,
    Paypoint_BigPay_LevelUp10 = 112,
    Paypoint_BigPay_Max = 113,
    Paypoint_MonthCard2 = 200,
    Paypoint_MonthCard_Mobile = 201,
}

/// <summary>
/// Starts at 1, so Pay_All is 5 and 0 matches no member.
/// </summary>
public enum PayType
{
    Pay_DxOnly = 1,
    Pay_DX_WX_ZFB,
    Pay_DX_SDK,
    Pay_WX_ZFB_SDK,
    Pay_All,
}

public enum PlayerPurchaseCategory
{
    ACTIVE_PAYER,
    MONTHLY_ACTIVE_PAYER,
    LAPSED_MONTHLY_ACTIVE_PAYER,
    NON_ACTIVE_PAYER,
    ANY,
}

public enum PlayerPurchaseTier
{
    PAYER_TIER_ONE,
    PAYER_TIER_TWO,
    PAYER_TIER_THREE,
    PAYER_TIER_ANY,
}

public enum ProgressTextType
{
    BILI,
    BAIFENBI,
    /// <summary>
    /// curValue is an alias of BILI, so both are 0 and compare equal.
    /// </summary>
    curValue = BILI,
}

public enum PromotionPos
{
    NONE,
    主界面,
}

public enum PromotionType
{
    ICON,
    BANNER,
}

public enum PurchaseCategory
{
    SoftCurrency,
    HardCurrency,
    SpecialCurrency,
    Package,
}

public enum QualityLevel
{
    None,
    Low,
    Middle,
    High,
}

/// <summary>
/// The last three names alias earlier members, so 每日首次热卖 is 8, 进账好评度 is 6 and 对每间住宅升级一次 is 10; they
/// add no new values.
/// </summary>
public enum RandomMissionType
{
    进货物品,
    售出物品,
    举办双十一,
    清理垃圾,
    邀请明星,
    商业街获得金币,
    住宅获得好评,
    获得销售额,
    设置热卖,
    升级商店,
    升级住宅,
    每日首次热卖 = 设置热卖,
    进账好评度 = 住宅获得好评,
    对每间住宅升级一次 = 升级住宅,
}

public enum RankType
{
    FAMILYLEVEL,
    FARMLEVEL,
    FAMILYPERSONCONTRIBUTTION,
    FAMILYREDPACK,
    MARKETLEVEL,
    MARKETSELL,
    TAONIU,
    COINTREE,
}

public enum RobotCostKind
{
    coin,
    cash,
}

public enum RobotTargetType
{
    None,
    Restock,
    Sweep,
    Walk,
}

public enum RuinType
{
    FarmScene,
    PrizedAnimal,
}

public enum ScratchStatus
{
    Wait,
    Prepare,
    Run,
    End,
}

public enum ShelveAdditionType
{
    coinaddition,
    praiseaddition,
    popularityaddition,
    sizeaddition,
}

public enum ShopPayCategory
{
    coin,
    market_prise,
    market_energy,
    key,
}

public enum ShopState
{
    None,
    Open,
    Close,
}

public enum SkillEffectType
{
    JinhuoShijian,
    JiezhangShijian,
    Shuangshiyishijian,
    JinhuoShuliang,
}

/// <summary>
/// LEVEL1 is 1, so each member's value equals its level number, up to LEVEL6 = 6.
/// </summary>
public enum SkillOpenLevel
{
    LEVEL1 = 1,
    LEVEL2,
    LEVEL3,
    LEVEL4,
    LEVEL5,
    LEVEL6,
}

public enum SocialDailyBonusRewardType
{
    GrandPrize,
    Rare,
    Coins,
    Craft,
    MillOutput,
}

public enum SocialDailyBonusStatus
{
    Locked,
    Available,
    Startable,
    Started,
    InProgress,
    Paused,
    Done,
}

/// <summary>
/// Explicit values rise in declaration order with gaps, and Visited is an alias of PayItem (10).
/// Done, DoneSuccess and DoneFail are 20, 21 and 22, so an ordered comparison such as state &gt;=
/// Done covers all three.
/// </summary>
public enum StarNpcTaskState
{
    Wait = 0,
    PreRuning = 1,
    Running = 2,
    WalkBuy = 5,
    PayItem = 10,
    Visited = PayItem,
    PayCash = 14,
    Done = 20,
    DoneSuccess = 21,
    DoneFail = 22,
}

public enum SysMsgType
{
    Park,
    Car,
    Work,
}

/// <summary>
/// Values are explicit and not sequential: nothing is 2, and duanxin and Diamond share 6, so they
/// compare equal and a value of 6 converts to text as only one of the two names.
/// </summary>
public enum TabType
{
    animals = 0,
    tools = 1,
    duanxin = 6,
    weixin = 3,
    zhifubao = 4,
    JuHs = 5,
    Diamond = 6,
    Coin = 7,
}

public enum TargetElementType
{
    GameObj,
    Pick,
    UITool,
    HUDElem,
    DialogButton,
    GameBoard,
    LandExpansion,
    None,
    Any,
    TinyFarm,
    SuperMarket,
    StarNpc,
    MarketUpgrade,
}

public enum TargetedIAPType
{
    InAppPurchaseCoins,
    InAppPurchaseCrowns,
    InAppPurchasePearls,
    OutOfCurrencyCrowns,
    OutOfCurrencyCoins,
    OutOfCurrencyPearls,
    OldInAppPurchaseCoins,
    OldInAppPurchaseCrowns,
    OldInAppPurchasePearls,
}

public enum TinyFarmAnimalsState
{
    idle,
    hunger,
    mood,
    hit,
}

public enum TinyFarmProgressType
{
    FEED,
    MOOD,
    SALE,
}

public enum ToolInteractionState
{
    unknown,
    inactive,
    idle,
    active,
}

public enum TrucksEffectType
{
    LevelUp,
    ShouQuan,
}

public enum TweenDir
{
    left,
    right,
}

/// <summary>
/// Plain counts of draw calls, triangles and vertices, the same counts for batched work, and float
/// timings including frame-time maximum, minimum and average.
/// </summary>
public struct UnityFrameStatsBuffer
{
    public int drawCallCount;
    public int triCount;
    public int vertCount;
    public int batchedDrawCallCount;
    public int batchedTris;
    public int batchedVerts;
    public float drawCallTime;
    public float batchDt;
    public float frametimeMax;
    public float frametimeMin;
    public float frametimeAvg;
}

public enum VaultOverflowMode
{
    Abort,
    Discard,
    Ignore,
}

public enum VisitFocusArea
{
    Market,
    Parks,
    Shops,
    Houses,
}

public enum WTipsType
{
    BtnWelfare,
    TabGrowUp,
    TabFresh,
    TabSign,
    /// <summary>
    /// AllTabTip is an alias of BtnWelfare, so both are 0.
    /// </summary>
    AllTabTip = BtnWelfare,
}

public enum WalkState
{
    State_Idle,
    State_Touch,
    State_Walk,
}

public enum WelfareGiftType
{
    ZuanshiJinbi,
    Zuanshi,
    Cangku,
    Jinbi,
    Youxibi,
    Chengzhang,
    Xinshou,
    Meigui,
    Jingxuan,
}

public enum YanJiuDianCategory
{
    研究点数A,
    研究点数B,
    研究点数C,
    研究点数D,
    研究点数E,
}

public enum eEndPointsMode
{
    AUTO,
    AUTOCLOSED,
    EXPLICIT,
}

public enum eOrientationMode
{
    NODE,
    TANGENT,
}

public enum eWrapMode
{
    ONCE,
    LOOP,
}

public enum iOSDeviceModel
{
    iPhone6Plus,
    iPhone6,
    iPhone6s,
    iPhone6sPlus,
    iPhoneSE,
    iPhone7,
    iPhone7Plus,
    iPhone8,
    iPhone8Plus,
    iPhoneX,
    Other,
}
