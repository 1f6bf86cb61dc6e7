namespace RalmeBex
{
    // Whether a rank list is open now; when closed, the seconds until it opens again.
    public class RankValid
    {
        public bool valid;
        public int time;
    }
}
