// Runs the game session: loads the user blob, restores every registered component from it, saves it back, visit mode.
using System;
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin.ZMiniJSON;
using UnityEngine;

public class SVGameManager : LTComm.UnitySingleton<SVGameManager>
{
    public delegate void VisitModeHandler(bool visitMode);

    public const string UserBlobName = "MarketRecord";

    public static event VisitModeHandler VisitModeChanging;
    public static event VisitModeHandler VisitModeChanged;

    // Told after the blob was saved for the cloud (the local file stands in for the cloud copy).
    public event Action CloudSyncUploadedSuccessfully;

    public static bool VisitMode;
    public static bool shouldSaveBlob = true;
    public static string lastTimeStamp = string.Empty;

    private static bool _saveRequested;
    private static int _savePauseCount;

    private readonly List<IUserBlobCallbacks2> _components = new List<IUserBlobCallbacks2>();
    private readonly Dictionary<IUserBlobCallbacks2, string> _keys = new Dictionary<IUserBlobCallbacks2, string>();
    private readonly List<IUserBlobProgressCallbacks> _progressCallbacks = new List<IUserBlobProgressCallbacks>();
    private Dictionary<string, object> _ownMembers = new Dictionary<string, object>();
    private Dictionary<string, object> _visitMembers;
    private bool _loadStarted;
    private bool _loaded;
    private float _loadProgress;

    public static long PlayerID
    {
        get { return (long)SocialNet.UserID; }
    }

    public bool IsLoaded
    {
        get { return _loaded; }
    }

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartGame();
    }

    private void Update()
    {
        if (_saveRequested && _savePauseCount == 0 && _loaded)
        {
            SaveUserBlob();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && _loaded)
        {
            SaveUserBlob(true);
        }
    }

    private void OnApplicationQuit()
    {
        if (_loaded)
        {
            SaveUserBlob(true);
        }
    }

    // Loads the saved game once; the loading screen follows getScenesLoadPorgress.
    public void StartGame()
    {
        if (!_loadStarted)
        {
            _loadStarted = true;
            StartCoroutine(LoadGame());
        }
        else if (_loaded && !VisitMode)
        {
            // The server's save arrived after the load (a login on a new device): the game goes on from it, the HUD shows it.
            _ownMembers = ReadMembers(UserBlobName) ?? _ownMembers;
            RestoreAll(_ownMembers);
            foreach (KeyValuePair<string, int> item in InventoryHelper.Currency.Items)
            {
                SVEngineNotifications.RaiseResourceChanged("currency", item.Key, item.Value, 0);
            }
            // The market open was built from the device's save: it opens again from the server's, at its level (as the
            // market's upgrade opens the market of a level when it has closed the one open, MarketHud.OnBuid).
            MarketHud hud = MarketHud.Instance;
            if (hud != null && hud.cur_Market != null && !MarketHud.isVisitMode)
            {
                MarketHud.cur_level = SuperMarketMgr.Instance.mMarketLevel;
                hud.cur_Market.GetComponent<SVDialog>().CloseDelegate = () => hud.OpenSuperMarket(MarketHud.cur_level);
                SVUIManager.Instance.CloseDialog(hud.cur_Market.gameObject);
            }
        }
    }

    private IEnumerator LoadGame()
    {
        _loadProgress = 0.1f;
        yield return null;
        _loadProgress = 0.5f;
        yield return null;
        _ownMembers = ReadMembers(UserBlobName) ?? new Dictionary<string, object>();
        SVEngineNotifications.RaiseGameWillLoad();
        _loaded = true;
        RestoreAll(_ownMembers);
        _loadProgress = 0.9f;
        yield return null;
        _loadProgress = 1f;
        SVEngineNotifications.RaiseGameDidLoad();
        // The world's entities are all in once the market that the loaded game opens has set out its shelves (the
        // offline sales are counted on them).
        for (int frame = 0; frame < 30 && SuperMarket.Instance == null; frame++)
        {
            yield return null;
        }
        yield return null;
        SVEntityChunkManager.RaiseAllEntitiesLoaded();
    }

    public float getScenesLoadPorgress()
    {
        return _loadProgress;
    }

    public void RegisterComponentForUserBlob(IUserBlobCallbacks2 component)
    {
        if (component == null || _components.Contains(component))
        {
            return;
        }
        string key = component.GetType().Name;
        MonoBehaviour behaviour = component as MonoBehaviour;
        if (_keys.ContainsValue(key) && behaviour != null)
        {
            key = key + "_" + behaviour.gameObject.name;
        }
        while (_keys.ContainsValue(key))
        {
            key += "+";
        }
        _components.Add(component);
        _keys[component] = key;
        if (_loaded)
        {
            Restore(component, VisitMode && _visitMembers != null && IsWorld(component) ? _visitMembers : _ownMembers);
        }
    }

    public void UnregisterComponentForUserBlob(IUserBlobCallbacks2 component)
    {
        _components.Remove(component);
        _keys.Remove(component);
    }

    public void RegisterForUserBlobProgress(IUserBlobProgressCallbacks callbacks)
    {
        if (callbacks != null && !_progressCallbacks.Contains(callbacks))
        {
            _progressCallbacks.Add(callbacks);
        }
    }

    public static void RequestSaveUserBlob()
    {
        _saveRequested = true;
    }

    // Writes every registered component's data into the user blob (not before the load); while visiting, the world's objects
    // show the friend's farm and keep the player's own from the last save.
    public void SaveUserBlob(bool immediate = false, bool upload = true)
    {
        _saveRequested = false;
        if (!_loaded || !shouldSaveBlob)
        {
            return;
        }
        if (_savePauseCount > 0 && !immediate)
        {
            _saveRequested = true;
            return;
        }
        Dictionary<string, object> members = new Dictionary<string, object>(_ownMembers);
        foreach (IUserBlobCallbacks2 component in _components.ToArray())
        {
            if (component is UnityEngine.Object && (UnityEngine.Object)component == null || VisitMode && IsWorld(component))
            {
                continue;
            }
            members[_keys[component]] = component.GetBlobDataToSave();
        }
        lastTimeStamp = DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss");
        Dictionary<string, object> meta = new Dictionary<string, object>();
        meta["lastTimeStamp"] = lastTimeStamp;
        meta["playerId"] = PlayerID;
        meta["savedAt"] = SVTime.CurrentUnix();
        Dictionary<string, object> progress = new Dictionary<string, object>();
        foreach (IUserBlobProgressCallbacks callbacks in _progressCallbacks)
        {
            progress["progress"] = callbacks.GetBlobProgressToSave();
            progress["subProgress"] = callbacks.GetBlobSubProgressToSave();
            progress["details"] = callbacks.GetBlobProgressDetailsToSave();
        }
        meta["progress"] = progress;

        Dictionary<string, object> entity = new Dictionary<string, object>();
        entity["members"] = members;
        Dictionary<string, object> entities = new Dictionary<string, object>();
        entities["static"] = new List<object> { entity };
        Dictionary<string, object> blob = new Dictionary<string, object>();
        blob["MetaData"] = meta;
        blob["entities"] = entities;

        SVBlobIO io = new SVBlobIO(UserBlobName, true);
        io.Contents = Json.Serialize(blob);
        io.WriteContentsToLocalStorageImmediate();
        _ownMembers = ReadMembersFromJson(io.Contents) ?? members;
        if (upload && CloudSyncUploadedSuccessfully != null)
        {
            CloudSyncUploadedSuccessfully();
        }
    }

    public static void CloudSyncNow()
    {
        Instance.SaveUserBlob(true);
    }

    // While a handle is held, requested saves wait; disposing the last one saves what was requested.
    public static IDisposable GetBlobSavePauseHandle()
    {
        return new SavePauseHandle();
    }

    // Visits the farm saved in the named blob (e.g. "FriendBlob"); null comes back home. Only the farm's world objects take the
    // friend's save, and the player's own back on the way home: the player's own parts (inventories, family, market, quests,
    // events...) go on as they are, with what the player earned or spent on the visit.
    public static void ChangeVisitMode(string blobName)
    {
        SVGameManager manager = Instance;
        bool visit = !string.IsNullOrEmpty(blobName);
        if (visit && !VisitMode)
        {
            manager.SaveUserBlob(true);
        }
        if (VisitModeChanging != null)
        {
            VisitModeChanging(visit);
        }
        if (visit)
        {
            manager._visitMembers = ReadMembers(blobName) ?? new Dictionary<string, object>();
            VisitMode = true;
            manager.RestoreAll(manager._visitMembers, true);
        }
        else if (VisitMode)
        {
            VisitMode = false;
            manager._visitMembers = null;
            manager.RestoreAll(manager._ownMembers, true);
        }
        if (VisitModeChanged != null)
        {
            VisitModeChanged(visit);
        }
    }

    private void RestoreAll(Dictionary<string, object> members, bool worldOnly = false)
    {
        foreach (IUserBlobCallbacks2 component in _components.ToArray())
        {
            if (!worldOnly || IsWorld(component))
            {
                Restore(component, members);
            }
        }
    }

    // The farm's world objects: its entities, tied to their game-data entry (as the game's entity loading finds them).
    private static bool IsWorld(IUserBlobCallbacks2 component)
    {
        MonoBehaviour behaviour = component as MonoBehaviour;
        return behaviour != null && behaviour.GetComponent<SVDataScript>() != null;
    }

    private void Restore(IUserBlobCallbacks2 component, Dictionary<string, object> members)
    {
        object data;
        if (component is UnityEngine.Object && (UnityEngine.Object)component == null)
        {
            return;
        }
        if (members.TryGetValue(_keys[component], out data) && data is Dictionary<string, object>)
        {
            component.RestoreFromBlobData((Dictionary<string, object>)data);
        }
    }

    private static Dictionary<string, object> ReadMembers(string blobName)
    {
        SVBlobIO io = new SVBlobIO(blobName, blobName == UserBlobName);
        if (!io.ReadContentsFromLocalStorageImmediate(true))
        {
            return null;
        }
        Dictionary<string, object> members = ReadMembersFromJson(io.Contents);
        if (members == null && io.ReadBackupImmediate())
        {
            members = ReadMembersFromJson(io.Contents);
        }
        return members;
    }

    private static Dictionary<string, object> ReadMembersFromJson(string json)
    {
        Dictionary<string, object> blob = Json.Deserialize(json) as Dictionary<string, object>;
        if (blob == null)
        {
            return null;
        }
        object meta;
        if (blob.TryGetValue("MetaData", out meta) && meta is Dictionary<string, object>)
        {
            object stamp;
            if (((Dictionary<string, object>)meta).TryGetValue("lastTimeStamp", out stamp) && stamp != null)
            {
                lastTimeStamp = stamp.ToString();
            }
        }
        object entities;
        if (!blob.TryGetValue("entities", out entities) || !(entities is Dictionary<string, object>))
        {
            return null;
        }
        object list;
        if (!((Dictionary<string, object>)entities).TryGetValue("static", out list) || !(list is IList) || ((IList)list).Count == 0)
        {
            return null;
        }
        Dictionary<string, object> entity = ((IList)list)[0] as Dictionary<string, object>;
        object members;
        if (entity == null || !entity.TryGetValue("members", out members))
        {
            return null;
        }
        return members as Dictionary<string, object>;
    }

    private class SavePauseHandle : IDisposable
    {
        private bool _disposed;

        public SavePauseHandle()
        {
            _savePauseCount++;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _savePauseCount--;
            }
        }
    }
}
