using System.Collections.Generic;

namespace RalmeBex
{
    // A red packet handed out in the family chat: who gave it, its gold, how many may take it and who took what.
    public class FamilyRedPack
    {
        public int id;
        public ulong joyId;
        public string name = string.Empty;
        public int type;
        public int maxGold;
        public int maxNum;
        public int curLingqu;
        public List<FamilyRedRole> redRoles = new List<FamilyRedRole>();
        public int got;     // this player's share from the last grab, 0 when it was refused
    }
}
