namespace RalmeBex
{
    // Titles in a family, in the order of FamilyJob.
    public enum FamilyTitle
    {
        LEADER,
        SECONDLEADER,
        ZHANGLAO,
        JINGYING,
        NORMAL,
    }
}
