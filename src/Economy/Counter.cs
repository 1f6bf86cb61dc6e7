namespace Economy
{
    // One count the game reports to the economy service (e.g. an item used once), added up per name before a sync.
    public class Counter
    {
        public string Name;
        public long Value;
    }
}
