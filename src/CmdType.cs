// Command ids of the game socket used by name: the game heartbeat, answered with the server time (module 751).
public static class CmdType
{
    public const uint Cmd_HeartBeat = 657430u;
}
