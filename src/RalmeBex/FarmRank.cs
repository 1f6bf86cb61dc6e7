namespace RalmeBex
{
    // One row of the player level rank.
    public class FarmRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int playerRank;
        public ulong playerId;
        public string playerName = string.Empty;
        public int playerLevel;
    }
}
