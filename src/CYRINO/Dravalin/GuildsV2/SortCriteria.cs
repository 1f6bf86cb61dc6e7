namespace CYRINO.Dravalin.GuildsV2
{
    // A sort key of a guild search (an attribute or currency name).
    public class SortCriteria
    {
        public string Key;
        public bool Ascending;

        public SortCriteria(string key, bool ascending)
        {
            Key = key;
            Ascending = ascending;
        }
    }
}
