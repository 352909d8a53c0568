using TalviRen.Maths;
using System;

using FENREFEN.Settings.TempManager;

namespace FENREFEN.Services.TempManager {
    /// <summary>
    /// Control state for a temperature-regulated zone.
    /// </summary>
    internal sealed class RegulatedZone {
        private readonly PidController _controller = new PidController();

        /// <summary>
        /// Heater state from last <see cref="Calculate"/> call.
        /// </summary>
        public int HeaterPercent { get; private set; }

        /// <summary>
        /// Fan state from last <see cref="Calculate"/> call.
        /// </summary>
        public bool FanOn { get; private set; }

        /// <summary>
        /// Zero the outputs for this zone (fans/heater).
        /// </summary>
        public void ForceOff() {
            HeaterPercent = 0;
            FanOn = false;
        }

        /// <summary>
        /// Time since the last controller calculation.
        /// </summary>
        public TimeSpan TimeSinceLastUpdate => _controller.TimeSinceLastUpdate;

        /// <summary>
        /// Reset the controller to assume the first temperature measurement.
        /// </summary>
        public void Reset() {
            _controller.Reset();
        }

        /// <summary>
        /// Temperature control status information for writing to log file.
        /// </summary>
        public string StatusLine => _controller.StatusLine;
        public string StatusLineHeader(string zone) => _controller.StatusLineHeader(zone);

        /// <summary>
        /// Update fan/heater state from zone regulation settings.
        /// </summary>
        /// <remarks>
        /// HeaterPercent will be 0..100 depending
        /// on <see cref="TempZoneSettings.MaxHeaterPowerPercent"/> and the regulation result.
        /// <para/>
        /// FanOn is true or false depending on the regulation result.
        /// </remarks>
        public void Calculate(TempZoneSettings zoneSettings, FanMode fanMode, HeaterMode heaterMode, double ambientC, double zoneTempC) {
            if (double.IsNaN(ambientC) || double.IsNaN(zoneTempC)) {
                // Missing sensors? To be on the safe side, disable control output
                HeaterPercent = 0;
                FanOn = false;
            } else {
                int pidOutput = 0;
                // The controller runs only when it drives something, so its timing and state do
                // not advance while both outputs are off or fixed.
                if (heaterMode == HeaterMode.Regulate || fanMode == FanMode.Regulate) {
                    // The setpoint tracks ambient plus the zone delta; the heater limit also caps
                    // the controller output.
                    pidOutput = MathUtil.RoundInt(_controller.Calculate(ambientC + zoneSettings.SetpointDeltaC.Value,
                        zoneTempC, zoneSettings.MaxHeaterPowerPercent.Value));
                }

                switch (heaterMode) {
                    case HeaterMode.Off: {
                            HeaterPercent = 0;
                            break;
                        }
                    case HeaterMode.Regulate: {
                            // Negative output is a cooling request; the heater receives only the
                            // non-negative part.
                            HeaterPercent = (int)MathUtil.Clamp(pidOutput, 0, 100);
                            break;
                        }
                    default: {
                            throw new InvalidOperationException("Unrecognized heater mode: " + heaterMode.ToString());
                        }
                }

                switch (fanMode) {
                    case FanMode.Off: {
                            FanOn = false;
                            break;
                        }
                    case FanMode.On: {
                            FanOn = true;
                            break;
                        }
                    case FanMode.Regulate: {
                            // Fans come on when strong cooling is called for and go
                            // off again once the cooling demand has dropped
                            if (pidOutput <= -25) {
                                FanOn = true;
                            } else if (pidOutput >= -10) {
                                FanOn = false;
                            }
                            break;
                        }
                    default: {
                            throw new InvalidOperationException("Unrecognized fan mode: " + fanMode.ToString());
                        }
                }
            }
        }
    }
}
