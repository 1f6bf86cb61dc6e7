using System;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty stand-in engine with its own save folder.
public abstract class Scene : IDisposable
{
    // The test's game server, stopped when the test ends.
    protected LocalServer server;

    protected Scene()
    {
        EngineLoop.Reset();
        AlnoLor.NetworkManager.Connector.Disconnect();
        Statics.Reset();
        UnbiasedTime.Offset = TimeSpan.Zero;   // the device's clock at the real time (a test may set it; a restart keeps it)
        // The market's HUD shows the doobers.
        MarketHud.showAllDoober = true;
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    // The program as the start runs it: the server stand-in, the first scene, frames until the game has loaded.
    protected static LocalServer Boot()
    {
        var server = Program.StartServer();
        Assert.True(Program.Boot());
        return server;
    }

    // The start again in the same data folder, as a new process of the program (the server goes on).
    protected static void Restart()
    {
        EngineLoop.Reset();
        AlnoLor.NetworkManager.Connector.Disconnect();
        Statics.Reset();
        Assert.True(Program.Boot());
    }

    // A player from before the socket flag (prefs with the publisher's uid and the address key, no needOpenNetModule):
    // the Google channel's program logs such a player in on the socket at boot.
    protected const long Me = 300000002;
    protected static void PlayerFromBefore(long me = Me)
    {
        PlayerPrefs.SetString("LtUid", (me - 300000000).ToString());
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, me.ToString());
    }

    // What the game saved on this device before this start: the save's members (JSON object of each part's data).
    protected static void SavedOnThisDevice(string members)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        new SVBlobIO(SVGameManager.UserBlobName) { Contents = "{\"entities\":{\"static\":[{\"members\":" + members + "}]}}" }.WriteContentsToLocalStorageImmediate();
    }

    // A China-channel player who has registered with the registration dialog and played through the tutorial.
    protected static LocalServer RegisteredChinaPlayer()
    {
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER) == 1));
        PastTheTutorial();
        Closed();
        return server;
    }

    // A player who has played through the market's tutorial, no dialog open.
    protected void Player()
    {
        server = Boot();
        PastTheTutorial();
        Closed();
    }

    // The market's tutorial (the new player's, or the star guide at the third prise level with the first star's visit),
    // each guided tap made, until the game lets go of the player.
    protected static void PastTheTutorial()
    {
        Assert.True(Pump(() =>
        {
            var tap = SuperMarket.Instance._quest?.onStartActionSequence?.Current as MarketLimitInteractionAction;
            if (tap != null) GameObject.Find(tap.gameObjectName).SendMessage("OnClick");
            EngineLoop.Run(tap != null ? 120 : 1);
            return !FTUEManager.IsOnRails();
        }, 60000));
    }

    // The player's tap on the family's house on the map (the family's panel for a member, else the family list).
    protected static void TapTheFamilyHouse()
    {
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), GameObject.Find("FamilyTouchTap")));
    }

    // The player's count of a currency.
    protected static int Count(string key) { return InventoryHelper.Currency.GetCount(key); }

    // A tap on a market HUD button: the handler that the button calls (past the HUD's tap cooldown).
    protected static void Tap(string handler)
    {
        MarketHud.Instance.clickCDTime = 0;
        MarketHud.Instance.SendMessage(handler);
        EngineLoop.Run(3);
    }

    // Every dialog closed, the queued ones too (rewards, level-ups).
    protected static void Closed()
    {
        Assert.True(EngineLoop.RunUntil(() =>
        {
            SVUIManager.Instance.CloseAllDialogs(false);
            return !SVUIManager.Instance.AnyOpenDialogs();
        }, 300));
    }

    // Frames until done, letting real time pass for the loopback server's answers.
    protected static bool Pump(Func<bool> done, int maxMs = 20000)
    {
        var until = DateTime.UtcNow.AddMilliseconds(maxMs);
        while (!done() && DateTime.UtcNow < until)
        {
            EngineLoop.Step();
            Thread.Sleep(2);
        }
        return done();
    }

    public void Dispose()
    {
        server?.Stop();
        EngineLoop.Reset();
    }
}
