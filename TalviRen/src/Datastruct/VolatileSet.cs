using System.Collections.Generic;

namespace TalviRen.Datastruct
{
    /// <summary>
    /// A set that one thread adds to and removes from while others read it; readers get a copy.
    /// </summary>
    public class VolatileSet<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly object _lock = new object();

        /// <summary>Adds the item unless it is already there; returns whether it was added.</summary>
        public bool Add(T item)
        {
            lock (_lock)
            {
                if (_items.Contains(item))
                    return false;
                _items.Add(item);
                return true;
            }
        }

        public bool Remove(T item)
        {
            lock (_lock)
            {
                return _items.Remove(item);
            }
        }

        /// <summary>A snapshot of the items, in the order they were added.</summary>
        public List<T> GetAll()
        {
            lock (_lock)
            {
                return new List<T>(_items);
            }
        }
    }
}
