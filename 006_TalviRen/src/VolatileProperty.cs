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

        public void Clear()
        {
            // Exists reports false afterwards.
            _value = null;
        }
    }
}
