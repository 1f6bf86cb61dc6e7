/*
 * Holds the saved state of the market's shelves, shelf and decoration counts, goods on shelves,
 * temporary totals, NPC buyers and sold records. Every class follows the same pattern: Save writes
 * fields into a BlobSaveDictionary under string keys, and a static Load reads them back with a
 * default for each key. A key renamed in one must therefore be renamed in the other. The defaults
 * in Load do not always match the constructors, so a missing key can give a different value than a
 * fresh object. MarketShelfData also drops any restock in progress when it is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MarketShelfData
{
    public int id;
    public int kind;
    public int type;
    public MarketShelfLevel level;
    public MarketShelfState state;
    public long hotSellEndTime;
    public long restockEndTime;
    public long upgradeEndTime;

    // 上架的商品id
    public int cur_goodId = -1;

    public MarketShelfData()
    {
    }

    /// <summary>
    /// A new shelf starts at LEVEL1 and NONE, with all timers at 0 and cur_goodId at -1.
    /// </summary>
    public MarketShelfData(int shelfId, int shelfKind)
    {
        id = shelfId;
        kind = shelfKind;
        // type is derived from kind: kind 2 gives 20000, which matches Load's default of 10000 for
        // kind 1.
        type = kind*10000;
        level = MarketShelfLevel.LEVEL1;
        state = MarketShelfState.NONE;
        hotSellEndTime = 0;
        restockEndTime = 0;
        upgradeEndTime = 0;
        cur_goodId = -1;
    }

    /// <summary>
    /// Keeps id, kind and type; everything else returns to the constructor values.
    /// </summary>
    public void Reset()
    {
        level = MarketShelfLevel.LEVEL1;
        state = MarketShelfState.NONE;
        hotSellEndTime = 0;
        restockEndTime = 0;
        upgradeEndTime = 0;
        cur_goodId = -1;
    }

    /// <summary>
    /// Turns the seconds left until restockEndTime, truncated to an int, into text with SVTime's
    /// formatter.
    /// </summary>
    public string GetRemainingrestockTime()
    {
        return SVTime.SecondsAsFormattedString((int) SVTime.SecondsUntil(restockEndTime), 3, "dhms%");
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("kind", kind);
        param.Add("type", type);
        param.Add("level", (int) level);
        // Enums are stored as ints and Load casts them back, so the enum members must keep their
        // numbers.
        param.Add("state", Convert.ToInt32(state));
        param.Add("hotSellEndTime", hotSellEndTime);
        param.Add("restockEndTime", restockEndTime);
        param.Add("upgradeEndTime", upgradeEndTime);
        param.Add("cur_goodId", cur_goodId);
        return param;
    }

    public static MarketShelfData Load(Dictionary<string, object> dictionary)
    {
        // Fields are set one at a time so the restock check below sees the loaded state.
        MarketShelfData shelfData = new MarketShelfData();
        int shelfId = dictionary.GetOrDefault<string, object, int>("id", 0);
        shelfData.id = shelfId;
        shelfData.kind = dictionary.GetOrDefault<string, object, int>("kind", 1);
        shelfData.type = dictionary.GetOrDefault<string, object, int>("type", (1*10000));
        shelfData.level = (MarketShelfLevel) dictionary.GetOrDefault<string, object, int>("level", 0);
        shelfData.state = (MarketShelfState) dictionary.GetOrDefault<string, object, int>("state", 0);
        shelfData.hotSellEndTime = dictionary.GetOrDefault<string, object, int>("hotSellEndTime", 0);
        shelfData.restockEndTime = dictionary.GetOrDefault<string, object, int>("restockEndTime", 0);
        shelfData.upgradeEndTime = dictionary.GetOrDefault<string, object, int>("upgradeEndTime", 0);
        // A missing cur_goodId loads as 0, unlike the -1 set by the constructor and Reset.
        shelfData.cur_goodId = dictionary.GetOrDefault<string, object, int>("cur_goodId", 0);
        // A shelf saved mid-restock or at restock end comes back as NONE with no restock timer, so
        // a restock never survives a reload.
        if (shelfData.state == MarketShelfState.Restock || shelfData.state == MarketShelfState.RestockEnd)
        {
            shelfData.state = MarketShelfState.NONE;
            shelfData.restockEndTime = 0;
        }

        return shelfData;
    }
}

/// <summary>
/// A counter keyed by id and type; Load defaults a missing id to 10001 and a missing type to china.
/// </summary>
public sealed class MarketShelveNumData
{
    public int id;
    public string type;
    public int num;

    public MarketShelveNumData()
    {
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("num", num);
        param.Add("type", type);
        return param;
    }

    public static MarketShelveNumData Load(Dictionary<string, object> dictionary)
    {
        MarketShelveNumData data = new MarketShelveNumData
        {
            id = dictionary.GetOrDefault<string, object, int>("id", 10001),
            num = dictionary.GetOrDefault<string, object, int>("num", 0),
            type = dictionary.GetOrDefault<string, object, string>("type", "china")
        };
        return data;
    }

    /// <summary>
    /// Decrements only while num is positive and reports whether it did: num 1 becomes 0 and
    /// returns true, and a further call returns false and leaves num at 0.
    /// </summary>
    public bool SubNum()
    {
        if (num <= 0)
        {
            return false;
        }

        num--;
        return true;
    }

    /// <summary>
    /// No upper bound is applied.
    /// </summary>
    public void AddNum()
    {
        num++;
    }
}

public sealed class MarketShelfGoodData
{
    public int id;
    public int shelfId;
    public bool authorize;
    public long restockEndTime;
    public int totalNum;
    public int remainNum;
    public int sellingPrice;
    /// <summary>
    /// Goods start locked, and both Clear and a Load without isLock restore true.
    /// </summary>
    public bool isLock = true;

    public MarketShelfGoodData()
    {
    }

    /// <summary>
    /// Writes all eight fields, and Load reads the same eight keys.
    /// </summary>
    internal BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("shelfId", shelfId);
        param.Add("authorize", authorize);
        param.Add("restockEndTime", restockEndTime);
        param.Add("totalNum", totalNum);
        param.Add("remainNum", remainNum);
        param.Add("isLock", isLock);
        param.Add("sellingPrice", sellingPrice);
        return param;
    }

    /// <summary>
    /// Resets everything except id and shelfId, so the goods stay bound to their shelf.
    /// </summary>
    public void Clear()
    {
        authorize = false;
        restockEndTime = 0;
        totalNum = 0;
        remainNum = 0;
        isLock = true;
        sellingPrice = 0;
    }

    public static MarketShelfGoodData Load(Dictionary<string, object> dictionary)
    {
        return new MarketShelfGoodData
        {
            id = dictionary.GetOrDefault<string, object, int>("id", 0),
            shelfId = dictionary.GetOrDefault<string, object, int>("shelfId", 0),
            authorize = dictionary.GetOrDefault<string, object, bool>("authorize", false),
            restockEndTime = dictionary.GetOrDefault<string, object, int>("restockEndTime", 0),
            totalNum = dictionary.GetOrDefault<string, object, int>("totalNum", 0),
            remainNum = dictionary.GetOrDefault<string, object, int>("remainNum", 0),
            isLock = dictionary.GetOrDefault<string, object, bool>("isLock", true),
            sellingPrice = dictionary.GetOrDefault<string, object, int>("sellingPrice", 0)
        };
    }
}

public sealed class MarketTemporaryStorage
{
    public int leave_market_prise;
    public int leave_market_energy;
    public int leave_market_coin;

    public MarketTemporaryStorage()
    {
        leave_market_prise = 0;
        leave_market_energy = 0;
        leave_market_coin = 0;
    }

    internal BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("leave_market_prise", leave_market_prise);
        param.Add("leave_market_energy", leave_market_energy);
        param.Add("leave_market_coin", leave_market_coin);
        return param;
    }

    /// <summary>
    /// Missing totals load as 0.
    /// </summary>
    public static MarketTemporaryStorage Load(Dictionary<string, object> dictionary)
    {
        return new MarketTemporaryStorage
        {
            leave_market_prise = dictionary.GetOrDefault<string, object, int>("leave_market_prise", 0),
            leave_market_energy = dictionary.GetOrDefault<string, object, int>("leave_market_energy", 0),
            leave_market_coin = dictionary.GetOrDefault<string, object, int>("leave_market_coin", 0)
        };
    }

    /// <summary>
    /// Adds each amount to its running total. Negative arguments subtract, and a sum past
    /// int.MaxValue wraps in the default unchecked context.
    /// </summary>
    public void Add(int addprise, int addenergy, int addcoin)
    {
        leave_market_prise += addprise;
        leave_market_energy += addenergy;
        leave_market_coin += addcoin;
    }
}

public sealed class MarketNpcBuyerUnit
{
    public int IntanceID;
    public int target_shelf_Id;
    public int target_goods_Id;

    public int buyed_goods_Amound;
    public int star;
    public string roleBuyerPrefabStr;
    public string quitWayPoint;
    public BuyState buyerState;
    public Vector3 localPos;
    public bool hasPay;

    /// <summary>
    /// A fresh buyer has its fields marked unset with -1 and empty strings, and buyerState is Null.
    /// </summary>
    public MarketNpcBuyerUnit()
    {
        IntanceID = -1;
        target_shelf_Id = -1;
        target_goods_Id = -1;
        star = -1;
        buyed_goods_Amound = -1;
        roleBuyerPrefabStr = String.Empty;
        quitWayPoint = String.Empty;
        buyerState = BuyState.Null;
        localPos = Vector3.zero;
        hasPay = false;
    }

    /// <summary>
    /// The target ids are saved under the sold_shelf_Id and sold_goods_Id keys, which Load reads
    /// back.
    /// </summary>
    internal BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("IntanceID", IntanceID);
        param.Add("sold_shelf_Id", target_shelf_Id);
        param.Add("sold_goods_Id", target_goods_Id);
        param.Add("star", star);
        param.Add("buyed_goods_Amound", buyed_goods_Amound);
        param.Add("roleBuyerPrefabStr", roleBuyerPrefabStr);
        param.Add("quitWayPoint", quitWayPoint);
        param.Add("buyerState", (int) buyerState);
        // localPos is stored as one x,y,z string built with string.Format.
        param.Add("localPos", string.Format("{0},{1},{2}", localPos.x, localPos.y, localPos.z));
        param.Add("hasPay", hasPay);
        return param;
    }

    /// <summary>
    /// Reads each key with its own default, then parses the position string separately.
    /// </summary>
    public static MarketNpcBuyerUnit Load(Dictionary<string, object> dictionary)
    {
        MarketNpcBuyerUnit BuyerUnit = new MarketNpcBuyerUnit();
        BuyerUnit.IntanceID = dictionary.GetOrDefault<string, object, int>("IntanceID", -1);
        BuyerUnit.target_shelf_Id = dictionary.GetOrDefault<string, object, int>("sold_shelf_Id", -1);
        BuyerUnit.target_goods_Id = dictionary.GetOrDefault<string, object, int>("sold_goods_Id", -1);
        BuyerUnit.star = dictionary.GetOrDefault<string, object, int>("star", -1);
        // A missing buyed_goods_Amound loads as 0, while a fresh buyer has -1; a missing
        // buyerState loads as BuyState value 1.
        BuyerUnit.buyed_goods_Amound = dictionary.GetOrDefault<string, object, int>("buyed_goods_Amound", 0);
        BuyerUnit.roleBuyerPrefabStr = dictionary.GetOrDefault<string, object, string>("roleBuyerPrefabStr", string.Empty);
        BuyerUnit.quitWayPoint = dictionary.GetOrDefault<string, object, string>("quitWayPoint", string.Empty);
        BuyerUnit.buyerState = (BuyState) dictionary.GetOrDefault<string, object, int>("buyerState", 1);
        string v_str = dictionary.GetOrDefault<string, object, string>("localPos", string.Empty);
        // The position is restored only when the string splits into exactly three parts; an empty
        // or malformed string leaves the constructor's Vector3.zero.
        string[] str_list = v_str.Split(',');
        if (str_list.Length == 3)
        {
            BuyerUnit.localPos = new Vector3(Convert.ToSingle(str_list[0]), Convert.ToSingle(str_list[1]), Convert.ToSingle(str_list[2]));
        }
        BuyerUnit.hasPay = dictionary.GetOrDefault<string, object, bool>("hasPay", false);
        return BuyerUnit;
    }
}

public sealed class MarketSoldUnit
{
    public int IntanceID;
    public int sold_shelf_Id;
    public int sold_goods_Id;
    public int sold_goods_Amound;
    public int star;

    public MarketSoldUnit()
    {
        IntanceID = -1;
        sold_shelf_Id = -1;
        sold_goods_Id = -1;
        sold_goods_Amound = 0;
        star = -1;
    }

    /// <summary>
    /// When omitted, amount defaults to 1 and star to -1.
    /// </summary>
    public MarketSoldUnit(int IntanceID, int shelfId, int goodId, int amount = 1, int star = -1)
    {
        this.IntanceID = IntanceID;
        this.sold_shelf_Id = shelfId;
        this.sold_goods_Id = goodId;
        this.sold_goods_Amound = amount;
        this.star = star;
    }

    internal BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("IntanceID", IntanceID);
        param.Add("sold_shelf_Id", sold_shelf_Id);
        param.Add("sold_goods_Id", sold_goods_Id);
        param.Add("sold_goods_Amound", sold_goods_Amound);
        param.Add("star", star);
        return param;
    }

    /// <summary>
    /// Missing shelf and goods ids load as 0, not the -1 from the parameterless constructor,
    /// because the initializer overwrites them.
    /// </summary>
    public static MarketSoldUnit Load(Dictionary<string, object> dictionary)
    {
        return new MarketSoldUnit
        {
            IntanceID = dictionary.GetOrDefault<string, object, int>("IntanceID", -1),
            sold_shelf_Id = dictionary.GetOrDefault<string, object, int>("sold_shelf_Id", 0),
            sold_goods_Id = dictionary.GetOrDefault<string, object, int>("sold_goods_Id", 0),
            sold_goods_Amound = dictionary.GetOrDefault<string, object, int>("sold_goods_Amound", 0),
            star = dictionary.GetOrDefault<string, object, int>("star", -1)
        };
    }
}

/// <summary>
/// Pairs a container id with the decoration placed in it; Load defaults a missing ContainerId to 0
/// and a missing DecorateId to 1000.
/// </summary>
public sealed class MarketDeoLoadData
{
    public int ContainerId;
    public int DecorateId;

    /// <summary>
    /// Both ids are stored as given, with no validation.
    /// </summary>
    public MarketDeoLoadData(int containerId, int decorateId)
    {
        ContainerId = containerId;
        DecorateId = decorateId;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("ContainerId", ContainerId);
        param.Add("DecorateId", DecorateId);
        return param;
    }

    public static MarketDeoLoadData Load(Dictionary<string, object> dictionary)
    {
        MarketDeoLoadData data = new MarketDeoLoadData(dictionary.GetOrDefault<string, object, int>("ContainerId", 0),
            dictionary.GetOrDefault<string, object, int>("DecorateId", 1000));
        return data;
    }
}

/// <summary>
/// The count for one decoration id; Load defaults a missing id to 1001 and a missing curNum to 0.
/// </summary>
public sealed class MarketDeoNumData
{
    public int id;
    public int curNum;

    public MarketDeoNumData(int id, int curNum)
    {
        this.id = id;
        this.curNum = curNum;
    }

    public BlobSaveDictionary Save()
    {
        var param = new BlobSaveDictionary();
        param.Add("id", id);
        param.Add("curNum", curNum);
        return param;
    }

    public static MarketDeoNumData Load(Dictionary<string, object> dictionary)
    {
        MarketDeoNumData data = new MarketDeoNumData(dictionary.GetOrDefault<string, object, int>("id", 1001),
            dictionary.GetOrDefault<string, object, int>("curNum", 0));
        return data;
    }
}
