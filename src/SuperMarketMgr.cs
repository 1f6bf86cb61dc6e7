/*
 * Holds the market's runtime save state in a singleton. That state covers shelves and the goods on
 * them, shops, houses, decorations, upgrade records, a queue of sold units, consume logs, and
 * counters for spending, time windows and currencies. Most collections are lists searched linearly
 * by id, and the static Add*Data helpers return an existing record or append a new one, so
 * repeated calls never create duplicates. Praise and market level are stored with a random offset
 * kept in MarketDataManager's antiCheats dictionary, and their getters subtract it back. Changes
 * to praise, energy, income and level go out through MarketNotifications, and income also feeds
 * rankings and missions.
 */
using System;
using System.Collections.Generic;
using LTComm;
using UnityEngine;

public class SuperMarketMgr : Singleton<SuperMarketMgr>
{
    /// <summary>
    /// The player's own shelves; AddShelfData keeps their ids unique.
    /// </summary>
    public List<MarketShelfData> shelfDatas = new List<MarketShelfData>();

    public List<MarketShelfGoodData> shelfGoodsDatas = new List<MarketShelfGoodData>();

    public List<MarketShopData> someoneShopDatas = new List<MarketShopData>();

    public List<MarketHouseData> someoneHouseDatas = new List<MarketHouseData>();

    public List<MarketShelfData> someoneShelfDatas = new List<MarketShelfData>();

    public List<MarketShelfGoodData> someoneShelfGoodsDatas = new List<MarketShelfGoodData>();

    public List<MarketDeoLoadData> someoneDecorateLoadDatas = new List<MarketDeoLoadData>();

    /// <summary>
    /// Sold units waiting for their buyer; PushSoldQueue fills this list and PopSoldQueue reads
    /// from it.
    /// </summary>
    public List<MarketSoldUnit> soldUnitDatas = new List<MarketSoldUnit>();

    public List<MarketNpcBuyerUnit> npcBuyerUnitDatas = new List<MarketNpcBuyerUnit>();

    /// <summary>
    /// Markup that GoodsPrice applies to turn a restock cost into a selling price.
    /// </summary>
    private float sellRate = 1.4f;

    /// <summary>
    /// Decorations currently placed, each identified by a DecorateId and a ContainerId.
    /// </summary>
    public List<MarketDeoLoadData> decorateLoadDatas = new List<MarketDeoLoadData>();

    /// <summary>
    /// Stored counts per decoration id; DecorateTypeBackStorage and DecorateBackStorage move placed
    /// entries from decorateLoadDatas into this list.
    /// </summary>
    public List<MarketDeoNumData> decorateNumDatas = new List<MarketDeoNumData>();

    public List<MarketConsumeLogData> consumeLogDatas = new List<MarketConsumeLogData>();

    public long carChargeCoin;

    public long carChargeKey;

    public long carParkChargeCoin;

    public long carParkChargeKey;

    public MarketShelf shelf;

    public MarketTemporaryStorage temporyStory;

    private int energy;

    /// <summary>
    /// Raw storage for mMarketLevel. Once the setter has run, this field holds the true level plus
    /// the offset in antiCheats["marketLevel"], so read it only through the property.
    /// </summary>
    private MarketLevel marketLevel = MarketLevel.Market_LV_1;

    /// <summary>
    /// Counters for shelf decorations, keyed by decoration id; GetShelfDecorateNumData creates
    /// entries the first time they are needed.
    /// </summary>
    public Dictionary<int, MarketShelveNumData> shelveNumDatas = new Dictionary<int, MarketShelveNumData>();

    public List<MarketShopData> shopDatas = new List<MarketShopData>();

    public List<MarketHouseData> houseDatas = new List<MarketHouseData>();

    public List<MarketGoodsUpGradeData> goodsUpGradeDatas = new List<MarketGoodsUpGradeData>();

    public List<SkillData> skillDatas = new List<SkillData>();

    public bool ScratchShow;

    public int CashierType;

    /// <summary>
    /// Raw storage for mPrise, shifted by an offset in the same way as marketLevel; reading the
    /// field directly gives the shifted number.
    /// </summary>
    private int prise;

    private long burstEndTime;

    private float burstRemainTime;

    private long offlineTime;

    private int gameTimes;

    private long pauseTime;

    private int isBlack;

    private int todayIncome;

    private int decorateCoins;

    private int decorateCashs;

    private int skillCoins;

    private int skillCashs;

    private int shopCoins;

    private int shopCashs;

    private int houseCoins;

    private int houseCashs;

    private int starCoins;

    private int starCashs;

    private long limitStartTime;

    /// <summary>
    /// Set to six hours after this object is created. TimeLimitMgr starts a new six-hour window
    /// when it finds 0 here or a time already past.
    /// </summary>
    private long limitEndTime = SVTime.CurrentUnix() + 6 * 3600;

    private long robotEndTime;

    private int videoNum;

    private int skillAddStockCount;

    public int BtnXsShowNeedTime;

    public int BtnXsHideNeedTime = 100;

    private int speedupByCash;

    private int hireRobot;

    public bool Comment;

    public Action<bool> CommentChange;

    public MarketShelfData GetShelfDataById(int id)
    {
        // Linear search that returns null when no shelf has this id.
        return shelfDatas.Find((MarketShelfData v) => v.id == id);
    }

    public MarketShelveNumData GetShelfDecorateNumData(int id)
    {
        Dictionary<int, MarketShelveDecorateConf> dic = MarketConfManager.instance.marketshelveDecorateDic;
        // Only ids present in the shelf decoration config get a counter. A new counter starts at
        // num 0 with its type copied from the config, and an unknown id returns null without
        // touching shelveNumDatas.
        if (dic.ContainsKey(id))
        {
            if (!shelveNumDatas.ContainsKey(id))
                shelveNumDatas.Add(id, new MarketShelveNumData { id = id, type = dic[id].type, num = 0 });

            return shelveNumDatas[id];
        }
        return null;
    }

    public List<MarketShelfGoodData> GetShelfGoodDataById(int id)
    {
        // Returns every good record on that shelf, or an empty list rather than null when none
        // match.
        return shelfGoodsDatas.FindAll(v => v.shelfId == id);
    }

    public static MarketShelfData AddShelfData(int _id, int _kind)
    {
        // Find-or-create: if a shelf with this id already exists it is returned as is, and _kind
        // is ignored.
        MarketShelfData _data = Instance.shelfDatas.Find((MarketShelfData v) => v.id == _id);
        if (_data != null)
        {
            return _data;
        }
        _data = new MarketShelfData(_id, _kind);
        Instance.shelfDatas.Add(_data);
        return _data;
    }

    public MarketShelfData UpgradeShelfData(int _id)
    {
        MarketShelfData _data = shelfDatas.Find((MarketShelfData v) => v.id == _id);
        return _data;
    }

    public static MarketGoodsUpGradeData AddGoodsUpGradeData(int _id)
    {
        MarketGoodsUpGradeData _data = Instance.goodsUpGradeDatas.Find((MarketGoodsUpGradeData v) => v.id == _id);
        if (_data != null)
        {
            return _data;
        }
        _data = new MarketGoodsUpGradeData(_id, 0, 0L);
        Instance.goodsUpGradeDatas.Add(_data);
        return _data;
    }

    public void ClearGoodsUpGradeData()
    {
        if (goodsUpGradeDatas != null && goodsUpGradeDatas.Count > 0)
        {
            for (int i = 0; i < goodsUpGradeDatas.Count; i++)
            {
                // The config's level is reset before the list is cleared, because this list is the
                // only record of which goods had been upgraded.
                MarketConfManager.instance.GetGoodDataById(goodsUpGradeDatas[i].id).level = 0;
            }
            goodsUpGradeDatas.Clear();
        }
    }

    public void ClearHousesData()
    {
        if(houseDatas != null && houseDatas.Count > 0)
        {
            houseDatas.Clear();
        }
    }

    public static MarketShopData AddShopData(int _id,int _category)
    {
        MarketShopData _data = Instance.shopDatas.Find((MarketShopData v) => v.id == _id);
        if(_data != null)
        {
            return _data;
        }
        _data = new MarketShopData(_id,_category);
        Instance.shopDatas.Add(_data);
        return _data;
    }

    public static MarketHouseData AddHouseData(int _id)
    {
        MarketHouseData _data = Instance.houseDatas.Find((MarketHouseData v) => v.id == _id);
        if(_data != null)
        {
            return _data;
        }
        _data = new MarketHouseData(_id);
        Instance.houseDatas.Add(_data);
        return _data;
    }

    public static void AddGoodData2ShelfData(int _id, int _shelfId)
    {
        // Records are keyed by the pair of good id and shelf id, so the same good can sit on
        // several shelves; an existing pair is left unchanged.
        MarketShelfGoodData data = Instance.shelfGoodsDatas.Find(v => v.id == _id && v.shelfId == _shelfId);
        if (data == null)
        {
            // A new record starts locked and counts as authorized only when the config says this
            // good needs no authorization.
            bool authorized = false;
            if (!MarketConfManager.instance.NeedAuthorize(_id))
                authorized = true;
            
            MarketShelfGoodData goodData = new MarketShelfGoodData { id = _id, shelfId = _shelfId, authorize = authorized, isLock = true };
            Instance.shelfGoodsDatas.Add(goodData);
        }
    }

    public void UpdateGoodData2ShelfData(MarketShelfGoodData _data)
    {
        // Only authorize and restockEndTime are copied from _data. A new record gets those two
        // fields plus the ids, and all other fields keep their defaults.
        MarketShelfGoodData data = shelfGoodsDatas.Find(v => v.id == _data.id && v.shelfId == _data.shelfId);
        if (data == null)
        {
            MarketShelfGoodData goodData = new MarketShelfGoodData { id = _data.id, shelfId = _data.shelfId, authorize = _data.authorize, restockEndTime = _data.restockEndTime };
            shelfGoodsDatas.Add(goodData);
        }
        else
        {
            data.authorize = _data.authorize;
            data.restockEndTime = _data.restockEndTime;
        }
    }

    public static MarketShelfGoodData GetGoodData2ShelfData(int _id, int _shelfId)
    {
        MarketShelfGoodData _data = Instance.shelfGoodsDatas.Find((MarketShelfGoodData v) => v.id == _id && v.shelfId == _shelfId);
        return _data;
    }

    public bool ShelfGoodsEmpty(int shelfId, int goodId)
    {
        // True when no record for this shelf and good has stock left, including when the pair has
        // no record at all.
        return shelfGoodsDatas.Find((MarketShelfGoodData v) => (v.shelfId == shelfId && v.id == goodId && v.remainNum > 0)) == null;
    }

    public static void PushSoldQueue(MarketSoldUnit unit)
    {
        Instance.soldUnitDatas.Add(unit);
        // A star of -1 or lower marks an ordinary sale; any higher value also sends the unit to
        // MarketStarNpcManager.
        if(unit.star > -1)
        {
            MarketStarNpcManager.instance.FallbackStarBuy(unit);
        }
    }

    public static MarketSoldUnit PopSoldQueue(MarketNpcBuyer buyer)
    {
        // Matches on the buyer's Unity instance ID and leaves the unit in the queue; callers
        // remove it with RemoveOneFromSoldQueue once it has been handled.
        MarketSoldUnit unit = Instance.soldUnitDatas.Find((MarketSoldUnit v) => v.IntanceID == buyer.GetInstanceID());
        return unit;
    }

    public static void RemoveOneFromSoldQueue(MarketSoldUnit unit)
    {
        Instance.soldUnitDatas.Remove(unit);
    }

    public int GoodsPrice(int restockPrice)
    {
        // Multiplies by sellRate and rounds to the nearest int with Convert.ToInt32; for example,
        // a restock price of 10 gives 10 * 1.4 = 14.
        return Convert.ToInt32(restockPrice * sellRate);
    }
    
    /// <summary>
    /// The true market level. The setter draws a fresh offset from LTUtil.GetRandom(0, 1000),
    /// stores it under "marketLevel" in antiCheats and saves value plus offset in the field. It
    /// raises the level-up notification with the true value on every set. Until the first set the
    /// key is absent, and the getter returns the field unchanged.
    /// </summary>
    public MarketLevel mMarketLevel
    {
        get
        {
            var dic = MarketDataManager.Instance.antiCheats;
            if (dic.ContainsKey("marketLevel"))
            {
                return marketLevel - dic["marketLevel"];
            }
            return marketLevel;
        }
        set
        {
            var dic = MarketDataManager.Instance.antiCheats;
            dic["marketLevel"] = LTUtil.GetRandom(0, 1000);
            var delta = dic["marketLevel"];
            marketLevel = value + delta;
            MarketNotifications.RaiseMarketLevelUp(marketLevel - delta);
        }
    }

    /// <summary>
    /// The true praise value, stored the same way under the "prise" key. Example: with 1250 stored
    /// and an offset of 250, the getter returns 1000; setting 1005 then draws a new offset, say 40,
    /// and stores 1045.
    /// </summary>
    public int mPrise
    {
        get
        {
            var dic = MarketDataManager.Instance.antiCheats;
            if (dic.ContainsKey("prise"))
            {
                return prise - dic["prise"];
            }
            return prise; 
        }
        set
        {
            var dic = MarketDataManager.Instance.antiCheats;
            dic["prise"] = LTUtil.GetRandom(0, 1000);
            var delta = dic["prise"];
            prise = value + delta;
        }
    }

    public int curPriseLevel
    {
        get
        {
            // Turns the current, unshifted praise into a level through
            // MarketConfManager.GetPriseLevel.
            return MarketConfManager.instance.GetPriseLevel(mPrise);
        }
    }

    public long mBurstEndTime
    {
        get
        {
            return burstEndTime;
        }
        set
        {
            burstEndTime = value;
        }
    }

    public float mBurstRemainTime
    {
        get
        {
            return burstRemainTime;
        }
        set
        {
            burstRemainTime = value;
        }
    }

    public long mOfflineTime
    {
        get
        {
            return offlineTime;
        }
        set
        {
            offlineTime = value;
        }
    }

    public int mGameTimes
    {
        get
        {
            return gameTimes;
        }
        set
        {
            gameTimes = value;
        }
    }

    public long mPauseTime
    {
        get
        {
            return pauseTime;
        }
        set
        {
            pauseTime = value;
        }
    }

    public int IsBlack
    {
        get
        {
            return isBlack;
        }
        set
        {
            isBlack = value;
        }
    }

    public int mTodayIncome
    {
        get
        {
            return todayIncome;
        }
        set
        {
            todayIncome = value;
        }
    }

    public int DecorateCoins
    {
        get
        {
            return decorateCoins;
        }
        set
        {
            decorateCoins = value;
        }
    }

    public int DecorateCashs
    {
        get
        {
            return decorateCashs;
        }
        set
        {
            decorateCashs = value;
        }
    }

    public int SkillCoins
    {
        get
        {
            return skillCoins;
        }
        set
        {
            skillCoins = value;
        }
    }

    public int SkillCashs
    {
        get
        {
            return skillCashs;
        }
        set
        {
            skillCashs = value;
        }
    }

    public int ShopCoins
    {
        get
        {
            return shopCoins;
        }
        set
        {
            shopCoins = value;
        }
    }

    public int ShopCashs
    {
        get
        {
            return shopCashs;
        }
        set
        {
            shopCashs = value;
        }
    }

    public int HouseCoins
    {
        get
        {
            return houseCoins;
        }
        set
        {
            houseCoins = value;
        }
    }

    public int HouseCashs
    {
        get
        {
            return houseCashs;
        }
        set
        {
            houseCashs = value;
        }
    }

    public int StarCoins
    {
        get
        {
            return starCoins;
        }
        set
        {
            starCoins = value;
        }
    }

    public int StarCashs
    {
        get
        {
            return starCashs;
        }
        set
        {
            starCashs = value;
        }
    }

    /// <summary>
    /// Adds amount to the coin total for "coin" or to the cash total for "key". Any other item
    /// changes neither total but still sends the log with both running totals. The next four
    /// methods follow the same pattern, each with its own totals and page code.
    /// </summary>
    public void CountForDecorate(string item,int amount)
    {
        if(item.Equals("coin"))
        {
            DecorateCoins += amount;
        }
        else if(item.Equals("key"))
        {
            DecorateCashs += amount;
        }
        GameCenter.Instance.SendPageTypeLog(2, 25.ToString(), string.Format("装饰共花费 金币:{0} 现金:{1}", DecorateCoins, DecorateCashs),string.Empty);
    }

    public void CountForSkill(string item, int amount)
    {
        if (item.Equals("coin"))
        {
            SkillCoins += amount;
        }
        else if (item.Equals("key"))
        {
            SkillCashs += amount;
        }
        GameCenter.Instance.SendPageTypeLog(2, 26.ToString(), string.Format("技能升级共花费 金币:{0} 现金:{1}", SkillCoins, SkillCashs),string.Empty);
    }

    public void CountForShopUpgrade(string item, int amount)
    {
        if (item.Equals("coin"))
        {
            ShopCoins += amount;
        }
        else if (item.Equals("key"))
        {
            ShopCashs += amount;
        }
        GameCenter.Instance.SendPageTypeLog(2, 18.ToString(), string.Format("商铺升级共花费 金币:{0} 现金:{1}", ShopCoins, ShopCashs),string.Empty);
    }

    public void CountForHouseUpgrade(string item, int amount)
    {
        if (item.Equals("coin"))
        {
            HouseCoins += amount;
        }
        else if (item.Equals("key"))
        {
            HouseCashs += amount;
        }
        GameCenter.Instance.SendPageTypeLog(2, 8.ToString(), string.Format("住宅升级共花费 金币:{0} 现金:{1}", HouseCoins, HouseCashs),string.Empty);
    }

    public void CountForStarUpgrade(string item, int amount)
    {
        if (item.Equals("coin"))
        {
            StarCoins += amount;
        }
        else if (item.Equals("key"))
        {
            StarCashs += amount;
        }
        GameCenter.Instance.SendPageTypeLog(2, 27.ToString(), string.Format("明星升级共花费 金币:{0} 现金:{1}", StarCoins, StarCashs),string.Empty);
    }

    public long LimitEndTime
    {
        get
        {
            return limitEndTime;
        }
        set
        {
            limitEndTime = value;
        }
    }

    public long LimitStartTime
    {
        get
        {
            return limitStartTime;
        }
        set
        {
            limitStartTime = value;
        }
    }

    public long RobotEndTime
    {
        get
        {
            return robotEndTime;
        }
        set
        {
            robotEndTime = value;
        }
    }

    public int VideoNum
    {
        get
        {
            return videoNum;
        }
        set
        {
            videoNum = value;
        }
    }

    public int SkillAddStockCount
    {
        get
        {
            return skillAddStockCount;
        }
        set
        {
            skillAddStockCount = value;
        }
    }

    public int SpeedupByCash
    {
        get
        {
            return speedupByCash;
        }
        set
        {
            speedupByCash = value;
        }
    }

    public int HireRobot
    {
        get
        {
            return hireRobot;
        }
        set
        {
            hireRobot = value;
        }
    }

    public int mEnergy
    {
        get
        {
            return energy;
        }
        set
        {
            energy = value;
        }
    }

    public static void AddPrise(int delta,bool excuteCallback = true)
    {
        // A zero delta returns early, so nothing is logged, notified or saved.
        if (delta == 0) return;
        // The += runs through mPrise's getter and then its setter, so the stored offset is drawn
        // again on each change.
        Instance.mPrise += delta;
        LtLog.Info("当前 好评值 : " + Instance.mPrise);

        // When excuteCallback is false, the praise notification is skipped and the user blob is
        // saved instead.
        if (excuteCallback)
            MarketNotifications.RaiseMarketPraise(Instance.mPrise);
        else
            SVGameManager.Instance.SaveUserBlob(true, false);
    }

    public static void AddEnergy(int delta,bool excuteCallback = true)
    {
        if (delta == 0) return;
        int value = Instance.mEnergy + delta;
        // The result is clamped to the range 0 to MarketConst.burstNeedEnergy. For example, energy
        // 3 with a delta of -5 stores 0, and a delta that would pass the cap stops at the cap.
        Instance.mEnergy = Mathf.Clamp(value, 0, MarketConst.burstNeedEnergy);

        if (excuteCallback)
            MarketNotifications.RaisePopularityChange(Instance.mEnergy);
    }

    public static void AddIncome(int delta)
    {
        // Unlike AddPrise and AddEnergy there is no zero check, so a zero delta still pushes the
        // rank and raises the notification.
        Instance.mTodayIncome += delta;
        // The UseNewRank config flag decides whether the rank goes through GameCenter.SetRanksT or
        // through a raw FmRequest that carries the income and the player's name.
        if (GlobalConfigSingleton.config.UseNewRank)
            GameCenter.Instance.SetRanksT(RankType.MARKETSELL, Instance.mTodayIncome);
        else
            AlnoLor.FmRequest.Send(657210u, "iw",
                new object[2]
                {
                    Instance.mTodayIncome,GameRegister.getPlayerName()
                });
        MarketNotifications.RaiseMarketTodayIncomeChange(Instance.mTodayIncome);
        MarketMissionManager.instance.OnMissionProcessChanged(13, delta);

        // Only the first daily random mission of type 7 gets the delta added; if there is no such
        // mission, nothing more happens.
        RandomMission sellmission =RandomMissionManager.instance.dailyMissionDatas.Find((RandomMission v) => v.missionType == 7);
        if(sellmission != null)
        {
            sellmission.completeNum += delta;
        }
    }

    public int GetDecorateCount(int id)
    {
        // Returns the count of the first entry with this id, or 0 when there is none.
        int count = 0;
        for(int i=0;i<decorateNumDatas.Count;i++)
        {
            if(id == decorateNumDatas[i].id)
            {
                count = decorateNumDatas[i].curNum;
                break;
            }
        }
        return count;
    }

    /// <summary>
    /// Adds to the existing entry's count, or appends a new entry that starts at count.
    /// </summary>
    public void AddDecorate(int id,int count)
    {
        for(int i=0;i<decorateNumDatas.Count;i++)
        {
            if(id == decorateNumDatas[i].id)
            {
                decorateNumDatas[i].curNum += count;
                return;
            }
        }
        decorateNumDatas.Add(new MarketDeoNumData(id, count));
    }

    /// <summary>
    /// Returns the count left after subtracting, or -1 when the id has no entry; the subtraction is
    /// applied as is.
    /// </summary>
    public int RemoveDecorate(int id, int count)
    {
        for (int i = 0; i < decorateNumDatas.Count; i++)
        {
            if (id == decorateNumDatas[i].id)
            {
                decorateNumDatas[i].curNum -= count;
                return decorateNumDatas[i].curNum;
            }
        }
        return -1;
    }

    /// <summary>
    /// Decoration ids carry their category in the thousands, so a type of value 2 matches ids 3000
    /// to 3999. Each matching placed decoration adds one to its stored count, and RemoveAll then
    /// drops all of them from decorateLoadDatas using the same test.
    /// </summary>
    public void DecorateTypeBackStorage(DecorateType type)
    {
        for (int i = 0; i < decorateLoadDatas.Count; i++)
        {
            if (decorateLoadDatas[i].DecorateId/1000 == ((int)type + 1))
            {
                AddDecorate(decorateLoadDatas[i].DecorateId, 1);
            }
        }
        decorateLoadDatas.RemoveAll(v => v.DecorateId / 1000 == ((int)type + 1));
    }

    public void DecorateBackStorage(MarketDecorateConf conf,int containerID)
    {
        // Container ids use the same thousands scheme, so kind 0 with container 5 gives 1005. Each
        // placed entry that matches both the decoration id and this container goes back to
        // storage.
        int containID = (conf.kind + 1) * 1000 + containerID;
        for (int i = 0; i < decorateLoadDatas.Count; i++)
        {
            if (conf.id == decorateLoadDatas[i].DecorateId && containID == decorateLoadDatas[i].ContainerId)
            {
                AddDecorate(decorateLoadDatas[i].DecorateId, 1);
                decorateLoadDatas.Remove(decorateLoadDatas[i]);
            }
        }
    }

    /// <summary>
    /// The ConsumeType value serves as the log id. With costType "key", both time and count are
    /// added; any other cost type adds only time, and a new entry made that way starts with count
    /// 0. Example: two "key" calls with count 30 and one "coin" call leave time 3 and count 60.
    /// </summary>
    public void SaveConsumeLog(ConsumeType type, int count,int time = 1,string costType = "key")
    {
        for(int i=0;i<consumeLogDatas.Count;i++)
        {
            if((int)type == consumeLogDatas[i].id)
            {
                if(costType.Equals("key"))
                {
                    consumeLogDatas[i].time += time;
                    consumeLogDatas[i].count += count;
                }
                else
                {
                    consumeLogDatas[i].time += time;
                }
                return;
            }
        }
        if (costType.Equals("key"))
        {
            consumeLogDatas.Add(new MarketConsumeLogData((int)type, time, count));
        }
        else
        {
            consumeLogDatas.Add(new MarketConsumeLogData((int)type, time, 0));
        }
    }

    public MarketConsumeLogData GetLogData(ConsumeType type)
    {
        // Returns null when this type has never been logged.
        return consumeLogDatas.Find((MarketConsumeLogData v) => v.id == (int)type);
    }
    

    public bool isGoodsAuthorize(int goodsID)
    {
        // True if any shelf holds an authorized record for this good, whichever shelf it is.
        foreach (MarketShelfGoodData item in Instance.shelfGoodsDatas)
        {
            if (item.id == goodsID && item.authorize)
                return true;
        }
        return false;
    }

    public int GetYanJiuDian(YanJiuDianCategory category)
    {
        // The config maps each category to a currency id, and InventoryHelper.Currency supplies
        // the balance for that id.
        var id = MarketConfManager.instance.GetYanJiuDianConf(category).id;
        return InventoryHelper.Currency.GetCount(id);
    }

    public void AddYanJiuDian(YanJiuDianCategory category,int delta,System.Action callback = null)
    {
        // A zero delta returns at once and does not call callback; for any other delta, callback
        // runs after the currency change.
        if (delta.Equals(0))
        {
            return;
        }
        var id = MarketConfManager.instance.GetYanJiuDianConf(category).id;
        // A positive delta adds currency and a negative one removes its absolute value, each under
        // its own reason string.
        if (delta > 0)
            InventoryHelper.Currency.Add(id, delta, "AddYanJiuDian");
        else
            InventoryHelper.Currency.Remove(id, Math.Abs(delta), "ResumeYanJiuDian");

        if (callback != null)
        {
            callback();
            callback = null;
        }
    }

    public bool RobotAlreadyBuy
    {
        get
        {
            // True while robotEndTime lies after SVTime.CurrentUnix(); 0 or any past time means no
            // robot has been bought.
            return robotEndTime > SVTime.CurrentUnix();
        }
    }

    public MarketShopControl GetShopUnlock(SuperMarket CurMarket=null)
    {
        MarketShopControl _shopUnlock = null;
        List<MarketShopControl> _shopControls = new List<MarketShopControl>();
        MarketShopsManager _manager = MarketShopsManager.Instance;
        // Uses CurMarket's ShopsManager when one is given, and MarketShopsManager.Instance
        // otherwise.
        if (CurMarket != null)
        {
            _manager = CurMarket.ShopsManager;
        }
        if (_manager != null && _manager.MarketShops.Length > 0)
        {
            for (int i = 0; i < _manager.MarketShops.Length; i++)
            {
                // A shop is a candidate only if it has data, a level above 0, and both shopPoint
                // and endPoint set.
                if (_manager.MarketShops[i].ShopData != null && _manager.MarketShops[i].ShopData.curLevel > 0 && _manager.MarketShops[i].shopPoint != null && _manager.MarketShops[i].endPoint != null)
                    _shopControls.Add(_manager.MarketShops[i]);
            }
        }
        if (_shopControls != null && _shopControls.Count > 0)
        {
            // Picks one candidate uniformly at random, since Random.Range's int upper bound is
            // exclusive; returns null when no shop qualifies.
            _shopUnlock = _shopControls[UnityEngine.Random.Range(0, _shopControls.Count)];
        }
        return _shopUnlock;
    }

    public float GetShopUpGradeProgress(MarketShopData data)
    {
        float _progress = 0.0f;
        int _userLevel = data.CurShopConf.level;
        int _starNumber = data.CurShopConf.star;
        // Progress is the share of configs for this star and category whose level is at most the
        // current one. The loop stops at the first higher level, so it counts only the leading
        // run. Example: five configs at levels 1 to 5 with current level 2 give 2 / 5 = 0.4. An
        // empty or null list gives 0.
        List<MarketShopConf> _shopConfs = MarketConfManager.instance.GetMarketShopsConf(_starNumber,data.CurShopConf.category);
        if (_shopConfs != null && _shopConfs.Count > 0)
        {
            int _number = 0;
            for (int i = 0; i < _shopConfs.Count; i++)
            {
                if (_shopConfs[i].level <= _userLevel)
                {
                    _number++;
                }
                else
                {
                    break;
                }
            }
            _progress = _number * 1.0f / _shopConfs.Count;
        }
        return _progress;
    }

    /// <summary>
    /// 显示下一级装修进度
    /// </summary>
    public float GetHouseUpGradeProgress(MarketHouseData data)
    {
        float _progress = 0.0f;
        int _userLevel = data.CurHouseConf.level;
        int _starNumber = data.CurHouseConf.star;
        // Counts the same way as GetShopUpGradeProgress, but over the house configs for this star,
        // with no category filter.
        List<MarketHouseConf> _houseConfs = MarketConfManager.instance.GetMarketHousesConf(_starNumber);
        if (_houseConfs != null && _houseConfs.Count > 0)
        {
            int _number = 0;
            for (int i = 0; i < _houseConfs.Count; i++)
            {
                if (_houseConfs[i].level <= _userLevel)
                {
                    _number++;
                }
                else
                {
                    break;
                }
            }
            _progress = _number * 1.0f / _houseConfs.Count;
        }
        return _progress;
    }
}
