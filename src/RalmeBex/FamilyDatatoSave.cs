namespace RalmeBex
{
    // The family basics kept in the user blob.
    public class FamilyDatatoSave
    {
        public int rank;
        public string name = string.Empty;
        public byte level;
        public string leaderName = string.Empty;
        public int memberAmount;
        public int memberAmountLimit;
        public int prosperity;
        public int job = (int)FamilyJob.NORMAL;
    }
}
