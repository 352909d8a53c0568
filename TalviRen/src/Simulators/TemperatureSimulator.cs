using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TalviRen.Simulators
{
    /// <summary>
    /// This simulator provides temperatures for all surfaces given the following behaviors.
    /// Note: in the future we could consider simulating an optical air column somehow
    /// 
    /// 1. Simple functioning - just toggle the heater and fans, then read the current temp from the backplate and optics twins:
    ///   a. When all heaters and fans are off, all surfaces are the same temp as the external air
    ///   b. When the fan is on and the heater is off, the primary backplate is warmer than air, and optic temps are only slightly changed
    ///   c. When the fan is off and the heater is on, the primary backplate is warmer than air, and optic temps are changed greater
    ///   d. When the fan and heater are on, the primary backplate and all surfaces are warmer, but primary backplate is warmest
    ///   e. When externaly air temp changes, all surfaces are brought towards external air temp, with priamry slower than optic temps
    ///   
    /// 2. The onboard fan control program sets the optic fans to speed proportional to the measured heatsink temp.
    ///   a. Primary never gets cooled beyond its equalibrium warmth. Even with fans running on primary, its temperature should always be equal to or warmer than air, regardless of the optic temps
    /// 
    /// </summary>
    public class TemperatureSimulator
    {
        /// <summary>
        /// Ambient has a zero time constant, so each Step snaps it to its setpoint. Every other
        /// surface then chases Ambient.
        /// </summary>
        public ThermalMass Ambient;
        public ThermalMass M1;
        public ThermalMass M2;
        public ThermalMass M3;
        public ThermalMass M1Heatsink;
        public ThermalMass M2Heatsink;
        public ThermalMass M3Heatsink;

        public double TimeSec;

        public TemperatureSimulator() {
            Reset();
        }

        public void Reset() {
            TimeSec = 0;
            Ambient = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 0,
                SetpointC = 20
            };

            // Time constants set how fast each surface follows air: M1 is slowest at 200 s, then
            // M2 at 40 s and M3 at 20 s. The heatsinks take 10 s, halved when the fan is on.
            M1 = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 200,
                SetpointC = 20
            };

            M2 = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 40,
                SetpointC = 20
            };

            M3 = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 20,
                SetpointC = 20
            };

            M1Heatsink = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 10,
                FanTimeConstantScale = 0.5
            };

            M2Heatsink = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 10,
                FanTimeConstantScale = 0.5
            };

            M3Heatsink = new ThermalMass() {
                CurrentTempC = 0,
                TimeConstantSeconds = 10,
                FanTimeConstantScale = 0.5
            };
        }

        public static string HeaderText {
            get {
                return "# Surface, InitialTemp, TimeConst, FanScale, FanOnHeaterDeltaC, FanOffHeaterOnDeltaC";
            }
        }

        public static string HelpText {
            get {
                return StringUtil.Multiline(
                    "# Description:",
                    "#  Surface: M1, M2, M3 = primary, secondary, M3 mirrors",
                    "#           M1H = primary zone heatsink (surface heaters are attached to; backplate for smaller scopes, actual heatsinks for WELVARIA)",
                    "#           M2H = secondary zone heatsink",
                    "#           M3H = M3 heatsink",
                    "#  InitialTemp: Starting temperature of the surface (degrees C)",
                    "#  TimeConst: Number of seconds it takes for the surface to move 63.2% of the way to matching Ambient with fans off",
                    "#  FanScale: Scale factor for TimeConst when fans are turned on. Typically between 0 - 1 to speed up eqilibration",
                    "#  FanOnHeaterDeltaC: How much warmer than Ambient the surface will eventually become with fans on and heaters on",
                    "#  FanOffHeaterOnDeltaC: How much warmer than Ambient the surface will eventually become with fans off and heaters on"
                );
            }
        }

        /// <summary>
        /// Each non-comment line reads: surface, initial temperature, time constant, fan scale,
        /// fans-on heater delta, fans-off heater delta. Text after a hash is ignored. A line with
        /// fewer than six fields throws on indexing, and an unknown surface name throws.
        /// </summary>
        public void ParseSurfaceConfig(string configText, bool applyInitialTemperatures = true, bool applySurfaceConstants = true) {
            var surfaces = new Dictionary<string, ThermalMass>();
            surfaces["m1"] = M1;
            surfaces["m2"] = M2;
            surfaces["m3"] = M3;
            surfaces["m1h"] = M1Heatsink;
            surfaces["m2h"] = M2Heatsink;
            surfaces["m3h"] = M3Heatsink;
            var inputStream = new System.IO.StringReader(configText);
            while (true) {
                var lineRaw = inputStream.ReadLine();
                if (lineRaw == null) {
                    break;
                }
                var line = Regex.Replace(lineRaw, "#.*", "").Trim();
                if (line == "") {
                    continue;
                }

                var fields = line.Split(new char[] { ',' });
                // Surface names are case-insensitive.
                var surfaceKey = fields[0].Trim().ToLower();
                var initialTemp = StringUtil.ParseDoubleStrict(fields[1]);
                var timeConst = StringUtil.ParseDoubleStrict(fields[2]);
                var fanTimeConstantScale = StringUtil.ParseDoubleStrict(fields[3]);
                var fansOnHeaterOnAdditionalSetpointC = StringUtil.ParseDoubleStrict(fields[4]);
                var fansOffHeaterOnAdditionalSetpointC = StringUtil.ParseDoubleStrict(fields[5]);

                if (!surfaces.ContainsKey(surfaceKey)) {
                    throw new Exception("Surface not found: " + surfaceKey);
                }
                var surface = surfaces[surfaceKey];

                if (applyInitialTemperatures) {
                    surface.CurrentTempC = initialTemp;
                }

                if (applySurfaceConstants) {
                    surface.TimeConstantSeconds = timeConst;
                    surface.FanTimeConstantScale = fanTimeConstantScale;
                    surface.FansOnHeaterOnAdditionalSetpointC = fansOnHeaterOnAdditionalSetpointC;
                    surface.FansOffHeaterOnAdditionalSetpointC = fansOffHeaterOnAdditionalSetpointC;
                }
            }
        }

        /// <summary>
        /// Ambient must step first so that surfaces chase this step's air temperature, not the
        /// previous one. Each surface's setpoint is overwritten with Ambient on every step.
        /// </summary>
        public void Step(double deltaSec) {
            TimeSec += deltaSec;

            Ambient.Step(deltaSec);

            // Assume all surfaces are physically exposed to the outside air and cool towards it
            var surfaces = new[] {
                M1,
                M2,
                M3,
                M1Heatsink,
                M2Heatsink,
                M3Heatsink,
            };
            foreach (var surface in surfaces) {
                surface.SetpointC = Ambient.CurrentTempC;
                surface.Step(deltaSec);
            }
        }
    }

    /// <summary>
    /// First-order lag toward a setpoint, with heater offsets and a fan that scales the time
    /// constant.
    /// </summary>
    public class ThermalMass
    {
        public double TimeConstantSeconds = 1;
        public double SetpointC = 0;
        public double CurrentTempC = 0;
        public bool IsHeaterOn = false;
        public double HeaterDutyCyclePercent = 100;
        public bool IsFanOn = false;
        public double FanTimeConstantScale = 0.5; // how much to multiply TimeConstantSeconds by when IsFanOn = true
        public double FansOnHeaterOnAdditionalSetpointC = 1.5;
        public double FansOffHeaterOnAdditionalSetpointC = 1.5;

        public void Step(double deltaTimeSeconds) {

            // compute effective temperature setting
            var additionalTempSetPoint = 0.0;
            if (IsHeaterOn) {
                if (IsFanOn) {
                    // The heater offset scales with duty cycle. For example, 1.5 C at 50% raises
                    // the target by 0.75 C.
                    additionalTempSetPoint += FansOnHeaterOnAdditionalSetpointC * HeaterDutyCyclePercent / 100.0;
                } else {
                    additionalTempSetPoint += FansOffHeaterOnAdditionalSetpointC * HeaterDutyCyclePercent / 100.0;
                }
            }

            // compute effective time constant
            var effectiveTimeConstScale = 1.0;
            if (IsFanOn) {
                effectiveTimeConstScale = FanTimeConstantScale;
            }

            var deltaDegrees = ((SetpointC + additionalTempSetPoint) - CurrentTempC);
            var effectiveTimeConstantSeconds = TimeConstantSeconds * effectiveTimeConstScale;
            double fractionOfAdjustmentPerStep;
            // A time constant that is zero or nearly zero jumps straight to the target and avoids
            // dividing by zero.
            if (effectiveTimeConstantSeconds < 0.00001) {
                fractionOfAdjustmentPerStep = 1.0;
            }
            else {
                // The exact exponential step, so the result does not depend on how deltaTime is
                // split. For example, with dt equal to tau the surface covers 63.2% of the gap.
                fractionOfAdjustmentPerStep= 1.0 - Math.Exp(-1.0 * deltaTimeSeconds / effectiveTimeConstantSeconds);
            }
            CurrentTempC += fractionOfAdjustmentPerStep * deltaDegrees;
        }
    }
}
