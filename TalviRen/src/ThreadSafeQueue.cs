using System.Collections.Generic;
using System.Threading;

namespace TalviRen
{
    /// <summary>
    /// A queue that producers fill from any thread and a consumer drains, waiting a while for an item.
    /// </summary>
    public class ThreadSafeQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly object _lock = new object();

        public int Count
        {
            get { lock (_lock) return _queue.Count; }
        }

        public void Enqueue(T item)
        {
            lock (_lock)
            {
                _queue.Enqueue(item);
                Monitor.Pulse(_lock);
            }
        }

        /// <summary>Waits up to timeoutMsec for an item; false (and default) if none came.</summary>
        public bool Dequeue(int timeoutMsec, out T item)
        {
            lock (_lock)
            {
                if (_queue.Count == 0)
                    Monitor.Wait(_lock, timeoutMsec);
                if (_queue.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _queue.Dequeue();
                return true;
            }
        }
    }
}
