namespace RalmeBex
{
    // A family task of today: its kind (FamilyTaskConf id), progress, and how many more the player may submit.
    public class FamilyTask
    {
        public int taskType;
        public int currentNum;
        public int sumNum;
        public int numPersubmit;
    }
}
