/*
 * Gathers every valid temperature reading from all registered temperature interfaces into one
 * lookup by sensor role, skipping disconnected controllers and sensors marked invalid.
 */
using System.Collections.Generic;

using TalviRen.Datastruct;

namespace FENREFEN.Services.TemperatureService {
    class TemperatureInterfaces : VolatileSet<TemperatureInterface> {
        /// <summary>
        /// Returns a list of all the temperature sensors available
        /// </summary>
        /// <remarks>
        /// This list ONLY contains sensors reporting valid readings.
        /// </remarks>
        public Dictionary<TempSensorRole, TempSensorStatus> GetAllValidTempSensors() {
            var tval = new List<TempSensorStatus>();
            var tempInterfaces = GetAll();
            foreach (var tempInterface in tempInterfaces) {
                var status = tempInterface.GetStatus();
                if (status.IsConnected) {
                    foreach (var t in status.Temps) {
                        if (t.HasValidTemprature) {
                            tval.Add(t);
                        }
                    }
                }
            }

            // If two interfaces report the same role, the one later in GetAll order overwrites the
            // earlier, so each role maps to one sensor; a role absent here leaves TempManager's
            // reading NaN and turns that zone off.
            var temps = new Dictionary<TempSensorRole, TempSensorStatus>();
            foreach (var t in tval) {
                temps[t.Role] = t;
            }
            return temps;
        }
    }
}
