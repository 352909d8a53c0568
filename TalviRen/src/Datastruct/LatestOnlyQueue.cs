// LatestOnlyQueue.cs
using System.Threading;

namespace TalviRen.Datastruct
{
    /// <summary>
    /// Holds exactly one value of T:
    /// • Produce() — overwrite immediately (never blocks).
    /// • Consume() — wait until a value hasn't been consumed, then take it.
    /// Designed for high-rate producer / low-rate consumer fan-out.
    /// </summary>
    public class LatestOnlyQueue<T>
    {
        private T _latestValue = default;
        private bool _hasValue = false;
        private readonly object _lock = new object();

        public void Produce(T value)
        {
            lock (_lock)
            {
                _latestValue = value;
                _hasValue = true;
                // A value produced with no consumer waiting is still kept, because _hasValue is
                // checked before any wait.
                Monitor.Pulse(_lock);          // wake a waiting consumer
            }
        }

        /// <summary>
        /// Blocks until a value is produced, then marks it taken, so each value is returned at most
        /// once. Values overwritten before a consume are lost.
        /// </summary>
        public T Consume()
        {
            lock (_lock)
            {
                // The loop rechecks the flag after waking, since another consumer may have taken
                // the value first.
                while (!_hasValue)
                    Monitor.Wait(_lock);
                var v = _latestValue;
                _hasValue = false;
                return v;
            }
        }

    }
}
