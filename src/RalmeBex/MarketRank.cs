namespace RalmeBex
{
    // One row of the market value (prise) rank.
    public class MarketRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int playerRank;
        public ulong playerId;
        public string playerName = string.Empty;
        public int marketPrise;
    }
}
