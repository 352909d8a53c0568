using System;
using System.Diagnostics;

using TalviRen.Maths;

namespace FENREFEN.Services.TempManager {
    /// <summary>
    /// PID controller meant to drive a bang-bang heater circuit; curently tuned for that.
    /// One instance of controller per control zone (mirror).
    /// </summary>
    public sealed class PidController {
        /// <summary>
        /// PID controller gains
        /// </summary>
        private double _proportionalGain = 150; // control power (%) for each C the temp is below setpoint
        private double _integralGain = 1; // additional control power (%) at time t=1/s when temp is 1C below setpoint for t=1s
        private double _derivativeGain = 0; // control power opposition (%) for each C/s temperature is approaching setpoint

        /// <summary>
        /// Number of seconds over which to ramp the derivative term of the PID controller from zero to full value after each new
        /// sensor measurement. This is to smooth out the temperature derivative so that is it more robust against 
        /// thermometers that return the same value repeatedly.
        /// </summary>
        private double _derivativeSmoothing = 10;

        /// <summary>
        /// Threshold for determining when the temperature derivative is "stable". The integral term of the PID controller is 
        /// only updated when the temperature derivative is below this value (and the controller is not in saturation).
        /// <para/>
        /// In theory, when the power is such that the temperature is unchanging, then the integral term should be accumulating
        /// the steady-state error that the proportional term cannot close by itself. So this gates the integral term, only updating
        /// when the temperature is not overshooting or undershooting (so we don't keep winding up one way or the other).
        /// </summary>
        private double _integralGate = 0.001;

        /// <summary>
        /// Smoothing factor (seconds) for final PID output to reduce abrupt changes from the
        /// derivative term. 
        /// </summary>
        private double _outputSmoothing = 5;

        /// <summary>
        /// Controller state kept from the last PID calculation
        /// </summary>
        private double _accumulatedError;
        private double _lastMeasurement;
        private double _smoothDerivative;
        private double _filteredOutput = 0;
        private double _minOutput = -100;
        private bool _isFirstMeasurement = true;
        private bool _isFirstChange = true;
        private bool _isFirstEquilibrium = true;
        private Stopwatch _timeSinceLastCalculate = new Stopwatch();

        /// <summary>
        /// Amount of time since the last controller calculation
        /// </summary>
        public TimeSpan TimeSinceLastUpdate {
            get {
                return _timeSinceLastCalculate.Elapsed;
            }
        }

        /// <summary>
        /// Information of the last calculation.
        /// </summary>
        public string StatusLine {
            get;
            private set;
        } = null;

        /// <summary>
        /// Reset the controller to assume the first temperature measurement.
        /// </summary>
        public void Reset() {
            _accumulatedError = 0;
            _lastMeasurement = 0;
            _smoothDerivative = 0;
            _isFirstMeasurement = true;
            _isFirstChange = true;
            _isFirstEquilibrium = true;
            _timeSinceLastCalculate = new Stopwatch(); // timing starts again with the next calculation
        }

        /// <summary>
        /// Updates the PID control loop given latest temperatures and configuration.
        /// Returns control output as a percentage (0-100).
        /// </summary>
        public double Calculate(double target, double current, double maxOutput) {
            // Elapsed time since calculation
            double dt = _timeSinceLastCalculate.Elapsed.TotalSeconds;
            // Restarting here means the next call measures dt from this call, including calls that
            // return early below.
            _timeSinceLastCalculate.Restart();
            // A stopwatch that has not yet run, as after construction or Reset, reports zero, so
            // the first call only starts timing and returns the previous filtered output.
            if (dt <= 0) {
                // Wait for measurement to increment before applying PID
                return _filteredOutput;
            }

            // Calculate instantaneous measurements
            double error = target - current;
            double measurement = 0.0;

            // Cannot proceed with any real work until we have the first reading.
            if (_isFirstMeasurement) {
                _isFirstMeasurement = false;
            } else {
                // Slope in C/s from the previous reading; the very first call has no previous
                // reading, so the slope stays 0.
                measurement = (current - _lastMeasurement) / dt; // C/s

                // Stable environment should be established before we start accumulating error
                // The first change detected also typically has a jump due to dt being very small
                if (measurement > 0) {
                    // Only a rising temperature clears this flag, so the integral stays frozen
                    // until the zone has been seen warming at least once.
                    _isFirstChange = false;
                }
            }

            // Progressively include the derivative term after a new measurement comes in in order
            // to have a PID that is robust to non-progressing temperature sensors
            double alpha = dt / (_derivativeSmoothing + dt); // lerp weight derivative 0 toward value
            _smoothDerivative += alpha * (measurement - _smoothDerivative);

            // Compute controller output
            double rawOutput = _proportionalGain * error + _integralGain * _accumulatedError - _derivativeGain * _smoothDerivative;

            // Clamp output to acceptable range
            bool beyondLimits = rawOutput > maxOutput || rawOutput < _minOutput;
            // The lower limit of -100 lets the output go negative, which the zone uses as a
            // cooling demand for the fans.
            double clampedOutput = MathUtil.Clamp(rawOutput, _minOutput, maxOutput);

            // When measurements have stabilized, gather more error information to help
            // reach the target setpoint
            bool equilibrium = Math.Abs(_smoothDerivative) < _integralGate;

            // The integral only grows while the output is unsaturated, the smoothed slope is under
            // the gate and the zone has warmed once; this limits windup.
            if (!beyondLimits && equilibrium && !_isFirstChange) {
                _isFirstEquilibrium = false;

                // Accumulate error toward final output target
                _accumulatedError += error * dt;
            }

            // Clamp accumulator to integral output range
            _accumulatedError = MathUtil.Clamp(_accumulatedError * _integralGain, _minOutput, maxOutput) / _integralGain;

            // Smooth output changes to prevent sudden jumps once equilibrium has been reached
            if (!_isFirstEquilibrium) {
                // Until the first equilibrium the raw clamped output passes straight through;
                // after it, changes are low-pass filtered with a 5 s time constant.
                double temp = dt / (_outputSmoothing + dt); // lerp weight output 0 toward clampedOutput
                _filteredOutput += temp * (clampedOutput - _filteredOutput);
            } else {
                _filteredOutput = clampedOutput;
            }

            // Remember measurement for the next derivative
            _lastMeasurement = current;

            // Helpful status information
            StatusLine = string.Format("{0:F4}, {1:F4}, {2:F4}, {3:F4}, {4:F4}, {5}",
                error, _accumulatedError, _smoothDerivative, measurement, clampedOutput, _filteredOutput);

            return _filteredOutput;
        }

        // Generate the header line to be used by multiple Pid controllers
        public string StatusLineHeader(string zone) {
            // One column name per StatusLine field, in the same order, prefixed with the zone
            // name.
            return zone + " LastError, " + zone + " AccumulatedError, " + zone + " SmoothDerivative, " + zone + " RawSlope, " + zone + " ClampedOutput, " + zone + " FilteredOutput";
        }
    }
}
