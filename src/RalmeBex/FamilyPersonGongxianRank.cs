namespace RalmeBex
{
    // One row of the contribution rank inside the player's family.
    public class FamilyPersonGongxianRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int playerRank;
        public ulong playerId;
        public string playerName = string.Empty;
        public int playerGongxian;
    }
}
