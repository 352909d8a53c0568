/*
 * Tracks named external devices that can hold off observing. A device marked not ready blocks for
 * at most five seconds unless it reports again, then counts as ready. ExternalDevices creates an
 * entry on first use and answers whether all entries are ready; each class guards its state with
 * its own lock.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace FENREFEN.Devices
{
    class ExternalDevice
    {
        private const int          ExpirationTimeSeconds = 5;

        public string Name { get; private set; }
        /// <summary>
        /// Ready when no stopwatch is set or more than ExpirationTimeSeconds have passed since the
        /// last not-ready report. Setting false restarts the clock, so a device must keep reporting
        /// not ready to stay blocked; setting true clears the block at once.
        /// </summary>
        public bool IsReadyToObserve
        {
            get
            {
                lock (_locker)
                {
                    if (_timeSinceLastObservabilityUpdate == null)
                    {
                        return true;
                    }
                    if (_timeSinceLastObservabilityUpdate.Elapsed.TotalSeconds > ExpirationTimeSeconds)
                    {
                        return true;
                    }
                    return false;
                }
            }
            set
            {
                lock (_locker)
                {
                    if (value)
                    {
                        _timeSinceLastObservabilityUpdate = null;
                    }
                    else
                    {
                        _timeSinceLastObservabilityUpdate = Stopwatch.StartNew();
                    }
                }
            }
        }

        private object _locker = new object();
        private Stopwatch _timeSinceLastObservabilityUpdate = null;

    }


    class ExternalDevices
    {
        private object _locker = new object();
        private Dictionary<string, ExternalDevice> _devices = new Dictionary<string, ExternalDevice>();

        public int NumDevices
        {
            get
            {
                lock (_locker)
                {
                    return _devices.Count;
                }
            }
        }

        public bool AllDevicesReadyToObserve
        {
            get
            {
                lock (_locker)
                {
                    // True for an empty dictionary, since All over no items holds. Each device's
                    // own lock is taken while the outer lock is held; devices never take the outer
                    // lock.
                    return _devices.All(d => d.Value.IsReadyToObserve);
                }
            }
        }
        

        /// <summary>
        /// An unknown name gets a new entry; an existing name just has its flag set.
        /// </summary>
        public void SetReadyToObserve(string name, bool isReady)
        {
            lock (_locker)
            {
                if(!_devices.TryGetValue(name, out ExternalDevice device))
                {
                    device = new ExternalDevice();
                    _devices[name] = device;
                }

                device.IsReadyToObserve = isReady;
            }
        }
    }
}
