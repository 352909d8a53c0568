using NLog;
using TalviRen.Datastruct;

namespace TalviRen
{
    /// <summary>
    /// A class for storing information that comes over telemetry.
    /// </summary>
    public class TelemetryLogger
    {
        /// <summary>
        /// The values currently held by this logger, keyed by name.
        /// </summary>
        private OrderedDictionary<string, object> _currentValues;

        /// <summary>
        /// Creates a TelemetryLogger with no values.
        /// </summary>
        public TelemetryLogger()
        {
            // The field is assigned only here, so every new logger begins with an empty collection
            // and holds no readings until values are added.
            _currentValues = new OrderedDictionary<string, object>();
        }

    }
}
