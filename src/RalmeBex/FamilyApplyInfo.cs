namespace RalmeBex
{
    // An application to (or invitation into) a family, from a notice.
    public class FamilyApplyInfo
    {
        public ulong sponsorId;
        public string sponsorName = string.Empty;
        public int sponsorLevel;
        public int sponsorFaceIcon;
        public string familyName = string.Empty;
        public int familyId;
    }
}
