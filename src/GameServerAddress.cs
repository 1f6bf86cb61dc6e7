// Where the game server is: its web root and its socket, from GAME_SERVER / GAME_SOCKET or set by the start program.
using System;

public static class GameServerAddress
{
    // Web root of the game server, e.g. "http://127.0.0.1:8080" (the client adds "/BearFarm/Bear").
    public static string Web = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080";

    // Socket of the game server as "host:port".
    public static string Socket = Environment.GetEnvironmentVariable("GAME_SOCKET") ?? "127.0.0.1:60000";
}
