namespace RalmeBex
{
    // A player who took a share of a family red packet.
    public class FamilyRedRole
    {
        public ulong joyId;
        public string name = string.Empty;
        public int faceIcon;
        public int gold;
    }
}
