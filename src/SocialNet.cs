/*
 * Connects the farm game to its web server and socket server, and is reached through the static
 * Instance once Start has run. Awake subscribes to engine events: entity load, visit mode, level
 * up and currency change. When all added entities have loaded, allEntityLoaded runs the login
 * sequence: steal/help data, user blob upload, a chain of shop file downloads, the friend list,
 * and coroutines that wait for server entry, resend verification every three seconds and push user
 * info on a timer. Update sends a heartbeat every 20 seconds to keep isOnline current, and
 * isOnline gates flushing of queued log entries. HTTP calls go through send, which adds the uid
 * from the PlayerPrefs-backed UserID, and callbacks run checkRequestForErrors before reading a
 * response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CYRINO.Dravalin.ZMiniJSON;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Runtime.InteropServices;
using AlnoLor.NetworkManager;
using HTTP;

public class SocialNet:MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so Instance and the static download helpers that call
	/// instance.StartCoroutine need Start to have run first.
	/// </summary>
	private static SocialNet instance = null;
	public static SocialNet Instance { get { return instance; } }
	
	/// <summary>
	/// Used as a path segment in every resource download URL built below.
	/// </summary>
	public const int GameID = 5065;
	public const int GameID_GP = 100046;

	// 各种cron都在这
    DateTime nextPoll;
		
	/// <summary>
	/// Earliest time Update may flush logInfo: ten seconds after Start, then every 20 seconds after
	/// each flush.
	/// </summary>
	private DateTime nextLog;

    public static string webip = "game.example";
    public static string webHost = "game.example";
    public static string webipAbroad = "game-abroad.example";
    public static string webHostAbroad = "game-abroad.example";

	/// <summary>
	/// Returns GameServerAddress.Web; it is the base for WEB_URL.
	/// </summary>
	public static string ip {
		get {
            if (GoogleSymble.isGoogle || GameCenter.iOSAboard)
                return GameServerAddress.Web;
            else
                return GameServerAddress.Web;
        }
    }
    
    public const int HTTP_TIME_OUT_SECONDS = 6;
    /// <summary>
    /// Every send and sendUserBlob call appends its query string to this base.
    /// </summary>
    public static string WEB_URL { get { return ip + "/BearFarm/Bear"; } }

	/// <summary>
	/// A value of 0 means no id is loaded yet, so the UserID getter keeps rereading PlayerPrefs
	/// while it stays 0.
	/// </summary>
	private static ulong _userId = 0;
    public static string playerKey = "LtPlayerKey";
	/// <summary>
	/// The getter loads lazily from PlayerPrefs under playerKey, and stored text that fails to
	/// parse leaves 0 because TryParse outputs 0 on failure. The setter reads UserID first, which
	/// forces that load, so assigning the already stored id writes and saves nothing.
	/// </summary>
	public static ulong UserID {
		get {
			if(_userId == 0 && PlayerPrefs.HasKey(playerKey)) {
				ulong.TryParse(PlayerPrefs.GetString(playerKey, "0"), out _userId);
			}
			return _userId;
        }
        set {
            if (UserID != value) {
                _userId = value;
                PlayerPrefs.SetString(playerKey, _userId.ToString());
                PlayerPrefs.Save();
            }
        }
    }

    // The player's id, made from the account's address key when the player has none yet.
    public static long createUserID() {
        // Only when no id is stored does this fall back to the address key pref. If that is
        // missing or unparsable the assigned value is 0, which equals the current id, so nothing
        // is written. Ids above long.MaxValue wrap to negative under the default unchecked cast.
        if (UserID == 0) {
            ulong id;
            ulong.TryParse(PlayerPrefs.GetString(GameRegister.PLAYERKEY_ADDRESSKEY, "0"), out id);
            UserID = id;
        }
        return (long)UserID;
    }

    /// <summary>
    /// Set by CheckHeartRequestCallback, read by Update to gate log flushing, and exposed to proto
    /// expressions through exprIsOnline.
    /// </summary>
    public static bool isOnline = false;
    
    public static Action ToRegisterEvent;
    public static bool IsOpenPayConfirm = true;
    public static bool IsOpenGift = true;

    /// <summary>
    /// Cleared at the start of each sendWithCheck. It then holds either the refusal text from
    /// TrySendWeb or the failure message that checkRequestForErrors writes when isTip is false.
    /// </summary>
    public static string sendWithCheckResult = string.Empty;
	public static uint cid = 0;
	public static uint eid = 0;
	DateTime loginTime;
    
    /// <summary>
    /// Keyed by the type prefix that entityLoaded derives, for example "Wheat_Crop" from
    /// "Wheat_Crop_01", and read there with TryGetValue, so a missing type yields 0.
    /// </summary>
    public static Dictionary<string, int> stealLeftDic = new Dictionary<string, int>() {
        {"Wheat_Crop", 1},
        {"Apple_Tree", 1},
        {"Corn_Crop",1},
        {"Carrot_Crop", 1},
        {"Strawberry_Crop",1},
        {"Peach_Tree",1},
        {"Tomato_Crop",1},
        {"Potato_Crop",1},
        {"Beehive",1},
        {"Lemon_Tree",1},
        {"Blueberry_Crop",1},

        {"Pear_Tree",1},
        {"Red_Grape_Crop",1},
        {"White_Grape_Crop",1},
        {"Mixed_Pepper_Crop",1},
        {"Crab_Trap",1},
        {"Shrimp_Pot",1},

        {"Cow_Basic",1},
        {"Chicken_Basic",1},
        {"Goat_Basic",1},
        {"Sheep_Basic",1},
        {"Pig_Basic",1}

    };
    static string helpBuilding = "Windmill_01Pastry_Oven_01Dairy_01Stovetop_01Dinner_Oven_01Loom_01Craft_Workstation_01Dollmaking_Table_01Glassworks_01Juice_Maker_01Cove_Kettle_01Beachfront_Grill_01Winery_01";
    /// <summary>
    /// entityLoaded tests membership with string Contains, so a type counts as stealable if it
    /// appears anywhere inside this concatenation.
    /// </summary>
    static string stealBuilding = "Wheat_Crop_01Apple_Tree_01Corn_Crop_01Carrot_Crop_01Strawberry_Crop_01Peach_Tree_01Tomato_Crop_01Potato_Crop_01Beehive_01Lemon_Tree_01Blueberry_Crop_01Pear_Tree_01Red_Grape_Crop_01White_Grape_Crop_01Mixed_Pepper_Crop_01Crab_Trap_01Shrimp_Pot_01Cow_Basic_01Chicken_Basic_01Goat_Basic_01Sheep_Basic_01Pig_Basic_01";
    /// <summary>
    /// Key is "ProtoInstanceName|GameObject name", so each stealable entity is recorded and
    /// appended to sb only once.
    /// </summary>
    static Dictionary<string, GameObject> stealDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// In this file it is only appended to, gaining five comma-terminated fields per stealable
    /// entity in entityLoaded.
    /// </summary>
    public static StringBuilder sb = new StringBuilder();


    /// <summary>
    /// Filled by the shop icon bundle download, which also adds the atlas to the UI manager's list.
    /// </summary>
    [HideInInspector]
    public UIAtlas LoadedAtlas = null;
	private bool isStoreDownloadErrorExist = false;
	/// <summary>
	/// The expression function is registered first, so "isOnline" can be evaluated before any other
	/// setup.
	/// </summary>
	private void Awake()
	{
		ProtoExpressionInit();
		
		SVEngineNotifications.EntityDidLoad += new SVEngineNotifications.EntityDidLoadHandler(entityLoaded);
		SVEngineNotifications.GameDidLoad += new Action(gameLoaded);
		SVGameManager.VisitModeChanged += new SVGameManager.VisitModeHandler(OnVisitModeChanged);
		SVLevelManager.LevelUp += new LevelUpHandler(OnLevelUp);
		SVEngineNotifications.InventoryCurrencyChangedEvent += OnInventoryCurrencyChanged;
	}
    
	public static void log(int logId, string info = "") {
	}
	/// <summary>
	/// Only "key" and "coin" produce nonzero amounts, and both are made positive with Math.Abs, so
	/// gains and spends log alike. Reasons are tested in order and the first match wins. Example:
	/// reason "CraftStart:Dairy_01", currency "coin", amount -30 gives consumeCoin 30 and
	/// buildingName "Dairy_01", and the build id looked up for that name becomes the last argument.
	/// </summary>
	private void OnInventoryCurrencyChanged(string reason,string currency ,int amount)
	{
		int consumeCoin = 0;
		int consumeKey = 0;
		if (currency == "key") {
            log(11, reason.Replace(",", "-"));
            log(46, currency + "|" + reason.Replace(",", "-") + "|" + amount);
            consumeKey = Math.Abs(amount);
		} else if (currency == "coin") {
			log(46, currency + "|" + reason.Replace(",", "-") + "|" + amount);
			consumeCoin = Math.Abs (amount);
		}

		if(consumeCoin != 0 || consumeKey != 0)
		{
			if(reason.Equals("QuestTaskBuyThrough"))
			{
				GameCenter.Instance.SendConsumeTypeLog(112,consumeCoin,consumeKey,5);
			}
			else if(reason.Equals("OrderboardBonusBuyThrough"))
			{
				GameCenter.Instance.SendConsumeTypeLog(113,consumeCoin,consumeKey,6);
			}
			else if(reason.StartsWith("FastFinish"))
			{
				GameCenter.Instance.SendConsumeTypeLog(114,consumeCoin,consumeKey,7);
			}
			else if(reason.StartsWith("POIFastFinish"))
			{
				GameCenter.Instance.SendConsumeTypeLog(115,consumeCoin,consumeKey,3);
			}
			else if(reason.StartsWith("FarmSceneBuyRequirements"))
			{
				GameCenter.Instance.SendConsumeTypeLog(107,consumeCoin,consumeKey,3);
			}
			else if(reason.StartsWith("PrizedAnimalBuyRequirements"))
			{
				GameCenter.Instance.SendConsumeTypeLog(107,consumeCoin,consumeKey,4);
			}
			else if(reason.StartsWith("SiloUpgradeDialog"))
			{
				GameCenter.Instance.SendConsumeTypeLog(116,consumeCoin,consumeKey,8);
			}
			else if(reason.StartsWith("BarnUpgradeDialog"))
			{
				GameCenter.Instance.SendConsumeTypeLog(117,consumeCoin,consumeKey,9);
			}
			else if(reason.StartsWith("jueseUpDialog"))
			{
                GameCenter.Instance.SendConsumeTypeLog(108, consumeCoin, consumeKey, 1);
			}
            else if (reason.StartsWith("RoleNormalLevelUp"))
            {
                GameCenter.Instance.SendConsumeTypeLog(121, consumeCoin, consumeKey, 1);
            }
			else if(reason.Equals("LandExpansionKeyBuyThrough") || reason.Equals("LandExpansionLevelBuyThrough"))
			{
				GameCenter.Instance.SendConsumeTypeLog(101,consumeCoin,consumeKey,12);
			}
			else if(reason.StartsWith("MarketPlacementDone"))
			{
				// The part after the first ':' names the market; a reason with no ':' falls back
				// to "default".
				string marketName = "default";
				string[] temp = reason.Split(new char[]{':'});
				if(temp.Length >= 2)
				{
					marketName = temp[1];
				}
                int itemId = GameCenter.getItemIdByName(marketName);
				GameCenter.Instance.SendConsumeTypeLog(itemId,consumeCoin,consumeKey,2);
			}
			else if(reason.StartsWith("PrizeWheel_BuyThroughWait"))
			{
				GameCenter.Instance.SendConsumeTypeLog(102,consumeCoin,consumeKey,13);
			}
			else if(reason.StartsWith("MerchantOfferWaitBuyThrough"))
			{
				GameCenter.Instance.SendConsumeTypeLog(103,consumeCoin,consumeKey,14);
			}
			else if(reason.StartsWith("TradeRentOfferCell"))
			{
				GameCenter.Instance.SendConsumeTypeLog(104,consumeCoin,consumeKey,15);
			}
			else if(reason.StartsWith("global_trading_timer_speedup"))
			{
				GameCenter.Instance.SendConsumeTypeLog(105,consumeCoin,consumeKey,15);
			}
			else if(reason.StartsWith("WholesalerSkipWait"))
			{
				GameCenter.Instance.SendConsumeTypeLog(106,consumeCoin,consumeKey,16);
			}
			else if(reason.StartsWith("MillInteract"))
			{
				GameCenter.Instance.SendConsumeTypeLog(107,consumeCoin,consumeKey,17);
			}
			else if(reason.StartsWith("CraftStart"))
			{
				string buildingName = "default";
				string[] temp = reason.Split(new char[]{':'});
				if(temp.Length >= 2)
				{
					buildingName = temp[1];
				}
				int buildId = GameCenter.GetBuildIdByName(buildingName);
				GameCenter.Instance.SendConsumeTypeLog(107,consumeCoin,consumeKey,buildId);
			}
			else if(reason.StartsWith("BuyQueueSlots"))
			{
				string marketName = "default";
				string[] temp = reason.Split(new char[]{':'});
				if(temp.Length >= 2)
				{
					marketName = temp[1];
				}
				int itemId = GameCenter.GetBuildIdByName(marketName);
				GameCenter.Instance.SendConsumeTypeLog(109,consumeCoin,consumeKey,itemId);
			}
			else if(reason.StartsWith("TrollRequirements"))
			{
				GameCenter.Instance.SendConsumeTypeLog(110,consumeCoin,consumeKey,32);
			}
			else if(reason.StartsWith("PikesBargeSkipWait"))
			{
				GameCenter.Instance.SendConsumeTypeLog(111,consumeCoin,consumeKey,33);
			}
            else if (reason.StartsWith("MagicCardRemove"))
            {
                // 魔法卡抽取完删除
                GameCenter.Instance.SendConsumeTypeLog(118, -consumeCoin, -consumeKey, 53);
            }
            else if (reason.StartsWith("MoneyTreeScriptCost"))
            {
                // 摇钱树升级
                GameCenter.Instance.SendConsumeTypeLog(120, consumeCoin, consumeKey, 55);
            }
            else if (reason.StartsWith("UpgradeSumpermarket")) {
                GameCenter.Instance.SendConsumeTypeLog(360, consumeCoin, consumeKey, -1);
            }
		}

        // This makes "UpgradeSumpermarket" log even for zero amounts or other currencies, so it is
        // recorded on every such change.
        if (consumeCoin == 0 && consumeKey == 0) {
            if (reason.StartsWith("UpgradeSumpermarket")) {
                GameCenter.Instance.SendConsumeTypeLog(360, consumeCoin, consumeKey, -1);
            }
        }
	}
	/// <summary>
	/// On entering visit mode the hero is hidden and the truck music is switched; leaving restores
	/// both.
	/// </summary>
	private void OnVisitModeChanged(bool isVisit)
	{
		if (isVisit) {
			BuildingHeroController.Instance.setVisible(false);

			MoveTruckIns.GetInstance().setTruckMusic(isVisit, false);

			log(18, string.Empty);
		} else {
			BuildingHeroController.Instance.setVisible(true);
			MoveTruckIns.GetInstance().setTruckMusic(isVisit, true);
		}
	}
	
	/// <summary>
	/// Each level up uploads the user blob.
	/// </summary>
	private void OnLevelUp(SVLevelManager levelManager, ProtoLevel protoLevel)
	{
        sendUserBlob();
	}
	
	/// <summary>
	/// nextPoll is set to now so the first Update sends a heartbeat immediately. allEntityLoaded is
	/// subscribed through instance after instance is assigned.
	/// </summary>
	private void Start()
	{
		SocialNet.instance = this;
        nextPoll = DateTime.Now;
		nextLog = DateTime.Now.AddSeconds(10d);
		loginTime = DateTime.Now;
        log(48, string.Empty);
        SVEntityChunkManager.LoadAddedEntitiesComplete += instance.allEntityLoaded;
	}

	/// <summary>
	/// Unsubscribing with new delegate instances works because delegate equality compares target
	/// and method.
	/// </summary>
	private void OnDestroy()
	{
		HaoYouBangZhuDialog.saveSteal ();
		
        SVEngineNotifications.EntityDidLoad -= new SVEngineNotifications.EntityDidLoadHandler(entityLoaded);

		SVGameManager.VisitModeChanged -= new SVGameManager.VisitModeHandler(OnVisitModeChanged);
		SVLevelManager.LevelUp -= new LevelUpHandler(OnLevelUp);
	}

	/// <summary>
	/// mApplicationQuit is set before Disconnect. The blob is saved and then uploaded, and a final
	/// log entry carries the login and quit times.
	/// </summary>
	private void OnApplicationQuit()
    {
        LTNet.NetSocket.mApplicationQuit = true;
        SocketManager.Instance.Disconnect();
		HaoYouBangZhuDialog.saveSteal ();

        SVGameManager.Instance.SaveUserBlob(true);
        sendUserBlob();
        
		log(20, loginTime + "|" + DateTime.Now);
		sendLog();
	}

	/// <summary>
	/// No request is made when the device reports no reachability. An exception thrown while
	/// sending also counts as offline.
	/// </summary>
	private void Update() {
        if (DateTime.Now >= this.nextPoll) {
            this.nextPoll = DateTime.Now.AddSeconds(20D);

            if (Application.internetReachability == NetworkReachability.NotReachable) {
            
                isOnline = false;
            }
            else {
                try {
                    send(CheckHeartRequestCallback, "logic=Heart");
                } catch (Exception e) {
                    isOnline = false;
                }
            }
        }

        // Logs flush only when online, past nextLog, and with at least one entry queued.
        if (isOnline && DateTime.Now >= this.nextLog && logInfo.Count > 0) {
            nextLog = DateTime.Now.AddSeconds(20D);
            sendLog();
        }
    }
	// http链接
	public static void send(Action<Request> requestHandler, string paramStr, params object[] args) {
		new Request("GET", WEB_URL + "?" + string.Format(paramStr, args) + "&uid=" + UserID).Send(requestHandler);
	}

    /// <summary>
    /// When the socket manager returns an empty string the HTTP request goes out. Otherwise the
    /// handler is invoked with null, so a callback's checkRequestForErrors(req, false) treats it as
    /// an error and keeps the refusal text, because sendWithCheckResult is already non-empty. The
    /// true return says nothing about the outcome, which arrives only through the handler.
    /// </summary>
    public static bool sendWithCheck(Action<HTTP.Request> requestHandler, string paramStr, params object[] args) {
        sendWithCheckResult = string.Empty;
        SocketManager.Instance.TrySendWeb(delegate(string result) {
            if (result == "") {
                send(requestHandler, paramStr, args);
            }
            else {
                sendWithCheckResult = result;
                // 调用callback时要注意req为null
                requestHandler.Invoke(null);
                LtLog.Info("net", "TrySendWeb result: " + result);
            }
        });
		return true;
    }

	/// <summary>
	/// Returns true for a null request, an unfinished one, no response, or status 400 and above.
	/// With isTip true a toast is shown; otherwise the message is stored only if no earlier text is
	/// there.
	/// </summary>
	public static bool checkRequestForErrors(Request request, bool isTip = true) {
		bool isError = false;
		if (request == null || !request.isDone || request.response == null || request.response.status >= 400) {
			isError = true;
			if (isTip) {
				ToasterHelper.ShowInfoToaster("联网失败，请稍后再试");
			} else {
				if (sendWithCheckResult == string.Empty)
					sendWithCheckResult = "联网失败，请稍后再试";
			}
		}
		return isError;
	}

    /// <summary>
    /// Saving before reading back makes the POSTed compressed contents include the latest state.
    /// </summary>
    public static void sendUserBlob() {
        SVGameManager.Instance.SaveUserBlob(true);
        SVBlobIO file = new SVBlobIO(SVGameManager.UserBlobName, true);
        file.ReadContentsFromLocalStorageImmediate(false);
        new Request("POST", WEB_URL + "?logic=UserBlob&uid=" + UserID, file.CompressedContents).Send(CheckUserBlobRequestCallback);
    }

    /// <summary>
    /// First link of a download chain: MaterialShop.xml, then the store XML, then the shop icon
    /// bundle. downloadFileRoutine calls back only on success, so a failed step stops the rest.
    /// </summary>
    private static void request_GetShopMaterailXml() {
        string path = Application.persistentDataPath + "/Files/MaterialShop.xml";
        string url = "http://res.example/" + SocialNet.GameID + "/MaterialShop.xml";
        instance.StartCoroutine( instance.downloadFileRoutine(url, path, delegate() { 
            request_GetShopStoreXml();
        }));
    }

    private static void request_GetShopStoreXml() {

        string path = Application.persistentDataPath + "/Files/StoreShop.xml";
        // The server file StoreShop2.xml is stored locally as StoreShop.xml.
        string url = "http://res.example/" + SocialNet.GameID + "/StoreShop2.xml";

        instance.StartCoroutine(instance.downloadFileRoutine(url, path, delegate()
        {
            request_GetShopStoreAtlas();
        }));
    }

    /// <summary>
    /// The Android bundle name is used for both the local path and the URL. The callback relies on
    /// downloadFileRoutine having registered the bundle in memory before GetBunldeInMemory is
    /// called.
    /// </summary>
    private static void request_GetShopStoreAtlas() {
        Bundle bundle = BundleDataManager.getBundleById("UIShopICons");

        string path = string.Empty;

        string bundleName = bundle.androidbundle;
        path = Application.persistentDataPath + "//Android//" + bundleName;

        string url = string.Empty;
        url = "http://res.example/" + SocialNet.GameID + "/" + bundleName;

        instance.StartCoroutine(instance.downloadFileRoutine(url, path, delegate () { 
            IAPManager_New.Instance.ReadStoreCurrencyXml();
            IAPManager_New.Instance.ReadStoreMaterialXml();
            LoadedAssetbundle loadedAB = AssetBundleManager.Intance.GetBunldeInMemory(bundleName);
            GameObject gb = loadedAB.m_AssetBundle.LoadAsset(bundle.assetname) as GameObject;
            UIAtlas atlas = gb.GetComponent<UIAtlas>();
            if(atlas != null){
                instance.LoadedAtlas = atlas;
                // Adds the atlas only if it is not already listed, so repeated downloads do not
                // duplicate it.
                if(SVUIManager.Instance != null && SVUIManager.Instance.Atlases != null && !(SVUIManager.Instance.Atlases.Contains(atlas)))
                {
                    SVUIManager.Instance.Atlases.Add(atlas);
                }
            }
        }));
    }
	
    private static void request_GetShopXml() {
        string path = Application.persistentDataPath + "/Files/Shop.xml";
        string url = "http://res.example/" + SocialNet.GameID + "/Shop.xml";
        instance.StartCoroutine(
            instance.downloadFileRoutine(
                url,
                path,
                delegate()
                {
                    IAPManager_New.Instance.ReadCurrencyXml();
                }));
    }

    private static void request_GetHotsellXml() {
        Action<Request> callBack = delegate(Request req) {
            if (checkRequestForErrors(req, false))
            {
                return;
            }
             
            byte[] data = req.response.Bytes;

            FileInfo f = new FileInfo(Application.persistentDataPath + "/Files/Hotsell.xml");
            Stream s;
            if (!f.Exists) {
                s = f.Create();
            } else {
                f.Delete();
                s = f.Create();
            }
            s.Write(data, 0, data.Length);
            s.Close();
            s.Dispose();

            IAPManager_New.Instance.ReadGiftPackageXml();
        };
        new Request("GET", string.Format("{0}/BearFarm/Bear?logic=LoadHotsellsFile&channel={1}", ip, NearByManager.Instance.ChannelId)).Send(callBack);
    }

    /// <summary>
    /// The callback runs only when the download finished without error. An asset bundle response is
    /// registered under its main asset name plus ".android.unity3d" before being written to disk.
    /// Dictionary.Add throws if that name is already registered, which ends the coroutine before
    /// the callback.
    /// </summary>
    IEnumerator downloadFileRoutine(string url, string path, Action callback) {
        WWW www = new WWW(url);
        yield return www;
        if(www.isDone){
            if (www.error == null) {

                //download the assetbundle info and load it to memory
                if(www.assetBundle != null) {
					string bundlename = www.assetBundle.mainAsset.name;
					string bundlefullname = string.Empty;
					bundlefullname = bundlename + ".android.unity3d";
                    LoadedAssetbundle loadedAssetbundle = new LoadedAssetbundle(www.assetBundle);

                    AssetBundleManager.Intance.m_LoadedAssetBundles.Add(bundlefullname, loadedAssetbundle);
					
					if(!Directory.Exists(Application.persistentDataPath+"/Android/")){
						Directory.CreateDirectory(Application.persistentDataPath + "/Android/");
					}

					File.WriteAllBytes(path, www.bytes);
				}
				//download the assetbundle info and save it to disk
                else{
                    File.WriteAllBytes(path, www.bytes);    
                }

                if (callback != null) {
                    callback();
                }
            }
        }
    }

    IEnumerator downloadStoreFileRoutine(string url, string path, Action callback, Action Errorcallback) {
        WWW www = new WWW(url);

        yield return www;
        if (www.error != null) {
            if(Errorcallback!=null)
                Errorcallback ();
        }

        if (www.isDone) {
            if (www.error == null) {
                File.WriteAllBytes(path, www.bytes);
                    
                if (callback != null) {
                    callback();
                }
            }
        }
    }

    
    // 回调callback的参数是Request.Response，从中能获取http连接返回的数据
    private static void CheckHeartRequestCallback(HTTP.Request obj) {
        isOnline = (obj != null && obj.response != null);
    }

    /// <summary>
    /// On any response, PlayerPrefs are saved and the notice version check runs if that downloader
    /// exists.
    /// </summary>
    private static void CheckUserBlobRequestCallback(HTTP.Request obj) {
        if (obj.response != null) {	
			PlayerPrefs.Save();
			if(DownloadNoticePic.instance!=null){
				DownloadNoticePic.instance.noticeVersionCheck();	
			}
        }
    }
    /// <summary>
    /// Unsubscribes first so this runs once. stealHelpResponse then sends LoginAfter, and the two
    /// coroutines start the socket-side verification and the periodic user info upload.
    /// </summary>
    private void allEntityLoaded() {
        SVEntityChunkManager.LoadAddedEntitiesComplete -= instance.allEntityLoaded;
        LtLog.showLog = false;
        if (DebugHelp.isDebug()) {
            LtLog.showLog = true;
        }
        

        SVPlayer player = SVPlayer.Instance;
        SVInventory inventory = player == null ? null : player.GetInventory("currency");
        string costCurrency = (string)SVProtoDatabase.GetSetting("HardCostCurrency");
        int coin = inventory.GetCount(costCurrency);
        log(1, (coin != null) ? (coin.ToString()) : (string.Empty));
        HaoYouBangZhuDialog.loadSteal();
        send(stealHelpResponse, "logic=StealHelp");
        sendUserBlob();
        request_GetShopMaterailXml();
        send(loadFrindForSteal, "logic=Friend&type=2");

        EverydayWorkManager.instance.RaiseWorkTaskDone(EverydayWorkManager.EverydayWorkType.登录游戏);
		if (!DebugHelp.isDebug())
		{
			LtLog.showLog = false;
		}	

		GameCenter.Instance.UpdateUserInfo(GameRegister.getPlayerName(), string.Empty);

        StartCoroutine(WaitEnterServer());
        StartCoroutine(SendData());
	}

    /// <summary>
    /// Polls every frame until the socket server reports entry, then starts verification.
    /// </summary>
    IEnumerator WaitEnterServer() {
        
        while (!SocketManager.Game_Enter_Server_Response) {
            yield return null;
        }
        StartCoroutine(Verification());

    }
        
        
    /// <summary>
    /// Resends the verification request every three seconds with current level, coin, key and
    /// app/channel ids until Game_Verification turns true.
    /// </summary>
    IEnumerator Verification() {
        
        while (!SocketManager.Game_Verification) {
            int level = LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel;
            int coin = InventoryHelper.Currency.GetCount("coin");
            int key = InventoryHelper.Currency.GetCount("key");
            string appid = GameCenter.AppId;
            string channelId = GameCenter.ChannelId;
            AlnoLor.FmRequest.Send(1704449, "hiiws", level, coin, key, appid, channelId);
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Seconds between SendUserInfo calls: 60 when the net module must be open, otherwise 600.
    /// </summary>
    private float updateTime {
        get {
            if (GameCenter.NeedOpenNetModule) {
                return 60;
            }
            return 600;
        }
    }
	/// <summary>
	/// Loops for the life of this object. Iterations before verification do nothing, because
	/// SendUserInfo returns early until then.
	/// </summary>
	IEnumerator SendData()
	{

		while (true) {
			SendUserInfo ();
			yield return new WaitForSeconds (updateTime);
		}
	}

    /// <summary>
    /// Removes itself on first call, so it acts once.
    /// </summary>
    private static void gameLoaded() {
        SVEngineNotifications.GameDidLoad -= new Action(gameLoaded);
    }
    //给steal的时候查看对方是否是好友
    private static void loadFrindForSteal(HTTP.Request obj) {
        if (checkRequestForErrors(obj, false)){
            return;
        }
        Dictionary<string, object> ret = Json.Deserialize(obj.response.Text) as Dictionary<string, object>;
        if (ret == null){
            return;
        }
        object error;
        if(ret.TryGetValue("error",out error))
        {
            ToasterHelper.ShowInfoToaster(error as String);
            return;
        }

        List<Dictionary<string, object>> list = ret.GetList("userList");
        foreach(Dictionary<string, object> item in list){
            string id = item.GetOrDefault("id", "-1");
                if(!Haoyou.friendInfoDic.ContainsKey(id))
                {
                    Haoyou.friendInfoDic.Add(id,null);
                }
        }
    }
    /// <summary>
    /// A request error returns before LoginAfter is sent. On success, a non-empty list is stored,
    /// the steal dialog is opened or queued, and then LoginAfter is always sent.
    /// </summary>
    private static void stealHelpResponse(HTTP.Request obj) {
        if (checkRequestForErrors(obj, false)){
            return;	
        }
        List<object> ret = Json.Deserialize(obj.response.Text) as List<object>;        
        if (ret != null && ret.Count > 0) {
            HaoYouBangZhuDialog.stealInfoList = ret;
            HUD hud = SVUIManager.Instance.CurrentHud.GetComponent<HUD>();
            SVDialog stealDialog = hud.stealHelpPrefab.GetComponent<SVDialog>();
			SVUIManager.Instance.QueueOrOpenDialog(stealDialog, true, delegate(GameObject obj2) {
                HaoYouBangZhuDialog dialog = obj2.GetComponent<HaoYouBangZhuDialog>();
                HaoYouBangZhuDialog.initWithData(ret, true);
                SVUIManager.Instance.CurrentHud.GetComponent<HUD>().stealInfoPrefab.SetActive(true);
                HaoYouBangZhuDialog.saveSteal();
            });
        }
		send(noResponse, "logic=LoginAfter&id={0}", UserID.ToString());
    }
    
    /// <summary>
    /// Expects at least two comma-separated flags. Example: "1,0" sets IsOpenPayConfirm true and
    /// IsOpenGift false, while a shorter reply keeps the current values.
    /// </summary>
    private static void noResponse(HTTP.Request obj) {
        if (checkRequestForErrors(obj, false)){		
            return;
        }

        String[] items = obj.response.Text.Split(',');

        if (items != null && items.Length >= 2) {
            IsOpenPayConfirm = items[0].Equals("1");
            IsOpenGift = items[1].Equals("1");
        }
    }


    /// <summary>
    /// The type is the name up to the last '_', for example "Wheat_Crop_01" gives "Wheat_Crop". A
    /// name without '_' makes Substring throw. Only entities on the player's own farm, outside
    /// visit mode, are recorded.
    /// </summary>
    private static void entityLoaded(GameObject go) {
        SVDataScript data = go.GetComponent<SVDataScript>();
        
        if (data == null || data.Data == null) {
            return;
        }
        int num = data.ProtoInstanceName.LastIndexOf('_');
        string type = data.ProtoInstanceName.Substring(0, num);
        string key = data.ProtoInstanceName + "|" + go.name;
        if (!SVGameManager.VisitMode) {

            if (stealBuilding.Contains(type)) {
                if (stealDic.ContainsKey(key)) {
                    return;
                }
                stealDic.Add(key, go);
                ProtoMill millProto = SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(data.Data.id);
                MillStage ms = go.GetComponent<MillStage>();
                long remainTime = ms.remainTime();
                
                ProtoLootTable lootTable = SVProtoDatabase.GetDataByTypeAndId<ProtoLootTable>(millProto.lootTableId);
                int amount = 0;
                int gethelp = 0;
                HaoYouBangZhuDialog.stealNum.TryGetValue(key, out gethelp);
                if (gethelp > 0) {
                    int stealLeft = 0;
                    stealLeftDic.TryGetValue(type, out stealLeft);
                    int help = lootTable.fixedDrops[0].amount;
                    if (help > 0) {
                        if (help - gethelp > 0) {
                            amount -= gethelp;
                        } else {
                            amount -= help;
                        }
                    }
                } else {
                    amount = lootTable.fixedDrops[0].amount;
                }

                // Each record is key, remaining time, amount and start time, each followed by a
                // comma.
                sb.Append(key).Append(",").Append(remainTime).Append(",").Append(amount).Append(",").Append(ms.getStartTime()).Append(",");
                
            }
        }
    }
    /// <summary>
    /// Marked for proto expression setup and also called from Awake.
    /// </summary>
    [ProtoExpressionMethodTableSetup]
    private static void ProtoExpressionInit()
    {
        ProtoExpression.RegisterFunction("isOnline",null,exprIsOnline);
    }
    
    private static object exprIsOnline(object[] args)
    {
        ProtoExpression.CheckArgCount("isOnline", args);
        return isOnline;
    }
    
    public static Dictionary<string, string> friendEntityDic = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by log id, so only one pending value is kept per id. It is cleared after a successful
    /// Log upload.
    /// </summary>
    private static Dictionary<int, string> logInfo = new Dictionary<int, string>();
    
    /// <summary>
    /// Serializes the entries as "id,value," pairs; when nothing is queued no request is sent.
    /// </summary>
    private static void sendLog() {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<int, string> item in logInfo) {
            sb.Append(item.Key + ",").Append(item.Value).Append(",");
        }
        string info = sb.ToString();
        if (info != string.Empty)
            send(logResponse, "logic=Log&id={0}&vip={1}&level={2}&info={3}&channelid={4}", UserID.ToString(), PlayerPrefs.GetInt("LtVip", 0), SVLevelManager.Instance.Level.ToString(), info, NearByManager.Instance.ChannelId);
    }

    /// <summary>
    /// Sets the first-login marker only once, then drops the entries that were just uploaded.
    /// </summary>
    private static void logResponse(HTTP.Request obj) {
        if (checkRequestForErrors(obj, false)) {
            return;
        }

        if (PlayerPrefs.GetString("ltLog1_login", string.Empty).Equals(string.Empty)) {
            PlayerPrefs.SetString("ltLog1_login", "-");
        }
        logInfo.Clear();
    }

	/// <summary>
	/// Does nothing until the socket server has verified the player. The compressed MarketRecord
	/// blob is sent together with profile, currency and market state.
	/// </summary>
	public static void SendUserInfo()
	{
        if (!SocketManager.Game_Verification)
            return;
        LtLog.Info("SendUserMsg!");
		SVBlobIO io = new SVBlobIO("MarketRecord", true);
		io.ReadContentsFromLocalStorageImmediate(false);

        AlnoLor.FmRequest.Send(1704457, "whibbawwiiwswi", 
            GameRegister.getPlayerName(),
            LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel,
            PlayerPrefs.GetInt("LtIconId", 14),
            PlayerPrefs.GetInt("LtVip", 0),
            PlayerPrefs.GetInt("LtSex", 1),
            io.CompressedContents,
            GameRegister.PlayerBirthday,
            MarketSkillManager.Instance.GetSkillData,
            InventoryHelper.Currency.GetCount("coin"),
            InventoryHelper.Currency.GetCount("key"),
            GameCenter.AppId,GameCenter.ChannelId,
            ((int)MarketOfflineManager.Instance.inGameTime).ToString(),
            LTComm.Singleton<SuperMarketMgr>.Instance.VideoNum
        );
        
	}
}
