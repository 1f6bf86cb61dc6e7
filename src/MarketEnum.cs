/*
 * Declares the supermarket's enums and small data holders, covering location slots, levels, modes
 * and resources as well as shelf, skill, goods and shop kinds. It also declares serializable
 * records for employees and daily revenue, a sales record, and a struct pairing a cashier location
 * with two Unity Transforms. Many enums set explicit values, so stored or compared integers depend
 * on those numbers rather than on declaration order.
 */
using UnityEngine;
//超市停车场位置
public enum MarketLocation
{
    /// <summary>
    /// Slot values are explicit and grouped by shelf kind, with small, middle and large slots in
    /// consecutive ranges: Lenggui 2–13, Binggui 14–25, Lingshi 26–37 and Riyongpin 38–49. Out is
    /// -1, Men 0, ShouYinTai 1 and House 50.
    /// </summary>
    Out = -1,
    Men = 0,
    ShouYinTai = 1,
    House = 50,   //住宅

    //小1
    Small_Lenggui1 = 2,
    Small_Lenggui2 = 3,
    Small_Binggui1 = 14,
    Small_Binggui2 = 15,
    Small_Lingshi1 = 26,
    Small_Lingshi2 = 27,
    Small_Riyongpin1 = 38,
    Small_Riyongpin2 = 39,
    //中1
    Middle_Lenggui1 = 4,
    Middle_Lenggui2 = 5,
    Middle_Lenggui3 = 6,
    Middle_Lenggui4 = 7,
    Middle_Binggui1 = 16,
    Middle_Binggui2 = 17,
    Middle_Binggui3 = 18,
    Middle_Binggui4 = 19,
    Middle_Lingshi1 = 28,
    Middle_Lingshi2 = 29,
    Middle_Lingshi3 = 30,
    Middle_Lingshi4 = 31,
    Middle_Riyongpin1 = 40,
    Middle_Riyongpin2 = 41,
    Middle_Riyongpin3 = 42,
    Middle_Riyongpin4 = 43,
    //大1
    Large_Lenggui1 = 8,
    Large_Lenggui2 = 9,
    Large_Lenggui3 = 10,
    Large_Lenggui4 = 11,
    Large_Lenggui5 = 12,
    Large_Lenggui6 = 13,
    Large_Binggui1 = 20,
    Large_Binggui2 = 21,
    Large_Binggui3 = 22,
    Large_Binggui4 = 23,
    Large_Binggui5 = 24,
    Large_Binggui6 = 25,
    Large_Lingshi1 = 32,
    Large_Lingshi2 = 33,
    Large_Lingshi3 = 34,
    Large_Lingshi4 = 35,
    Large_Lingshi5 = 36,
    Large_Lingshi6 = 37,
    Large_Riyongpin1 = 44,
    Large_Riyongpin2 = 45,
    Large_Riyongpin3 = 46,
    Large_Riyongpin4 = 47,
    Large_Riyongpin5 = 48,
    Large_Riyongpin6 = 49,
}

public enum MarketLevel
{
    /// <summary>
    /// Each member's value equals its level from 1 to 10, so an int level maps straight to a
    /// member, and 0 matches none.
    /// </summary>
    Market_LV_1 = 1,
    Market_LV_2 = 2,
    Market_LV_3 = 3,
    Market_LV_4 = 4,
    Market_LV_5 = 5,
    Market_LV_6 = 6,
    Market_LV_7 = 7,
    Market_LV_8 = 8,
    Market_LV_9 = 9,
    Market_LV_10 = 10,
}

public enum MarketMode
{
    Normal,     //普通状态
    Burst,      //爆满状态
    /// <summary>
    /// INIT and SlowMotion are aliases of Normal (0), so only Normal and Burst are distinct values.
    /// </summary>
    INIT = Normal,
    SlowMotion = Normal,
}

public enum MarketResourceType
{
    /// <summary>
    /// Starts at 1, so 0 matches no member.
    /// </summary>
    COIN = 1,
    DIAMOND = 2,
    PRISE = 3,
    ENERGY = 4
}
//市场类别
public enum MarketCategory
{
    None,
    Crop, //作物
    Animal, //动物
    WorkStation, //工作台
    Decoration, //装饰
    PrizedAnimal, //动物园
    FarmHand, //农场主
    Pets, // 宠物

}

public enum MarketShelfLevel
{
    /// <summary>
    /// LEVEL1 is 1 and the rest follow, so values equal levels 1–10.
    /// </summary>
    LEVEL1 = 1,
    LEVEL2,
    LEVEL3,
    LEVEL4,
    LEVEL5,
    LEVEL6,
    LEVEL7,
    LEVEL8,
    LEVEL9,
    LEVEL10
}

public enum MarketShelfState
{
    NONE,        // 默认状态
    HotSell,     // 热卖状态
    Restock,     // 缺货状态
    RestockEnd,  // 补货完成
    Upgrade,     // 升级状态
    OnSell,      // 可以销售
}


public enum MarketSkillType
{
    SuDi = 0, //速递技能
    LiCai = 1, //理财技能
    MeiLi = 2, //魅力技能
    XingYun = 3, //幸运技能
}

public enum ToogleResourceType
{
    PriseLevel = 0,
    MarketLevel = 1
}

// 超市货物状态
public enum MarketShelfGoodsState
{
    NONE,
    Restock,      // 补货中
    RestockEnd,   // 补货完成
    HotSell,      // 热卖
}

//超市形象
public enum MarketGoodsKind
{
    /// <summary>
    /// Numbered from 1, so Fruit is 5 and 0 matches no member; MarketShelfType below likewise runs
    /// from 1 to Cashier at 6.
    /// </summary>
    Juice = 1,  //饮料
    Icecream,   //冰棒
    Snacks,     //零食
    Supplies,   //日用品
    Fruit,      //水果
}

//超市样式
public enum MarketShelfType
{
    Drink = 1, //饮料
    Freezer, //冰柜
    SackFood, //袋装食品
    DailyUse, //日常用品
    Fruits, //水果
    Cashier //收银台
}

public enum MarketRewardType
{
    OFFLINE,
    LEAVE,
    VISIT
}

public enum MarketGiftType
{
    None,    //无特殊
    Xianjin,  //显示现金
    XianShi   //显示钻石
}

/// <summary>
/// Marked serializable; it pairs a remaining-time value with a MarketShopControl reference.
/// </summary>
[System.Serializable]
public struct ShopEmployee
{
    public double remainTime;
    public MarketShopControl shop;
}

public enum MarketGoodType
{
    /// <summary>
    /// Goods type codes start at 1000 rather than 0.
    /// </summary>
    SpringWater = 1000,
    Coke = 1001
}

//营业记录
[System.Serializable]
public class MarketRevenue
{
    public long day; //哪一天
    public int revenue; //营业额
}

public enum MarketJzCategory
{
    Shop, //商铺
    House, //住宅 
    Factory, //工坊
}

public class MarketSellRecord
{
    public RoleConfigData roleData;//角色信息
    public double revenueTime; //售货用时
}

/// <summary>
/// Because this is a value type, copying it copies the location and the two Transform references,
/// not the Transform objects themselves.
/// </summary>
public struct CashierInfo
{
    public MarketLocation location;

    public Transform holderPos;

    public Transform buyTargetPos;
}

public enum MachineShoteType
{
    Small,
    Middle,
    Large
}

public enum ShopCategory
{
    Movie,     //电影院
    Barber,    //理发店
    Pet,       //宠物店
    HotPot,    //火锅店
    Toy,       //玩具店
    Breakfast, //早餐店
    Cafes,     //咖啡店
    Cake       //蛋糕店
}
