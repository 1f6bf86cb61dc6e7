namespace RalmeBex
{
    // A family skill bonus the player has learnt: which feature it speeds up, its level and the bonus value.
    public class FamilyMateAddition
    {
        public SkillFeature feature;
        public int level;
        public int acce_Num;

        public BlobSaveDictionary Save()
        {
            BlobSaveDictionary d = new BlobSaveDictionary();
            d.Add("feature", (int)feature);
            d.Add("level", level);
            d.Add("acce_Num", acce_Num);
            return d;
        }
    }
}
