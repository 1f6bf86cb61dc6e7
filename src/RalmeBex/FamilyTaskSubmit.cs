namespace RalmeBex
{
    // How many times the player has submitted a family task.
    public class FamilyTaskSubmit
    {
        public int id;
        public int submitNum;

        public BlobSaveDictionary Save()
        {
            BlobSaveDictionary d = new BlobSaveDictionary();
            d.Add("id", id);
            d.Add("submitNum", submitNum);
            return d;
        }
    }
}
