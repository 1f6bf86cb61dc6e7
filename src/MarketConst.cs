/*
 * Central static tuning table for the supermarket, holding per-level arrays, constants and
 * computed properties that read live state from SuperMarketMgr, MarketSkillManager, MarketHud,
 * MarketHousesManager and GameCenter. The level lookups subtract one from a 1-based level, so
 * those managers must exist and levels must stay within 1–10. The feature toggles pair a stored
 * flag with shared unlock conditions, and their setters also show or hide the matching HUD
 * controls.
 */
using UnityEngine;
using LTComm;

public class MarketConst
{
	static public int[] arrRubbishNum = { 4, 4, 5, 5, 6, 6, 7, 7, 8, 8 };
	static public int[] arrBurstAheadTime = { 30, 37, 44, 50, 57, 64, 70, 77, 84, 90 };
	public const int smallPrise = 5;
	public const int middlePrise = 10;
	static int[] arrBurstNeedEnergy = { 7, 10, 13, 15, 19, 22, 25, 29, 32, 38 };
	static public float[] arrEnergyCdTime = { 30.0F, 37.0F, 44.0F, 50.0F, 57.0F, 64.0F, 70.0F, 77.0F, 84.0F, 90.0F };

	public const float NPC_Speed = 78f;						//NPC走路速度
	public const float NPC_burstRate = 4f;					//NPC走路加速速率
	public const float NPC_normalRate = 1f;					//NPC走路正常速率
	/// <summary>
	/// Looks up the cost using SuperMarketMgr's mMarketLevel minus one, so level 1 costs 7 and
	/// level 10 costs 38; a level outside 1–10 throws IndexOutOfRangeException.
	/// </summary>
	static public int burstNeedEnergy {
		get {
			return arrBurstNeedEnergy[(int)SuperMarketMgr.Instance.mMarketLevel - 1];
		}
	}

	public const int ParkMaxLevel = 10;						//停车场的最高等级
	public const int CarportCapacityMax = 10;              //车位的最大容量
    public const float SellCarEarn = 0.1f;					//出售车辆可得到的利润百分比
    
	static private float m_CashierTime = 5f;				//收银时间
	/// <summary>
	/// Shortens the 5-second base by the JiezhangShijian skill percentage, so a rate of 20 gives 5
	/// × (1 − 0.2) = 4. Dividing by 100f keeps the fraction, where integer division would truncate
	/// it to zero.
	/// </summary>
	static public float CashierTime { get { int rate = MarketSkillManager.Instance.GetRate(SkillEffectType.JiezhangShijian); return System.Convert.ToSingle(m_CashierTime * (1.0f - (rate / 100f))); } }		

	public const int ParkUnlockLevel = 8;					//超市等级达到几级才开启停车场功能

	/// <summary>
	/// This is the unit vector along (-138, -70, -75), pointing from (-92, 47, -50) toward (-230,
	/// -23, -125). Because its length is 1, scaling it by cashierQueueSpacing gives steps of
	/// exactly 40 units.
	/// </summary>
	public readonly static Vector3 cashierQueueDirection = (new Vector3(-230f, -23f, -125f) - new Vector3(-92f, 47f, -50f)).normalized;
	public const float cashierQueueSpacing = 40f;           //收银台前面购物者排队的队伍间距

	public readonly static string[] mail_Shangzhuang = { "2001", "2002", "2003", "2004", "2005", "2006", "2007", "2008", "2009", "2010", "2011", "2012", "2013", "2014" };
	public readonly static string[] mail_Xiazhuang = { "2101", "2102", "2103", "2104", "2105", "2106", "2107", "2108", "2109", "2110", "2111", "2112", "2113", "2114" };
	public readonly static string[] mail_Faxing = { "694", "687", "680", "673", "666", "659", "652", "645", "610", "631", "638", "624", "617", "603" };
	public readonly static string[] mail_Zhuangshi = { "604" };
    //女的
    public readonly static string[] femail_Shangzhuang = { "2201", "2202", "2203", "2204", "2205", "2206", "2207", "2208", "2209", "2210", "2211", "2212", "2213", "2214" };
    public readonly static string[] femail_Xiazhuang = { "2301", "2302", "2303", "2304", "2305", "2306", "2307", "2308", "2309", "2310", "2311", "2312", "2313", "2314" };
    public readonly static string[] femail_Faxing = { "894", "887", "880", "873", "866", "859", "852", "845", "810", "831", "838", "824", "817", "803" };
    public readonly static string[] femail_Zhuangshi = { "804" };

	public const int videoUpGradeTime = 600;
	public const int videoRestockTime = 600;
	public const int videoGoodsUpGradeTime = 600;

	public const float NPCBubbleExistTime = 3f;

	//Npc路过密度
	public const int pedestrianNumInSmall = 10;
	public const int pedestrianNumInMiddle = 10;
	public const int pedestrianNumInLarge = 10;
	//新手引导商品
	public const int ftueRestockTime = 15;

	static private int m_AddNum = 0;
	static public int AddNum { get { return System.Convert.ToInt32(m_AddNum); } }

	public const float SuperMarketClosePos_X = 3000; //超市关闭的位置(看不见)

	public const float ensureTargetBuyIntervalTime = 20f; //确保每种物品购物者一定会购买的时间间隔

	public const int noOperationTipsTime = 10; //超市等级在5及以下时，10秒钟无操作会弹200金币不足的提示
	static int house_AddNum = 0;
	/// <summary>
	/// Refreshes the cached count from MarketHousesManager.GetPopulations whenever that manager
	/// exists. Otherwise it returns the last cached value, which stays 0 until the manager has been
	/// found once.
	/// </summary>
	static public int House_AddNum
	{
		get 
		{	
						if (MarketHousesManager.Instance != null)
								house_AddNum = MarketHousesManager.Instance.GetPopulations ();
				return house_AddNum;
		}
	}


	/// <summary>
	/// 6 × 60 × 60 = 21600 and 2 × 60 × 60 = 7200, which are six and two hours if read as seconds.
	/// </summary>
	public const int LimitDuration = 6 * 60 * 60;  //购物车限时抢购持续时间
	public const int LimitCd = 2 * 60 * 60; //购物车限时抢购CD时间

	static public int rightWall
	{
		get
		{
			// Treats MarketHud.cur_level as 1-based, so level 5 reads index 4 and gives 9; with
			// ten entries, only levels 1–10 are valid.
			return arrRightWall[(int)MarketHud.cur_level - 1];
		}
	}
	static int[] arrRightWall = { 6, 6, 7, 7, 9, 9, 10, 10, 11, 14 };

	static private bool parkOpen = true;
    /// <summary>
    /// The getter ANDs the stored flag with IsBlack == 0, curPriseLevel &gt;= ParkUnlockLevel (8)
    /// and GameCenter.NeedOpenNetModule. The setter stores the flag, then re-evaluates the same
    /// expression to show or hide BtnCar, so both copies must change together or the button and the
    /// getter will disagree.
    /// </summary>
    static public bool ParkOpen { get { return parkOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= MarketConst.ParkUnlockLevel && GameCenter.NeedOpenNetModule; }
        set {
            parkOpen = value;
            if (MarketHud.Instance != null)
            { MarketHud.Instance.BtnCar.SetActive(parkOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= MarketConst.ParkUnlockLevel && GameCenter.NeedOpenNetModule); }
        }
    }
	static private bool chatOpen = true;
    /// <summary>
    /// Uses the same pattern as ParkOpen but with a literal level threshold of 7, and the setter
    /// toggles the HUDChatMiniUI object.
    /// </summary>
    static public bool ChatOpen { get { return chatOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= 7 && GameCenter.NeedOpenNetModule; }
        set {
            chatOpen = value;
            if (MarketHud.Instance != null)
            { HUDChatMiniUI.instance.gameObject.SetActive(chatOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= 7 && GameCenter.NeedOpenNetModule); }
        }
    }
	static private bool friendOpen = true;
    /// <summary>
    /// Has the same gating as ChatOpen and drives btnHaoyou.
    /// </summary>
    static public bool FriendOpen { get { return friendOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= 7 && GameCenter.NeedOpenNetModule; }
        set {
            friendOpen = value;
            if (MarketHud.Instance != null)
            { MarketHud.Instance.btnHaoyou.SetActive(friendOpen && SuperMarketMgr.Instance.IsBlack == 0 && SuperMarketMgr.Instance.curPriseLevel >= 7 && GameCenter.NeedOpenNetModule); }
        }
    }
	static private bool employeeOpen = true;
    /// <summary>
    /// Unlike the other toggles, this one has no level requirement, only the flag, the IsBlack
    /// check and the network module check.
    /// </summary>
    static public bool EmployeeOpen { get { return employeeOpen && SuperMarketMgr.Instance.IsBlack == 0 && GameCenter.NeedOpenNetModule; }
        set {
            employeeOpen = value;

            if (MarketHud.Instance != null)
            { MarketHud.Instance.btn_Work.SetActive(employeeOpen && SuperMarketMgr.Instance.IsBlack == 0 && GameCenter.NeedOpenNetModule); }
        }
    }
	/// <summary>
	/// Ignores the parkOpen flag and IsBlack, so it reports only whether the park's level and
	/// network conditions are met.
	/// </summary>
	static public bool ParkSysUnlock { get { return SuperMarketMgr.Instance.curPriseLevel >= MarketConst.ParkUnlockLevel && GameCenter.NeedOpenNetModule; } }
	static public bool MissionOpen
	{
		get
		{
			bool isOpen = true;
			return isOpen;
		}
	}

	/// <summary>
	/// The literal 7 matches RobotUnlockPriseLevel.
	/// </summary>
	static public bool RobotSysUnlock { get { return SuperMarketMgr.Instance.curPriseLevel >= 7; } }

	static public bool VideoUser { get { return false; } }

	public static int bootTimeConst = 30;

	[HideInInspector]
	public const bool MarketShopDebug = false;
	[HideInInspector]
	public const bool MarketHouseDebug = false;
	[HideInInspector]
	public const bool MarketRobotDebug = false;

	public const int MarketGoodsMaxLevel = 3;	// 货物最大等级
	public const float Robot_Speed = 100f;		// 机器人移动速度
	public const float Robot_Anim_Speed = 1f;	// 机器人走动速度
	public const float Robot_RateBurst = 2f;	// 机器人加速
	public const float Robot_RateNormal = 1f;	// 机器人正常速度

	public const int AutoRestockTime = 0;		// 机器人自动补货时间值
	public const int RobotFreeTime = 10;			// 机器人空闲时间
	
	public const int GotoShopRate = 60;			// 机器人逛超市概率
	public const int ShopTimeMin = 5;           // 机器人最小逛超市时间
	public const int ShopTimeMax = 10;			// 机器人最大逛超市时间
	public const float EnterShopWaitTime = 0f;	// 机器人入超市等待时间
	public const float LeaveShopWaitTime = 0.5f;// 机器人出超市等待时间
	
	public const int ShopPayRateMin = 10;		// 机器人逛超市最小购物概率
	public const int ShopPayRateMax = 20;		// 机器人逛超市最大购物概率
	
	public const int ShopMaxTimeNormal = 7200;	// 超市相关操作间隔，操作可购买
	/// <summary>
	/// 28800 is exactly four times ShopMaxTimeNormal's 7200.
	/// </summary>
	public const int ShopMaxTimeVip = 28800;	// VIP翻四倍
	
	public const int HouseMaxTimeNormal = 7200;	// 超市中的仓库相关操作，操作可购买

	public const float VideoCdTime = 0f;		// 时光机速度

	public const int VideoTimeXinShou = 10;		// 新手10秒进入机器人系统

	public static int immediatelyGenNpcNum = 3;

    public const int RobotUnlockPriseLevel = 7;//机器人开启等级

	public static int FacebookOpenLimite = 3;
	public static int FacebookClickLimit = 1;
	public static string FacebookClickAwardItem = "key";
	public static int FacebookClickAwardNum = 20;
}
