namespace RalmeBex
{
    // One row of the market sales rank.
    public class MarketSellRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int playerRank;
        public ulong playerId;
        public string playerName = string.Empty;
        public int marketSell;
    }
}
