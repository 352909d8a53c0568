using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FENREFEN.Services.TemperatureService {
    /// <summary>
    /// Status for a temperature controller.
    /// </summary>
    /// <remarks>
    /// Temperature controllers support getting the status of multiple devices at once.
    /// <para/>
    /// The status membership and roles of sensors on the device do not change, however,
    /// the <see cref="TempSensorStatus.TimestampUtc"/> can be updated as a sign of life,
    /// and the <see cref="TempSensorStatus.HasValidTemprature"/> can become false, if the
    /// device reports invalid results (for whatever reason).
    /// </remarks>
    public class TempControllerStatus {
        /// <summary>
        /// True if the temperature interface device exists on the system.
        /// </summary>
        public bool Exists { get; private set; }

        /// <summary>
        /// True if the temperature interface device is connected.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// All temperature sensor states read from the device.
        /// </summary>
        public List<TempSensorStatus> Temps => _temps.Values.ToList();
        private Dictionary<TempSensorRole, TempSensorStatus> _temps = new Dictionary<TempSensorRole, TempSensorStatus>();

        /// <summary>
        /// A safe-to-clone snapshot of a TempControllerStatus object
        /// </summary>
        public TempControllerStatus Published { get; private set; } = null;

        /// <summary>
        /// Create status for a Temperature controller.
        /// </summary>
        /// <param name="exists">Whether this object should report Exists property true or false.</param>
        public TempControllerStatus(bool exists = true) {
            Exists = exists;
        }

        /// <summary>
        /// Allocate a temperature sensor state item for the specified role.
        /// </summary>
        /// <remarks>
        /// Use this in the temperature controller query if the sensor does not
        /// already exist to guarantee successive queries return only one result
        /// for each sensor on the device.
        /// </remarks>
        public TempSensorStatus Allocate(TempSensorRole role) {
            // Reuses the existing object for a role, so each role appears once and references to
            // it stay valid.
            if (!_temps.TryGetValue(role, out TempSensorStatus s)) {
                s = new TempSensorStatus(role);
                _temps.Add(role, s);
            }
            return s;
        }

        /// <summary>
        /// Clear the listing of all temperature sensors in status.
        /// </summary>
        public void Clear() {
            _temps.Clear();
        }

        /// <summary>
        /// Get a copy of the current state.
        /// </summary>
        public TempControllerStatus Clone() {
            // Copies the dictionary and each sensor, so later changes to a sensor do not show
            // through in the clone.
            var other = (TempControllerStatus)MemberwiseClone();
            other._temps = new Dictionary<TempSensorRole, TempSensorStatus>();
            foreach (var entry in _temps) {
                other._temps.Add(entry.Key, entry.Value.Clone());
            }
            return other;
        }

        /// <summary>
        /// Get a safe copy of the status for this object.
        /// </summary>
        public void Publish() {
            var other = Clone();
            // A null Published on the copy keeps nested snapshots from building up.
            other.Published = null; // The source should not try to publish,
                                    // and indicates "no outstanding clone" 
                                    // by having a null reference here
            Published = other;
        }

        /// <summary>
        /// Text description of contents of status.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            foreach (var entry in _temps) {
                sb.AppendLine($"{entry.Key}:");
                sb.AppendLine(TalviRen.StringUtil.Indent(2, entry.Value.ToString()));
            }
            return sb.ToString();
        }
    }
}
