using System;

namespace TalviRen
{
    //To be used when one thread needs to set the value of an array's element,
    //and another thread is reading that array's element at the same time.
    public class VolatileArray<T> where T : class
    {
        private T[] _array = null;
        private Object _lock = new Object();

        public VolatileArray(int size)
        {
            _array = new T[size];
        }

        public VolatileArray(T[] array)
        {
            _array = array;
        }

        /// <summary>
        /// Reports whether the slot holds a non-null value; an out-of-range index gives false and
        /// null instead of throwing.
        /// </summary>
        public bool Exists(int index, out T value)
        {
            lock (_lock)
            {
                if (index >= 0 && index < _array.Length)
                    value = _array[index];
                else
                {
                    value = null;
                    return false;
                }
            }

            // Checked on the local copy taken under the lock, so a concurrent Set cannot change
            // the result.
            return (value != null);
        }

        public void Set(int index, T newValue)
        {
            lock (_lock)
            {
                // An out-of-range index throws here, unlike Exists.
                _array[index] = newValue;
            }
        }
    }
}
