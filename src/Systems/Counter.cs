/*
 * A named tally of calls, accumulated ticks, the worst single tick count and flagged events. Reset
 * zeroes all four counts so a new measuring window starts from nothing.
 */
namespace AllTheBones.Systems
{
    internal sealed class Counter
    {
        public readonly string Name;
        public long Calls;
        public long Ticks;
        public long WorstTicks;
        public long Flagged;

        public Counter(string name)
        {
            Name = name;
        }

        public void Reset()
        {
            Calls = 0L;
            Ticks = 0L;
            WorstTicks = 0L;
            Flagged = 0L;
        }
    }
}
