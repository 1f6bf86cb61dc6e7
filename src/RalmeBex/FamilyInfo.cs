using System.Collections.Generic;

namespace RalmeBex
{
    // The player's family as the family server describes it.
    public class FamilyInfo
    {
        public int id;
        public int familyRank;
        public string name = string.Empty;
        public byte level;
        public ulong leaderId;
        public string leaderName = string.Empty;
        public List<ulong> secondLeaders = new List<ulong>();
        public int memberAmount;
        public int memberAmountLimit;
        public int prosperity;
        public List<string> familyNews = new List<string>();
    }
}
