using System.Collections.Generic;

namespace fenvovia
{
    /// <summary>
    /// Saved per-day counters: the day (days since the epoch) they belong to, and the count per key.
    /// </summary>
    public class DayCountModel
    {
        public int date;

        public Dictionary<string, int> data = new Dictionary<string, int>();
    }
}
