namespace Economy
{
    // A test group the player is in; the active cohorts go to the economy service on the next sync.
    public class Cohort
    {
        public string Name;
    }
}
