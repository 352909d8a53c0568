/*
 * Keeps a lock-guarded snapshot of a status object, so readers on other threads see a consistent
 * copy while the owner mutates the live fields. Publish stores a memberwise clone, and Published
 * returns it under the shared locker.
 */
namespace FENREFEN.Services
{
    public class PublishableStatus<T>
    {
        private T _published;

        protected object _locker;

        public PublishableStatus(object locker)
        {
            _locker = locker;
        }

        public T Published
        {
            get
            {
                lock (_locker)
                {
                    return _published;
                }
            }
            private set
            {
                lock (_locker)
                {
                    _published = value;
                }
            }
        }
        public virtual T Clone()
        {
            return (T)MemberwiseClone();
        }
        public virtual void Publish()
        {
            lock (_locker)
            {
                _published = Clone();

                // The clone still points at the previous snapshot, so it is cleared to stop
                // snapshots from chaining. The clone shares the same locker, and a thread may
                // re-enter a lock it already holds.
                if (_published is PublishableStatus<T> derived)
                {
                    derived.Published = default;
                }
            }
        }
        protected void SetPublishedToNull()
        {
            _published = default(T);
        }
    }
}
