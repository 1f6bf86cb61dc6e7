// The start: does the Unity player's part and no more. It starts the game-server stand-in on loopback and points
// the game at it, creates the boot objects of the first scene, and runs the frame loop, printing the game's log.
// Usage: dotnet run --project start [frames]   (default: until the game has loaded, at most 9000 frames)
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 9000;
        var server = new GameServer.LocalServer();
        server.Start();
        GameServerAddress.Web = server.BaseUrl;
        GameServerAddress.Socket = server.SocketAddress;
        Debug.Log("game server stand-in at " + server.BaseUrl + ", socket " + server.SocketAddress);

        EngineLoop.Run(frames);
        server.Stop();
        return 0;
    }
}
