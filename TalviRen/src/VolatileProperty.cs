namespace TalviRen
{
    public class VolatileProperty<T> where T : class
    {
        private T _value = default(T);

        public VolatileProperty()
        {
            //Nothing.
        }

        public VolatileProperty(T value)
        {
            Set(value);
        }

        public bool Exists()
        {
            return (_value != null);
        }

        /// <summary>
        /// Copying the field once means the returned value and the null test always agree.
        /// </summary>
        public bool Exists(out T value)
        {
            value = _value;
            return (value != null);
        }

        public void Set(T newValue)
        {
            _value = newValue;
        }

        /// <summary>Sets the value only if there is none; returns whether it was set.</summary>
        public bool SetIfEmpty(T newValue)
        {
            return System.Threading.Interlocked.CompareExchange(ref _value, newValue, null) == null;
        }

        /// <summary>Clears the value only if it is still the given one (another owner's value stays).</summary>
        public bool Remove(T value)
        {
            return value != null && System.Threading.Interlocked.CompareExchange(ref _value, null, value) == value;
        }

        public void Clear()
        {
            // Exists reports false afterwards.
            _value = null;
        }
    }
}
