/*
 * Loads the game's store, gift, VIP, farm and reward tables from XML text assets (or from override
 * files in the persistent data folder) and serves them to dialogs and other managers. Start runs
 * every loader once in a fixed order; most fill this object's lists or dictionaries, and some fill
 * static lists owned by dialog and manager classes. Gift lookups go through GetGift, which merges
 * remote settings into the cached entry before OpenGiftDialog, QueueOpenGiftDialog and the
 * month-card dialog opener decide whether and which prefab to show. Recharge totals, VIP level,
 * daily spend, material purchase counts and per-gift daily show counts are kept in PlayerPrefs
 * keys that the methods here read and write.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Text;
using System.Security.Policy;
public partial class IAPManager_New : MonoBehaviour
{
    /// <summary>
    /// Serialized XML sources assigned in the Unity inspector. Each loader reads the .text of one
    /// of these, so an unassigned asset makes its loader throw from Start.
    /// </summary>
    public TextAsset Asset_MonthCardRewrad;
    public TextAsset Asset_LevelupCard;
    public TextAsset Asset_MagicCard;
    public TextAsset Asset_TuJian;
    public TextAsset Asset_Items;
    public TextAsset Asset_Storage;
    public TextAsset Asset_Vip;
    public TextAsset Asset_Currency;
    public TextAsset Asset_StoreCurrency;
    public TextAsset Asset_StoreCurrency_Google;
    public TextAsset Asset_StoreCurrency_Google_US;
    public TextAsset Asset_StoreCurrency_Google_JPN;
    public TextAsset Asset_StoreCurrency_Google_KOR;
    public TextAsset Asset_StoreCurrency_IOS;
    public TextAsset Asset_StoreCurrency_IOS_US;
    public TextAsset Asset_StoreMaterial;
    public TextAsset Asset_GiftPackage;
    public TextAsset Asset_GiftPackage_False;
    public TextAsset Asset_GiftPackage_IOS;
    public TextAsset Asset_PrizeWheelReward;
    public TextAsset Asset_PrizeWheelReward_IOS;
    public TextAsset Asset_InviteReward;
    public TextAsset Asset_HongBao;
    public TextAsset Asset_Role;
    public TextAsset Asset_Role_IOS;
    public TextAsset Asset_TinyFarm;
    public TextAsset Asset_TinyFarmMood;
    public TextAsset Asset_TinyFarmExp;
    public TextAsset Asset_Games;
    public TextAsset Asset_Number;
    /// <summary>
    /// Path used by loadcompelete when deciding whether to delete a file.
    /// </summary>
    string str = string.Empty;
    public SVDialog giftPackagePrefab;
    public SVDialog growupPackagePrefab;
    public SVDialog boxPrefab;
    public SVDialog giftSmallPrefab;
    //联通礼包
    public SVDialog uniComgiftPrefab;

    public SVDialog StoreShopDialog;
    public SVDialog giftPayFailPrefab;
    public SVDialog jz_gongxianPrefab;

    public SVDialog ShopWaitingDialog;
    //月度礼包弹窗
    public SVDialog MonthCardMobileNormalDialog;
    public SVDialog MonthCardMobileJueseDialog;
    public SVDialog MonthCardMobileLibaoSmallDialog;
    public SVDialog MonthCardMobileLibaoLargeDialog;
    /// <summary>
    /// Single shared instance, set in the constructor rather than in Awake, so it is available even
    /// before Start has loaded any table.
    /// </summary>
    public static IAPManager_New Instance ;
    public List<VipPrivilege> VipPrivilegeList;
    public List<Currency> CurrencyList;
    public List<StoreCurrency> StoreCurrencyList;
    public List<ShopMaterial> StoreMaterialList;
    /// <summary>
    /// Gift table keyed by gift id and filled by ReadGiftPackageXml. GetGift hands out these same
    /// objects and writes remote overrides into them, so changes persist for later callers.
    /// </summary>
    private Dictionary<int, Currency> giftpackageList;
    /// <summary>
    /// Maps itemId to the parsed item, filled by readItemsXml.
    /// </summary>
    public Dictionary<int, Items> ItemsList;
    public Dictionary<int, Currency> GiftpackageList { get { return giftpackageList; } }
    /// <summary>
    /// Every wheel reward in file order; the three lists below hold the same objects split by type
    /// and itemId.
    /// </summary>
    public List<PrizeWheelReward> PrizeWheelRewardList;
    public List<PrizeWheelReward> PrizeWheelRewardListCoin;
    public List<PrizeWheelReward> PrizeWheelRewardListKey;
    public List<PrizeWheelReward> PrizeWheelRewardListGoods;
    public List<InviteReward> InviteRewardList;

    /// <summary>
    /// Static lists shared by every instance and loaded once; their loaders skip work when the list
    /// is already non-null.
    /// </summary>
    public static List<Role> RoleList;

    public static List<Games> GamesList;
    public static List<Number> NumberList;

    //自动扣费时，进行原价购买
    [HideInInspector]
    public PayType paytp;
    /// <summary>
    /// Raised by SetMaterialBuyedCount with the new count after it is stored.
    /// </summary>
    public static Action<int> MaterialCountChangedCall;
    public IAPManager_New()
    {
        // Only an exact IAPManager_New claims Instance, so a subclass never replaces the shared
        // reference.
        if (GetType() == typeof(IAPManager_New))
        {
            Instance = this;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Ensures the folder exists that ReadStoreCurrencyXml and ReadGiftPackageXml probe for
        // override files.
        string dir = Application.persistentDataPath + "/Files/";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        // Loaders run in this order. readItemsXml comes first among the rest, and a throw from any
        // loader stops every loader after it.
        readMonthCardReward();
        readItemsXml();
        readVipXml();
        ReadCurrencyXml();
        ReadGiftPackageXml();
        ReadStoreCurrencyXml();
        ReadStoreMaterialXml();
        readPrizeWheelRewardXml();
        readTinyFarmXml();
        ReadTinyFarmMoodXml();
        ReadTinyFarmExpXml();
        readLevelupCard();
        readTuJian();
        readStorageXml();
        readInviteRewardXml();
        readHongBaoXml();
        readGamesXml();
        readNumberXml();
        readMagicCard();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void readMagicCard()
    {
        // Each MagicCard node yields a content with exactly nine slots, read from attributes card1
        // to card9.
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_MagicCard.text);

        XMLNodeList nodeList = node.GetNodeList("MagicCards>0>MagicCard");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            MagicCardContent content = new MagicCardContent();
            content.id = Convert.ToInt32(temp.GetValue("@id"));

            for (int j = 0; j < 9; j++)
            {
                MagicCardItem item = new MagicCardItem();
                item.id = j + 1;
                // Each card attribute is "key,count". A value without a comma throws on index 1,
                // and a non-numeric count throws in Convert.ToInt32.
                item.key = temp.GetValue("@card" + (j + 1)).Split(',')[0];
                item.num = Convert.ToInt32(temp.GetValue("@card" + (j + 1)).Split(',')[1]);
                content.MagicCard.Add(item);
            }

            // Appends to a static list on the dialog, so every call of this method adds another
            // full copy.
            MagicCardDialog.MagicCardContentList.Add(content);
        }
    }

    void readMonthCardReward()
    {
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_MonthCardRewrad.text);
        XMLNodeList nodeList = node.GetNodeList("MonthCards>0>MonthCardsItems");
        // Parsing of the month card nodes is handed to MonthCardRewardManager.InitItemDB.
        MonthCardRewardManager.InitItemDB(nodeList);
    }


    void readLevelupCard()
    {
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_LevelupCard.text);

        // Each RewardItem carries a class, a rate and an "@items" value of the form "key,count".
        XMLNodeList nodeList = node.GetNodeList("LevelupCards>0>RewardItem");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            LevelUpRewardItem item = new LevelUpRewardItem();
            item.rewardItemClass = Convert.ToInt32(temp.GetValue("@class"));
            item.rewardItemRate = Convert.ToInt32(temp.GetValue("@rate"));
            string[] itemStr = temp.GetValue("@items").Split(',');
            item.rewardItemKey = itemStr[0];
            item.rewardItemCount = Convert.ToInt32(itemStr[1]);
            // Groups rewards by class in the dialog's static dictionary, creating the list the
            // first time a class appears. For example, three nodes with class 2 end up in one list
            // under key 2, in file order.
            if (!LevelupBounsDialog.LevelupCardContentList.ContainsKey(item.rewardItemClass))
            {
                LevelupBounsDialog.LevelupCardContentList.Add(item.rewardItemClass, new List<LevelUpRewardItem>());
            }
            LevelupBounsDialog.LevelupCardContentList[item.rewardItemClass].Add(item);
        }
    }

    void readTuJian()
    {
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_TuJian.text);
        XMLNodeList nodeList = node.GetNodeList("Tujians>0>Tujian");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            TuJianItem item = new TuJianItem();
            item.id = temp.GetValue("@id");
            item.tab = Convert.ToInt32(temp.GetValue("@tab"));
            item.sorting = Convert.ToInt32(temp.GetValue("@sorting"));
            // Convert.ToBoolean accepts "True" or "False" in any case; other text throws.
            item.allowedToJump = Convert.ToBoolean(temp.GetValue("@allowedToJump"));
            item.jump = temp.GetValue("@jump");
            TuJianDialog.TuJianItems.Add(item);
        }
    }

    void readItemsXml()
    {
        // Recreated on each call, but GameCenter.items below is only appended to, so repeated
        // calls add duplicates there.
        ItemsList = new Dictionary<int, Items>();
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_Items.text);
        XMLNodeList nodeList = node.GetNodeList("item>0>Item");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            Items item = new Items();
            // Fields are child elements here (name>0>_text), not attributes as in the other
            // tables.
            item.itemId = Convert.ToInt32(temp.GetValue("itemId>0>_text"));
            item.name = temp.GetValue("name>0>_text");
            item.id = temp.GetValue("id>0>_text");
            GameCenter.items.Add(item);
            // Dictionary.Add throws on a repeated itemId, which stops the load partway through.
            ItemsList.Add(item.itemId, item);
        }

    }

    void readStorageXml()
    {
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_Storage.text);
        XMLNodeList nodeList = node.GetNodeList("ArrayOfProtoStorageLevelOverridekey>0>ProtoStorageLevelOverridekey");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            // Entries are sorted by the prefix of their id. Those starting with "vaultLevel" feed
            // costList and those with "siloLevel" feed costList2, in file order. Ids with any
            // other prefix are ignored.
            if (temp.GetValue("@id").StartsWith("vaultLevel"))
            {
                StorageUpgradeDialog.costList.Add(Convert.ToInt32(temp.GetValue("@key")));
            }
            else if (temp.GetValue("@id").StartsWith("siloLevel"))
            {
                StorageUpgradeDialog.costList2.Add(Convert.ToInt32(temp.GetValue("@key")));
            }
        }
    }

    void readVipXml()
    {
        VipPrivilegeList = new List<VipPrivilege>();
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_Vip.text);

        XMLNodeList nodeList = node.GetNodeList("Vips>0>Vip");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            // Parsing of each Vip node is delegated to VipPrivilege.Load. The list order matters
            // later: CurVipForRecharge expects ascending recharge thresholds, and CurVip and
            // UnlockRoleForVip index the list by level.
            VipPrivilege data = VipPrivilege.Load(temp);
            VipPrivilegeList.Add(data);
        }
    }

    public void ReadStoreCurrencyXml()
    {
        // Reuses the existing list and clears it, so a reload replaces the contents without
        // changing the list reference other code may hold.
        if(StoreCurrencyList == null)
        {
            StoreCurrencyList = new List<StoreCurrency>();
        }
		StoreCurrencyList.Clear();
        string content = string.Empty;
        // A StoreShop2333.xml file in the persistent Files folder takes precedence over every
        // bundled asset.
        FileInfo fi = new FileInfo(Application.persistentDataPath + "//Files//StoreShop2333.xml");
        StreamReader sr =  null;

        if( fi.Exists )
        {
			StoreCurrencyList.Clear();
            // Reads the whole file as text and closes the reader before parsing.
            sr = fi.OpenText();
            content = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        else
        {
            // With no override file, the asset is chosen by the GoogleSymble.isGoogle flag and
            // then by GameCenter's language. Chinese, Japanese and Korean have their own assets,
            // and every other language uses the _US variant.
            if (GoogleSymble.isGoogle)
            {
                if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    content = Asset_StoreCurrency_Google.text;
                }
                else if(GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
                {
                    content = Asset_StoreCurrency_Google_JPN.text;
                }
                else if(GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
                {
                    content = Asset_StoreCurrency_Google_KOR.text;
                }
                else
                {
                    content = Asset_StoreCurrency_Google_US.text;
                }
            }
            else
            {
                content = Asset_StoreCurrency.text;
            }
        }
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(content);

        XMLNodeList nodeList = node.GetNodeList("StoreShops>0>StoreShop");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            StoreCurrency data = StoreCurrency.LoadStoreCurrency(temp);
            StoreCurrencyList.Add(data);
        }
    }

    /// <summary>
    /// Linear search that returns the first entry whose giftid matches, or null when none does.
    /// </summary>
    public StoreCurrency GetStoreCurrencyByGiftId(int giftId)
    {
        foreach (StoreCurrency item in StoreCurrencyList)
        {
            if (item.giftid.Equals(giftId))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetStoreCurrencyByGiftId, but it matches on payid.
    /// </summary>
    public StoreCurrency GetStoreCurrencyById(int Id)
    {
        foreach (StoreCurrency item in StoreCurrencyList)
        {
            if (item.payid.Equals(Id))
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Deletes the file at str if one exists there.
    /// </summary>
    void loadcompelete(GameObject obj)
    {
        if(File.Exists(str))
        {
            File.Delete(str);
        }
    }
    /// <summary>
    /// The parameter hides the str field. When no file exists at the given path, every store entry
    /// is marked as no longer needing a download.
    /// </summary>
    void OnLoadassetError(string str)
    {
        if(!File.Exists(str))
        {
            for(int i = 0; i < StoreCurrencyList.Count; ++i)
            {
                StoreCurrencyList[i].isNeedDownload = false;
            }
        }
    }

    //表包商城金币
    public void ReadCurrencyXml()
    {
        // Always built from the bundled asset; unlike the store and gift tables, no override file
        // is checked here.
        CurrencyList = new List<Currency>();

        string content = string.Empty;
        content = Asset_Currency.text;
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(content);

        XMLNodeList nodeList = node.GetNodeList("Shops>0>Shop");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            Currency data = Currency.LoadCurrency(temp);
            CurrencyList.Add(data);
        }
    }


    public void ReadGiftPackageXml()
    {
        giftpackageList = new Dictionary<int, Currency>();
        string content = string.Empty;
        // A Hotsell233.xml file in the persistent Files folder overrides the bundled gift tables.
        FileInfo fi = new FileInfo(Application.persistentDataPath + "//Files//Hotsell233.xml");
        StreamReader sr = null;

        if (fi.Exists)
        {
            sr = fi.OpenText();
            content = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        else
        {
            // Without an override file, PaymentSDK.IsCP selects between the two bundled gift
            // assets.
            if (PaymentSDK.getInstance.IsCP())
                content = Asset_GiftPackage_False.text;
            else
                content = Asset_GiftPackage.text;
        }



        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(content);
        XMLNodeList nodeList = node.GetNodeList("Hotsells>0>Hotsell");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            // Each Hotsell node becomes a Currency through LoadGift.
            Currency data = Currency.LoadGift(temp);
            //如果不为谷歌 则不加载周卡
            if (!GoogleSymble.isGoogle)
            {
                // When the GoogleSymble.isGoogle flag is off, gift id 9 is left out for the two
                // listed channel ids. Every other gift, and gift 9 on other channels, is kept.
                string k = NearByManager.Instance.ChannelId;
                if (data.id == 9 && (k.Equals("2000000") || k.Equals("0002160")))
                {
                    continue;
                }
            }

            // A repeated gift id makes Dictionary.Add throw and ends the load.
            giftpackageList.Add(data.id, data);
        }

    }


    private void readPrizeWheelRewardXml()
    {
        // All four lists are rebuilt on each call.
        PrizeWheelRewardList = new List<PrizeWheelReward>();
        PrizeWheelRewardListCoin = new List<PrizeWheelReward>();
        PrizeWheelRewardListKey = new List<PrizeWheelReward>();
        PrizeWheelRewardListGoods = new List<PrizeWheelReward>();
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_PrizeWheelReward.text);

        XMLNodeList nodeList = node.GetNodeList("Rewards>0>Reward");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            PrizeWheelReward data = PrizeWheelReward.Load(temp);
            PrizeWheelRewardList.Add(data);
            // Type 1 rewards are split by itemId into the coin and key lists; a type 1 reward with
            // any other itemId lands only in the full list. Type 2 rewards go to the goods list.
            if (data.type == 1)
            {
                if (data.itemId.Equals("coin"))
                {
                    PrizeWheelRewardListCoin.Add(data);
                }
                else if (data.itemId.Equals("key"))
                {
                    PrizeWheelRewardListKey.Add(data);
                }
            }
            else if (data.type == 2)
            {
                PrizeWheelRewardListGoods.Add(data);
            }
        }
    }
    private void readInviteRewardXml()
    {
        InviteRewardList = new List<InviteReward>();
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_InviteReward.text);

        XMLNodeList nodeList = node.GetNodeList("Rewards>0>Reward");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            InviteReward data = InviteReward.Load(temp);
            InviteRewardList.Add(data);
        }
    }

    void readHongBaoXml()
    {
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(Asset_HongBao.text);
        XMLNodeList nodeList = node.GetNodeList("HongBaos>0>HongBao");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XMLNode temp = nodeList[i] as XMLNode;
            HongBao item = new HongBao();
            item.id = Convert.ToInt32(temp.GetValue("@id"));
            item.name = temp.GetValue("@name");
            // "@items" is parsed into a reward list by Currency.Item.LoadList.
            item.items = Currency.Item.LoadList(temp.GetValue("@items"));
            item.cost = Convert.ToInt32(temp.GetValue("@cost"));
            HongBaoDialog.hongBao.Add(item);
        }
    }

    void readRoleXml()
    {
        // Loaded only while the static list is still null, so the first instance to run this fills
        // it for the whole session.
        if (RoleList == null)
        {

            RoleList = new List<Role>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_Role.text);

            XMLNodeList nodeList = node.GetNodeList("Roles>0>Role");
            for (int i = 0; i < nodeList.Count; i++)
            {
                XMLNode temp = nodeList[i] as XMLNode;
                Role data = Role.Load(temp);
                RoleList.Add(data);
            }
        }
    }

    void readGamesXml()
    {
        // Same load-once guard as readRoleXml: a non-null GamesList is kept as is.
        if (GamesList == null)
        {

            GamesList = new List<Games>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_Games.text);

            XMLNodeList nodeList = node.GetNodeList("Games>0>Game");
            for (int i = 0; i < nodeList.Count; i++)
            {
                XMLNode temp = nodeList[i] as XMLNode;
                Games data = Games.Load(temp);
                GamesList.Add(data);
            }
        }
    }

    void readTinyFarmXml()
    {
        // The farm tables live in static fields on TinyFarmManager and are loaded only once, by
        // whichever call finds them still null.
        if (TinyFarmManager.tinyFarmAnimalsCategorys == null)
        {
            TinyFarmManager.tinyFarmAnimalsCategorys = new List<TinyFarmAnimalsCategory>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_TinyFarm.text);

            XMLNodeList nodeList = node.GetNodeList("TinyFarmAnimalCategorys>0>TinyFarmAnimalCategory");
            for (int i = 0; i < nodeList.Count; i++)
            {
                TinyFarmAnimalsCategory tfacategory = new TinyFarmAnimalsCategory();
                XMLNode temp = nodeList[i] as XMLNode;
                tfacategory.id = Convert.ToInt32(temp.GetValue("@id"));
                tfacategory.category = Convert.ToInt32(temp.GetValue("@category"));
                tfacategory.name = temp.GetValue("@name");
                tfacategory.growTime = Convert.ToInt32(temp.GetValue("@growTime"));
                tfacategory.growCoin = Convert.ToInt32(temp.GetValue("@growCoin"));
                tfacategory.growExp = Convert.ToInt32(temp.GetValue("@growExp"));
                // Price fields are parsed as item lists and only the first item is kept; an empty
                // list throws here.
                tfacategory.buyPrice = Currency.Item.LoadList(temp.GetValue("@buyPrice"))[0];
                tfacategory.salePrice = Currency.Item.LoadList(temp.GetValue("@salePrice"))[0];
                tfacategory.shopOrder = Convert.ToInt32(temp.GetValue("@shopOrder"));
                tfacategory.isHot = Convert.ToInt32(temp.GetValue("@isHot"));
                tfacategory.moodNeed = Convert.ToInt32(temp.GetValue("@moodNeed"));
                tfacategory.moodPrice = Convert.ToInt32(temp.GetValue("@moodPrice"));
                tfacategory.atlas = temp.GetValue("@atlas");
                // Animation frame lists are comma-separated and kept as string arrays without
                // further parsing.
                tfacategory.forward = temp.GetValue("@forward").Split(',');
                tfacategory.back = temp.GetValue("@back").Split(',');
                tfacategory.forwardidle = temp.GetValue("@forwardidle").Split(',');
                tfacategory.backidle = temp.GetValue("@backidle").Split(',');
                // Parsed with the invariant culture, so a value such as "1.5" reads the same
                // whatever the device's locale uses as decimal separator.
                tfacategory.scale = float.Parse(temp.GetValue("@scale"), System.Globalization.CultureInfo.InvariantCulture);
                tfacategory.shadowScale = float.Parse(temp.GetValue("@shadowScale"), System.Globalization.CultureInfo.InvariantCulture);
                tfacategory.sound = temp.GetValue("@sound").Split(',');

                TinyFarmManager.tinyFarmAnimalsCategorys.Add(tfacategory);
            }
        }
    }

    void ReadTinyFarmMoodXml()
    {
        if (TinyFarmManager.tinyFarmAnimalsMoods == null)
        {
            TinyFarmManager.tinyFarmAnimalsMoods = new List<TinyFarmMoods>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_TinyFarmMood.text);

            XMLNodeList nodeList = node.GetNodeList("TinyFarmAnimalMoods>0>TinyFarmAnimalMood");
            for (int i = 0; i < nodeList.Count; i++)
            {
                TinyFarmMoods temptfm = new TinyFarmMoods();
                XMLNode temp = nodeList[i] as XMLNode;
                // Each mood row pairs two ids with up to three (odds, child) outcomes, each stored
                // as an integer.
                temptfm.id1 = Convert.ToInt32(temp.GetValue("@id1"));
                temptfm.id2 = Convert.ToInt32(temp.GetValue("@id2"));
                temptfm.odds1 = Convert.ToInt32(temp.GetValue("@odds1"));
                temptfm.child1 = Convert.ToInt32(temp.GetValue("@child1"));
                temptfm.odds2 = Convert.ToInt32(temp.GetValue("@odds2"));
                temptfm.child2 = Convert.ToInt32(temp.GetValue("@child2"));
                temptfm.odds3 = Convert.ToInt32(temp.GetValue("@odds3"));
                temptfm.child3 = Convert.ToInt32(temp.GetValue("@child3"));

                TinyFarmManager.tinyFarmAnimalsMoods.Add(temptfm);
            }
        }
    }

    void ReadTinyFarmExpXml()
    {
        if (TinyFarmManager.tinyFarmAnimalsExps == null)
        {
            TinyFarmManager.tinyFarmAnimalsExps = new List<TinyFarmExps>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_TinyFarmExp.text);

            XMLNodeList nodeList = node.GetNodeList("TinyFarmAnimalExps>0>TinyFarmAnimalExp");
            for (int i = 0; i < nodeList.Count; i++)
            {
                TinyFarmExps temptfe = new TinyFarmExps();
                XMLNode temp = nodeList[i] as XMLNode;
                // One row per level with the exp value for that level.
                temptfe.level = Convert.ToInt32(temp.GetValue("@level"));
                temptfe.exp = Convert.ToInt32(temp.GetValue("@exp"));

                TinyFarmManager.tinyFarmAnimalsExps.Add(temptfe);
            }
        }
    }

    void readNumberXml()
    {
        // Loaded once; GetChineseNumber depends on this list being filled.
        if (NumberList == null)
        {
            NumberList = new List<Number>();

            XMLParser parser = new XMLParser();
            XMLNode node = parser.Parse(Asset_Number.text);

            XMLNodeList nodeList = node.GetNodeList("Numbers>0>Number");
            for (int i = 0; i < nodeList.Count; i++)
            {
                XMLNode temp = nodeList[i] as XMLNode;
                Number data = Number.Load(temp);
                NumberList.Add(data);
            }
        }


    }
    /// <summary>
    /// 假定只有一位。
    /// </summary>
    public static string GetChineseNumber(int arabNumber)
    {
        string cn = string.Empty;
        // Scans the whole list without stopping, so if two entries share arabNum the later one
        // wins. With no match the number is returned as digits, e.g. 12 gives "12" when no entry
        // has arabNum 12.
        for (int i = 0; i < NumberList.Count; i++)
        {
            if (arabNumber == NumberList[i].arabNum)
            {
                cn = NumberList[i].chineseNum;
            }
        }

        return (cn == string.Empty) ? arabNumber.ToString() : cn;
    }
    /// <summary>
    /// 通过该方法计算出玩家当前可以享受的vip等级
    /// </summary>
    public int CurVipForRecharge()
    {
        // Walks the VIP list in order and stops at the first threshold above the stored total.
        // With thresholds 0, 10 and 50 and a total of 30, the loop passes the first two, breaks on
        // 50, and returns the level of the 10 entry. Below the first threshold the result is 0.
        int result = 0;
        int charge = PlayerPrefs.GetInt("LtRecharge", 0);
        foreach (VipPrivilege vip in VipPrivilegeList)
        {
            if (charge < vip.recharge) break;
            result = vip.level;
        }
        return result;
    }
    /// <summary>
    /// 解锁角色
    /// </summary>
    public void UnlockRoleForVip()
    {
        // Unlocks the models of every VIP entry from index 1 up to the stored level, so the list
        // position must match the VIP level.
        int level = PlayerPrefs.GetInt("LtVip", 0);
        for (int i = 1; i <= level; i++)
        {
            string[] models = VipPrivilegeList[i].model;//0为男性 1为女性 参见VipPrivilege.cs
            for (int j = 0; j < models.Length; j++)
            {
                int modelId = 0;
                // Each model string is parsed to an icon id; text that does not parse becomes 0.
                int.TryParse(models[j], out modelId);
                Icon icon = IconManager.getIconById(modelId);
                icon.IsLock = false;
                // The character card list is refreshed only when a GameRegister instance exists.
                if (GameRegister.Instance != null)
                {
                    GameRegister.Instance.UpdateCharacterCardList();
                }
            }
        }
    }
    /// <summary>
    /// 解锁角色id
    /// </summary>
    /// <returns>The role identifier.</returns>
    public int UnlockRoleId(VipPrivilege vip)
    {
        int modelId = 0;
        // The stored LtSex value (default 0) picks which model of the entry is used; unparsable
        // text yields 0.
        int sex = PlayerPrefs.GetInt("LtSex", 0);
        int.TryParse(vip.model[sex], out modelId);
        return modelId;
    }

    //获得当前的VIP
    public VipPrivilege CurVip
    {
        get
        {
            // The stored VIP level is used directly as a list index, so a level beyond the list's
            // end throws.
            int charge = PlayerPrefs.GetInt("LtVip", 0);
            return VipPrivilegeList[charge];
        }
    }
    /// <summary>
    /// 玩家充值
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateCharge(float value)
    {
        // Accumulates a float total under the LtRechargenew key. CurVipForRecharge reads the
        // integer LtRecharge key, which only Recharge updates.
        float valueNew = getCharge();
        float gevalue = valueNew + value;
        PlayerPrefs.SetFloat("LtRechargenew", gevalue);
    }
    public float getCharge()
    {
        return PlayerPrefs.GetFloat("LtRechargenew", 0);
    }
    /// <summary>
    /// 玩家充值
    /// </summary>
    /// <param name="rmb">Rmb.</param>
    public void Recharge(int rmb)
    {
        // The order matters: the new total must be stored before CurVipForRecharge reads it back
        // to compute the level.
        int charge = PlayerPrefs.GetInt("LtRecharge", 0);//获得充值的总钱数
        int re = charge + rmb;
        PlayerPrefs.SetInt("LtRecharge", re);//设置充值总钱数
        int vip = CurVipForRecharge();//根据充值的数据得到VIP等级
        PlayerPrefs.SetInt("LtVip", vip);//设置Vip等级
        // The VIP request and the UpdatePlayerVip listener are run only after both keys are
        // written.
        IAPDialog_New.Request_Vip();

        if (IAPDialog_New.UpdatePlayerVip != null)
        {
            IAPDialog_New.UpdatePlayerVip();
        }



    }
    /// <summary>
    /// 计算两日期相隔天数
    /// 返回天数，如NewDateTime-OldDateTime=n
    /// 计算方法：取日期间隔起始日(如1月1日)，再减去结束日期(如2月1日)
    /// 不论日期前后，一律返回整数，若为负数，则表示前面日期小于后面日期
    /// </summary>
    /// <param name="DateTime1">日期1（后面日期，如2007-10-23）</param>
    /// <param name="DateTime2">日期2（前面日期，如2006-10-11）</param>
    /// <returns>返回相隔天数</returns>
    public static int DateDiff(DateTime DateTime1, DateTime DateTime2)
    {
        // Only the date parts are subtracted, so times of day do not count. For example, 00:01 on
        // one day minus 23:59 on the day before gives 1, and swapping the arguments gives -1.
        int dateDiff = (DateTime1.Date - DateTime2.Date).Days;
        return dateDiff;
    }
    /// <summary>
    /// 玩家打开礼包
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="price">Price.</param>
    /// <param name="showTime">If set to <c>true</c> show time.</param>
    public UnityEngine.GameObject OpenGiftDialog(int id, int openPos = 47, bool showTime = false, bool odds = true, bool iscurrencySupply = false, bool isPlayOpenDialogSound = true)
    {
        //新增逻辑 移动desk2月租卡仅用于去向官方进行计费的接口
        if (SVLevelManager.Instance.Level >= 2)
        {
            // From level 2 on, a gift that has a store entry (ids 6 and 8 excepted) is redirected
            // to the month-card dialog when all the GameCenter month-card conditions hold, and no
            // regular gift dialog opens.
            StoreCurrency chargeStore = Instance.GetStoreCurrencyByGiftId(id);
            if (chargeStore != null && id != 6 && id != 8 && GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(chargeStore.price))
            {
                Instance.OpenMonthCardMobileDialog<StoreCurrency>(10, openPos, MonthCardCMType.LiBao, chargeStore);
                return null;
            }
        }

        Currency gift = GetGift(id);
        if (gift == null) return null;
        //处理每日 num 生成概率

        DateTime dt;
        // Reads when this gift was last counted. The default is yesterday, and a failed parse
        // leaves dt at DateTime.MinValue, so both cases fall into the "not today" branch and
        // showNum starts at 1.
        DateTime.TryParse(PlayerPrefs.GetString("gift" + id + "datetime", DateTime.Now.AddDays(-1).ToString()), out dt);
        DateTime now = DateTime.Now;
        int showNum;
        if (IAPManager_New.DateDiff(now, dt) == 0)
        {
            // On the same day, showNum is the count stored by the last counted open, defaulting to
            // 1.
            showNum = PlayerPrefs.GetInt("gift" + id + "time", 1);
        }
        else
        {
            showNum = 1;
        }
        // The daily cap applies only when num is positive and the call comes from the gift's
        // configured openPos; other positions never hit this limit.
        if (gift.num > 0 && openPos == gift.openPos && showNum > gift.num)
        {
            return null;//超过设定值 则不生成
        }
        string str = string.Empty;
        if (iscurrencySupply)
        {
            // A prompt text is built only for the cash-shortage case; otherwise the dialogs
            // receive an empty string.
            str = string.Format("现金不足，是否购买{0}补充现金", gift.name);
        }

        UnityEngine.GameObject returnGameObj = null;
        //开启概率
        int minLevelLimit = 5;
        // && binds tighter than ||, so this reads as !odds || (odds && ...). With odds false every
        // gate is skipped, including the level, tutorial, cooldown and open-store checks. With
        // odds true, Random.Range(0, 100) returns 0 to 99, so gift.odds 30 passes about 30% of the
        // time, 0 never passes and 100 always does.
        if (!odds || odds && SocialNet.IsOpenGift && UnityEngine.Random.Range(0, 100) < gift.odds && !FTUEManager.IsFTUEActive() && SVLevelManager.Instance.Level >= minLevelLimit && gift.cdTime <= DateTime.Now && StorePanel.Instance == null)
        {
            // The cooldown restarts only for rolled opens, at now plus cd seconds.
            if (odds)
                gift.cdTime = DateTime.Now.AddSeconds(gift.cd);

            // Gifts with two or three items use the small dialog; any other item count uses a
            // large one.
            if (gift.items.Count == 2 || gift.items.Count == 3)
            {

                //新增联通礼包  表包已加载项逻辑
                if (id == 8)
                {
                    string k = NearByManager.Instance.ChannelId;
                    // Gift 8 opens only when PaymentSDK reports IsUnicom and the channel id is not
                    // one of the three listed; otherwise nothing opens and null is returned.
                    if (!PaymentSDK.getInstance.IsUnicom() || (PaymentSDK.getInstance.IsUnicom() && (k.Equals("1000000") || k.Equals("0002160") || k.Equals("0001582"))))
                    {
                        return null;
                    }
                    returnGameObj = SVUIManager.Instance.OpenDialog(uniComgiftPrefab);
                }
                else
                    returnGameObj = SVUIManager.Instance.OpenDialog(giftSmallPrefab);

                GiftPackageDialog_Small giftPackageDialog = returnGameObj.GetComponent<GiftPackageDialog_Small>();
                giftPackageDialog.Setup(id, openPos, str, TabType.duanxin,isPlayOpenDialogSound);
            }
            else
            {
                // Gift 113 has its own prefab. When SVUIManager is absent, GameRegister opens the
                // dialog instead.
                if (id == 113)
                {
                    if (SVUIManager.Instance != null)
                        returnGameObj = SVUIManager.Instance.OpenDialog(jz_gongxianPrefab);
                    else
                        returnGameObj = GameRegister.OpenDialog(jz_gongxianPrefab.gameObject);
                }
                else
                {
                    if (SVUIManager.Instance != null)
                        returnGameObj = SVUIManager.Instance.OpenDialog(gift.dialog == 1 ? giftPackagePrefab : growupPackagePrefab);
                    else
                        returnGameObj = GameRegister.OpenDialog((gift.dialog == 1 ? giftPackagePrefab : growupPackagePrefab).gameObject);
                }
                GiftPackageDialog giftPackageDialog = returnGameObj.GetComponent<GiftPackageDialog>();
                giftPackageDialog.Setup(id, openPos, showTime, str, TabType.duanxin);
            }
            // Only opens from the gift's configured openPos are counted toward the daily cap.
            if (openPos == gift.openPos)
            {
                PlayerPrefs.SetString("gift" + id + "datetime", System.DateTime.Now.ToString());
                // The count continues from the stored value when the last record is from today and
                // restarts from 0 otherwise, then is incremented; dt is the date read before the
                // dialog opened.
                PlayerPrefs.SetInt("gift" + id + "time", (IAPManager_New.DateDiff(now, dt) == 0 ? PlayerPrefs.GetInt("gift" + id + "time", 0) : 0) + 1);
                PlayerPrefs.Save();
            }
        }
        return returnGameObj;
    }
    public void QueueOpenGiftDialog(int id, int openPos = 47, bool showTime = false, bool odd = true)
    {
        // Uses the same gates as OpenGiftDialog, but without the month-card redirect, the daily
        // cap, the open-store check and the play counting. Setup is deferred to the callback,
        // which runs once SVUIManager actually opens the queued dialog.
        Currency gift = GetGift(id);
        if (gift == null) return;
        //开启概率
        int minLevelLimit = 5;
        if (!odd || odd && SocialNet.IsOpenGift && UnityEngine.Random.Range(0, 100) < gift.odds && !FTUEManager.IsFTUEActive() && SVLevelManager.Instance.Level >= minLevelLimit && gift.cdTime <= DateTime.Now)
        {
            if (odd)
                gift.cdTime = DateTime.Now.AddSeconds(gift.cd);
            if (gift.items.Count == 2 || gift.items.Count == 3)
            {
                SVUIManager.Instance.QueueOrOpenDialog(giftSmallPrefab, true, (obj) =>
                {
                    GiftPackageDialog_Small giftPackageDialog = obj.GetComponent<GiftPackageDialog_Small>();
                    giftPackageDialog.Setup(id, openPos, string.Empty, TabType.duanxin, true);
                });
            }
            else
            {
                SVUIManager.Instance.QueueOrOpenDialog(gift.dialog == 1 ? giftPackagePrefab : growupPackagePrefab, true, (obj) =>
                {
                    GiftPackageDialog giftPackageDialog = obj.GetComponent<GiftPackageDialog>();
                    giftPackageDialog.Setup(id, openPos, showTime, string.Empty, TabType.duanxin);
                });
            }

        }
    }
    public UnityEngine.GameObject OpenFirstSuperValueGiftDialog(int id, int openPos = 47, bool showTime = false)
    {
        // Only the odds roll is checked here; level, cooldown, tutorial and daily limits are not
        // applied, and no cooldown is started.
        Currency gift = GetGift(id);
        if (gift == null) return null;
        UnityEngine.GameObject returnGameObj = null;
        if (UnityEngine.Random.Range(0, 100) < gift.odds)
        {
            if (gift.items.Count == 2 || gift.items.Count == 3)
            {
                returnGameObj = SVUIManager.Instance.OpenDialog(giftSmallPrefab);
                GiftPackageDialog_Small giftPackageDialog = returnGameObj.GetComponent<GiftPackageDialog_Small>();
                giftPackageDialog.Setup(id, openPos, string.Empty, TabType.duanxin, true);
            }
            else
            {
                returnGameObj = SVUIManager.Instance.OpenDialog(gift.dialog == 1 ? giftPackagePrefab : growupPackagePrefab);
                GiftPackageDialog giftPackageDialog = returnGameObj.GetComponent<GiftPackageDialog>();
                giftPackageDialog.Setup(id, openPos, showTime, string.Empty, TabType.duanxin);
            }

        }
        return returnGameObj;
    }

    /// <summary>
    ///中国移动的弹窗打开 及表包打开
    /// </summary>
    /// <returns>The month card mobile dialog.</returns>
    /// <param name="id">服务器ID.</param>
    /// <param name="openPos">弹窗等级.</param>
    /// <param name="type">弹窗类型.</param>
    /// <param name="item">道具数据的结构体.</param>
    /// <param name="confirmCallback">确定时的回调.</param>
    /// <param name="cancelCallback">取消时的回调.</param>
    /// <param name="successfulCallback">购买成功时的回调.</param>
    /// <param name="failCallback">购买失败时的回调.</param>
    public UnityEngine.GameObject OpenMonthCardMobileDialog<T>(int id, int openPos, MonthCardCMType type, T item, Action confirmCallback = null, Action cancelCallback = null, Action successfulCallback = null, Action failCallback = null)
    {
        // With SVUIManager present, dialogs open through it. Otherwise GameRegister opens them
        // with an extra float argument, and the result is placed at z -4.
        GameObject obj = null;
        if (SVUIManager.Instance != null)
        {
            // Juese, Xingxiang and Others share one prefab.
            if (type.Equals(MonthCardCMType.Juese) || type.Equals(MonthCardCMType.Xingxiang) || type.Equals(MonthCardCMType.Others))
            {
                obj = SVUIManager.Instance.OpenDialog(MonthCardMobileJueseDialog);
            }
            else if (type.Equals(MonthCardCMType.Normal))
            {
                obj = SVUIManager.Instance.OpenDialog(MonthCardMobileNormalDialog);
            }
            else if (type.Equals(MonthCardCMType.LiBao))
            {
                // For LiBao the item must be a StoreCurrency whose giftid is in the gift table;
                // the gift's item count then picks the small or large prefab using the same 2-or-3
                // rule as OpenGiftDialog.
                StoreCurrency libaoItem = item as StoreCurrency;
                Currency libaoGift = GetGift(libaoItem.giftid);
                if (libaoGift.items.Count == 2 || libaoGift.items.Count == 3)
                {
                    obj = SVUIManager.Instance.OpenDialog(MonthCardMobileLibaoSmallDialog);
                }
                else
                {
                    obj = SVUIManager.Instance.OpenDialog(MonthCardMobileLibaoLargeDialog);
                }
            }
        }
        else
        {
            if (type.Equals(MonthCardCMType.Juese) || type.Equals(MonthCardCMType.Xingxiang) || type.Equals(MonthCardCMType.Others))
            {
                obj = GameRegister.OpenDialog(MonthCardMobileJueseDialog.gameObject, 0.0026f);
            }
            else if (type.Equals(MonthCardCMType.Normal))
            {
                obj = GameRegister.OpenDialog(MonthCardMobileNormalDialog.gameObject, 0.0025f);
            }
            else if (type.Equals(MonthCardCMType.LiBao))
            {
                StoreCurrency libaoItem = item as StoreCurrency;
                Currency libaoGift = GetGift(libaoItem.giftid);
                if (libaoGift.items.Count == 2 || libaoGift.items.Count == 3)
                {
                    obj = GameRegister.OpenDialog(MonthCardMobileLibaoSmallDialog.gameObject, 0.0025f);
                }
                else
                {
                    obj = GameRegister.OpenDialog(MonthCardMobileLibaoLargeDialog.gameObject, 0.0025f);
                }
            }
            obj.transform.localPosition = new Vector3(0, 0, -4);
        }
        // The dialog is configured only if its root carries a MonthCardMobile component; the
        // object is returned either way.
        MonthCardMobile monthCardMobile = obj.GetComponent<MonthCardMobile>();
        if (monthCardMobile != null)
        {
            monthCardMobile.SetUp<T>(id, openPos, type, item, confirmCallback, cancelCallback, successfulCallback, failCallback);
        }
        return obj;
    }

    public GameObject OpenPayFailDialog()
    {
        if (paytp == PayType.Pay_DxOnly)
            return null;
        else
            return SVUIManager.Instance.OpenDialog(giftPayFailPrefab);
    }

    public void getGiftReward(int id)
    {
        // Each item of the gift is credited to the player's currency with source "Gift", and the
        // user blob is saved once after all of them.
        Currency gift = GetGift(id);
        Dictionary<string, int> rewards = new Dictionary<string, int>();
        foreach (Currency.Item item in gift.items)
        {
            InventoryHelper.Currency.Add(item.key, item.amount, "Gift", addNewflag: false);
        }
        SVGameManager.Instance.SaveUserBlob(true, false);
    }
    public Currency GetGift(int id)
    {
        // Returns null when the table is not loaded or the id is unknown. When GameCenter has no
        // param or no "hotsell" section, the cached gift is returned without any override applied.
        if (giftpackageList == null || !giftpackageList.ContainsKey(id)) return null;
        Currency gift = giftpackageList[id];
        if (GameCenter.Instance.param == null) return gift;
        Dictionary<string, object> hotsell = LTUtil.GetDictionary(GameCenter.Instance.param, "hotsell");
        if (hotsell == null) return gift;
        Dictionary<string, object> hotItem = LTUtil.GetDictionary(hotsell, id.ToString());
        if (gift != null && hotItem != null)
        {
            // The remote hotsell entry for this id overrides odds and cd, keeping the current
            // value when a key is absent. These writes go into the cached object.
            gift.odds = LTUtil.GetOrDefault(hotItem, "odds", gift.odds);
            gift.cd = LTUtil.GetOrDefault(hotItem, "cd", gift.cd);
        }
        if (!GameCenter.Instance.ShowGiftsbox.Equals(string.Empty))
        {
            // ShowGiftsbox is a comma-separated list of "id_openPos_odds_num" groups. For example,
            // "5_47_30_2" sets gift 5 to openPos 47, odds 30 and num 2. A group with fewer than
            // four parts or non-numeric text throws.
            string[] items = GameCenter.Instance.ShowGiftsbox.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string[] itemcontent = items[i].Split('_');
                if (gift.id == int.Parse(itemcontent[0]))
                {
                    gift.openPos = int.Parse(itemcontent[1]);
                    gift.odds = int.Parse(itemcontent[2]);
                    gift.num = int.Parse(itemcontent[3]);
                }
            }
        }
        return gift;
    }

    public bool CheckGiftKey(int id)
    {
        return giftpackageList.ContainsKey(id);
    }

    public Dictionary<int, Currency> GetGiftListByType(string type)
    {
        // Returns a new dictionary of gifts whose type string equals the argument; it is empty
        // when the table has not been loaded.
        Dictionary<int, Currency> result = new Dictionary<int, Currency>();
        if (giftpackageList == null) return result;
        foreach (KeyValuePair<int, Currency> gift in giftpackageList)
        {
            if (gift.Value.type.Equals(type))
            {
                result.Add(gift.Key, gift.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// 计算玩家当天充值
    /// </summary>
    /// <returns>The day charge.</returns>
    /// <param name="rmb">Rmb.</param>
    public void SetDayCharge(int rmb)
    {
        DateTime now = DateTime.Now.Date;
        // Stored as "date;amount". When nothing has been stored yet the split yields fewer than
        // two parts, so the day starts with this payment alone.
        string value = PlayerPrefs.GetString("LtDayCharge", string.Empty);
        string[] data = value.Split(';');
        if (data.Length < 2)
        {
            saveDayCharge(now, rmb);
            return;
        }
        DateTime lastDate = DateTime.Parse(data[0]);
        int dayCharge = Convert.ToInt32(data[1]);
        // A stored "yesterday;30" plus 6 today becomes "today;6", while "today;30" plus 6 becomes
        // "today;36".
        if (lastDate == now)
        {
            saveDayCharge(now, dayCharge + rmb);
            return;
        }
        saveDayCharge(now, rmb);
    }
    /// <summary>
    /// 读取当天充值
    /// </summary>
    /// <returns>Day charge and saved.</returns>
    public int GetDayCharge()
    {
        // Uses the same format as SetDayCharge. The stored amount counts only when its date is
        // today; otherwise the result is 0.
        DateTime now = DateTime.Now.Date;
        string value = PlayerPrefs.GetString("LtDayCharge", string.Empty);
        string[] data = value.Split(';');
        if (data.Length < 2)
        {
            return 0;
        }
        DateTime lastDate = DateTime.Parse(data[0]);
        int dayCharge = Convert.ToInt32(data[1]);
        if (lastDate == now)
        {
            return dayCharge;
        }
        return 0;
    }
    /// <summary>
    /// 保存当天充值数据
    /// </summary>
    /// <param name="date">Date.</param>
    /// <param name="rmb">Rmb.</param>
    private void saveDayCharge(DateTime date, int rmb)
    {
        // The date is written with the current culture's default ToString and later read back with
        // DateTime.Parse, so both sides depend on the same culture settings.
        string value = string.Format("{0};{1}", date.ToString(), rmb.ToString());
        PlayerPrefs.SetString("LtDayCharge", value);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 保存材料已购次数
    /// </summary>
    public void SetMaterialBuyedCount(int count)
    {
        // Stored under the key "BuyedMaterial:" with the trailing colon; GetMaterialBuyedCount
        // reads the same key.
        PlayerPrefs.SetInt("BuyedMaterial:", count);
        if (MaterialCountChangedCall != null)
            MaterialCountChangedCall(count);
    }

    /// <summary>
    /// 读取材料已购次数
    /// </summary>
    /// <returns>The material buyed count.</returns>
    public int GetMaterialBuyedCount()
    {
        int result = PlayerPrefs.GetInt("BuyedMaterial:", 0);
        return result;
    }
}
