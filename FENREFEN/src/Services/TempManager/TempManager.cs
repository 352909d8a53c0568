using System;
using System.Diagnostics;
using System.IO;
using Stopwatch = System.Diagnostics.Stopwatch;

using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Services.TemperatureService;

using TalviRen;
using TalviRen.Astro;
using TalviRen.Config;
using TalviRen.Maths;

namespace FENREFEN.Services.TempManager {
    /// <summary>
    /// Senses air and mirror temperature and decides when it's time to turn on heaters and fans.
    /// </summary>
    /// <remarks>
    /// If the TempManager fails to see the ambient or zone temperature readings that are hard-coded attached to control outputs,
    /// that zone goes to safe state (its control outputs off).
    /// <para/>
    /// When night-only regulation is enabled and it is day, all control outputs are set to off.
    /// </remarks>
    class TempManager {
        /// <summary>
        /// Zone status lines are written at most once every 10 seconds.
        /// </summary>
        private readonly NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        private readonly Stopwatch _timeSincePidLogWrite = Stopwatch.StartNew();
        private readonly double _pidLogIntervalSeconds = 10;

        private StreamWriter _pidLogWriter;

        RegulatedZone _m1Zone = new RegulatedZone();
        RegulatedZone _m2Zone = new RegulatedZone();
        RegulatedZone _m3Zone = new RegulatedZone();

        FanMode _fanModeM1 = FanMode.Off;
        FanMode _fanModeM2 = FanMode.Off;
        FanMode _fanModeM3 = FanMode.Off;

        HeaterMode _heaterModeM1 = HeaterMode.Off;
        HeaterMode _heaterModeM2 = HeaterMode.Off;
        HeaterMode _heaterModeM3 = HeaterMode.Off;

        /// <summary>
        /// True if night-only regulated mode is enabled.
        /// </summary>
        public bool NightOnly { get; private set; }

        /// <summary>
        /// Both buffers widen the night window: earlier than sunset, later than sunrise.
        /// </summary>
        double _bufferHoursBeforeSunset = 0; // buffer before sunset. This controls the amount of time before actual sunset when we treat it as night
        double _bufferHoursAfterSunrise = 0; // buffer after sunrise during which it is still treated as night

        // time at which day turns to night, or vice versa
        DateTime _nextNightDayEventTimeUtc = DateTime.MinValue;

        // regulated outputs currently enabled?
        public bool AllowRegulatedOutputs => _isNight || !NightOnly;

        public DateTime NextTransitionTimeUtc => _nextNightDayEventTimeUtc;

        /// <summary>
        /// Starts as night so regulated outputs are allowed before the first recalculation.
        /// </summary>
        bool _isNight = true;

        public TempManager() {
            // Modes follow the settings now and on every ValueChanged.
            App.TempManagerSettings.ValueChanged += SetControlModesFromConfig;
            SetControlModesFromConfig();
        }

        /// <summary>
        /// Starts logging PID information to the specified file
        /// </summary>
        public void LogToFile(string filename) {
            try {
                PathUtil.EnsureDirectoryExistsForFile(filename);
                // Appends, so each start adds a new header line to the existing file.
                _pidLogWriter = File.AppendText(filename);

                string line = "# Timestamp (UTC), " +
                              _m1Zone.StatusLineHeader("M1") + ", " +
                              _m2Zone.StatusLineHeader("M2") + ", " +
                              _m3Zone.StatusLineHeader("M3");
                _pidLogWriter.WriteLine(line);
                _pidLogWriter.Flush();
            } catch (Exception e) {
                Notification.Error("Unable to open TempManager log file: " + e.Message);
                // A null writer turns off PID logging for the rest of the run.
                _pidLogWriter = null;
            }
        }

        void SetControlModesFromConfig() {
            _log.Info("Updating temperature manager fan/heater modes:");

            _fanModeM1 = App.TempManagerSettings.M1Zone.FanMode;
            _fanModeM2 = App.TempManagerSettings.M2Zone.FanMode;
            _fanModeM3 = App.TempManagerSettings.M3Zone.FanMode;

            _heaterModeM1 = App.TempManagerSettings.M1Zone.HeaterMode;
            _heaterModeM2 = App.TempManagerSettings.M2Zone.HeaterMode;
            _heaterModeM3 = App.TempManagerSettings.M3Zone.HeaterMode;

            NightOnly = App.TempManagerSettings.RegulateBasedOnSun;
            _bufferHoursBeforeSunset = App.TempManagerSettings.BufferHoursBeforeSunset;
            _bufferHoursAfterSunrise = App.TempManagerSettings.BufferHoursAfterSunrise;
            // Forces a new day/night evaluation with the new buffers.
            _nextNightDayEventTimeUtc = DateTime.MinValue;

            _log.Info($"F1: {_fanModeM1}, F2: {_fanModeM2}, F3: {_fanModeM3}, " +
                      $"H1: {_heaterModeM1}, H2: {_heaterModeM2}, H3: {_heaterModeM3}");
        }

        /// <summary>
        /// Updates sensor and power outputs.
        /// </summary>
        public void Update() {
            const int UnclampedHeaterBelowThis = 5; // % M3 heater power above which the M3 fans run in regulation mode

            HeaterInterface hi;
            FanInterface fi;
            HeaterControllerStatus h = null;
            FanControllerStatus f = null;
            // Out interfaces are used only while the matching any* flag holds; a device that is
            // not connected clears the flag.
            bool anyHeater = App.HeaterController.Exists(out hi);
            bool anyFans = App.FanController.Exists(out fi);

            // Get device status
            if (anyFans) {
                f = fi.GetStatus();
                // The status object f is used later only under anyFans, so it is never
                // dereferenced while null.
                anyFans = f.IsConnected;
            }
            if (anyHeater) {
                h = hi.GetStatus();
                anyHeater = h.IsConnected;
            }

            // Get temperatures
            var tempSensors = App.TemperatureInterfaces.GetAllValidTempSensors();
            double ambientC = double.NaN;
            double m1TempC = double.NaN;
            double m2TempC = double.NaN;
            double m3TempC = double.NaN;

            // Unknown temperatures stay NaN, which turns off the outputs of the affected zones.
            if (tempSensors.TryGetValue(TempSensorRole.Ambient, out var temp) && temp.HasValidTemprature) {
                ambientC = temp.Temperature.Celsius;
            }
            if (tempSensors.TryGetValue(TempSensorRole.M1Mirror, out temp) && temp.HasValidTemprature) {
                m1TempC = temp.Temperature.Celsius;
            }
            if (tempSensors.TryGetValue(TempSensorRole.M2Mirror, out temp) && temp.HasValidTemprature) {
                m2TempC = temp.Temperature.Celsius;
            }
            if (tempSensors.TryGetValue(TempSensorRole.M3Mirror, out temp) && temp.HasValidTemprature) {
                m3TempC = temp.Temperature.Celsius;
            }

            // Update day/night status regardless of whether we are allowed regulation now
            if (DateTime.UtcNow > _nextNightDayEventTimeUtc) {
                UpdateDayNightStatus();
            }

            // Disable output if it is day and night only mode is enabled
            if (!AllowRegulatedOutputs) {
                _m1Zone.ForceOff();
                _m2Zone.ForceOff();
                _m3Zone.ForceOff();
            } else {
                // Prevent any windup due to long-term missing data
                if (_m1Zone.TimeSinceLastUpdate > TimeSpan.FromSeconds(20)) {
                    _m1Zone.Reset();
                }
                if (_m2Zone.TimeSinceLastUpdate > TimeSpan.FromSeconds(20)) {
                    _m2Zone.Reset();
                }
                if (_m3Zone.TimeSinceLastUpdate > TimeSpan.FromSeconds(20)) {
                    _m3Zone.Reset();
                }

                // Determine outputs
                _m1Zone.Calculate(App.TempManagerSettings.M1Zone, _fanModeM1, _heaterModeM1, ambientC, m1TempC);
                _m2Zone.Calculate(App.TempManagerSettings.M2Zone, _fanModeM2, _heaterModeM2, ambientC, m2TempC);
                _m3Zone.Calculate(App.TempManagerSettings.M3Zone, _fanModeM3, _heaterModeM3, ambientC, m3TempC);
            }

            // Log PID results
            if (_pidLogWriter != null && _timeSincePidLogWrite.Elapsed.TotalSeconds > _pidLogIntervalSeconds) {
                _timeSincePidLogWrite.Restart();

                try {
                    string line = "";
                    if (!String.IsNullOrEmpty(_m1Zone.StatusLine)) {
                        line += ", " + _m1Zone.StatusLine;
                    }
                    if (!String.IsNullOrEmpty(_m2Zone.StatusLine)) {
                        line += ", " + _m2Zone.StatusLine;
                    }
                    if (!String.IsNullOrEmpty(_m3Zone.StatusLine)) {
                        line += ", " + _m3Zone.StatusLine;
                    }
                    if (line.Length > 0) {
                        line = Timestamp.UtcNow.YearToSecond() + line;
                        _pidLogWriter.WriteLine(line);
                        _pidLogWriter.Flush();
                    }
                } catch (Exception ex) {
                    _log.Warn("Error writing to temperature manager PID log: " + ex.Message);
                    // After any write failure logging stops for good, until LogToFile is called
                    // again.
                    _pidLogWriter = null;
                }
            }

            // M1 fans
            if (anyFans) {
                var m1Side = f.GetByRole(FanRole.M1SideFans);
                var m1Rear = f.GetByRole(FanRole.M1RearFans);
                var m1 = f.GetByRole(FanRole.M1Fans);

                // Desired state of each fan
                var m1RearOn = _m1Zone.FanOn;
                var m1SideOn = _m1Zone.FanOn;
                var m1fansOn = _m1Zone.FanOn;

                // When in regulation mode, the side fans are forced on for greatest effect
                if (m1Side != null && App.TempManagerSettings.M1Zone.FanMode == FanMode.Regulate && AllowRegulatedOutputs) {
                    m1SideOn = true;
                }

                // Hardware is commanded only on a change of state, which keeps the device traffic
                // and the log quiet.
                if (m1Side != null && m1Side.IsOn != m1SideOn) {
                    LogSwitch(FanRole.M1SideFans, m1SideOn);
                    fi.SetFan(FanRole.M1SideFans, m1SideOn);
                }
                if (m1Rear != null && m1Rear.IsOn != m1RearOn) {
                    LogSwitch(FanRole.M1RearFans, m1RearOn);
                    fi.SetFan(FanRole.M1RearFans, m1RearOn);
                }
                if (m1 != null && m1.IsOn != m1fansOn) {
                    LogSwitch(FanRole.M1Fans, m1fansOn);
                    fi.SetFan(FanRole.M1Fans, m1fansOn);
                }
            }

            // M1 heater
            if (anyHeater) {
                var m1 = h.GetHeater(HeaterRole.M1Heater);
                var m1Power = _m1Zone.HeaterPercent;
                if (m1 != null && m1.PowerPercent != m1Power) {
                    LogPowerChange(HeaterRole.M1Heater, m1Power);
                    hi.SetPower(HeaterRole.M1Heater, m1Power);
                }
            }

            // M2 fans
            if (anyFans) {
                var m2 = f.GetByRole(FanRole.M2Fans);
                if (m2 != null) {
                    var m2Fans = _m2Zone.FanOn;

                    // In regulation, the M2 fans run throughout the allowed period, whatever the
                    // controller requests.
                    if (App.TempManagerSettings.M2Zone.FanMode == FanMode.Regulate && AllowRegulatedOutputs) {
                        m2Fans = true;
                    }

                    if (m2.IsOn != m2Fans) {
                        LogSwitch(FanRole.M2Fans, m2Fans);
                        fi.SetFan(FanRole.M2Fans, m2Fans);
                    }
                }
            }

            // M2 heater
            if (anyHeater) {
                var m2Heater = h.GetHeater(HeaterRole.M2Heater);
                var m2Power = _m2Zone.HeaterPercent;
                if (m2Heater != null && m2Heater.PowerPercent != m2Power) {
                    LogPowerChange(HeaterRole.M2Heater, m2Power);
                    hi.SetPower(HeaterRole.M2Heater, m2Power);
                }
            }

            // M3 fan and M3 heater
            if (anyFans) {
                var m3 = f.GetByRole(FanRole.M3Fans);
                if (m3 != null) {
                    bool m3Fans = _m3Zone.FanOn;

                    // To avoid the m3 heaters cooling off too fast when in regulation mode,
                    // we run the m3 fans whenever the m3 heaters are running.
                    if (App.TempManagerSettings.M3Zone.FanMode == FanMode.Regulate && AllowRegulatedOutputs) {
                        // Above 5% heater power the M3 fans also run, whatever the fan hysteresis
                        // says.
                        m3Fans = _m3Zone.FanOn || _m3Zone.HeaterPercent > UnclampedHeaterBelowThis;
                    }

                    // Turn fans on or off to desired state
                    if (m3.IsOn != m3Fans) {
                        LogSwitch(FanRole.M3Fans, m3Fans);
                        fi.SetFan(FanRole.M3Fans, m3Fans);
                    }
                }
            }
            if (anyHeater) {
                var m3Heater = h.GetHeater(HeaterRole.M3Heater);
                var m3Power = _m3Zone.HeaterPercent;
                if (m3Heater != null && m3Heater.PowerPercent != m3Power) {
                    LogPowerChange(HeaterRole.M3Heater, m3Power);
                    hi.SetPower(HeaterRole.M3Heater, m3Power);
                }
            }
        }

        /// <summary>
        /// Updates night/day flag.
        /// </summary>
        void UpdateDayNightStatus() {
            // Fixed altitude of -0.5 degrees for the sun at sunset and sunrise.
            const double SunsetAltitudeThresholdDegs = -0.5;

            // For day/night calculation, only use fixed sunset altitude threshold
            (double nextDawnDuskHours, bool night) = SunRiseSet.GetNextSunriseSunsetWithBuffer(SunsetAltitudeThresholdDegs,
                _bufferHoursBeforeSunset, _bufferHoursAfterSunrise, DateTime.UtcNow, App.Settings.Site);

            // A never-occurring event adds MaxValue hours, which DateTime.AddHours cannot
            // represent, so day or night is then checked again a day later.
            try {
                _nextNightDayEventTimeUtc = DateTime.UtcNow.AddHours(nextDawnDuskHours);
            } catch (ArgumentOutOfRangeException) {
                _nextNightDayEventTimeUtc = DateTime.UtcNow.AddDays(1);
            }
            _isNight = night;

            _log.Info("Temperature regulation: It's now " + (night ? "night" : "day"));
            _log.Info($"Next transition in {nextDawnDuskHours:0.000} hours at {_nextNightDayEventTimeUtc} UTC.");

            _log.Info($"Transitions occur {_bufferHoursBeforeSunset} hour(s) before sunset, {_bufferHoursAfterSunrise} hour(s) after sunrise");
            _log.Info($"Night-only regulation mode is " + (NightOnly ? "enabled" : "disabled"));
        }
        
        void LogSwitch(object fanOrHeater, bool newState) {
            string newStateText = newState ? "on" : "off";
            _log.Info($"Switching {fanOrHeater} {newStateText}");
        }

        void LogPowerChange(object fanOrHeater, double newPower) {
            _log.Debug($"Power: {fanOrHeater} {newPower}");
        }
    }
}
