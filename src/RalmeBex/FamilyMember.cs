namespace RalmeBex
{
    // One member of the player's family; job is a FamilyJob value.
    public class FamilyMember
    {
        public ulong id;
        public string name = string.Empty;
        public int faceIcon;
        public int vip;
        public int level;
        public int job = (int)FamilyJob.NORMAL;
        public int prosperity;
        public int timeLastLogin;
    }
}
