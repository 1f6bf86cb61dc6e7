/*
 * Holds the farm's shared state in static fields: the config tables, the player's animals keyed by
 * id string, the breeding charges and the egg timer. The per-frame Update adds a breeding charge
 * every 600 seconds up to a cap, and spawns an egg on the same interval when none is present. Save
 * and restore go through the user-blob callbacks: settings sit under keys starting with
 * "TinyFarm", and each other key holds one animal. Static helpers look up categories, levels,
 * offspring and prices for the farm screens; LoadFriendBlob fills a second dictionary for visiting
 * another player's farm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TinyFarmManager : MonoBehaviour, IUserBlobCallbacks2
{
    public static TinyFarmManager Instance = null;

    /// <summary>
    /// These tables start null; every lookup below loops over them and throws if they are not
    /// loaded.
    /// </summary>
    public static List<TinyFarmAnimalsCategory> tinyFarmAnimalsCategorys = null;
    public static List<TinyFarmMoods> tinyFarmAnimalsMoods = null;
    public static List<TinyFarmExps> tinyFarmAnimalsExps = null;

    /// <summary>
    /// Acts as the id counter: NewAnimalsObj gives each new animal this value plus one. Update
    /// spawns no eggs while it is 0.
    /// </summary>
    public static int tinyFarmAnimalsNum = 0;             //动物数
    public static int tinyFarmMoodNum = 10;               //交配的数量
    public static int moodMaxNum = 10;                    //交配的最大数量
    public static int animalsMaxNum = 5;                  //可拥有的动物最大值
    public static int fastGrowPrice = 10;
    public static int addAnimalsNumLimitePrice = 20;
    /// <summary>
    /// Keys must never start with "TinyFarm", because RestoreFromBlobData treats such keys as
    /// settings, not animals.
    /// </summary>
    public static Dictionary<string, TinyFarmAnimalObject> tinyFarmAnimals = new Dictionary<string, TinyFarmAnimalObject>();   //动物信息表
    public static Dictionary<string, TinyFarmAnimalObject> tinyFarmVistAnimals = new Dictionary<string, TinyFarmAnimalObject>();   //动物信息表

    /// <summary>
    /// Unix seconds at which the current breeding-charge countdown began.
    /// </summary>
    static long startTime = SVTime.CurrentUnix();
    public static long eggStartTime = SVTime.CurrentUnix();

    public delegate void GetTimeDelegate(out int duration, out long endTime);

    public GetTimeDelegate GetTime;

    public SVDialog tinyFarmDialog;
    public SVDialog messageDialog;

    public static GameObject BouncyArrawObj;
    /// <summary>
    /// Counts owned animals, leaving out those whose category name contains 蛋, the marker HaveEgg
    /// uses for eggs.
    /// </summary>
    public static int GetAnimalsNum()
    {  
        var animalCount = TinyFarmManager.tinyFarmAnimals.Count;
        foreach (var item in TinyFarmManager.tinyFarmAnimals)
        {
            if(item.Value.category.name.Contains("蛋"))
            {
                animalCount--;
            }
        }
        return animalCount;
    }
    /// <summary>
    /// Picks at random among non-egg categories whose id is a multiple of 3. At least one must
    /// exist, or indexing the empty list throws.
    /// </summary>
    public static TinyFarmAnimalsCategory GetOpenEggAnimal()
    {
        var tmp = new List<TinyFarmAnimalsCategory>();
        foreach (var item in TinyFarmManager.tinyFarmAnimalsCategorys)
        {
            if(!item.name.Contains("蛋")&&item.id%3==0)
            {
                tmp.Add(item);
            }
        }

        return tmp[UnityEngine.Random.Range(0, tmp.Count)];
    }
    //根据动物种类查找是否可买该动物
    public static TinyFarmAnimalsCategory GetBuyableAnimalByCategory(TinyFarmAnimalsCategory category)
    {
        foreach (TinyFarmAnimalsCategory item in TinyFarmManager.tinyFarmAnimalsCategorys)
        {
            if (item.category == category.category && item.buyPrice.amount != 0) return item;
        }

        return null;
    }
    //根据动物种类查找是否可繁殖
    public static TinyFarmAnimalObject GetCanMateAnimalByCategory(TinyFarmAnimalObject animal)
    {
        // Goes through the animals from the highest category id down and returns the first other
        // animal in the same category group, or null.
        foreach (var candidate in TinyFarmManager.tinyFarmAnimals.OrderByDescending(objDic => objDic.Value.category.id))
        {
            if (animal.Equals(candidate.Value)) continue;

            if (TinyFarmManager.IsSameTinyFarmAnimalsCategory(candidate.Value.category, animal.category))
            {
                return candidate.Value;
            }
        }
        return null;
    }
    //获取动物种类
    public static TinyFarmAnimalsCategory GetCategoryByName(string name)
    {
        foreach (TinyFarmAnimalsCategory item in TinyFarmManager.tinyFarmAnimalsCategorys)
        {
            if (name.Equals(item.name)) return item;
        }

        return null;
    }
    //快速孵化动物
    public static void FastGrowUpAnimalByID(TinyFarmAnimalObject obj)
    {

        // The fee is taken before growing. With too few keys it shows the currency prompt and
        // returns, so the animal is not grown.
        var animal = TinyFarm.Instance.GetTinyFarmAnimalsByObj(obj);
        if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.fastGrowPrice)
        {
            InventoryHelper.DeductRequirements(new Dictionary<string, int>() { { "key", fastGrowPrice } }, InventoryHelper.Currency, "FastGrowAnimals");
        }
        else
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", fastGrowPrice);
            return;
        }
        animal.OnHungerGroupClick(false);
    }



    //获取可购买的动物
    public static List<TinyFarmAnimalsCategory> GetBuyableAnimalsList()
    {
        List<TinyFarmAnimalsCategory> objs = new List<TinyFarmAnimalsCategory>();
        foreach (TinyFarmAnimalsCategory item in TinyFarmManager.tinyFarmAnimalsCategorys)
        {
            if (item.buyPrice.amount != 0)
                objs.Add(item);
        }

        //根据动物商店编号重新排序
        var orderedByShop = objs.OrderBy(objDic => objDic.shopOrder);
        List<TinyFarmAnimalsCategory> sortedCategories = new List<TinyFarmAnimalsCategory>();
        foreach (var animalCategory in orderedByShop)
        {
            sortedCategories.Add(animalCategory);
        }

        return sortedCategories;
    }
    //根据经验获取动物等级
    public static int GetTinyFarmAnimalsLevelByExp(int exp)
    {
        // Returns the level of the last row whose threshold the experience reaches. With rows
        // (1,0), (2,100), (3,300) in that order, 150 gives 2. Below every threshold it returns 0.
        int tmp = 0;
        foreach (var item in TinyFarmManager.tinyFarmAnimalsExps)
        {
            if (exp >= item.exp)
            {
                tmp = item.level;
            }
        }

        return tmp;
    }
    //根据等级计算需要的经验
    public static int GetTinyFarmAnimalsExpByLevel(int level)
    {
        foreach (var item in TinyFarmManager.tinyFarmAnimalsExps)
        {
            if (item.level == level)
            {
                return item.exp;
            }
        }

        // -1 means the level has no row.
        return -1;
    }

    //计算得后代的ID
    public static int GetTinyFarmAnimalsChildId(int id1, int id2)
    {
        // Breeding rows use ids modulo 3 in either order, and the result is shifted into id1's
        // block of three. For ids 7 and 8, the page is 2 and the residues are 1 and 2; a matching
        // row with child1 0 gives 6. With no matching row it returns -1.
        int pageNumber = id1 / 3;
        foreach (var item in TinyFarmManager.tinyFarmAnimalsMoods)
        {
            if ((item.id1 == id1 % 3 && item.id2 == id2 % 3)
               || (item.id1 == id2 % 3 && item.id2 == id1 % 3))
            {
                int rd = UnityEngine.Random.Range(0, 100);
                if (rd < item.odds1)
                {
                    return item.child1 + (pageNumber * 3);

                }
                else if (rd < (item.odds1 + item.odds2))
                {
                    return item.child2 + (pageNumber * 3);
                }

                return item.child3 + (pageNumber * 3);
            }
        }
        return -1;
    }

    public static bool BundleValide()
    {
        bool isBundle = false;
        // Reports whether the farm resource bundle is already in the local cache.
        isBundle = AssetBundleManager.Intance.CheckIsCachInLocal("TinyFarmRes.android.unity3d");
        return isBundle;
    }

    //根据ID获取动物配置
    public static TinyFarmAnimalsCategory GetTinyFarmAnimalsCategoryByID(int id)
    {
        foreach (TinyFarmAnimalsCategory item in TinyFarmManager.tinyFarmAnimalsCategorys)
        {
            if (item.id.Equals(id)) return item;
        }

        return null;
    }

    //判断动物配置是否相同
    public static bool IsSameTinyFarmAnimalsCategory(TinyFarmAnimalsCategory a, TinyFarmAnimalsCategory b)
    {
        // Compares the category group field, not the id, so different ids in one group count as
        // the same.
        return a.category.Equals(b.category);
    }

    //卖掉动物
    public static bool SaleAnimals(TinyFarmAnimals tinyFarmAnimal)
    {

        // Returning right after Remove ends the loop before the changed dictionary is enumerated
        // again. The removal is saved at once; if no animal matches, it returns false.
        foreach (var item in TinyFarmManager.tinyFarmAnimals)
        {
            if (item.Value.id.Equals(tinyFarmAnimal.tinyFarmAnimalObject.id))
            {
                TinyFarmManager.tinyFarmAnimals.Remove(item.Key);

                GameObject.Destroy(tinyFarmAnimal.gameObject);

                SVGameManager.Instance.SaveUserBlob();
                return true;
            }
        }
        return false;
    }

    public static void ShowBouncyArrow(GameObject obj)
    {
        // Remembering the object lets HideBouncyArrow remove the arrow only when asked for that
        // same object.
        BouncyArrawObj = obj;
        BouncyArrow.AttachArrow(obj, BouncyArrow.ArrowDirection.Down, 0.1f);
    }

    public static void HideBouncyArrow(GameObject obj)
    {
        if (BouncyArrawObj != null && BouncyArrawObj.Equals(obj))
        {
            BouncyArrow.RemoveArrow();
        }
    }
    public void Awake()
    {
        TinyFarmManager.Instance = this;
        // Registration lets the save system call GetBlobDataToSave and RestoreFromBlobData on this
        // component.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }
    public void OnDestroy()
    {
        TinyFarmManager.Instance = null;
    }
    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        // Each time the countdown completes, one charge is added through the capped property and
        // the countdown restarts.
        if (Progress >= 1f)
        {
            TinyFarmManager.TinyFarmMoodNum += 1;
            TinyFarmManager.startTime = SVTime.CurrentUnix();
        }

        // The egg timer restarts whenever it completes, even when no egg spawns because one exists
        // or the tutorial is active. In the farm view, the egg appears within ±120 units of the
        // centre with an arrow; otherwise only its data record is added.
        if (EggProgress >= 1f && tinyFarmAnimalsNum != 0)
        {
            if (!HaveEgg() && !FTUEManager.IsFTUEActive())
            {
                if (TinyFarm.Instance != null && !TinyFarm.Instance.isVisitMode)
                {
                    var eggObject = TinyFarm.Instance.BuyAnimals(1000, new Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.Range(-120, 120), 0f));
                    ShowBouncyArrow(eggObject);
                }
                else
                {
                    NewAnimalsObj(1000);
                }
            }

            eggStartTime = SVTime.CurrentUnix();
        }
    }

    public static bool HaveEgg()
    {
        foreach (var item in TinyFarmManager.tinyFarmAnimals)
        {
            if (item.Value.category.name.Contains("蛋"))
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Dictionary.Add throws if the new id's key is already present.
    /// </summary>
    public static TinyFarmAnimalObject NewAnimalsObj(int id=0)
    {
        int tmp = TinyFarmManager.tinyFarmAnimalsNum + 1;
        TinyFarmAnimalObject animal = new TinyFarmAnimalObject(tmp, id);

        TinyFarmManager.tinyFarmAnimals.Add(animal.id.ToString(), animal);

        TinyFarmManager.tinyFarmAnimalsNum = tmp;

        return animal;
    }

    public static int TinyFarmMoodNum
    {
        get
        {
            return tinyFarmMoodNum;
        }
        set
        {
            // Any assignment made while charges are full restarts the countdown, so time spent
            // full does not count toward the next charge.
            if (tinyFarmMoodNum == moodMaxNum)
            {
                TinyFarmManager.startTime = SVTime.CurrentUnix();
            }
            // Increases are capped at moodMaxNum and ignored if already full; decreases are
            // applied as given. With max 10 and 9 held, setting 12 gives 10.
            if (tinyFarmMoodNum < value)
            {
                if (tinyFarmMoodNum < moodMaxNum)
                {
                    tinyFarmMoodNum = (value > moodMaxNum) ? moodMaxNum : value;
                }
            }
            else
            {
                tinyFarmMoodNum = value;
            }
        }
    }

    public float Progress
    {
        get
        {
            float secondsLeft = SVTime.SecondsUntil(TinyFarmManager.startTime + GetWaitTime());
            // Fraction of the wait that has passed: with 150 of 600 seconds left it is 0.75. It
            // goes above 1 once the time has passed, and is 1 if the wait is not positive.
            return GetWaitTime() <= 0 ? 1f : (this.GetWaitTime() - secondsLeft) / this.GetWaitTime();
        }
    }

    public string ProgressStr
    {
        get
        {
            float secondsLeft = SVTime.SecondsUntil(TinyFarmManager.startTime + GetWaitTime());
            if (secondsLeft < 0f) secondsLeft = 0f;
            return CYRINO.Dravalin.ZLocalization.LocaleFormatter.formatDuration((int)secondsLeft, true, true);
        }
    }

    public int GetSecondsLeft()
    {

        return Mathf.Max(0, (int)SVTime.SecondsUntil(TinyFarmManager.startTime + GetWaitTime()));

    }
    /// <summary>
    /// Both the charge and egg waits are fixed at 600 seconds.
    /// </summary>
    public int GetWaitTime()
    {
        return 600;
    }
    public int GetEggWaitTime()
    {
        return 600;
    }

    public float EggProgress
    {
        get
        {
            float secondsLeft = SVTime.SecondsUntil(TinyFarmManager.eggStartTime + GetEggWaitTime());
            return GetEggWaitTime() <= 0 ? 1f : (this.GetEggWaitTime() - secondsLeft) / this.GetEggWaitTime();
        }
    }

    #region

    /// <summary>
    /// Settings go under keys starting with "TinyFarm", and each animal under its own id key.
    /// </summary>
    public BlobSaveDictionary GetBlobDataToSave()
    {
        var saveData = new BlobSaveDictionary();

        saveData.Add("TinyFarmAnimalsMaxNum", TinyFarmManager.animalsMaxNum);
        saveData.Add("TinyFarmMoodMaxNum", TinyFarmManager.moodMaxNum);
        saveData.Add("TinyFarmMoodStartTime", TinyFarmManager.startTime);
        saveData.Add("TinyFarmMoodNum", TinyFarmManager.tinyFarmMoodNum);
        saveData.Add("TinyFarmEggStartTime", TinyFarmManager.eggStartTime);
        saveData.Add("TinyFarmAnimalsNum", TinyFarmManager.tinyFarmAnimalsNum);

        foreach (var item in TinyFarmManager.tinyFarmAnimals)
        {
            saveData.Add(item.Key, item.Value.Save());
        }
        return saveData;
    }
    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        TinyFarmManager.tinyFarmAnimals = new Dictionary<string, TinyFarmAnimalObject>();
        TinyFarmManager.animalsMaxNum = dictionary.GetOrDefault("TinyFarmAnimalsMaxNum", 10);
        TinyFarmManager.moodMaxNum = dictionary.GetOrDefault("TinyFarmMoodMaxNum", 10);
        TinyFarmManager.startTime = dictionary.GetOrDefault("TinyFarmMoodStartTime", SVTime.CurrentUnix());

        // Charges are credited for time away. If the saved start was 1000 seconds ago, one full
        // 600-second period has passed, and the start moves to 400 seconds ago, so the next charge
        // comes in 200 seconds.
        int tmpInt = Mathf.FloorToInt((SVTime.CurrentUnix() - TinyFarmManager.startTime) / GetWaitTime());
        TinyFarmManager.startTime = SVTime.CurrentUnix() - (SVTime.CurrentUnix() - TinyFarmManager.startTime) % GetWaitTime();


        TinyFarmManager.tinyFarmMoodNum = dictionary.GetOrDefault("TinyFarmMoodNum", 10);
        TinyFarmManager.eggStartTime = dictionary.GetOrDefault("TinyFarmEggStartTime", SVTime.CurrentUnix());
        TinyFarmManager.tinyFarmAnimalsNum = dictionary.GetOrDefault("TinyFarmAnimalsNum", 0);

        // Offline charges are added only when below the cap, and the total never goes over it.
        if (TinyFarmManager.tinyFarmMoodNum < TinyFarmManager.moodMaxNum)
        {
            TinyFarmManager.tinyFarmMoodNum = (TinyFarmManager.tinyFarmMoodNum + tmpInt) > TinyFarmManager.moodMaxNum ? TinyFarmManager.moodMaxNum : (TinyFarmManager.tinyFarmMoodNum + tmpInt);
        }

        foreach (var item in dictionary.Keys)
        {
            if (!item.StartsWith("TinyFarm"))
            {
                var animal = TinyFarmAnimalObject.Load(dictionary.GetDictionary(item));
                TinyFarmManager.tinyFarmAnimals.Add(animal.id.ToString(), animal);
            }
        }
    }

    #endregion

    public void OpenTinyFarmDialog()
    {
        var tinyDialog = SVUIManager.Instance.OpenDialog(tinyFarmDialog).GetComponent<TinyFarm>();
        tinyDialog.Setup(false);
    }

    public void LoadFriendBlob()
    {
        var blobConnection = new SVBlobIO("FriendBlob");
        // Draining the enumerator runs the read coroutine to its end on this frame, so Contents is
        // filled before it is parsed.
        var ie = blobConnection.ReadContentsFromLocalStorageCoroutine(true).GetEnumerator();
        while (ie.MoveNext()){ }
        string json = blobConnection.Contents;
        var blobData = (Dictionary<string, object>)CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(json);

        var entitiesDict = blobData.GetDictionary("entities");
        var staticList = entitiesDict.GetList("static");
        // The path entities, static[0], members, TinyFarmManager must exist, and the static list
        // needs at least one entry.
        var staticDict = staticList[0];

        var memberDict = staticDict.GetDictionary("members");
        var tinyFarmManagerDict = memberDict.GetDictionary("TinyFarmManager");
        if (tinyFarmManagerDict == null)
        {
            ToasterHelper.ShowInfoToaster("玩家未开启农场功能");
            return;
        }
        TinyFarmManager.tinyFarmVistAnimals.Clear();
        foreach (var item in tinyFarmManagerDict.Keys)
        {
            if (!item.StartsWith("TinyFarm"))
            {
                var animal = TinyFarmAnimalObject.Load(tinyFarmManagerDict.GetDictionary(item));
                TinyFarmManager.tinyFarmVistAnimals.Add(animal.id.ToString(), animal);
            }
        }

        // Setup(true) opens the farm in visit mode, showing tinyFarmVistAnimals.
        var tinyDialog = SVUIManager.Instance.OpenDialog(tinyFarmDialog).GetComponent<TinyFarm>();
        tinyDialog.Setup(true);
    }

    public static int GetMoodPriceByCategory(TinyFarmAnimalsCategory category1, TinyFarmAnimalsCategory category2)
    {
        // The price is the average of one fifth of each parent's sale price, rounded: sale prices
        // 100 and 200 give (20 + 40) / 2 = 30.
        return Mathf.RoundToInt((category1.salePrice.amount / 5f + category2.salePrice.amount / 5f) / 2f);

    }

    public IEnumerator  Show(string message)
    {
        // Stops with an info toast if the player is below level 5, or if the last share was under
        // 30 seconds ago.
        if(SVLevelManager.CurLevel<5)
        {
            ToasterHelper.ShowInfoToaster("农场等级到达5级才能开启聊天功能");
            yield return null;
            yield break;
        }
        if (SVTime.CurrentUnix()-showTime<30)
        {
            ToasterHelper.ShowInfoToaster("30秒内只能炫耀一次");
            yield return null;
            yield break;
        }
        showTime = SVTime.CurrentUnix();
        SVUIManager.Instance.CloseAllDialogs(true);
        // A fixed prefix is put before the text sent to world chat.
        message = "123456789" + message;
        var messageDia=SVUIManager.Instance.OpenDialog(messageDialog).GetComponent<FriendMainDialog>();
        messageDia.worldChatScript.Setup(message);
        // The short wait gives the chat dialog time to open before the message is sent.
        yield return new WaitForSeconds(0.3f);
        messageDia.worldChatScript.OnSend();
    }
    /// <summary>
    /// Per instance, starting at 0, so the first share is never held back by the 30-second limit.
    /// </summary>
    long showTime = 0;
}
