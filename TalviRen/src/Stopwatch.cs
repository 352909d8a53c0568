/*
 * Extends the framework stopwatch with a Restart that resets and starts it, elapsed time in
 * seconds, and a StartNew that returns this subclass.
 */
using System.Diagnostics;

namespace TalviRen
{
    public class Stopwatch : System.Diagnostics.Stopwatch
    {
        public Stopwatch()
            : base()
        {
        }


        public void Restart()
        {
            this.Reset();
            this.Start();
        }

        public double Seconds { get { return this.Elapsed.TotalSeconds; } }

        public static new Stopwatch StartNew()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            return stopwatch;
        }

    }
}
