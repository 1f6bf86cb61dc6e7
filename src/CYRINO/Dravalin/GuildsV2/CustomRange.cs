namespace CYRINO.Dravalin.GuildsV2
{
    // An inclusive range a numeric guild value must fall in for a search.
    public class CustomRange
    {
        public int Min;
        public int Max;

        public CustomRange(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
