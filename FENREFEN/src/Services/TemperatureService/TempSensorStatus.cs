using TalviRen.Astro;

using System;
using System.Text;

namespace FENREFEN.Services.TemperatureService {
    /// <summary>
    /// Values change only through the two setters, which always set validity, timestamp,
    /// temperature and reason together.
    /// </summary>
    public class TempSensorStatus {
        /// <summary>
        /// Reason (if any) the temperature sensor was assessed to be not providing valid
        /// temperature.
        /// </summary>
        public string WhyNotValid { get; private set; } = null;

        /// <summary>
        /// The most recently read temperature from the sensor.
        /// </summary>
        public Temperature Temperature { get; private set; } = Temperature.FromCelsius(-9999);

        /// <summary>
        /// The most recent time when the controller reported a temperature.
        /// </summary>
        /// <remarks>
        /// If the timestamp is stale, it may indicate a dead controller.
        /// </remarks>
        public DateTime TimestampUtc { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Create status for a temperature sensor.
        /// </summary>
        public TempSensorStatus(TempSensorRole role) {
            Role = role;
            Name = TempSensorName.FromRole(role);
        }

        /// <summary>
        /// The measurement intent for this temperatures.
        /// </summary>
        public TempSensorRole Role { get; private set; }

        /// <summary>
        /// Human-friendly label for this sensor.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// True if the contained temperature is a trustworthy and safe-to-use value.
        /// </summary>
        public bool HasValidTemprature { get; private set; }

        /// <summary>
        /// Set a temperature and assessed it to be valid for regulation purposes.
        /// </summary>
        public void SetValidTemperatureC(double tempC) {
            HasValidTemprature = true;
            TimestampUtc = DateTime.UtcNow;
            Temperature = Temperature.FromCelsius(tempC);
            WhyNotValid = null;
        }

        /// <summary>
        /// Set a temperature but mark it as individually unsafe for regulation purposes.
        /// </summary>
        public void SetInvalidTemperatureC(double tempC, string reason) {
            // The reading is kept for display even though it is marked unusable for regulation.
            HasValidTemprature = false;
            TimestampUtc = DateTime.UtcNow;
            Temperature = Temperature.FromCelsius(tempC);
            WhyNotValid = reason;
        }

        /// <summary>
        /// Get a copy of the object.
        /// </summary>
        public TempSensorStatus Clone() {
            // A shallow copy; Temperature and strings are shared references.
            return (TempSensorStatus)MemberwiseClone();
        }

        /// <summary>
        /// Text description of contents of status.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            var Add = new Action<string, object>(
                (name, value) => sb.AppendLine($"{name}: {value}"));
            Add("Name", Name);
            Add("Temperature", Temperature.Celsius + " C");
            Add("HasValidTemprature", HasValidTemprature);
            Add("TimestampUtc", TimestampUtc);
            return sb.ToString();
        }
    }
}
