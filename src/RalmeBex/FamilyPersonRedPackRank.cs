namespace RalmeBex
{
    // One row of the red packet rank inside the player's family.
    public class FamilyPersonRedPackRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int playerRank;
        public ulong playerId;
        public string playerName = string.Empty;
        public int playerRedPack;
    }
}
