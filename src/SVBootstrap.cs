using System.Collections;
using UnityEngine;

// The first object of the game: knows whether this is the player's first start, runs the startup
// initializers (network status, publisher SDK, sign-in, then the managers' own), and starts the load
// of the global game once the server has let the player in.
public class SVBootstrap : MonoBehaviour
{
    public static SVBootstrap Instance;

    private static bool globalLoadRequested;

    public bool ToStartGame;

    public bool IsFirstTime { get; private set; }

    public bool GlobalLoaded { get; private set; }

    private void Awake()
    {
        Instance = this;
        IsFirstTime = PlayerPrefs.GetInt("SVBootstrapFirstTime", 0) == 0;
        DontDestroyOnLoad(gameObject);
        SVStartupManager.AddInitializer(SVNetStatus.Initialize);
        SVStartupManager.AddInitializer(SVZDKInitializer.Initialize, typeof(SVNetStatus));
        SVStartupManager.AddInitializer(SVLTAuthInitializer.Initialize, typeof(SVZDKInitializer), typeof(SVNetStatus));
    }

    private void Start()
    {
        StartCoroutine(SVStartupManager.Run(this));
        if (globalLoadRequested)
        {
            StartCoroutine(LoadGlobal());
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Called when the login answer arrives; the load waits for the startup initializers (a game already loaded takes
    // the server's save at once, before its next save).
    public static void StartLoadGlobal()
    {
        if (globalLoadRequested)
        {
            return;
        }
        globalLoadRequested = true;
        if (Instance != null)
        {
            Instance.StartCoroutine(Instance.LoadGlobal());
        }
    }

    private IEnumerator LoadGlobal()
    {
        while (!SVStartupManager.IsComplete && !SVGameManager.Instance.IsLoaded)
        {
            yield return null;
        }
        if (GlobalLoaded)
        {
            yield break;
        }
        GlobalLoaded = true;
        SVGameManager.Instance.StartGame();
    }
}
