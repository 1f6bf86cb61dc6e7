// The start: does the Unity player's part and no more. It starts the game-server stand-in on loopback and points
// the game at it, creates the boot objects of the first scene from the game's own classes (their serialized data
// fields handed the files shipped under src/Resources/, their other Unity-object fields blank placeholders, as a
// scene with blank art would have them), and runs the frame loop, printing the game's log, until the game has
// loaded and the loading screen is gone.
// Usage: dotnet run --project start [frames]   (default: until loaded, at most 9000 frames, 30 a second)
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
    // The managers' prefab that the loading screen instantiates ("NewManager").
    static readonly Type[] Managers =
    {
        typeof(SVBootstrap), typeof(SocialNet), typeof(LanguageConfManager), typeof(MarketConfManager),
        typeof(FamilyConfManager), typeof(IAPManager_New), typeof(MarketGiftManager), typeof(MarketSkillManager),
        typeof(MarketVisitOthersManager), typeof(MoneyTreeManager), typeof(NameManager), typeof(PetManager),
        typeof(PlayerSuitClothConfManager), typeof(RoleAssetReader), typeof(SeafarerManager_New),
        typeof(WelfareGiftManager), typeof(IconManager), typeof(FontManager),
    };

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 9000;
        var server = new GameServer.LocalServer();
        server.Start();
        GameServerAddress.Web = server.BaseUrl;
        GameServerAddress.Socket = server.SocketAddress;
        Debug.Log("game server stand-in at " + server.BaseUrl + ", socket " + server.SocketAddress);

        bool loaded = false;
        SVEngineNotifications.GameDidLoad += () => loaded = true;

        SceneObject("LanguageMgr", typeof(LanguageMgr));
        var uiRoot = SceneObject("UI Root", typeof(UIRoot), typeof(SVUIManager), typeof(Camera), typeof(AudioSource));
        var holder = new GameObject("[Prefabs]");
        holder.SetActive(false);
        var newManager = Fill(new GameObject("NewManager"), Managers);
        newManager.transform.SetParent(holder.transform, false);

        var loading = new GameObject("LoadingScreen");
        loading.SetActive(false);
        loading.transform.SetParent(uiRoot.transform, false);
        var screen = loading.AddComponent<LoadingScreenController>();
        screen.NewManager = newManager;
        Fill(loading, typeof(LoadingScreenController));
        screen.LocFileEnglish = Resources.Load<TextAsset>("Localization/en_US");
        screen.LocFileSimplifiedChinese = Resources.Load<TextAsset>("Localization/zh_CN");
        loading.SetActive(true);

        var register = SceneObject("GameRegister", typeof(SVDialog), typeof(GameRegister));
        register.transform.SetParent(uiRoot.transform, false);

        bool done = EngineLoop.RunUntil(() => loaded && LoadingScreenController.loadingClosed, frames);
        Debug.Log(done ? "game loaded" : "stopped after " + frames + " frames, game " + (loaded ? "loaded" : "not loaded"));
        server.Stop();
        return 0;
    }

    // An active object of the first scene with its components, their fields filled before Awake.
    static GameObject SceneObject(string name, params Type[] components)
    {
        var go = Fill(new GameObject(name), components);
        go.SetActive(true);
        return go;
    }

    // Adds the components to an inactive object and hands their TextAsset fields the shipped file
    // Resources/<Type>/<field>, their other Unity-object fields blank placeholders.
    static GameObject Fill(GameObject go, params Type[] components)
    {
        go.SetActive(false);
        foreach (var type in components)
        {
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(TextAsset) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Resources.Load<TextAsset>(type.Name + "/" + f.Name));
                }
            }
            Placeholders.Fill(c);
        }
        return go;
    }
}
