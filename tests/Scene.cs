using System;
using System.IO;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty stand-in engine with its own save folder.
public abstract class Scene : IDisposable
{
    protected Scene()
    {
        EngineLoop.Reset();
        // As in a fresh process: the market's plain singleton is made again on first use, its HUD shows the doobers.
        typeof(LTComm.Singleton<SuperMarketMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        MarketHud.showAllDoober = true;
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    // A component as a scene would hold it: its serialized fields filled, then brought to life.
    protected static T Spawn<T>(string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        return go.AddComponent<T>();
    }

    // The loopback game server, the game pointed at it.
    protected static LocalServer StartServer()
    {
        var server = new LocalServer();
        server.Start();
        GameServerAddress.Web = server.BaseUrl;
        GameServerAddress.Socket = server.SocketAddress;
        return server;
    }

    // Frames until done, letting real time pass for the loopback server's answers.
    protected static bool Pump(Func<bool> done, int maxMs = 5000)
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
        EngineLoop.Reset();
    }
}
