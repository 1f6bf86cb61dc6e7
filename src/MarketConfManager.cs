/*
 * Reads the market's configuration assets once at startup, turns them into in-memory lists and
 * dictionaries, and answers lookups over them. Awake stores the component in the static instance,
 * and Start then calls LoadData. LoadData parses each XML TextAsset with one shared XMLParser and
 * hands each node to that config type's Load method. It also splits three colon-separated text
 * assets line by line. While loading it builds extra views: level-0 cars go to a store list, icons
 * are split by gender, and shops are split into per-category lists. The storage configs and star
 * NPC tasks are sorted after loading. The lookup methods mostly scan a list and return the first
 * match, or null, so they give nothing useful until LoadData has run. Some of them also read live
 * values from the SuperMarket, SuperMarketMgr and LanguageConfManager singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using LTComm;
using System.Linq;


/// <summary>
/// Every list and dictionary below starts empty and is filled only inside LoadData, which runs from
/// Start. A component that reads these collections from its own Awake can therefore still see them
/// empty.
/// </summary>
public class MarketConfManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if two of these components exist, the last one to wake replaces the
    /// first. The static GetPathDirection and GetDecoration, and GetStarNpc, go through this field
    /// rather than through this.
    /// </summary>
    public static MarketConfManager instance;
    //地图初始化数据
    public TextAsset marketprefabData;
    //商品属性数据
    public TextAsset marketGoodsPropertyData;
    //超市，库存数据转化为声望
    public TextAsset marketlevelData;
    //超市，声望等级
    public TextAsset marketPriseLevelData;
    //超市货架，大小等级数据
    public TextAsset marketshelfLevelData;
    //超市，npc
    public TextAsset marketNpcData;
    /// <summary>
    /// A single asset holding both the star NPC entries and their task entries under one root
    /// element. LoadData reads both groups from the same parsed tree.
    /// </summary>
    public TextAsset marketStarNpcData;
    //路径
    public TextAsset marketPathData;
    //npc路人与员工对话
    public TextAsset bubbleText;
    //海报伸出点，库存槽数据
    public TextAsset StoreHouseStockSlotData;
    // 开放海报库存数据
    public TextAsset StoreHouseStorageData;
    // 任务对话表
    public TextAsset QuestDialogText;
    // 寻址失败
    public TextAsset pathInValidateText;
    // 路人寻址
    public TextAsset pedestrianPathText;

    // 货架类型数据
    public TextAsset marketShelfKindData;

    // 货架材质
    public TextAsset marketShelfSelectText;

    // 装饰
    public TextAsset marketDecorateText;

    // 格子
    public TextAsset marketContainerText;

    // 开放商店
    public TextAsset marketShopText;

    // 研究店
    public TextAsset YanJiuDianText;

    // 小院
    public TextAsset marketHouseText;

    //每日随机任务奖励
    public TextAsset marketDailyRandomMissionReward;

    public TextAsset Asset_MarketMainTask;
    //任务
    public TextAsset Asset_MarketMisssion;
    //用户头像
    public TextAsset Asset_UserIcons;

    // 架子上装饰配置
    public TextAsset marketShelfDecorateText;
    // 车
    public TextAsset marketCarText;
    // 停车位
    public TextAsset marketParkText;
    // carportExpand
    public TextAsset Asset_CarportExpand;

    public TextAsset AssetEmojicon;
    /// <summary>
    /// Holds every parsed icon, while userIconsBoy and userIconGirl hold subsets of the same
    /// objects chosen by gender.
    /// </summary>
    public List<UserIcon> userIcons = new List<UserIcon>();
    public List<MarketMission> marketMisssionList = new List<MarketMission>();
    public List<MarketPrefabPathConf> marketPrefabPath = new List<MarketPrefabPathConf>();
    public List<MarketGoodConf> markeGoods = new List<MarketGoodConf>();
    public List<MarkeLevelConf> markeLevels = new List<MarkeLevelConf>();
    public List<MarketPriseLevelConf> marketPriseLevels = new List<MarketPriseLevelConf>();
    public List<MarketShelfLevelConf> marketShelfLevels = new List<MarketShelfLevelConf>();
    public List<MarketNpcConf> marketNpcs = new List<MarketNpcConf>();
    /// <summary>
    /// Kept in file order as loaded, unlike marketStorageConfig, which is re-sorted by level after
    /// loading.
    /// </summary>
    public List<StoreHouseManager.StockSlotConfig> marketStockSlotConfig = new List<StoreHouseManager.StockSlotConfig>();
    /// <summary>
    /// Sorted ascending by level at the end of its load step, so index order matches level order
    /// for any code that walks it.
    /// </summary>
    public List<StoreHouseManager.StorageConfig> marketStorageConfig = new List<StoreHouseManager.StorageConfig>();
    /// <summary>
    /// Keyed by the config's id, so a duplicate id in the asset makes Dictionary.Add throw and
    /// stops the rest of LoadData.
    /// </summary>
    public Dictionary<int, MarketStarNpcConf> marketStarNpcs = new Dictionary<int, MarketStarNpcConf>();
    public List<MarketStarNpcTaskConfig> marketStarNpcTasks = new List<MarketStarNpcTaskConfig>();
    /// <summary>
    /// Has an entry only for levels whose path block exists in the asset. A level with no
    /// PathDirection nodes gets no key at all, not an empty list.
    /// </summary>
    public Dictionary<MarketLevel, List<MarketPathDirectionConf>> marketPathDirections = new Dictionary<MarketLevel, List<MarketPathDirectionConf>>();
    public List<MarketNpcBubbleText> marketNpcBubbleTexts = new List<MarketNpcBubbleText>();
    public List<MarketPedestrianPathText> marketPedestrianPathTexts = new List<MarketPedestrianPathText>();
    /// <summary>
    /// Built from key:value lines, so a repeated key throws on Add and aborts loading.
    /// </summary>
    public Dictionary<string, string> marketQuestBubbleTexts = new Dictionary<string, string>();
    public List<MarketPathInValidate> pathInValidateTexts = new List<MarketPathInValidate>();
    public List<MarketShelfKindConf> marketShelfKindConfs = new List<MarketShelfKindConf>();
    public List<MarketShelfSelectConf> marketShelfSelects = new List<MarketShelfSelectConf>();
    public List<MarketDecorateConf> marketDecorates = new List<MarketDecorateConf>();
    public List<MarketContainerConf> marketContainers = new List<MarketContainerConf>();
    public List<MarketShopConf> marketShops = new List<MarketShopConf>();
    public List<MarketYanJiuDianConf> yanJiuDians = new List<MarketYanJiuDianConf>();
    public List<MarketHouseConf> marketHouses = new List<MarketHouseConf>();
    public List<MainTask> mainTaskList = new List<MainTask>();
    //每日随机任务奖励
    public List<DailyRandomMissionReward> dailyRandomMissionRewards = new List<DailyRandomMissionReward>();
    /// <summary>
    /// An icon with gender 0 or 2 lands here, so gender-2 icons appear in both this list and
    /// userIconGirl.
    /// </summary>
    public List<UserIcon> userIconsBoy = new List<UserIcon>();
    public List<UserIcon> userIconGirl = new List<UserIcon>();
    /// <summary>
    /// Id-keyed view of the same objects held in marketshelveDecorates; a duplicate id throws
    /// during loading.
    /// </summary>
    public Dictionary<int, MarketShelveDecorateConf> marketshelveDecorateDic = new Dictionary<int, MarketShelveDecorateConf>();
    public List<MarketShelveDecorateConf> marketshelveDecorates = new List<MarketShelveDecorateConf>();
    /// <summary>
    /// Holds each distinct decoration type once, in the order the types first appear in the asset.
    /// </summary>
    public List<string> marketShelfType = new List<string>();                      //风格类型
    /// <summary>
    /// The unlock level comes from the first decoration of each type. Later entries of the same
    /// type with a different unlockLevel are ignored.
    /// </summary>
    public Dictionary<string, int> marketShelfUnlockLevel = new Dictionary<string, int>();  //风格解锁的海报墙等级

    //根据风格类型获取货架装饰
    public List<MarketShelveDecorateConf> GetShelfDecorations(string type)
    {
        // FindAll builds a new list on every call, so callers may keep or change it, and a type
        // with no decorations gives an empty list, not null.
        return marketshelveDecorates.FindAll((MarketShelveDecorateConf conf) =>
        {
            return conf.type == type;
        });
    }

    public List<CarConf> marketCars = new List<CarConf>();
    /// <summary>
    /// Contains only the cars whose level is 0 in marketCars; these are the same object references,
    /// not copies.
    /// </summary>
    public List<CarConf> marketCarsStore = new List<CarConf>();
    public List<ParkConf> marketParks = new List<ParkConf>();

    // carportExpand
    public List<CarportExpand> carportExpands = new List<CarportExpand>();

    // 电影店的数据
    public List<MarketShopConf> movieShopCategory = new List<MarketShopConf>();
    // 理发店
    public List<MarketShopConf> barberShopCategory = new List<MarketShopConf>();
    // 宠物店
    public List<MarketShopConf> petShopCategory = new List<MarketShopConf>();
    // 火锅店
    public List<MarketShopConf> hotPotShopCategory = new List<MarketShopConf>();
    // 玩具店
    public List<MarketShopConf> toyShopCategory = new List<MarketShopConf>();
    // 早点铺
    public List<MarketShopConf> breakfastShopCategory = new List<MarketShopConf>();
    // 咖啡馆
    public List<MarketShopConf> cafesShopCategory = new List<MarketShopConf>();
    // 蛋糕店
    public List<MarketShopConf> cakeShopCategory = new List<MarketShopConf>();
    public List<MarketChatEmojConf> marketChatEmojList = new List<MarketChatEmojConf>();
    ShopCategory cccc;
    /// <summary>
    /// Awake runs before any Start, so instance is set before LoadData fills the collections.
    /// </summary>
    void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
        // LoadData appends rather than replaces, so it must run once. A second run would duplicate
        // list entries and throw on the first duplicate dictionary key.
        LoadData();
    }

    public UserIcon GetUserIcon(int id)
    {
        // Returns null when no icon has the id.
        return this.userIcons.Find(v => v.id == id);
    }

    public MainTask GetMainMission(int kind, int id)
    {
        return this.mainTaskList.Find(v=>v.TaskKind==kind && v.Taskid == id);
    }
    /// <summary>
    /// The highest level is taken to be the last entry of that kind in list order, so the asset
    /// must list each kind's tasks in rising order.
    /// </summary>
    public MainTask GetMainMissionMaxLevel(int missionKind)
    {
        List<MainTask> missionList = this.mainTaskList.FindAll(v => v.TaskKind == missionKind);
        if (missionList != null && missionList.Count > 0)
        {
            return missionList[missionList.Count - 1];
        }
        else
        {
            // Logs the kind that had no tasks and returns null, so callers must handle a null
            // result.
            Debug.LogError("missionKind" + missionKind);
            return null;
        }
    }

    public MarketStarNpcConf GetStarNpc(int npcId)
    {
        // Scans the values for a matching id. Entries are keyed by that same id when loaded, so
        // the result is the same as a key lookup, and null is returned when the id is absent.
        foreach (MarketStarNpcConf mc in MarketConfManager.instance.marketStarNpcs.Values)
        {
            if (mc.id == npcId)
            {
                return mc;
            }
        }
        return null;
    }

    public CarConf GetCarConf(int id, int level)
    {
        // Both id and level must match; a car id with no row for the requested level gives null.
        return marketCars.Find(v => v.id == id && v.level == level);
    }

    public ParkConf GetParkConf(int id, int level)
    {
        return marketParks.Find(v => v.id == id && v.level == level);
    }


    /// <summary>
    /// Each block parses one asset and appends its parsed entries to the matching collection. An
    /// unassigned TextAsset field throws on .text, and nothing here catches it, so every block
    /// after the failing one is skipped.
    /// </summary>
    void LoadData()
    {
       
        //超市内生成位置信息
        XMLParser parser = new XMLParser();

        // The same parser instance is reused for every asset; only root and nodeList are replaced
        // between blocks.
        XMLNode root = parser.Parse(this.marketprefabData.text);
        // Each query path names the container element, index 0, and the repeated child element.
        // The order of the returned nodes becomes list order, and the later sorts and "last entry
        // is the max" lookups depend on that order.
        XMLNodeList nodeList = root.GetNodeList("marketPaths>0>marketPath");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketPrefabPathConf mk = MarketPrefabPathConf.Load(node);
            this.marketPrefabPath.Add(mk);
        }

        root = parser.Parse(this.marketGoodsPropertyData.text);
        nodeList = root.GetNodeList("marketProperties>0>marketProperty");

        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketGoodConf mg = MarketGoodConf.Load(node);
            this.markeGoods.Add(mg);
        }

        //每日随机任务奖励
        root = parser.Parse(this.marketDailyRandomMissionReward.text);
        nodeList = root.GetNodeList("RandomMissionRewards>0>RandomMissionReward");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            DailyRandomMissionReward mg = DailyRandomMissionReward.Load(node);
            this.dailyRandomMissionRewards.Add(mg);
        }

        //架子上装饰配置文件
        root = parser.Parse(this.marketShelfDecorateText.text);
        nodeList = root.GetNodeList("MarketDecorates>0>MarketDecorate");

        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketShelveDecorateConf mg = MarketShelveDecorateConf.Load(node);
            this.marketshelveDecorates.Add(mg);
            // Added to both the list and the id dictionary, so a duplicate id throws here after
            // the list has already received the entry.
            this.marketshelveDecorateDic.Add(mg.id, mg);

            // Registers a decoration type and its unlock level only on first sight, keeping
            // marketShelfType free of duplicates.
            if (!marketShelfType.Contains(mg.type))
            {
                this.marketShelfType.Add(mg.type);
                this.marketShelfUnlockLevel.Add(mg.type, mg.unlockLevel);
            }
        }

        ///超市，库存数据转化为声望
        root = parser.Parse(this.marketlevelData.text);
        nodeList = root.GetNodeList("markeLevels>0>markeLevel");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarkeLevelConf mk = MarkeLevelConf.Load(node);
            this.markeLevels.Add(mk);
        }

        //超市，声望等级
        root = parser.Parse(this.marketPriseLevelData.text);
        nodeList = root.GetNodeList("markePriseLevels>0>markePriseLevel");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketPriseLevelConf mk = MarketPriseLevelConf.Load(node);
            this.marketPriseLevels.Add(mk);
        }
        //机动车
        root = parser.Parse(this.marketCarText.text);
        nodeList = root.GetNodeList("CarConfs>0>CarConf");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            CarConf mk = CarConf.Load(node);
            this.marketCars.Add(mk);

            // Level 0 entries are also copied into marketCarsStore; the same object sits in both
            // lists.
            if (mk.level.Equals(0))
            {
                marketCarsStore.Add(mk);
            }
        }
        //停车位
        root = parser.Parse(this.marketParkText.text);
        nodeList = root.GetNodeList("ParkConfs>0>ParkConf");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            ParkConf mk = ParkConf.Load(node);
            this.marketParks.Add(mk);
        }

        // carportExpand
        root = parser.Parse(this.Asset_CarportExpand.text);
        nodeList = root.GetNodeList("CarportExpands>0>CarportExpand");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            CarportExpand mk = CarportExpand.Load(node);
            this.carportExpands.Add(mk);
        }

        //超市货架，大小等级数据
        root = parser.Parse(this.marketshelfLevelData.text);
        nodeList = root.GetNodeList("MarketShelfLevels>0>MarketShelfLevel");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketShelfLevelConf mk = MarketShelfLevelConf.Load(node);
            this.marketShelfLevels.Add(mk);
        }
        //主任务
        root = parser.Parse(this.Asset_MarketMainTask.text);
        nodeList = root.GetNodeList("MainTasks>0>MainTask");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MainTask mk = MainTask.Load(node);
            this.mainTaskList.Add(mk);
        }
        //任务
        root = parser.Parse(this.Asset_MarketMisssion.text);
        nodeList = root.GetNodeList("missionDatas>0>missionData");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketMission mg = MarketMission.LoadMission(node);
            this.marketMisssionList.Add(mg);
        }

        //超市，npc
        root = parser.Parse(this.marketNpcData.text);
        nodeList = root.GetNodeList("marketNpcs>0>marketNpc");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketNpcConf mc = MarketNpcConf.Load(node);
            this.marketNpcs.Add(mc);
        }

        //海报伸出点，库存槽数据
        root = parser.Parse(this.StoreHouseStockSlotData.text);
        nodeList = root.GetNodeList("StockSlotDatas>0>StockSlotData");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            StoreHouseManager.StockSlotConfig mc = StoreHouseManager.StockSlotConfig.Load(node);
            this.marketStockSlotConfig.Add(mc);
        }
        // 开放海报库存数据
        root = parser.Parse(this.StoreHouseStorageData.text);
        nodeList = root.GetNodeList("StorageDatas>0>StorageData");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            StoreHouseManager.StorageConfig mc = StoreHouseManager.StorageConfig.Load(node);
            this.marketStorageConfig.Add(mc);
        }
        // Ascending by level through subtraction, which is fine for small level numbers. List.Sort
        // is not stable, so entries with equal levels may change their relative order.
        marketStorageConfig.Sort((StoreHouseManager.StorageConfig a, StoreHouseManager.StorageConfig b) =>
            {
                return a.level - b.level;
            });

        root = parser.Parse(this.marketStarNpcData.text);
        // Both the star NPC query and the task query below run against this one parsed root, so
        // the second query does not parse the asset again.
        nodeList = root.GetNodeList("MarketStartNPCConfig>0>marketStarNpcs>0>marketStarNpc");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketStarNpcConf mc = MarketStarNpcConf.Load(node);
            // Keyed by id; a repeated id in the asset throws ArgumentException.
            this.marketStarNpcs.Add(mc.id, mc);
        }
        nodeList = root.GetNodeList("MarketStartNPCConfig>0>marketStarTasks>0>marketStarTask");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketStarNpcTaskConfig mc = MarketStarNpcTaskConfig.Load(node);
            this.marketStarNpcTasks.Add(mc);
        }

        // Tasks are ordered by their index field rather than by file order. Entries with equal
        // index values have no guaranteed relative order.
        this.marketStarNpcTasks.Sort((MarketStarNpcTaskConfig i, MarketStarNpcTaskConfig j) =>
            {
                return i.index - j.index;
            });

        //路径
        root = parser.Parse(this.marketPathData.text);
        // MarketLevel is cast from ints elsewhere, so it is an enum, and its public static fields
        // are its members. Each member's name becomes an element name, for example Market_LV_1
        // gives "PathDirections>0>Market_LV_1>0>PathDirection".
        FieldInfo[] levelFields = typeof(MarketLevel).GetFields(BindingFlags.Public | BindingFlags.Static);
        foreach (FieldInfo fi in levelFields)
        {
            MarketLevel level = (MarketLevel)fi.GetValue(null);
            nodeList = root.GetNodeList(String.Format("PathDirections>0>{0}>0>PathDirection", level.ToString()));
            // A level with no nodes is skipped, so marketPathDirections lacks that key and
            // GetPathDirection at that level throws KeyNotFoundException.
            if (nodeList != null && nodeList.Count > 0)
            {
                List<MarketPathDirectionConf> directions = new List<MarketPathDirectionConf>();
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XMLNode node = nodeList[i] as XMLNode;
                    directions.Add(MarketPathDirectionConf.Load(node));
                }
                this.marketPathDirections.Add(level, directions);
            }
        }

        //npc路人与员工对话
        root = parser.Parse(this.bubbleText.text);
        nodeList = root.GetNodeList("ArrayOfBubbleTextConf>0>BubbleTextConf");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            BubbleTextConf mbt = BubbleTextConf.Load(node);
            MarketNpcBubbleText mnbt = new MarketNpcBubbleText();
            // Enum.Parse is case-sensitive and throws on a name that is not an NpcBubbleType
            // member, which would stop the remaining loads.
            mnbt.npcType = (NpcBubbleType)Enum.Parse(typeof(NpcBubbleType), mbt.npcType);
            mnbt.key = (NpcBubbleKey)Enum.Parse(typeof(NpcBubbleKey), mbt.npcState);
            // Five language strings are joined with '|' in a fixed order. A reader must split by
            // position, so a '|' inside any text would shift the later fields.
            mnbt.content = mbt.chineseStr + "|" + mbt.chineseTraditionalStr + "|" + mbt.englishStr + "|" + mbt.japaneseStr + "|" + mbt.koreanStr;
            this.marketNpcBubbleTexts.Add(mnbt);
        }

        //marketPedestrianPathTexts
        String[] textAry = this.pedestrianPathText.text.Split('\n');
        foreach (String text in textAry)
        {
            // Lines are bornPoint:path:odds, for example "3:abc:50" gives bornPoint 3, path "abc"
            // and odds 50. A path containing ':' would shift the odds field, and a non-numeric
            // field throws FormatException.
            String[] line = text.TrimEnd('\r').Split(':');
            MarketPedestrianPathText mppt = new MarketPedestrianPathText();
            mppt.bornPoint = System.Convert.ToInt32(line[0]);
            mppt.path = line[1];
            mppt.odds = System.Convert.ToInt32(line[2]);

            this.marketPedestrianPathTexts.Add(mppt);
        }

        // QuestDialogText
        textAry = this.QuestDialogText.text.Split('\n');
        foreach (String text in textAry)
        {
            String[] line = text.TrimEnd('\r').Split(':');
            // Key and value are split on ':', so for a line "a:b:c" only "b" is stored under "a".
            // A repeated key throws.
            this.marketQuestBubbleTexts.Add(line[0], line[1]);
        }

        //pathInValidateText
        textAry = this.pathInValidateText.text.Split('\n');
        foreach (String text in textAry)
        {
            // Lines are from:to:npcTypeName; fields beyond the third are ignored and fewer than
            // three throw.
            String[] line = text.TrimEnd('\r').Split(':');
            MarketPathInValidate item1 = new MarketPathInValidate();
            item1.from = line[0];
            item1.to = line[1];
            item1.npcTypeName = line[2];

            this.pathInValidateTexts.Add(item1);
        }


        // 货架的类型相关数据
        root = parser.Parse(this.marketShelfKindData.text);
        nodeList = root.GetNodeList("MarketShelfKinds>0>MarketShelfKind");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketShelfKindConf mg = MarketShelfKindConf.Load(node);
            this.marketShelfKindConfs.Add(mg);
        }

        //用户头像，按性别分组
        root = parser.Parse(this.Asset_UserIcons.text);
        nodeList = root.GetNodeList("UserIcons>0>UserIcon");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            UserIcon mark = UserIcon.Load(node);
            this.userIcons.Add(mark);
            // Gender 0 goes only to the boy list, 1 only to the girl list, and 2 to both. Any
            // other value stays only in userIcons.
            if (mark.gender.Equals(0) || mark.gender.Equals(2))
            {
                userIconsBoy.Add(mark);
            }
            if (mark.gender.Equals(1) || mark.gender.Equals(2))
            {
                userIconGirl.Add(mark);
            }
        }


        /////////////////////////////////商店门面数据//////////////////////////////////////////////
        // 货架材质
        root = parser.Parse(this.marketShelfSelectText.text);
        nodeList = root.GetNodeList("MarketShelfSelects>0>MarketShelfSelect");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketShelfSelectConf mg = MarketShelfSelectConf.Load(node);
            this.marketShelfSelects.Add(mg);
        }

        // 装饰
        root = parser.Parse(this.marketDecorateText.text);
        nodeList = root.GetNodeList("MarketDecorates>0>MarketDecorate");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketDecorateConf mg = MarketDecorateConf.Load(node);
            this.marketDecorates.Add(mg);
        }

        // 格子
        root = parser.Parse(this.marketContainerText.text);
        nodeList = root.GetNodeList("MarketContainers>0>MarketContainer");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketContainerConf mg = MarketContainerConf.Load(node);
            this.marketContainers.Add(mg);
        }

        // 开放商店
        root = parser.Parse(this.marketShopText.text);
        nodeList = root.GetNodeList("MarketShops>0>MarketShop");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketShopConf mg = MarketShopConf.Load(node);
            this.marketShops.Add(mg);
        }

        // The per-category lists are built after marketShops is complete and hold the same
        // objects. GetMarketShopConf searches these lists rather than marketShops.
        movieShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Movie));
        barberShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Barber));
        petShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Pet));
        hotPotShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.HotPot));
        toyShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Toy));
        breakfastShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Breakfast));
        cafesShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Cafes));
        cakeShopCategory.AddRange(marketShops.FindAll(v => v.category == ShopCategory.Cake));

        // 研究店
        root = parser.Parse(this.YanJiuDianText.text);
        nodeList = root.GetNodeList("YanJiuDians>0>YanJiuDian");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketYanJiuDianConf mg = MarketYanJiuDianConf.Load(node);
            this.yanJiuDians.Add(mg);
        }

        // 小院
        root = parser.Parse(this.marketHouseText.text);
        nodeList = root.GetNodeList("MarketHouses>0>MarketHouse");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketHouseConf mg = MarketHouseConf.Load(node);
            this.marketHouses.Add(mg);
        }

        root = parser.Parse(this.AssetEmojicon.text);
        // Chat emoticon entries are loaded last, and nothing in this class reads
        // marketChatEmojList back.
        nodeList = root.GetNodeList("ChatEmoticons>0>ChatEmoticon");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode node = nodeList[i] as XMLNode;
            MarketChatEmojConf mg = MarketChatEmojConf.Load(node);
            this.marketChatEmojList.Add(mg);
        }

    }



    public MarketShelfKindConf GetShelfKindData(int kind, int marketLevel)
    {
        // Both kind and market level must match; the first match in list order is returned, or
        // null.
        return marketShelfKindConfs.Find(v => v.kind == kind && v.marketLevel == marketLevel);
    }
    /// <summary>
    /// 根据商品id获取商品配置数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public MarketGoodConf GetGoodDataById(int id)
    {
        // Linear scan returning the first good with the id, or null when none matches.
        MarketGoodConf mg = null;
        foreach (MarketGoodConf mgf in markeGoods)
        {
            if (mgf.id == id)
            {
                mg = mgf;
                break;
            }
        }
        return mg;
    }

    public bool NeedAuthorize(int id)
    {
        // An unknown id and a good that needs no authorization both give false; the two cases
        // cannot be told apart from the result.
        bool need = false;
        foreach (MarketGoodConf mg in markeGoods)
        {
            if (mg.id == id)
            {
                need = mg.needAuthorize;
                break;
            }
        }
        return need;
    }

    public List<MarketGoodConf> GetGoodsDatasByKind(int kind)
    {
        return markeGoods.FindAll(v => v.kind == kind);
    }
    // 根据货架皮肤id、货架等级和超市等级找到货架配置数据
    public MarketShelfLevelConf GetShelfLevelDataByIdLevel(int id, int level, int marketLevel)
    {
        // This overload also matches on market level, unlike the two-argument overload below.
        return marketShelfLevels.Find(v => v.id == id && v.level == level && v.marketLevel == marketLevel);
    }
    /// <summary>
    /// 根据商品货架皮肤id和皮肤等级，获取货架配置数据
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public MarketShelfLevelConf GetShelfLevelDataByIdLevel(int id, int level)
    {
        // Ignores market level, so when several market levels share an id and level, the one
        // earliest in the list is returned.
        MarketShelfLevelConf mar = null;
        foreach (MarketShelfLevelConf mlc in marketShelfLevels)
        {
            if (mlc.id == id && mlc.level == level)
            {
                mar = mlc;
                break;
            }
        }
        return mar;
    }
    /// <summary>
    /// 根据货架id找到配置列表中最后一级所对应的货架的级别
    /// </summary>
    /// <param name="id"></param>
    /// <param name="marketLevel"></param>
    /// <returns></returns>
    public MarketShelfLevel GetMaxShelfLevelDataByMarketLevel(int id, int marketLevel)
    {
        // The last matching entry in list order is taken as the maximum. When none match, LEVEL7
        // is returned as the fallback.
        List<MarketShelfLevelConf> levelConfData = marketShelfLevels.FindAll(v => v.id == id && v.marketLevel == marketLevel);
        if (levelConfData == null || levelConfData.Count == 0)
        {
            return MarketShelfLevel.LEVEL7;
        }
        else
        {
            return (MarketShelfLevel)levelConfData[levelConfData.Count - 1].level;
        }
    }
    /// <summary>
    /// 根据货架id和货架等级获取货架配置数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="shelfLevel"></param>
    /// <returns></returns>
    public MarketShelfLevelConf GetMarketShelfLevelConf(int id, MarketShelfLevel shelfLevel)
    {
        // Like the two-argument overload, this ignores market level and returns the first match.
        return marketShelfLevels.Find(v => v.id == id && v.level == (int)shelfLevel);
    }
    /// <summary>
    /// 获取货架升到下一级所增加的库存量
    /// </summary>
    /// <param name="id"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetShelfLevelUpStockExpansion(int id, int level)
    {
        // Both lookups must succeed or the .restockNum access throws NullReferenceException, which
        // includes asking at the top level, where level + 1 has no row. For example, restockNum 10
        // at level 2 and 14 at level 3 gives 4.
        int minRestockNum = GetShelfLevelDataByIdLevel(id, level).restockNum;
        int maxRestockNum = GetShelfLevelDataByIdLevel(id, level + 1).restockNum;
        return maxRestockNum - minRestockNum;
    }
    /// <summary>
    /// 根据id找到Prise配置数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public MarketPriseLevelConf GetPriseLevelDataById(int id)
    {
        return marketPriseLevels.Find(v => v.id == id);
    }
    /// <summary>
    /// 根据Prise等级计算到达该阶段所需的总声望值
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetPriseDataByPriseLevel(int priseLevel)
    {
        // Sums prise over the entries until the first one whose level exceeds priseLevel, so the
        // list must be in rising level order. For example, with levels 1, 2, 3 at prise 100, 200,
        // 300, priseLevel 2 gives 300.
        int addPriseValue = 0;
        foreach (MarketPriseLevelConf mplc in marketPriseLevels)
        {
            if (mplc.level > priseLevel)
            {
                break;
            }
            addPriseValue = addPriseValue + mplc.prise;
        }
        return addPriseValue;
    }
    /// <summary>
    /// 根据规模，获得数据
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public string GetMarketPrebpath(MarketLevel level)
    {
        // Returns the path of the first entry at that level, or an empty string when no entry
        // matches.
        string path = string.Empty;
        foreach (MarketPrefabPathConf mppc in marketPrefabPath)
        {
            if (mppc.level == (int)level)
            {
                path = mppc.path;
                break;
            }
        }
        return path;
    }


    /// <summary>
    /// 根据Level规模获取到达该规模所需的声望值
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetPriseByLevel(MarketLevel level)
    {
        // Gives 0 when no entry has the level, which any threshold comparison against this result
        // will treat as already reached.
        int prise = 0;
        foreach (MarkeLevelConf mlf in markeLevels)
        {
            if (mlf.level == (int)level)
            {
                prise = mlf.prise;
                break;
            }
        }
        return prise;
    }


    /// <summary>
    /// 根据Level规模获取对应于声望的等级
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetPriseLevelByLevel(MarketLevel level)
    {
        // Throws NullReferenceException when no entry has the level, because Find returns null.
        return markeLevels.Find(v => v.level == (int)level).priseLevel;
    }
    /// <summary>
    /// 根据Level规模获取营业相关配置数据
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public MarkeLevelConf GetMarketLevelConf(MarketLevel level)
    {
        MarkeLevelConf mlc = null;
        foreach (MarkeLevelConf mlf in markeLevels)
        {
            if (mlf.level == (int)level)
            {
                mlc = mlf;
                break;
            }
        }
        return mlc;
    }

    public MarketShelfSelectConf GetMarketShelfSelectConf(int id)
    {
        return marketShelfSelects.Find(v => v.id == id);
    }
    /// <summary>
    /// 判断是否能升级超市
    /// </summary>
    /// <param name="tip"></param>
    /// <returns></returns>
    public bool CanUpgrade(ref string tip)
    {
        // Market_LV_10 is treated as the cap; any other level goes on to the reputation check.
        MarketLevel curLevel = SuperMarket.Instance.marketLevel;
        if (curLevel == MarketLevel.Market_LV_10)
        {
            tip = LanguageConfManager.Instance.GetLanguageStrByKey("ZMarketLevelMaxTips");
            return false;
        }

        else
        {
            // Adding 1 to the enum gives the next member by value. If markeLevels has no row for
            // it, GetPriseByLevel returns 0 and the check below passes.
            MarketLevel nextLevel = curLevel + 1;
            int prise = GetPriseByLevel(nextLevel);
            // Upgrading needs the manager's current mPrise to reach the next level's threshold;
            // the tip is set only on the failure paths.
            if (SuperMarketMgr.Instance.mPrise < prise)
            {
                tip = LanguageConfManager.Instance.GetLanguageStrByKey("ZLevelNotEncough");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 根据当前声望获取超市的等级
    /// </summary>
    /// <param name="prise"></param>
    /// <returns></returns>
    public MarketLevel GetMarketLevel(int prise)
    {
        // Walks markeLevels in list order and returns one level below the first entry whose
        // threshold exceeds prise. For example, with thresholds 0, 100 and 300 for levels 1, 2 and
        // 3, prise 150 stops at level 3 and returns level 2. Config level numbers are cast
        // straight to MarketLevel. Any exception, or running out of entries, falls through to
        // Market_LV_1.
        try
        {
            foreach (MarkeLevelConf mlc in this.markeLevels)
            {
                if (prise < mlc.prise)
                {
                    return (MarketLevel)(mlc.level - 1);
                }
                else if (prise >= GetPriseByLevel(MarketLevel.Market_LV_10))
                {
                    return MarketLevel.Market_LV_10;
                }
            }
        }
        catch
        {
        }
        return MarketLevel.Market_LV_1;
    }
    /// <summary>
    /// 根据当前声望获取员工的等级
    /// </summary>
    /// <param name="prise"></param>
    /// <returns></returns>
    public int GetPriseLevel(int prise)
    {
        // Keeps a running total of prise across levels. For example, with 100, 200 and 300 for
        // levels 1 to 3, the totals are 100, 300 and 600. Then 250 returns 1, 300 returns 2, and
        // 700 returns 3. The 700 case works through the last-level branch, which needs the last
        // level number to equal the list count. An empty list or an exception gives 0.
        try
        {
            int priseCount = 0;
            foreach (MarketPriseLevelConf mlf in marketPriseLevels)
            {
                priseCount = priseCount + mlf.prise;
                if (prise < priseCount)
                {
                    return mlf.level - 1;
                }
                else if (prise == priseCount)
                {
                    return mlf.level;
                }
                else
                {
                    if (mlf.level == marketPriseLevels.Count && prise > priseCount)
                    {
                        return mlf.level;
                    }
                }
            }
        }
        catch (Exception e)
        {
            LtLog.Info(e.Message);
        }
        return 0;
    }
    /// <summary>
    /// 根据声望的等级获取配置
    /// </summary>
    /// <param name="priseLevel"></param>
    /// <returns></returns>
    public MarketPriseLevelConf GetMarketPriseLevelConfByPriseLevel(int priseLevel)
    {
        // Returns the first entry with the level, or null.
        MarketPriseLevelConf mpf = null;

        foreach (MarketPriseLevelConf mlf in marketPriseLevels)
        {
            if (mlf.level == priseLevel)
            {
                mpf = mlf;
                break;
            }
        }
        return mpf;
    }
    /// <summary>
    /// 根据超市等级，获得该等级对应npc数量
    /// </summary>
    /// <param name="goodsNum"></param>
    /// <param name="level"></param>
    public void GetNoramlNpcNumByGoodsNum(int goodsNum, MarketLevel level, out int normalNum, out int burstNum)
    {
        // Both outputs start at 0 and stay 0 when no NPC row has the level. burstNum is returned
        // as burst plus normal, for example normal 5 and burst 3 give burstNum 8.
        normalNum = 0;
        burstNum = 0;
        try
        {
            foreach (MarketNpcConf mnc in marketNpcs)
            {
                if (level == mnc.level)
                {
                    normalNum = mnc.normalNum;
                    burstNum = mnc.burstNum + normalNum;
                    break;
                }

            }
        }
        catch(Exception)
        {
           
        }
    }

    /// <summary>
    /// Looks up the current market level's direction list, and the indexer throws
    /// KeyNotFoundException when that level had no path data. A forward from-to match returns its
    /// direction as stored. Otherwise a reversed match adds 180 to y, so a stored (0, 90, 0) for A
    /// to B yields (0, 270, 0) for B to A. No match in either direction gives Vector3.zero.
    /// </summary>
    public static Vector3 GetPathDirection(String from, String to)
    {
        MarketLevel curLevel = SuperMarket.Instance.marketLevel;
        List<MarketPathDirectionConf> directions = instance.marketPathDirections[curLevel];
        MarketPathDirectionConf mpdc = null;
        foreach (MarketPathDirectionConf con in directions)
        {
            if (con.from.Equals(from) && con.to.Equals(to))
            {
                mpdc = con;
                break;
            }
        }
        if (mpdc != null)
        {
            return mpdc.direction;
        }
        else
        {
            mpdc = directions.Find(v => v.from.Equals(to) && v.to.Equals(from));
            if (mpdc != null)
            {
                return mpdc.direction + new Vector3(0, 180.0f, 0);
            }
        }
        return Vector3.zero;
    }

    public static MarketDecorateConf GetDecoration(int id)
    {
        // Static shortcut through instance; returns null when no decoration has the id.
        return instance.marketDecorates.Find((MarketDecorateConf conf) =>
        {

            return conf.id == id;
        });
    }


    public string GetBubbleContent(NpcBubbleType npcType, NpcBubbleKey key)
    {
        // Random.Range with int bounds excludes the maximum, so index falls in 0..Count-1. No
        // matching text gives an empty string.
        List<MarketNpcBubbleText> mnbt = marketNpcBubbleTexts.FindAll(v => v.npcType == npcType && v.key == key);

        if (mnbt.Count == 0)
            return String.Empty;

        int index = UnityEngine.Random.Range(0, mnbt.Count);

        if (mnbt[index] != null)
            return mnbt[index].content;

        return String.Empty;
    }


    /// <summary>
    /// One list is reused across calls: each call clears and refills it. A list returned earlier
    /// therefore changes on the next call, and callers that need to keep it must copy it.
    /// </summary>
    private List<MarketPedestrianPathText> pedestrianPathList;
    public List<MarketPedestrianPathText> GetPedestrainPathTextByBornPoint(int bornPoint)
    {
        if (this.pedestrianPathList == null)
        {
            this.pedestrianPathList = new List<MarketPedestrianPathText>();
        }
        this.pedestrianPathList.Clear();
        foreach (MarketPedestrianPathText pd in this.marketPedestrianPathTexts)
        {
            if (pd.bornPoint == bornPoint)
            {
                this.pedestrianPathList.Add(pd);
            }
        }
        return this.pedestrianPathList;
    }

    public bool PathInValidate(String from, String to, String npcTypeName)
    {

        bool t = false;

        foreach (MarketPathInValidate item in this.pathInValidateTexts)
        {
            // String == compares by value, and all three fields must match exactly, including
            // case.
            if (item.from == from && item.to == to && item.npcTypeName == npcTypeName)
            {
                t = true;
                break;
            }
        }

        return t;
    }

    public String GetGoodsKindDesc(MarketGoodConf marketGoodConf)
    {

        // The language key is built from the kind number, so kind 3 looks up "ZGoodsKind_3".
        String desc = LanguageConfManager.Instance.GetLanguageStrByKey("ZGoodsKind_" + marketGoodConf.kind);


        return desc;
    }

    public MarketDecorateConf GetMarketDecoration(int id)
    {
        foreach (MarketDecorateConf ct in marketDecorates)
        {
            if (ct.id == id)
            {
                return ct;
            }

        }
        return null;
    }

    /// <summary>
    /// Reused cache list; each GetDecorations call clears it, so an earlier result is overwritten.
    /// </summary>
    private List<MarketDecorateConf> desList;
    public List<MarketDecorateConf> GetDecorations(DecorateType type)
    {
        if (desList == null)
        {
            desList = new List<MarketDecorateConf>();
        }
        desList.Clear();
        foreach (MarketDecorateConf ct in marketDecorates)
        {
            // Compares the config's int kind against the enum's underlying value.
            if (ct.kind == (int)type)
            {
                desList.Add(ct);
            }
        }
        return desList;
    }

    public MarketContainerConf GetMarketLand(int marketLevel, int line)
    {
        // First container row at that market level and line, or null.
        return marketContainers.Find(v => v.marketLevel == marketLevel && v.line == line);
    }

    public List<MarketContainerConf> GetMarketContainers(int marketLevel, int kind)
    {
        return marketContainers.FindAll(v => v.marketLevel == marketLevel && v.kind == kind);
    }

    public List<int> GetContainerIdByMarketLevel(int marketLevel, int kind)
    {
        List<MarketContainerConf> marketCListCon = GetMarketContainers(marketLevel, kind);
        if (marketCListCon != null && marketCListCon.Count > 0)
        {
            List<int> idList = new List<int>();
            for (int i = 0; i < marketCListCon.Count; i++)
            { 
                String container = marketCListCon[i].ContainerId;
                String[] idsAry = container.Split(',');
                if (marketCListCon[i].line % 2 == 0)
                {
                    for (int k = idsAry.Length - 1; k >= 0; k--)
                    {
                        idList.Add(System.Convert.ToInt32(idsAry[k]));
                    }
                }
                else
                {
                    for (int k = 0; k < idsAry.Length; k++)
                    {
                        idList.Add(System.Convert.ToInt32(idsAry[k]));
                    }
                }
            }
            return idList;
        }
        return null;
    }

    public List<MarketGoodConf> GetAuthorizeGoods()
    {
        List<MarketGoodConf> goods = new List<MarketGoodConf>();
        for (int i = 0; i < markeGoods.Count; i++)
        {

            // Each good is checked against SuperMarketMgr's live authorization state, so the
            // result reflects the moment of the call, in markeGoods order.
            if(SuperMarketMgr.Instance.isGoodsAuthorize(markeGoods[i].id))
            {
                goods.Add(markeGoods[i]);
            }
        }
        return goods;
    }

    /// <summary>
    /// 获取各家店铺某个星级的配置
    /// </summary>
    /// <param name="star"></param>
    /// <param name="category"></param>
    /// <returns></returns>
    public List<MarketShopConf> GetMarketShopsConf(int star, ShopCategory category)
    {
        // Returns every shop entry with that star and category, as a new list that may be empty.
        return marketShops.FindAll(v => v.star == star && v.category == category);
    }

    /// <summary>
    /// 获取各家店铺某个等级状态
    /// </summary>
    /// <param name="category"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public MarketShopConf GetMarketShopConf(ShopCategory category, int level)
    {
         // Searches the per-category list built during loading and returns the first entry with
         // the level. A category outside the eight handled ones, or a missing level, gives null.
         MarketShopConf er = null; 

         if (category == ShopCategory.Movie)
         {
             foreach (MarketShopConf item in movieShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Barber)
         {
             foreach (MarketShopConf item in barberShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Pet)
         {
             foreach (MarketShopConf item in petShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.HotPot)
         {
             foreach (MarketShopConf item in hotPotShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Toy)
         {
             foreach (MarketShopConf item in toyShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Breakfast)
         {
             foreach (MarketShopConf item in breakfastShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Cafes)
         {
             foreach (MarketShopConf item in cafesShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else if (category == ShopCategory.Cake)
         {
             foreach (MarketShopConf item in cakeShopCategory)
             {
                 if (item.category == category && item.level == level)
                 {
                     er = item;
                     break;
                 }
             }
         } 
         else
         {
         }
        return er;
    }

    public int GetMarketShopMaxlevel(ShopCategory category)
    {
        // The last entry of the category in list order is taken as the maximum level, and 1 is
        // returned when the category has no entries.
        int position = 1;
        List<MarketShopConf> sc = marketShops.FindAll(v => v.category == category);
        if (sc != null && sc.Count > 0)
        {
            position = sc[sc.Count - 1].level; ;
        }
        return position;
    }

    public int GetMarketHouseMaxlevel()
    {
        // The last house entry is taken as the maximum level, with 1 as the fallback for an empty
        // list.
        int position = 1;
        if (marketHouses != null && marketHouses.Count > 0)
        {
            position = marketHouses[marketHouses.Count - 1].level;
        }
        return position;
    }

    public MarketYanJiuDianConf GetYanJiuDianConf(YanJiuDianCategory category)
    {
        // Returns the first entry of that category, or null.
        return yanJiuDians.Find(v => v.category == category);
    }

    public MarketYanJiuDianConf GetYanJiuDianConf(String id)
    {
        return yanJiuDians.Find(v => v.id == id);
    }

    /// <summary>
    /// First house entry at that level, or null.
    /// </summary>
    public MarketHouseConf GetMarketHouseConf(int level)
    {
        MarketHouseConf mhc = null;
        foreach (MarketHouseConf item in marketHouses)
        {
            if (item.level == level)
            {
                mhc = item;
                break;
            }
        }

        return mhc;
    }

    /// <summary>
    /// 获取各家商店状态
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public List<MarketHouseConf> GetMarketHousesConf(int star)
    {
        return marketHouses.FindAll(v => v.star == star);
    }

    public CarportExpand GetCarportExpand(int curCapacity)
    {
        // Matches only an entry whose curCapacity equals the given capacity exactly; any other
        // value gives null.
        return carportExpands.Find(v => v.curCapacity == curCapacity);
    }

  


}
