/*
 * Saves the supermarket state held by the SuperMarketMgr singleton into named BlobSaveDictionary
 * sections for the user blob, and writes those sections back into the singleton when the blob is
 * restored. Awake registers the component with SVGameManager, which then calls GetBlobDataToSave
 * and RestoreFromBlobData through IUserBlobCallbacks2. A second path writes a friend's blob bytes
 * to local storage, reads back only this component's market sections into SuperMarketMgr's
 * "someone" collections, and opens the market HUD in visit mode. When added entities finish
 * loading, DataStatistics totals coin and key spending across thirteen categories into a
 * pipe-separated string and sends it with FmRequest. Static clear methods reset core market
 * fields, save, and close the market HUD.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using AlnoLor;

/// 超市数据存储与下载
public class MarketDataManager : MonoBehaviour, IUserBlobCallbacks2
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened component. ReceiveFriendBlob goes
    /// through this field to reach LoadFriendBlob.
    /// </summary>
    public static MarketDataManager Instance;
    public int offline_prise;
    public int offline_energy;
    public int offline_coins;
    /// <summary>
    /// Start seeds "prise" and "marketLevel" at zero only when the dictionary is still empty, so
    /// entries added before Start are kept.
    /// </summary>
    public Dictionary<string, int> antiCheats = new Dictionary<string, int>();
    /// <summary>
    /// DataStatistics appends with +=, so each run adds a new set of records after the existing
    /// text instead of replacing it.
    /// </summary>
    public string Statistics = string.Empty;

    static Action callback;

    static Action RedefineGameLevel;

    public void Awake()
    {
        // The instance is set before blob registration, so a save or restore triggered during
        // registration can already reach it.
        Instance = this;
        // Register to retrieve previously saved data from remote blob storage.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);

        // Exposes the current praise level to ProtoExpression scripts under the name
        // "getMarketPriseLevel"; getMarketPriseLevel below is the handler.
        ProtoExpression.RegisterFunction("getMarketPriseLevel", null, getMarketPriseLevel);

        // Static event subscription; OnDestroy removes it so the event does not keep calling a
        // destroyed component.
        SVEntityChunkManager.LoadAddedEntitiesComplete += LoadAddedEntitiesComplete;

    }

    void LoadAddedEntitiesComplete()
    {
        // The statistics tally runs one second after the load-complete event rather than inside
        // the handler.
        CoroutineHelper.StartYieldWaitSecondsCallback(1, () =>
        {
            DataStatistics();
        });
    }

    object getMarketPriseLevel(params object[] args)
    {
        // Checks the argument count for the registered name before the level is read.
        ProtoExpression.CheckArgCount("getMarketPriseLevel", args);
        // Reads the live value from SuperMarketMgr on each call; nothing is cached here.
        return LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel;
    }

    void Start()
    {
        // Adds the keys only on an empty dictionary. Adding them to a non-empty dictionary that
        // already had either key would throw.
        if (antiCheats.Count == 0)
        {
            antiCheats.Add("prise", 0);
            antiCheats.Add("marketLevel", 0);
        }
    }

    void OnDestroy()
    {
        // Mirrors the subscription in Awake.
        SVEntityChunkManager.LoadAddedEntitiesComplete -= LoadAddedEntitiesComplete;
    }

    #region 保存数据
    /// <summary>
    /// 需要保存数据, 保存超市状态
    /// </summary>
    /// <returns>The blob data to save.</returns>
    public BlobSaveDictionary GetBlobDataToSave()
    {
        // rv receives thirteen sections, each under a "Farm_" key. Every section is added even
        // when it is empty. RestoreFromBlobData and LoadFriendBlob read these keys back, so a
        // renamed key must be changed in all three methods.
        BlobSaveDictionary rv = new BlobSaveDictionary();

        BlobSaveDictionary market = new BlobSaveDictionary();
        BlobSaveDictionary shelf = new BlobSaveDictionary();
        BlobSaveDictionary shelfGoods = new BlobSaveDictionary();
        BlobSaveDictionary soldUnit = new BlobSaveDictionary();
        BlobSaveDictionary npcBuyerUnits = new BlobSaveDictionary();
        BlobSaveDictionary decorateLoadUnits = new BlobSaveDictionary();
        BlobSaveDictionary decorateNumUnits = new BlobSaveDictionary();
        BlobSaveDictionary deocrateShelfNumUnits = new BlobSaveDictionary();
        BlobSaveDictionary consumeLogUnits = new BlobSaveDictionary();
        BlobSaveDictionary shopUnits = new BlobSaveDictionary();
        BlobSaveDictionary houseUnits = new BlobSaveDictionary();
        BlobSaveDictionary goodsUpGradeUnits = new BlobSaveDictionary();
        BlobSaveDictionary skillUnits = new BlobSaveDictionary();

        // Stored as int. RestoreFromBlobData casts it back to MarketLevel and uses 1 when the key
        // is absent.
        market.Add("marketLevel", (int)LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel);
        market.Add("prise", LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
        market.Add("energy", LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy);
        market.Add("burstEndTime", LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime);
        market.Add("burstRemainTime", LTComm.Singleton<SuperMarketMgr>.Instance.mBurstRemainTime);
        market.Add("offLineTime", LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime);
        market.Add("pauseTime", LTComm.Singleton<SuperMarketMgr>.Instance.mPauseTime);
        market.Add("gameTimes", LTComm.Singleton<SuperMarketMgr>.Instance.mGameTimes);
        market.Add("todayIncom", LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome);
        // This value comes from MarketOfflineManager, not SuperMarketMgr, and is restored to the
        // same place.
        market.Add("inGameTime", MarketOfflineManager.Instance.inGameTime);
        market.Add("limitEndTime", LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime);
        market.Add("limitStartTime", LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime);
        market.Add("skillAddStockCount", LTComm.Singleton<SuperMarketMgr>.Instance.SkillAddStockCount);
        market.Add("robotEndTime", LTComm.Singleton<SuperMarketMgr>.Instance.RobotEndTime);
        market.Add("decorateCoins", LTComm.Singleton<SuperMarketMgr>.Instance.DecorateCoins);
        market.Add("decorateCashs", LTComm.Singleton<SuperMarketMgr>.Instance.DecorateCashs);
        market.Add("skillCoins", LTComm.Singleton<SuperMarketMgr>.Instance.SkillCoins);
        market.Add("skillCashs", LTComm.Singleton<SuperMarketMgr>.Instance.SkillCashs);
        market.Add("shopCoins", LTComm.Singleton<SuperMarketMgr>.Instance.ShopCoins);
        market.Add("shopCashs", LTComm.Singleton<SuperMarketMgr>.Instance.ShopCashs);
        market.Add("houseCoins", LTComm.Singleton<SuperMarketMgr>.Instance.HouseCoins);
        market.Add("houseCashs", LTComm.Singleton<SuperMarketMgr>.Instance.HouseCashs);
        market.Add("starCoins", LTComm.Singleton<SuperMarketMgr>.Instance.StarCoins);
        market.Add("starCashs", LTComm.Singleton<SuperMarketMgr>.Instance.StarCashs);
        market.Add("comment", LTComm.Singleton<SuperMarketMgr>.Instance.Comment);
        market.Add("cashiertype", LTComm.Singleton<SuperMarketMgr>.Instance.CashierType);
        // The two values are joined as "coin-key"; for example 120 and 3 become "120-3".
        // RestoreFromBlobData splits on '-' to recover them.
        market.Add("carCharge", LTComm.Singleton<SuperMarketMgr>.Instance.carChargeCoin + "-" + LTComm.Singleton<SuperMarketMgr>.Instance.carChargeKey);
        // Stored in the same "coin-key" form as carCharge and parsed the same way on restore.
        market.Add("carParkCharge", LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeCoin + "-" + LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeKey);
        market.Add("speedupByCash", LTComm.Singleton<SuperMarketMgr>.Instance.SpeedupByCash);
        market.Add("hireRobot", LTComm.Singleton<SuperMarketMgr>.Instance.HireRobot);
        market.Add("videoNum", LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum);
        market.Add("isBlack", LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack);
        //市场货架
        if (LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Count > 0)
        {
            // Each shelf is keyed by its id. Restore ignores the keys and rebuilds the list from
            // the values alone.
            foreach (MarketShelfData item in LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas)
            {
                shelf.Add(item.id.ToString(), item.Save());
            }
        }
        //货架物品
        if (LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Count > 0)
        {
            foreach (MarketShelfGoodData item in LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas)
            {
                // The key joins shelf id and good id, so the same good id on two shelves gives two
                // separate keys, for example "3_7" and "4_7".
                shelfGoods.Add(item.shelfId.ToString() + "_" + item.id.ToString(), item.Save());
            }
        }

        //售出物品
        if (LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Count > 0)
        {
            // The loop index is part of each key, so repeated sales of one good from one shelf
            // stay separate entries: two sales of good 7 on shelf 3 become "3_7_0" and "3_7_1".
            int num = LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Count;
            for (int i = 0; i < num; i++)
            {
                MarketSoldUnit item = LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas[i];
                soldUnit.Add(item.sold_shelf_Id.ToString() + "_" + item.sold_goods_Id.ToString() + "_" + i.ToString(), item.Save());
            }
        }

        //当前商铺里的购物车
        if (SuperMarket.Instance != null && SuperMarket.Instance.buyersPool != null && SuperMarket.Instance.buyersPool.Count > 0)
        {
            // Takes a snapshot of the live buyer components in SuperMarket's pool; this runs only
            // when that scene object exists.
            int num = SuperMarket.Instance.buyersPool.Count;
            for (int i = 0; i < num; i++)
            {
                MarketNpcBuyer buyer = SuperMarket.Instance.buyersPool[i];
                // A new unit is built for each buyer. Fields that are skipped below keep the
                // unit's defaults.
                MarketNpcBuyerUnit unit = new MarketNpcBuyerUnit();
                unit.IntanceID = buyer.GetInstanceID();
                // Target ids are copied only when both the target shelf and the target good are
                // set; otherwise both keep their defaults.
                if (buyer.targetShelf != null && buyer.targetBuy != null)
                {
                    unit.target_shelf_Id = buyer.targetShelf.shelfId;
                    unit.target_goods_Id = buyer.targetBuy.id;
                }
                unit.star = -1; //是否是明星顾客 目前均为-1
                unit.roleBuyerPrefabStr = buyer.RoleBuyerPrefab;
                // The waypoint is stored by GameObject name, not by reference.
                if (buyer.currentPoint != null)
                    unit.quitWayPoint = buyer.currentPoint.name;
                // Local position, relative to the buyer's parent.
                unit.localPos = buyer.transform.localPosition;
                if (buyer.cur_State != null)
                    unit.buyerState = buyer.cur_State.state;
                unit.hasPay = buyer.hasPay;

                // The key joins prefab, target shelf, target good and loop index. The index keeps
                // two buyers with identical targets apart.
                npcBuyerUnits.Add(unit.roleBuyerPrefabStr + "_" + unit.target_shelf_Id.ToString() + "_" + unit.target_goods_Id.ToString() + "_" + i.ToString(), unit.Save());
            }
        }

        //装饰升级物品信息
        if (LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas.Count > 0)
        {
            foreach (MarketDeoLoadData item in LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas)
            {
                // Keyed by container id.
                decorateLoadUnits.Add(item.ContainerId.ToString(), item.Save());
            }
        }
        //装饰物品数量(只加载购买过的) 
        if (LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas.Count > 0)
        {
            foreach (MarketDeoNumData item in LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas)
            {
                // Only decorations present in decorateNumDatas are written, so unbought items have
                // no entry.
                decorateNumUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //特殊货架装饰数量
        if (LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas.Count > 0)
        {
            // shelveNumDatas is keyed by id, so only its values are saved. Restore rebuilds the
            // keys from each loaded item's id.
            foreach (MarketShelveNumData item in LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas.Values)
            {
                deocrateShelfNumUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //日志
        if (LTComm.Singleton<SuperMarketMgr>.Instance.consumeLogDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.consumeLogDatas.Count > 0)
        {
            foreach (MarketConsumeLogData item in LTComm.Singleton<SuperMarketMgr>.Instance.consumeLogDatas)
            {
                consumeLogUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //市场商店
        if (LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Count > 0)
        {
            foreach (MarketShopData item in LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas)
            {
                shopUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //仓库
        if (LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas.Count > 0)
        {
            foreach (MarketHouseData item in LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas)
            {
                houseUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //商品档次
        if (LTComm.Singleton<SuperMarketMgr>.Instance.goodsUpGradeDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.goodsUpGradeDatas.Count > 0)
        {
            foreach (MarketGoodsUpGradeData item in LTComm.Singleton<SuperMarketMgr>.Instance.goodsUpGradeDatas)
            {
                goodsUpGradeUnits.Add(item.id.ToString(), item.Save());
            }
        }
        //技能
        if (LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Count > 0)
        {
            foreach (SkillData item in LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas)
            {
                skillUnits.Add(item.id.ToString(), item.Save());
            }
        }

        // Every section is added under a fixed name, including empty ones.
        rv.Add("Farm_MarketData", market);
        rv.Add("Farm_MarketShelfData", shelf);
        rv.Add("Farm_MarketShelfGoodData", shelfGoods);
        rv.Add("Farm_MarketShelfSoldData", soldUnit);
        rv.Add("Farm_MarketNpcBuyerData", npcBuyerUnits);
        rv.Add("Farm_MarketDecorateLoadData", decorateLoadUnits);
        rv.Add("Farm_MarketDecorateNumData", decorateNumUnits);
        rv.Add("Farm_MarketShelfDecorateNumData", deocrateShelfNumUnits);
        rv.Add("Farm_MarketLogData", consumeLogUnits);
        rv.Add("Farm_MarketShopData", shopUnits);
        rv.Add("Farm_MarketHouseData", houseUnits);
        rv.Add("Farm_MarketGoodsUpGradeData", goodsUpGradeUnits);
        rv.Add("Farm_MarketSkillData", skillUnits);

        return rv;
    }


    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        // If this section is absent, every scalar field below keeps its current in-memory value.
        Dictionary<string, object> marketMap = dictionary.GetDictionary("Farm_MarketData");
        if (marketMap != null)
        {
            // A missing level falls back to 1, which is then cast to MarketLevel.
            LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel = (MarketLevel)marketMap.GetOrDefault("marketLevel", 1);
            LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = marketMap.GetOrDefault("prise", 0);
            // The notification goes out after the field is written, so listeners read the restored
            // value.
            MarketNotifications.RaiseMarketPraise(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
            //人气值限制在爆发所需能量以内
            LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = Mathf.Clamp(marketMap.GetOrDefault("energy", 0), 0, MarketConst.burstNeedEnergy);
            MarketNotifications.RaisePopularityChange(LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy);
            // The default literal's type (0L, 0f) matches the field it fills: longs for times, a
            // float for remaining burst time.
            LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime = marketMap.GetOrDefault("burstEndTime", 0L);
            LTComm.Singleton<SuperMarketMgr>.Instance.mBurstRemainTime = marketMap.GetOrDefault("burstRemainTime", 0f);
            LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime = marketMap.GetOrDefault("offLineTime", 0L);
            LTComm.Singleton<SuperMarketMgr>.Instance.mPauseTime = marketMap.GetOrDefault("pauseTime", 0L);
            LTComm.Singleton<SuperMarketMgr>.Instance.mGameTimes = marketMap.GetOrDefault("gameTimes", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome = marketMap.GetOrDefault("todayIncom", 0);
            MarketOfflineManager.Instance.inGameTime = marketMap.GetOrDefault("inGameTime", 0f);
            // When the key is absent, the end time is set 6 × 3600 = 21600 seconds after the
            // current Unix time.
            LTComm.Singleton<SuperMarketMgr>.Instance.LimitEndTime = marketMap.GetOrDefault("limitEndTime", SVTime.CurrentUnix() + 6 * 3600);
            LTComm.Singleton<SuperMarketMgr>.Instance.LimitStartTime = marketMap.GetOrDefault("limitStartTime", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.SkillAddStockCount = marketMap.GetOrDefault("skillAddStockCount", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.RobotEndTime = marketMap.GetOrDefault("robotEndTime", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.DecorateCoins = marketMap.GetOrDefault("decorateCoins", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.DecorateCashs = marketMap.GetOrDefault("decorateCashs", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.SkillCoins = marketMap.GetOrDefault("skillCoins", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.SkillCashs = marketMap.GetOrDefault("skillCashs", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.ShopCoins = marketMap.GetOrDefault("shopCoins", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.ShopCashs = marketMap.GetOrDefault("shopCashs", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.HouseCoins = marketMap.GetOrDefault("houseCoins", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.HouseCashs = marketMap.GetOrDefault("houseCashs", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.StarCoins = marketMap.GetOrDefault("starCoins", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.StarCashs = marketMap.GetOrDefault("starCashs", 0);
            // Comment is read as a bool, with false as the default.
            LTComm.Singleton<SuperMarketMgr>.Instance.Comment = marketMap.GetOrDefault("comment", false);
            LTComm.Singleton<SuperMarketMgr>.Instance.CashierType = marketMap.GetOrDefault("cashiertype", 0);

            // The stored string must contain a '-'. The default "0-0" splits into two parts, and a
            // string without '-' would make index 1 out of range.
            string[] carCharge = marketMap.GetOrDefault("carCharge", "0-0").Split('-');
            // TryParse writes straight into the SuperMarketMgr field. A part that does not parse
            // sets that field to 0.
            long.TryParse(carCharge[0], out LTComm.Singleton<SuperMarketMgr>.Instance.carChargeCoin);
            long.TryParse(carCharge[1], out LTComm.Singleton<SuperMarketMgr>.Instance.carChargeKey);
            string[] carParkCharge = marketMap.GetOrDefault("carParkCharge", "0-0").Split('-');
            long.TryParse(carParkCharge[0], out LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeCoin);
            long.TryParse(carParkCharge[1], out LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeKey);

            LTComm.Singleton<SuperMarketMgr>.Instance.SpeedupByCash = marketMap.GetOrDefault("speedupByCash", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.HireRobot = marketMap.GetOrDefault("hireRobot", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum = marketMap.GetOrDefault("videoNum", 0);
            LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack = marketMap.GetOrDefault("isBlack", 0);

            // Today's income is announced only after all scalar fields are restored.
            MarketNotifications.RaiseMarketTodayIncomeChange(LTComm.Singleton<SuperMarketMgr>.Instance.mTodayIncome);
        }

        //市场货架
        marketMap = dictionary.GetDictionary("Farm_MarketShelfData");
        // Each list section follows the same pattern. When the section is present, the list is
        // cleared and then filled from the section's values in enumeration order, and the keys are
        // ignored. When the section is absent, the list keeps its current contents.
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                // Each value must be a Dictionary<string, object>; any other type throws
                // InvalidCastException at the cast.
                LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Add(MarketShelfData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //货架物品
        marketMap = dictionary.GetDictionary("Farm_MarketShelfGoodData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Add(MarketShelfGoodData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //售出物品
        marketMap = dictionary.GetDictionary("Farm_MarketShelfSoldData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Add(MarketSoldUnit.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //当前商铺里的购物车
        marketMap = dictionary.GetDictionary("Farm_MarketNpcBuyerData");
        if (marketMap != null)
        {
            // Saved buyers are loaded into npcBuyerUnitDatas as plain data; no buyer objects are
            // created here.
            LTComm.Singleton<SuperMarketMgr>.Instance.npcBuyerUnitDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.npcBuyerUnitDatas.Add(MarketNpcBuyerUnit.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //装饰升级物品信息
        marketMap = dictionary.GetDictionary("Farm_MarketDecorateLoadData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas.Add(MarketDeoLoadData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //装饰物品数量(只加载购买过的) 
        marketMap = dictionary.GetDictionary("Farm_MarketDecorateNumData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas.Add(MarketDeoNumData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //特殊货架装饰数量
        marketMap = dictionary.GetDictionary("Farm_MarketShelfDecorateNumData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                // The item is loaded first because its id is needed as the dictionary key.
                MarketShelveNumData data = MarketShelveNumData.Load((Dictionary<string, object>)marketMap[id]);
                LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas.Add(data.id, data);
            }
        }
        //日志记录
        marketMap = dictionary.GetDictionary("Farm_MarketLogData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.consumeLogDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.consumeLogDatas.Add(MarketConsumeLogData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //市场商店
        marketMap = dictionary.GetDictionary("Farm_MarketShopData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Add(MarketShopData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //市场仓库
        marketMap = dictionary.GetDictionary("Farm_MarketHouseData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas.Add(MarketHouseData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //商品档次信息
        marketMap = dictionary.GetDictionary("Farm_MarketGoodsUpGradeData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.goodsUpGradeDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.goodsUpGradeDatas.Add(MarketGoodsUpGradeData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }
        //技能
        marketMap = dictionary.GetDictionary("Farm_MarketSkillData");
        if (marketMap != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Clear();
            foreach (string id in marketMap.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.skillDatas.Add(SkillData.Load((Dictionary<string, object>)marketMap[id]));
            }
        }

        // Runs after all sections are loaded and works on whatever soldUnitDatas holds, whether it
        // came from this blob or was left over from before.
        if (LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas != null && LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Count > 0)
        {
            foreach (MarketSoldUnit item in LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas)
            {
                // Units with star 0 or higher go to the star NPC manager; units with star -1 take
                // the else branch.
                if (item.star >= 0)
                {
                    //兑换明星顾客购买的货物	
                    MarketStarNpcManager.instance.FallbackStarBuy(item);
                }
                else
                {
                    // The good's config is looked up by the sold good id.
                    MarketGoodConf goods = MarketConfManager.instance.GetGoodDataById(item.sold_goods_Id);
                    int count = goods.rewardPrise;
                    int coin = LTComm.Singleton<SuperMarketMgr>.Instance.GoodsPrice(goods.restockPrice);
                }
            }
            // The list is emptied after processing, so the next save writes an empty sold section.
            LTComm.Singleton<SuperMarketMgr>.Instance.soldUnitDatas.Clear();
        }
    }
    /// <summary>
    /// The order matters. The bytes are written to local storage first, LoadFriendBlob then reads
    /// them back under the same name, and the visitor-list request is sent one second later.
    /// </summary>
    public void ReceiveFriendBlob()
    {
        //存储服务器返回的好友blob数据  再加载
        SVBlobIO file = new SVBlobIO("FriendBlob", false);
        // The blob takes the friend bytes as already compressed contents, so no compression step
        // runs here.
        file.CompressedContents = FriendSystemManager.visitHomeBytes;
        // The write must finish before LoadFriendBlob below reads the same blob name from local
        // storage.
        file.WriteContentsToLocalStorageImmediate();
        // Dropping the static reference lets the byte array be collected by the GC.Collect call
        // that follows.
        FriendSystemManager.visitHomeBytes = null;
        System.GC.Collect();
        Instance.LoadFriendBlob("FriendBlob");
        CoroutineHelper.StartYieldWaitSecondsCallback(1, () =>
        {
            //向服务器申请该玩家的访客List
            FmRequest.Send(657777u, "l", (long)LTComm.Singleton<ParkSystemManager>.Instance.FriendUid);
        });
    }
	
	public void LoadFriendBlob(string blobName = "")
    {
        SVBlobIO file = new SVBlobIO(blobName, false);
        // The empty loop drives the read coroutine to the end on the spot, so Contents is filled
        // before the next line uses it.
        foreach (object i in file.ReadContentsFromLocalStorageCoroutine(true))
        {
        }
        string new_local_blob_contents = file.Contents;
        // 得到本地用户提供的blob文件
        Dictionary<string, object> new_local_blob_dict = (Dictionary<string, object>)Json.Deserialize(new_local_blob_contents);

        // This walks the saved entity layout: "entities", then the first element of the "static"
        // list, then "members", then this class's section "MarketDataManager". Only the final
        // lookup is null-checked, so the earlier levels must exist.
        var entities_dict = new_local_blob_dict.GetDictionary("entities");
        var lower_dicts = entities_dict.GetList("static");
        var static_entities_dict = lower_dicts[0];
        var members = static_entities_dict.GetDictionary("members");
        var myProfitDate = members.GetDictionary("MarketDataManager");
        // A friend blob without this component's section shows the "MarketNotOpen" toaster and
        // leaves through the same yunDispear call as the error branch below.
        if (myProfitDate == null)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("MarketNotOpen"), 1.5f);
            UIRoot.yunDispear(true, 2.5f);
            return;
        }
        // The scalar section is read without a null check, so a members entry must always include
        // "Farm_MarketData".
        var market_data = myProfitDate.GetDictionary("Farm_MarketData");
        // The friend's values go into MarketHud statics, not into SuperMarketMgr, so the player's
        // own market fields stay unchanged. Energy is not clamped here as it is in
        // RestoreFromBlobData.
        MarketHud.cur_level = (MarketLevel)market_data.GetOrDefault("marketLevel", 1);
        MarketHud.cur_Prise = market_data.GetOrDefault("prise", 0);
        MarketHud.cur_Energy = market_data.GetOrDefault("energy", 0);

        //商铺数据
        market_data = myProfitDate.GetDictionary("Farm_MarketShopData");
        // The shop and house lists are cleared only when their section exists. If it is absent,
        // they keep the data from the previous visit.
        if(market_data != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.someoneShopDatas.Clear();
            foreach (string k in market_data.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.someoneShopDatas.Add(MarketShopData.Load((Dictionary<string, object>)market_data[k]));
            }
        }

        //市场仓库
        market_data = myProfitDate.GetDictionary("Farm_MarketHouseData");
        if(market_data != null)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.someoneHouseDatas.Clear();
            foreach (string k in market_data.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.someoneHouseDatas.Add(MarketHouseData.Load((Dictionary<string, object>)market_data[k]));
            }
        }

        // The shelf, goods and decoration lists are cleared before the null check, so a missing
        // section leaves them empty.
        LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfDatas.Clear();
        market_data = myProfitDate.GetDictionary("Farm_MarketShelfData");
        if (market_data!=null && market_data.Count > 0)
        {
            foreach (string k in market_data.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfDatas.Add(MarketShelfData.Load((Dictionary<string, object>)market_data[k]));
            }
        }
        //货架物品
        LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfGoodsDatas.Clear();
        market_data = myProfitDate.GetDictionary("Farm_MarketShelfGoodData");
        if (market_data != null && market_data.Count > 0)
        {
            foreach (string k in market_data.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfGoodsDatas.Add(MarketShelfGoodData.Load((Dictionary<string, object>)market_data[k]));
            }
        }
        //装饰
        LTComm.Singleton<SuperMarketMgr>.Instance.someoneDecorateLoadDatas.Clear();
        market_data = myProfitDate.GetDictionary("Farm_MarketDecorateLoadData");
        if (market_data != null && market_data.Count > 0)
        {
            foreach (string k in market_data.Keys)
            {
                LTComm.Singleton<SuperMarketMgr>.Instance.someoneDecorateLoadDatas.Add(MarketDeoLoadData.Load((Dictionary<string, object>)market_data[k]));
            }
        }
        // Visit mode starts only when the friend has at least one shelf and at least one shelf
        // good; otherwise the "MarketDataError" toaster is shown and the method returns.
        if (LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfDatas.Count > 0 && LTComm.Singleton<SuperMarketMgr>.Instance.someoneShelfGoodsDatas.Count > 0)
        {
            MarketHud.isVisitMode = true; //处于拜访状态
            // The player's market position and HUD camera size are stored before the friend's
            // market opens.
            MarketHud.backMarketPos = SuperMarket.Instance.transform.localPosition;
            MarketHud.backCamSize = SVUIManager.Instance.HudCamera.orthographicSize;
            // Opens the market at the friend's level and then initializes the HUD, in that order.
            MarketHud.Instance.OpenSuperMarket(MarketHud.cur_level);
            MarketHud.Instance.Init();
            UIRoot.yunDispear(false, 1.5f);
            //直接进入商店而不是从家进
            if (MarketHud.AtHome)
            {
                var dialog = MarketHud.Instance.cur_Market.GetComponent<SVDialog>();
                dialog.dialogScrim.SetActive(false);
                dialog.dialogContainer.transform.localPosition += new Vector3(3000, 0, 0);
            }
            // Set after the AtHome check above, so that check still sees the earlier value.
            MarketHud.AtHome = false;
            MarketHud.showAllDoober = false;

            // The panel starts with the friend's uid, an empty name and the friend's praise and
            // level. The icon and name are filled in below when MarketVisitOthersManager knows
            // this uid.
            var userPanel = new UserInfo_VisitHud(LTComm.Singleton<ParkSystemManager>.Instance.FriendUid, 13, string.Empty, MarketHud.cur_Prise, (int)MarketHud.cur_level);
            OthersInfo othersInfo = MarketVisitOthersManager.Instance.GetOthersInfoByUid(LTComm.Singleton<ParkSystemManager>.Instance.FriendUid);
            if (othersInfo != null)
            {
                userPanel.icon = othersInfo.iconId;
                userPanel.name = othersInfo.name;
            }
            // An open visit dialog is reused and re-initialized; otherwise a new one is loaded
            // from "supermarket/VisiteHUDDialog".
            if (VisiteHudDialog.instance == null)
            {
                var visit = SVUIManager.Instance.OpenDialog(SVAssetManager.Load<SVDialog>("supermarket/VisiteHUDDialog"));
                visit.GetComponent<VisiteHudDialog>().Init(userPanel);
            }
            else
            {
                VisiteHudDialog.instance.gameObject.GetComponent<VisiteHudDialog>().Init(userPanel);
            }
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("MarketDataError"), 1.5f);
            UIRoot.yunDispear(true, 2.5f);
            return;
        }
    }

    /// <summary>
    /// Resets only the level (to Market_LV_1), praise, energy, burst times, offline time, game
    /// count and the two shelf lists. Other SuperMarketMgr fields and lists keep their values.
    /// Praise and energy each raise a zero notification, and the reset is saved before any HUD
    /// teardown.
    /// </summary>
    public static void ClearAll()
    {
        LTComm.Singleton<SuperMarketMgr>.Instance.mMarketLevel = MarketLevel.Market_LV_1;
        LTComm.Singleton<SuperMarketMgr>.Instance.mPrise = 0;
        MarketNotifications.RaiseMarketPraise(0);
        LTComm.Singleton<SuperMarketMgr>.Instance.mEnergy = 0;
        MarketNotifications.RaisePopularityChange(0);
        LTComm.Singleton<SuperMarketMgr>.Instance.mBurstRemainTime = 0;
        LTComm.Singleton<SuperMarketMgr>.Instance.mBurstEndTime = 0;
        LTComm.Singleton<SuperMarketMgr>.Instance.mOfflineTime = 0;
        LTComm.Singleton<SuperMarketMgr>.Instance.mGameTimes = 0;

        LTComm.Singleton<SuperMarketMgr>.Instance.shelfDatas.Clear();
        LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.Clear();
        //保存数据
        SVGameManager.Instance.SaveUserBlob(true, false);
        // HUD teardown, run only while a market HUD exists. It pops the game state, sets
        // isCreateNew, unfreezes the UI, closes the market dialog, removes the state from the
        // stack and removes the HUD prefab.
        if (MarketHud.Instance != null)
        {
            SVGameStateManager.Instance.PopGameState(MarketHudState.Instance);
            MarketHud.isCreateNew = true;
            SVEngineNotifications.RaiseUIFrozen(false);
            SVUIManager.Instance.CloseDialog(MarketHud.Instance.cur_Market.gameObject, false, false);
            SVGameStateManager.Instance.RemoveStateFromStack(MarketHudState.Instance);
            SVUIManager.Instance.RemoveHud(MarketHudState.Instance.HudPrefab);
        }

        // The player's own buyer count is reset whether or not a HUD was open.
        MarketTools.NpcBuyerNumber_SelfMarket = 0;
    }

    public static void Clear()
    {
        // ClearAll saves internally, and this method saves once more after it.
        ClearAll();
        SVGameManager.Instance.SaveUserBlob(true, false);
    }

    public static void ClearQuest()
    {
        ClearAll();
        // Guide state is cleared after ClearAll's own save, so the save on the next line is the
        // one that writes the guide reset.
        MarketGuideManager.ClearAll();
        SVGameManager.Instance.SaveUserBlob(true, false);
    }

    public void SendData()
    {
        // Reads the "MarketRecord" blob synchronously and sends its compressed bytes as a single
        // request argument.
        SVBlobIO file = new SVBlobIO("MarketRecord", true);
        file.ReadContentsFromLocalStorageImmediate(false);
        FmRequest.Send(657202u, "a", file.CompressedContents);
        // The reference is dropped before GC.Collect so the buffer can be collected.
        file = null;
        System.GC.Collect();
    }

    /// <summary>
    /// 统计数据上传
    /// </summary>
    public void DataStatistics()
    {
        // The whole tally sits inside try. An exception stops it, the text already appended stays
        // in Statistics, and neither request below is sent.
        try
        {
            // Each category reuses these two counters. They are reset after each record is
            // written, except that record 10 resets only coinCount before setting keyCount, and
            // record 13 sets keyCount directly.
            int coinCount = 0; int keyCount = 0;
            //明星顾客
            Dictionary<int, MarketStarNpcData> starNpcRecord = MarketStarNpcManager.NpcRecord;
            foreach (int id in starNpcRecord.Keys)
            {
                // Only unlocked star NPCs count. For each one, the unlock cost is added first,
                // then the cost of each completed level, then the partial progress toward the next
                // level.
                if (starNpcRecord[id].unlock)
                {
                    MarketStarNpcConf starNpcConf = MarketConfManager.instance.marketStarNpcs[starNpcRecord[id].id];
                    if (starNpcConf.unlockNeedItemValue.itemID == "coin")
                    {
                        coinCount += starNpcConf.unlockNeedItemValue.count;
                    }
                    else if (starNpcConf.unlockNeedItemValue.itemID == "key")
                    {
                        keyCount += starNpcConf.unlockNeedItemValue.count;
                    }
                    for (int i = 0; i < starNpcRecord[id].level; i++)
                    {
                        string upgradeStr = starNpcConf.upgradeNeedItemConfig[i];
                        // Item uses per level equal required XP divided by XP per use. For
                        // example, 100 / 20 gives 5 uses; with "coin,30" as the item string, 5 ×
                        // 30 = 150 coins are added.
                        int upgradeNum = starNpcConf.upgradeNeedXpConfig[i] / starNpcConf.upgradeGiveXpConfig[i];
                        int _Num = 0;
                        // The amount is the second comma-separated field of the item string. If it
                        // does not parse, the amount stays 0 and nothing is added.
                        int.TryParse(upgradeStr.Split(',')[1], out _Num);

                        if (upgradeStr.Contains("coin"))
                        {
                            coinCount += upgradeNum * _Num;
                        }
                        else if (upgradeStr.Contains("key"))
                        {
                            keyCount += upgradeNum * _Num;
                        }
                    }

                    // Partial progress uses integer division, so 45 XP at 20 XP per use counts as
                    // 2 uses. This reads the config at index level, so every reachable level needs
                    // an entry.
                    int surplusXp = starNpcRecord[id].xp / starNpcConf.upgradeGiveXpConfig[starNpcRecord[id].level];
                    string surplusStr = starNpcConf.upgradeNeedItemConfig[starNpcRecord[id].level];
                    int surplusNum = 0;
                    int.TryParse(surplusStr.Split(',')[1], out surplusNum);
                    if (surplusStr.Contains("coin"))
                    {
                        coinCount += surplusXp * surplusNum;
                    }
                    else if (surplusStr.Contains("key"))
                    {
                        keyCount += surplusXp * surplusNum;
                    }
                }
            }
            // Records have the form "category_coin-key"; the first has no leading '|'. After all
            // thirteen the text looks like "1_150-0|2_300-20|...|13_0-2".
            Statistics += string.Format("{0}_{1}-{2}", 1, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //技能升级花费
            foreach (MarketSkill skill in MarketSkillManager.Instance.MarketSkillList)
            {
                // Every level below the skill's current level is counted, using only the first
                // cost item of that level.
                for (int i = 0; i < skill.level; i++)
                {
                    MarketSkillAddition marketSkillAddition = MarketSkillManager.Instance.GetMarketSkillAddition((SkillEffectType)skill.id, i);
                    if (marketSkillAddition.costItems[0].key == "coin")
                    {
                        coinCount += marketSkillAddition.costItems[0].amount;
                    }
                    else if (marketSkillAddition.costItems[0].key == "key")
                    {
                        keyCount += marketSkillAddition.costItems[0].amount;
                    }
                }
            }

            Statistics += string.Format("|{0}_{1}-{2}", 2, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //增加装饰总和 按钮购买
            foreach (MarketDeoLoadData item in LTComm.Singleton<SuperMarketMgr>.Instance.decorateLoadDatas)
            {
                MarketDecorateConf marketDecoratecConf = MarketConfManager.GetDecoration(item.DecorateId);
                if (marketDecoratecConf.cost.key == "coin")
                {
                    coinCount += marketDecoratecConf.cost.amount;
                }
                else if (marketDecoratecConf.cost.key == "key")
                {
                    keyCount += marketDecoratecConf.cost.amount;
                }
            }
            //增加装饰总和 数量累计
            foreach (MarketDeoNumData item in LTComm.Singleton<SuperMarketMgr>.Instance.decorateNumDatas)
            {
                MarketDecorateConf marketDecoratecConf = MarketConfManager.GetDecoration(item.id);
                if (marketDecoratecConf.cost.key == "coin")
                {
                    coinCount += marketDecoratecConf.cost.amount * item.curNum;
                }
                else if (marketDecoratecConf.cost.key == "key")
                {
                    keyCount += marketDecoratecConf.cost.amount * item.curNum;
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 3, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //店铺升级总和
            List<MarketShopControl> shopControls = MarketShopsManager.Instance.GetMarketShops();
            if (shopControls != null && shopControls.Count > 0)
            {
                for (int i = 0; i < shopControls.Count; i++)
                {
                    // For each shop, upgrade steps 0 to curLevel-1 of its category are summed; a
                    // shop at level 0 adds nothing.
                    if (shopControls[i].ShopData.curLevel >= 1)
                    {
                        for (int j = 0; j < shopControls[i].ShopData.curLevel; j++)
                        {
                            MarketShopConf marketShopConf = MarketConfManager.instance.GetMarketShopConf((ShopCategory)shopControls[i].ShopData.category, j);
                            if (marketShopConf.upgradeConsume.key == "coin")
                            {
                                coinCount += marketShopConf.upgradeConsume.amount;
                            }
                            else if (marketShopConf.upgradeConsume.key == "key")
                            {
                                keyCount += marketShopConf.upgradeConsume.amount;
                            }
                        }
                    }
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 4, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //仓库升级总和
            List<MarketHouseControl> houseControls = MarketHousesManager.Instance.GetMarketHouses();
            if (houseControls != null && houseControls.Count > 0)
            {
                for (int i = 0; i < houseControls.Count; i++)
                {
                    if (houseControls[i].HouseData.level >= 1)
                    {
                        // House upgrade cost depends only on the step index, not on which house,
                        // so two houses at level 2 add steps 0 and 1 twice.
                        for (int j = 0; j < houseControls[i].HouseData.level; j++)
                        {
                            MarketHouseConf marketHouseConf = MarketConfManager.instance.GetMarketHouseConf(j);
                            if (marketHouseConf.upGradeCost.key == "coin")
                            {
                                coinCount += marketHouseConf.upGradeCost.amount;
                            }
                            else if (marketHouseConf.upGradeCost.key == "key")
                            {
                                keyCount += marketHouseConf.upGradeCost.amount;
                            }
                        }
                    }
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 5, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //特殊货架装饰总和
            foreach (int id in LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas.Keys)
            {
                MarketShelveNumData numData = LTComm.Singleton<SuperMarketMgr>.Instance.shelveNumDatas[id];
                Dictionary<int, MarketShelveDecorateConf> shelveNumDic = MarketConfManager.instance.marketshelveDecorateDic;
                MarketShelveDecorateConf cof = shelveNumDic[numData.id];
                if (cof.cost.key.Contains("coin"))
                {
                    coinCount += cof.cost.amount * numData.num;
                }
                else if (cof.cost.key.Contains("key"))
                {
                    keyCount += cof.cost.amount * numData.num;
                }
            }
            foreach (MarketShelf item in SuperMarket.Instance.shelfList)
            {
                Dictionary<int, MarketShelveDecorateConf> shelveNumDic = MarketConfManager.instance.marketshelveDecorateDic;
                if (!shelveNumDic.ContainsKey(item.shelfOffer.type)) continue;
                MarketShelveDecorateConf cof = shelveNumDic[item.shelfOffer.type];
                if (cof.cost.key.Contains("coin"))
                {
                    coinCount += cof.cost.amount;
                }
                else if (cof.cost.key.Contains("key"))
                {
                    keyCount += cof.cost.amount;
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 6, coinCount, keyCount);
            // Records 7 and 8 send the stored car charge pairs as they are, with no config lookup.
            Statistics += string.Format("|{0}_{1}-{2}", 7, LTComm.Singleton<SuperMarketMgr>.Instance.carChargeCoin, LTComm.Singleton<SuperMarketMgr>.Instance.carChargeKey);
            Statistics += string.Format("|{0}_{1}-{2}", 8, LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeCoin, LTComm.Singleton<SuperMarketMgr>.Instance.carParkChargeKey);
            coinCount = 0;
            keyCount = 0;
            //货架升级总和
            foreach (MarketShelf shelf in SuperMarket.Instance.shelfList)
            {
                int curLevel = shelf.shelfConf.level;
                // Picks this shelf's level configs below its current level. For example, at level
                // 3 the configs for levels 1 and 2 are counted if they exist.
                List<MarketShelfLevelConf> levelConfs = MarketConfManager.instance.marketShelfLevels.FindAll(v => v.id == shelf.shelfId && v.level < curLevel);
                for (int i = 0; i < levelConfs.Count; i++)
                {
                    if (levelConfs[i].upgradeCostItem.Contains("coin"))
                    {
                        // The cost string is split on '|' and the second field is the amount, as
                        // in "coin|200". Convert.ToInt32 throws on a non-numeric field, which ends
                        // the tally through the outer catch.
                        coinCount += Convert.ToInt32(levelConfs[i].upgradeCostItem.Split('|')[1]);
                    }
                    else if (levelConfs[i].upgradeCostItem.Contains("key"))
                    {
                        keyCount += Convert.ToInt32(levelConfs[i].upgradeCostItem.Split('|')[1]);
                    }
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 9, coinCount, keyCount);
            coinCount = 0;
            //现金加速
            keyCount = LTComm.Singleton<SuperMarketMgr>.Instance.SpeedupByCash;
            Statistics += string.Format("|{0}_{1}-{2}", 10, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //仓库升级总和
            for (int i = 1; i <= StoreHouseManager.storageLevel; i++)
            {
                StoreHouseManager.StorageConfig config = MarketConfManager.instance.marketStorageConfig[i];
                if (config.unlockItem.Contains("coin"))
                {
                    coinCount += config.unlockCount;
                }
                else if (config.unlockItem.Contains("key"))
                {
                    keyCount += config.unlockCount;
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 11, coinCount, keyCount);
            coinCount = 0;
            keyCount = 0;
            //仓库空位升级
            for (int i = 1; i < StoreHouseManager.StockUnlockCount; i++)
            {
                StoreHouseManager.StockSlotConfig config = MarketConfManager.instance.marketStockSlotConfig.Find(f => f.index == i);
                if (config.unlockItem.Contains("coin"))
                {
                    coinCount += config.unlockCount;
                }
                else if (config.unlockItem.Contains("key"))
                {
                    keyCount += config.unlockCount;
                }
            }
            Statistics += string.Format("|{0}_{1}-{2}", 12, coinCount, keyCount);
            coinCount = 0;
            // Record 13 carries a coin value of 0 and HireRobot in the key position.
            keyCount = LTComm.Singleton<SuperMarketMgr>.Instance.HireRobot;
            Statistics += string.Format("|{0}_{1}-{2}", 13, coinCount, keyCount);
            LtLog.Info("game", Statistics);
            // The full statistics text is logged and then sent as one string argument.
            FmRequest.Send(723350u, "w", Statistics);
            CoroutineHelper.StartYieldWaitSecondsCallback(1, () =>
            {
                // The player's current coin and key counts are sent in a separate request one
                // second after the statistics.
                FmRequest.Send(657201u, "ii", InventoryHelper.Currency.GetCount("coin"), InventoryHelper.Currency.GetCount("key"));
            });
        }
        catch (Exception)
        {
        }
    }
}
#endregion
