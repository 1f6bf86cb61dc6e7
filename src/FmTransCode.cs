// Transport-level request ids of the game socket (answers come back as LiteResponse message codes).
public enum FmTransCode : uint
{
    Login_Req = 1704448u,
    Game_Enter_Server_Req = 1704454u,
    HeartBeatReq = 268763155u,
}
