/*
 * Holds game-wide tuning values edited on one prefab and read through the static config property.
 * On first use, config loads the prefab named GlobalConfig from Resources and caches its component
 * in _config; no instance is spawned, so reads come from the loaded asset. Most private fields are
 * exposed through read-only properties, a few are combined with runtime data, and
 * GetShopEmployeePos looks up an employee anchor by market level and shop category in the
 * serialized lists.
 */
using UnityEngine;
using System.Collections.Generic;
using LTComm;
using System;

public class GlobalConfigSingleton : MonoBehaviour
{

    [SerializeField]
    [CNName("仓库一次进货物品数量")]
    private int _StockItemAmount = 0;

    [SerializeField]
    [CNName("测试功能_关闭普通顾客")]
    private bool _CloseAllCustomer = false;

    [SerializeField]
    [CNName("测试功能_开启明星粉丝")]
    private bool _OpenStarFans = false;

    [SerializeField]
    [CNName("测试功能_粉丝跟随")]
    private bool _StarFansSurround = false;

    public float StarInCustomerRewardInterval
    {
        // Draws a new float between the min and max fields, both inclusive, on every read, so two
        // reads usually differ; with the defaults it falls between 2 and 5.
        get{ return UnityEngine.Random.Range(_StarInCustomerRewardIntervalMin, _StarInCustomerRewardIntervalMax); }
    }
    [SerializeField]
    private string c_shareUrl = "https://apps.example/app/id0000000000";
    [SerializeField]
    private string c_WXAppid = "YOUR_WX_APP_ID";
    [SerializeField]
    private string c_FBAppid = "YOUR_FB_APP_ID";

    public static GlobalConfigSingleton config
    {
        get {
            if(_config==null){
                // Needs a GlobalConfig prefab under a Resources folder that carries this
                // component. The load runs only while nothing is cached.
                _config = (Resources.Load("GlobalConfig") as GameObject).GetComponent<GlobalConfigSingleton>();
            }
           
            return _config; 
        }
    }

    [Space(20)]
    [SerializeField]
    [CNName("明星进入时顾客奖励间隔Min")]
    private float _StarInCustomerRewardIntervalMin = 2;
    [SerializeField]
    [CNName("明星进入时顾客奖励间隔Max")]
    private float _StarInCustomerRewardIntervalMax = 5;


    [Space(8)]
    [SerializeField]
    [CNName("默认解锁的商品初始送")]
    private int _DefaultAuthGoodsCount = 10;
    [SerializeField]
    [CNName("首次授权送")]
    private int _FistAuthGoodsCount= 20;


    [Space(20)]
    [CNName("加速确认框")]
    public bool showSpeedUpConfirm = true;

    [SerializeField]
    [CNName("新版排行榜")]
    private bool useNewRank = true;
    public bool UseNewRank 
    {
        get { return useNewRank; }
    }


    #region NPC气泡
    [Space(20)]
    [CNName("NPC奖励气泡几率")]
    public int npcBubbleShowRate = 25;
    [SerializeField]
    [CNName("NPC奖励气泡间隔")]
    public IntRange npcBubbleShowDelay = new IntRange(2, 8);
    [SerializeField]
    [CNName("NPC任务组间隔")]
    public int npcTaskListDelay = 120;
    #endregion

    public bool IsHideShelfStock
    {
        // Always false, whatever is serialized.
        get { return false; }
    }
    public int StockItemAmount
    {
        get {
            // Adds the current skill bonus from SuperMarketMgr on every read, so the result can
            // change between reads without any change to the prefab.
            return _StockItemAmount + SuperMarketMgr.Instance.SkillAddStockCount;
        }
    }
    public int DefaultAuthGoodsCount
    {
        get { return this._DefaultAuthGoodsCount; }
        // The setters write into the cached asset component, and every later read through config
        // sees the new value.
        set { this._DefaultAuthGoodsCount = value; }
    }
    public int FistAuthGoodsCount
    {
        get { return this._FistAuthGoodsCount; }
        set { this._FistAuthGoodsCount = value; }
    }
    public bool CloseAllCustomer{
        get { return _CloseAllCustomer; }
    }
    public bool OpenStarFans { 
        get { return _OpenStarFans; } 
    }

    [Space(10)]
    public Vector3[] ParksPosSmall;

    [Space(2)]
    public Vector3[] ParksPosLarge;

    [Space(10)]
    [CNName("停车场提示 1-4级超市")]
    public Vector3 ParksTipsPosSmall;


    [Space(10)]
    [CNName("停车场提示 5-10级超市")]
    public Vector3 ParksTipsPosLarge;

    public List<ShopEmployeePos> ShopEmployeePoses;

    [Space(10)]
    [CNName("打工点解锁等级")]
    public List<EmployeeUnlock> employeeUnlocks;

    [Space(10)]
    [CNName("客户端当前版本号")]
    public int clientVersion = 10000;


    public int bootTimeConst = 30;


    public static string shareUrl
    {
        // These static shortcuts go through config, so they also trigger the first load.
        get { return config.c_shareUrl; }
    }

    public static string WXAppid
    {
        get { return config.c_WXAppid; }
    }

    public static string FBAppid
    {
        get { return config.c_FBAppid; }
    }

    public bool StarFansSurround {
        get { return _StarFansSurround; }
    }

    [CNName("测试功能_路径箭头")]
    [SerializeField]
    [Space(8)]
    private bool _MarketPathGizmos = false;

    public bool ShowMarketPathGizmos
    {
        get { return _MarketPathGizmos; }
    }

    [CNName("测试功能_路径箭头颜色")]
    [SerializeField]
    private Color _MarketPathGizmosColor = Color.green;

    public Color MarketPathGizmosColor
    {
        get { return _MarketPathGizmosColor; }
    }

    [CNName("测试功能_路径箭头绘制距离系数")]
    [SerializeField]
    private float _MarketPathGizmosDis = 0.015f;

    public float MarketPathGizmosDis
    {
        get { return _MarketPathGizmosDis; }
    }


    private static GlobalConfigSingleton _config;

    public Vector3 GetShopEmployeePos(MarketLevel _level,ShopCategory _category)
    {
        // Takes the first range whose min and max levels contain _level, inclusive and compared by
        // enum value, then the first anchor of that category. Both lookups must match, because a
        // miss returns null and the next member access throws.
        var pos = ShopEmployeePoses.Find(v => _level >= v.minMarketLevel && _level <= v.maxMarketLevel);
        return pos.list.Find(v => v.category == _category).pos;
    }


    [Serializable]
    public struct IntRange
    {
        public int min;
        public int max;
        public IntRange(int i, int a)
        {
            min = i;
            max = a;
        }
    }
}
[Serializable]
public class ShopEmployeAnchor
{
    public ShopCategory category;
    public Vector3 pos;
}
[Serializable]
public class ShopEmployeePos
{
    public MarketLevel minMarketLevel;
    public MarketLevel maxMarketLevel;
    public List<ShopEmployeAnchor> list;
}
[Serializable]
public class EmployeeUnlock
{
    public ShopCategory shop;
    public int level;   //bucks定义
}
