/*
 * Produces a growing run of dots for a text progress display. Calls to GetDots advance the count
 * at most once every MinimumMillisecondsBetweenUpdate milliseconds, and the count wraps back to
 * one after NumDots.
 */
using System.Diagnostics;

namespace TalviRen
{
    public class AnimatedDots
    {
        public AnimatedDots()
        {
            this.NumDots = 3;
            MinimumMillisecondsBetweenUpdate = 300;
        }

        Stopwatch _timeSinceLastUpdate = null;
        int _currentNumDots = 1;
        public string GetDots()
        {
            // The first call also advances, so with NumDots 3 the counts returned run 2, 3, 1, 2,
            // and so on. Calls that come before the interval has passed return the same count
            // again.
            if(_timeSinceLastUpdate == null || _timeSinceLastUpdate.ElapsedMilliseconds >= MinimumMillisecondsBetweenUpdate)
            {
                _currentNumDots++;
                if (_currentNumDots > NumDots)
                {
                    _currentNumDots = 1;
                }

                // Restarting the stopwatch here measures the next interval from this advance, not
                // from the last call.
                _timeSinceLastUpdate = Stopwatch.StartNew();
            }

            // The string is built from the current count.
            return ".".Repeat(_currentNumDots);
        }

        public int NumDots { get; set; }
        public int MinimumMillisecondsBetweenUpdate { get; set; }
    }
}
