using System.Collections.Generic;

namespace Economy
{
    // The counters collated for the next sync: the total of each counter name.
    public class CountersCollection
    {
        public readonly Dictionary<string, long> Totals = new Dictionary<string, long>();

        public void Add(Counter counter)
        {
            long total;
            Totals.TryGetValue(counter.Name, out total);
            Totals[counter.Name] = total + counter.Value;
        }
    }
}
