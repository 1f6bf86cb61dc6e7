// What the server says about the player's standing.
public static class PlayerManager
{
    // A player the server blacklisted for cheating; kept out of ranks and red packets.
    public static bool isCheatPlayer()
    {
        return LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack != 0;
    }
}
