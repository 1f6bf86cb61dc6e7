namespace RalmeBex
{
    // One row of the family level rank (and the player's own family's row).
    public class FamilyRank : IRank
    {
        public RankType type { get; set; }
        public bool valid { get; set; }

        public int familyRank;
        public string familyName = string.Empty;
        public byte familyLevel;
        public int familygongxian;
        public string familyLeaderName = string.Empty;
    }
}
