// The start: does the Unity player's part and no more. It starts the game-server stand-in on loopback and points
// the game at it, creates the boot objects of the first scene from the game's own classes (their serialized data
// fields handed the files shipped under src/Resources/, their other Unity-object fields blank placeholders, as a
// scene with blank art would have them), and runs the frame loop, printing the game's log, until the game has
// loaded and the loading screen is gone.
// Usage: dotnet run --project start [china] [frames]   (default: the Google channel, until loaded, at most 9000 frames,
// 30 a second; `china` or GAME_CHANNEL=china: the China channel, with the publisher's Java SDK, its data in run/china)
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string count = args.FirstOrDefault(a => a.Length > 0 && a.All(char.IsDigit));
        int frames = count != null ? int.Parse(count) : 9000;
        bool china = args.Contains("china") || Environment.GetEnvironmentVariable("GAME_CHANNEL") == "china";
        if (china) Application.SetPersistentDataPath(Path.Combine(Environment.CurrentDirectory, "run", "china"));
        var server = StartServer();
        bool done = Boot(frames, china);
        Debug.Log(done ? "game loaded" : "stopped after " + frames + " frames, game " + (loaded ? "loaded" : "not loaded"));
        if (done)
        {
            var market = MarketConfManager.instance;
            Debug.Log("loaded: language texts " + LanguageConfManager.Instance.LanguageConfList.Count + " (" + LanguageMgr.Instance.CurLanguageType
                + "), market config " + market.markeLevels.Count + " market levels, " + market.markeGoods.Count + " goods, "
                + market.marketShelfLevels.Count + " shelf levels; player " + SocialNet.UserID);
            // The HUD that the market state shows, and the market that it opened.
            var hud = SVUIManager.Instance.CurrentHud;
            Func<string, string> shown = r => hud.GetHudDisplayForResourceName(r).AmountLabel.text;
            Debug.Log("HUD up: " + (hud != null && hud == MarketHud.Instance.GetComponent<SVHud>() && hud.gameObject.activeInHierarchy)
                + ", coin " + shown("coin") + ", key " + shown("key") + ", level " + ((HudPriseDisplay)hud.GetHudDisplayForResourceName("market_prise")).LevelLabel.text
                + "; market " + SuperMarket.Instance.marketLevel + " with " + SuperMarket.Instance.shelfList.Count + " shelves");
        }
        if (done && GameRegister.Instance != null)
        {
            // The player's one tap: the registration dialog's start button, confirming the role shown.
            Debug.Log("start: the player confirms the registration dialog");
            GameRegister.Instance.SendMessage("OnStartGame");
            RealTime(3f);
        }
        server.Stop();
        return 0;
    }

    // The game-server stand-in on loopback, the game pointed at it.
    public static GameServer.LocalServer StartServer()
    {
        var server = new GameServer.LocalServer();
        server.Start();
        GameServerAddress.Web = server.BaseUrl;
        GameServerAddress.Socket = server.SocketAddress;
        LTConstants.DapiUrl = server.BaseUrl + "/dapi";
        Debug.Log("game server stand-in at " + server.BaseUrl + ", socket " + server.SocketAddress);
        return server;
    }

    // The first scene of the channel's build, then frames until the game has loaded and the loading screen is gone.
    static bool loaded;
    public static bool Boot(int frames = 9000, bool china = false)
    {
        Channel(china);
        loaded = false;
        SVEngineNotifications.GameDidLoad += () => loaded = true;
        FirstScene.Create();
        return EngineLoop.RunUntil(() => loaded && LoadingScreenController.loadingClosed, frames);
    }

    // The build's channel: Google Play, or China (GoogleSymble.isGoogle false), whose device has the publisher's Java SDK.
    static void Channel(bool china)
    {
        GoogleSymble.isGoogle = !china;
        AndroidJavaObject.Install(china ? DortezaSdk.Classes : null);
        Debug.Log("channel: " + (china ? "China, the publisher's Java SDK on the device" : "Google Play"));
    }

    // Frames at their real pace, so that the server's answers arrive.
    public static void RealTime(float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(33);
        }
    }
}
