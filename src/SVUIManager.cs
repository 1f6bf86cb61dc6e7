// The game's UI manager: opens, queues and closes dialogs, keeps the HUD, the atlases and the HUD camera, makes doobers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

public class SVUIManager : MonoBehaviour
{
    private static SVUIManager _instance;

    public static SVUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                new GameObject("SVUIManager").AddComponent<SVUIManager>();
            }
            return _instance;
        }
    }

    public List<UIAtlas> Atlases = new List<UIAtlas>();
    public List<SVDialog> DialogPrefabs = new List<SVDialog>();
    public Transform DialogRoot;
    public Camera hudCamera;
    public GameObject _OtherDialogPanel;
    public float DooberSize = 64f;
    public EaseType DialogCloseEase = EaseType.EaseInBack;
    public float DialogCloseDuration = 0.25f;
    public EaseType DialogOpenEase = EaseType.EaseOutBack;
    public float DialogOpenDuration = 0.25f;
    public bool isGameTampered;
    public int _activeDialogCount;

    private SVHud _currentHud;

    // The HUD shown now (set by whoever shows a HUD; else the active HUD found in the scene).
    public SVHud CurrentHud
    {
        get
        {
            if (_currentHud == null || !_currentHud.gameObject.activeInHierarchy)
            {
                SVHud found = FindObjectOfType<SVHud>();
                if (found != null)
                {
                    _currentHud = found;
                }
            }
            return _currentHud;
        }
        set { _currentHud = value; }
    }
    public SVHud CurrentMarketHud { get; set; }
    public JZHud CurrentJzHud { get; set; }

    private readonly List<SVDialog> _openDialogs = new List<SVDialog>();
    private readonly List<KeyValuePair<SVDialog, Action<GameObject>>> _queued = new List<KeyValuePair<SVDialog, Action<GameObject>>>();
    private readonly Dictionary<Type, SVDialog> _customPrefabs = new Dictionary<Type, SVDialog>();
    private readonly Dictionary<GameObject, GameObject> _huds = new Dictionary<GameObject, GameObject>();
    private UIAtlas _blankAtlas;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // The hardware back button (Escape) acts on the top dialog: its handler decides, otherwise it closes.
    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        SVDialog top = GetOpenDialogs().LastOrDefault(d => !d.IgnoreOpen);
        if (top == null)
        {
            return;
        }
        BackButtonFlags flags = new BackButtonFlags { BackButtonEnabled = true, CloseDialogInEngine = true };
        foreach (IHardwareBackButtonHandler handler in top.GetComponents<MonoBehaviour>().OfType<IHardwareBackButtonHandler>())
        {
            handler.OnHardwareBackButtonPressed(ref flags);
        }
        if (flags.BackButtonEnabled && flags.CloseDialogInEngine)
        {
            top.CloseDialog(false, true);
        }
    }

    public Camera HudCamera
    {
        get
        {
            if (hudCamera == null)
            {
                GameObject go = new GameObject("HudCamera");
                go.transform.parent = transform;
                hudCamera = go.AddComponent<Camera>();
                hudCamera.orthographic = true;
                hudCamera.orthographicSize = 1f;
                hudCamera.nearClipPlane = -10f;
                hudCamera.farClipPlane = 10f;
            }
            return hudCamera;
        }
    }

    // Screen size in UI units (the UI is laid out for a screen 640 units high).
    public Vector3 FullScreenDimensions
    {
        get
        {
            float height = 640f;
            float width = Screen.height > 0 ? height * Screen.width / Screen.height : height * 16f / 9f;
            return new Vector3(width, height, 0f);
        }
    }

    private float AspectRatio
    {
        get
        {
            float w = Mathf.Max(Screen.width, Screen.height);
            float h = Mathf.Min(Screen.width, Screen.height);
            return h > 0 ? w / h : 16f / 9f;
        }
    }

    public bool isPad()
    {
        return AspectRatio < 1.5f;
    }

    public bool isWideScreen()
    {
        return AspectRatio > 1.9f;
    }

    #region Dialogs

    // Opens a dialog: a copy of the prefab under the UI, shown, counted as open.
    public GameObject OpenDialog(SVDialog prefab)
    {
        if (prefab == null)
        {
            Debug.LogError("SVUIManager.OpenDialog: no prefab");
            return null;
        }
        GameObject go = (GameObject)Instantiate(prefab.gameObject);
        go.name = prefab.gameObject.name;
        go.transform.parent = DialogRoot != null ? DialogRoot : transform;
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localScale = prefab.transform.localScale;
        SVDialog dialog = go.GetComponent<SVDialog>();
        if (dialog == null)
        {
            dialog = go.AddComponent<SVDialog>();
        }
        go.SetActive(true);
        RegisterOpen(dialog);
        dialog.OnOpened();
        return go;
    }

    public T OpenCustomDialog<T>() where T : Component
    {
        GameObject go = OpenDialog(GetCustomDialogPrefab<T>());
        return go == null ? null : go.GetComponent<T>();
    }

    // The prefab of a dialog known by its component type: a registered prefab, or the one in Resources named as it.
    public SVDialog GetCustomDialogPrefab<T>() where T : Component
    {
        return GetCustomDialogPrefab(typeof(T));
    }

    private SVDialog GetCustomDialogPrefab(Type type)
    {
        SVDialog prefab = DialogPrefabs.FirstOrDefault(p => p != null && p.GetComponent(type) != null);
        if (prefab != null)
        {
            return prefab;
        }
        if (_customPrefabs.TryGetValue(type, out prefab) && prefab != null)
        {
            return prefab;
        }
        prefab = Resources.Load<SVDialog>(type.Name);
        if (prefab != null && prefab.GetComponent(type) != null)
        {
            _customPrefabs[type] = prefab;
        }
        return prefab;
    }

    // Opens a dialog by name: a registered prefab, one made from the component type of that name, or the prefab in Resources.
    public GameObject OpenDialogByName(string dialogName)
    {
        SVDialog prefab = DialogPrefabs.FirstOrDefault(p => p != null && p.name == dialogName);
        if (prefab == null)
        {
            Type type = FindComponentType(dialogName);
            if (type != null)
            {
                prefab = GetCustomDialogPrefab(type);
            }
        }
        if (prefab == null)
        {
            prefab = Resources.Load<SVDialog>(dialogName);
        }
        return OpenDialog(prefab);
    }

    private static Dictionary<string, Type> _componentTypes;

    // The game's component type of that name (case aside), or null.
    private static Type FindComponentType(string typeName)
    {
        if (_componentTypes == null)
        {
            _componentTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    if (t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType && !_componentTypes.ContainsKey(t.Name))
                    {
                        _componentTypes[t.Name] = t;
                    }
                }
            }
        }
        Type found;
        return typeName != null && _componentTypes.TryGetValue(typeName, out found) ? found : null;
    }

    // Opens the dialog once no other dialog is open; the callback gets the opened dialog.
    public void QueueDialog(SVDialog prefab, Action<GameObject> onOpen)
    {
        if (!AnyOpenDialogs() && _queued.Count == 0)
        {
            OpenWithCallback(prefab, onOpen);
            return;
        }
        _queued.Add(new KeyValuePair<SVDialog, Action<GameObject>>(prefab, onOpen));
    }

    // Queues the dialog if asked to and another dialog is open, otherwise opens it now.
    public void QueueOrOpenDialog(SVDialog prefab, bool queueIfOpen, Action<GameObject> onOpen)
    {
        if (queueIfOpen && AnyOpenDialogs())
        {
            QueueDialog(prefab, onOpen);
        }
        else
        {
            OpenWithCallback(prefab, onOpen);
        }
    }

    private void OpenWithCallback(SVDialog prefab, Action<GameObject> onOpen)
    {
        GameObject go = OpenDialog(prefab);
        if (go != null && onOpen != null)
        {
            onOpen(go);
        }
    }

    private void OpenNextQueued()
    {
        while (_queued.Count > 0 && !AnyOpenDialogs())
        {
            var next = _queued[0];
            _queued.RemoveAt(0);
            if (next.Key != null)
            {
                OpenWithCallback(next.Key, next.Value);
            }
        }
    }

    public void CloseDialog(GameObject dialogObject, bool dispose = false, bool tween = false)
    {
        if (dialogObject == null)
        {
            return;
        }
        SVDialog dialog = dialogObject.GetComponent<SVDialog>();
        if (dialog == null)
        {
            dialog = dialogObject.GetComponentInParent<SVDialog>();
        }
        if (dialog == null)
        {
            // not a dialog: only hide it
            dialogObject.SetActive(false);
            return;
        }
        dialog.CloseDialog(dispose, tween);
    }

    public void CloseAllDialogs(bool tween = true)
    {
        _queued.Clear();
        foreach (SVDialog dialog in _openDialogs.ToArray())
        {
            if (dialog != null && !dialog.IgnoreOpen && dialog.OpenedFrame != Time.frameCount)
            {
                dialog.CloseDialog(false, tween);
            }
        }
    }

    public bool AnyOpenDialogs()
    {
        _openDialogs.RemoveAll(d => d == null);
        return _openDialogs.Any(d => !d.IgnoreOpen);
    }

    public List<SVDialog> GetOpenDialogs()
    {
        _openDialogs.RemoveAll(d => d == null);
        return new List<SVDialog>(_openDialogs);
    }

    private void RegisterOpen(SVDialog dialog)
    {
        if (_openDialogs.Contains(dialog))
        {
            return;
        }
        _openDialogs.Add(dialog);
        _activeDialogCount++;
        if (_activeDialogCount == 1)
        {
            SVEngineNotifications.RaiseUIFrozen(true);
        }
    }

    // Called by a dialog as it closes.
    internal void DialogClosed(SVDialog dialog)
    {
        if (_openDialogs.Remove(dialog))
        {
            _activeDialogCount = Mathf.Max(0, _activeDialogCount - 1);
            if (_activeDialogCount == 0)
            {
                SVEngineNotifications.RaiseUIFrozen(false);
            }
        }
        SVEngineNotifications.RaiseUICloseDialog(dialog.name);
        OpenNextQueued();
    }

    // A collider over the whole screen behind the dialog's content, for taps outside it.
    public BoxCollider AddFullScreenCollider(SVDialog dialog)
    {
        GameObject go = new GameObject("FullScreenCollider");
        go.transform.parent = dialog.transform;
        go.transform.localPosition = new Vector3(0f, 0f, 10f);
        go.transform.localScale = Vector3.one;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = FullScreenDimensions + new Vector3(0f, 0f, 1f);
        return box;
    }

    public void OpenShopDialog()
    {
        if (StorePanel.Instance != null && StorePanel.Instance.gameObject.activeInHierarchy)
        {
            return;
        }
        OpenCustomDialog<StorePanel>();
    }

    public static void OpenDownloadNewVersion(string url)
    {
        SVGenericDialog.Open(string.Empty, CYRINO.Dravalin.ZLocalization.ZLoc.T("Dialogs", "NewVersion"), CYRINO.Dravalin.ZLocalization.ZLoc.T("Dialogs", "OK"), delegate
        {
            Application.OpenURL(url);
        }, null);
    }

    #endregion

    #region HUD and UI elements

    // Shows the HUD made from this prefab (made once) and makes it the current HUD.
    public GameObject ShowHud(GameObject hudPrefab)
    {
        GameObject hud;
        if (!_huds.TryGetValue(hudPrefab, out hud) || hud == null)
        {
            hud = (GameObject)Instantiate(hudPrefab);
            hud.name = hudPrefab.name + "(Clone)";
            hud.transform.parent = transform;
            _huds[hudPrefab] = hud;
        }
        hud.SetActive(true);
        SVHud svHud = hud.GetComponent<SVHud>();
        if (svHud != null)
        {
            CurrentHud = svHud;
        }
        return hud;
    }

    public void RemoveHud(GameObject hudPrefab)
    {
        GameObject hud;
        if (hudPrefab != null && _huds.TryGetValue(hudPrefab, out hud))
        {
            _huds.Remove(hudPrefab);
            if (hud != null)
            {
                if (CurrentHud != null && CurrentHud.gameObject == hud)
                {
                    CurrentHud = null;
                }
                Destroy(hud);
            }
        }
    }

    public T CreateUIElement<T>(GameObject prefab) where T : Component
    {
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(typeof(T).Name);
        go.transform.parent = transform;
        go.transform.localScale = prefab != null ? prefab.transform.localScale : Vector3.one;
        go.SetActive(true);
        T element = go.GetComponent<T>();
        if (element == null)
        {
            element = go.AddComponent<T>();
            Placeholders.Fill(element);
        }
        return element;
    }

    public T CreateUIElement<T>(Component prefab) where T : Component
    {
        return CreateUIElement<T>(prefab != null ? prefab.gameObject : null);
    }

    public GameObject CreateRewardEarnAlert()
    {
        GameObject go = new GameObject("RewardEarnAlert");
        go.SetActive(false);
        go.transform.parent = transform;
        RewardEarnAlert alert = go.AddComponent<RewardEarnAlert>();
        Placeholders.Fill(alert);
        go.SetActive(true);
        return go;
    }

    public Vector3 GetWorldPositionForScreenAnchor(UIScreenAnchor anchor, Vector3 offset, bool local)
    {
        Vector3 viewport = new Vector3(0.5f, 0.5f, 0f);
        switch (anchor)
        {
            case UIScreenAnchor.TopLeft: viewport = new Vector3(0f, 1f, 0f); break;
            case UIScreenAnchor.TopCenter: viewport = new Vector3(0.5f, 1f, 0f); break;
            case UIScreenAnchor.TopRight: viewport = new Vector3(1f, 1f, 0f); break;
            case UIScreenAnchor.CenterLeft: viewport = new Vector3(0f, 0.5f, 0f); break;
            case UIScreenAnchor.CenterRight: viewport = new Vector3(1f, 0.5f, 0f); break;
            case UIScreenAnchor.BottomLeft: viewport = new Vector3(0f, 0f, 0f); break;
            case UIScreenAnchor.BottomCenter: viewport = new Vector3(0.5f, 0f, 0f); break;
            case UIScreenAnchor.BottomRight: viewport = new Vector3(1f, 0f, 0f); break;
        }
        Vector3 world = HudCamera.ViewportToWorldPoint(viewport);
        // offsets are in UI units; the UI root scales 640 units to the camera's height
        float unit = HudCamera.orthographicSize * 2f / FullScreenDimensions.y;
        world += offset * unit;
        return local ? transform.InverseTransformPoint(world) : world;
    }

    #endregion

    #region Atlases

    // The atlas holding this sprite (the named atlas first); missing art gives a blank atlas.
    public UIAtlas GetAtlasForSpriteName(string spriteName, string atlasName = null)
    {
        Atlases.RemoveAll(a => a == null);
        if (!string.IsNullOrEmpty(atlasName))
        {
            UIAtlas named = Atlases.FirstOrDefault(a => a.name == atlasName);
            if (named == null)
            {
                named = Resources.Load<UIAtlas>(atlasName);
                if (named != null)
                {
                    Atlases.Add(named);
                }
            }
            if (named != null)
            {
                return named;
            }
        }
        UIAtlas holder = Atlases.FirstOrDefault(a => a.spriteList.Any(s => s.name == spriteName));
        if (holder != null)
        {
            return holder;
        }
        return BlankAtlas;
    }

    public UIAtlas GetAtlasForSpriteNameNew(string spriteName, string atlasName)
    {
        return GetAtlasForSpriteName(spriteName, atlasName);
    }

    private UIAtlas BlankAtlas
    {
        get
        {
            if (_blankAtlas == null)
            {
                GameObject go = new GameObject("BlankAtlas");
                go.transform.parent = transform;
                _blankAtlas = go.AddComponent<UIAtlas>();
            }
            return _blankAtlas;
        }
    }

    #endregion

    #region Doobers

    private GameObject NewDooberObject(string resourceName, int amount, Vector3 position, float uiOffset)
    {
        GameObject marker = new GameObject("DooberMarker");
        marker.transform.position = position;

        GameObject parent = CurrentHud != null ? CurrentHud.gameObject : gameObject;
        GameObject go = new GameObject("Doober_" + resourceName + "_" + amount);
        go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one;
        go.transform.position = position;
        go.layer = parent.layer;
        BoxCollider col = SVPhysicsHelper.AddCollider<BoxCollider>(go, true);
        col.size = new Vector3(30f, 30f, 0f);

        SVUIFollowTarget follow = go.AddComponent<SVUIFollowTarget>();
        follow.Target = marker.transform;
        follow.UIOffset = uiOffset;
        follow.CullingEnabled = false;
        follow.DestroyTargetWithSelf = true;
        return go;
    }

    public GameObject CreateDooberForResource(string resourceName, int amount, Vector3 position = default(Vector3), float uiOffset = 0f, int index = 0, bool grantImmediately = false)
    {
        GameObject go = NewDooberObject(resourceName, amount, position, uiOffset);
        SVDoober doober = go.AddComponent<SVDoober>();
        doober.Setup(resourceName, amount, 1, index, grantImmediately);
        return go;
    }

    public GameObject CreateMyDoober(string resourceName, int amount, Vector3 position, float uiOffset = 0f, bool grantImmediate = false, int doorAmount = 1, int index = 0, bool isFluts = false)
    {
        GameObject go = NewDooberObject(resourceName, amount, position, uiOffset);
        MyDoober doober = go.AddComponent<MyDoober>();
        doober.Setup(resourceName, amount, doorAmount, index, grantImmediate);
        doober.isFluts = isFluts;
        return go;
    }

    public GameObject CreateSuperMarketDoober(string resourceName, int amount, Vector3 position, float uiOffset = 0f, int index = 0, bool grantImmediate = false)
    {
        GameObject go = NewDooberObject(resourceName, amount, position, uiOffset);
        // the market's doober is a MyDoober
        MarketDoober doober = go.AddComponent<MarketDoober>();
        doober.Setup(resourceName, amount, 1, index, grantImmediate);
        return go;
    }

    public GameObject CreateFamilyTaskRewardDoober(string resourceName, int amount, Vector3 position, float uiOffset, bool grantImmediate, int doorAmount, int index, bool change, string spriteName, string atlasName)
    {
        GameObject go = NewDooberObject(resourceName, amount, position, uiOffset);
        // the family task doober is a MyDoober, showing its own sprite when asked to
        TaskDoober doober = go.AddComponent<TaskDoober>();
        doober.Setup(resourceName, amount, doorAmount, index, grantImmediate);
        if (change && !string.IsNullOrEmpty(spriteName))
        {
            doober.spriteName = spriteName;
            doober.atlasName = atlasName;
        }
        return go;
    }

    // Splits the amount into doobers of amountPerDoober each (the last takes the rest).
    public List<GameObject> SprayDoobersForResource(string resourceName, int amount, int amountPerDoober, Vector3 position, float uiOffset = 0f, int maxDoobers = 0)
    {
        List<GameObject> doobers = new List<GameObject>();
        if (amount <= 0)
        {
            return doobers;
        }
        amountPerDoober = Mathf.Max(1, amountPerDoober);
        int count = (amount + amountPerDoober - 1) / amountPerDoober;
        if (maxDoobers > 0 && count > maxDoobers)
        {
            count = maxDoobers;
            amountPerDoober = amount / count;
        }
        int left = amount;
        for (int i = 0; i < count; i++)
        {
            int part = i == count - 1 ? left : amountPerDoober;
            left -= part;
            doobers.Add(CreateDooberForResource(resourceName, part, position, uiOffset, i, false));
        }
        return doobers;
    }

    // Same as SprayDoobersForResource, from a position on the UI.
    public List<GameObject> SprayUIDoobersForResource(string resourceName, int amount, int amountPerDoober, Vector3 uiPosition, float uiOffset = 0f, bool grantImmediately = false, int maxDoobers = 0)
    {
        List<GameObject> doobers = SprayDoobersForResource(resourceName, amount, amountPerDoober, uiPosition, uiOffset, maxDoobers);
        foreach (GameObject go in doobers)
        {
            SVDoober doober = go.GetComponent<SVDoober>();
            doober.grantImmediately = grantImmediately;
            doober.DisperseOnMap = false;
        }
        return doobers;
    }

    // Coins paid out of the HUD: only shown, the inventory is already changed.
    public void FallCoin(string resourceName, int amount, Vector3 position)
    {
        if (SVFlyOffTextManager.Instance != null)
        {
            string text = "-" + Mathf.Abs(amount) + " " + CYRINO.Dravalin.ZLocalization.ZLoc.T("Item", resourceName + "_name");
            SVFlyOffTextManager.Instance.SpawnText(text, position, 1.5f, Color.yellow, false, false, Camera.main, true);
        }
    }

    #endregion
}
