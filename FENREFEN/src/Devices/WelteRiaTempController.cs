/*
 * Reads fan states and three power-box temperatures through two clients built on one shared
 * auxiliary session. Each result is cached, so the hardware is queried at most every 0.5 s for
 * fans and every 1 s for temperatures. While IsConnected is false, the getters skip the hardware
 * entirely.
 */
#region

using System;
using System.Diagnostics;
using TalviRen.Hardware.Solvavo;

#endregion

namespace FENREFEN.Devices {
    internal class WelteRiaTempController : IBasicTempController {
        private readonly WelteRiaHeaterFanClient _heaterFanClient;

        private readonly WelteRiaTemperatureClient _tempClient;

        /// <summary>
        /// Runs from construction, so the first temperature read waits a full second; it is
        /// restarted after each refresh.
        /// </summary>
        private readonly Stopwatch _timeSinceLastTempUpdate = Stopwatch.StartNew();

        /// <summary>
        /// The same array is returned on every call, so held references see later refreshes.
        /// </summary>
        private double[] _latestTemperaturesC = new double[3];


        private readonly Stopwatch _timeSinceLastFanUpdate = Stopwatch.StartNew();
        private bool[] _latestFanStatus = new bool[2];

        public WelteRiaTempController(AuxCommSession auxCommSession) {
            _heaterFanClient = new WelteRiaHeaterFanClient(auxCommSession);
            _tempClient = new WelteRiaTemperatureClient(auxCommSession);
        }


        private bool IsConnected => false;

        public string[] GetFanNames() {
            return new [] { "Backplate", "Side" };
        }

        public bool[] GetFanStatus() {
            if (!IsConnected) return new bool[2];
            // Channels 2 and 3 feed slots 0 and 1, matching the order used by GetFanNames and
            // SetPower.
            if (_timeSinceLastFanUpdate.Elapsed.TotalSeconds > 0.5) {
                bool[] onOffStatus = _heaterFanClient.GetOnOffStatus();
                _latestFanStatus[0] = onOffStatus[2];
                _latestFanStatus[1] = onOffStatus[3];
                _timeSinceLastFanUpdate.Restart();
            }
            return _latestFanStatus;
        }

        public double[] GetTemperatures() {
            if (IsConnected) {
                // All three reads finish before any slot is written, so a throwing read leaves the
                // cache and timer untouched for a retry on the next call.
                if (_timeSinceLastTempUpdate.Elapsed.TotalSeconds > 1.0) {
                    double temp0 = _tempClient.GetTemperatureCelsius(TempSensorID.PowerBoxAmbient);
                    double temp1 = _tempClient.GetTemperatureCelsius(TempSensorID.PowerBoxBackplate);
                    double temp2 = _tempClient.GetTemperatureCelsius(TempSensorID.PowerBoxLMST);
                    _latestTemperaturesC[0] = temp0;
                    _latestTemperaturesC[1] = temp1;
                    _latestTemperaturesC[2] = temp2;
                    _timeSinceLastTempUpdate.Restart();
                }
            }
            return _latestTemperaturesC;
        }


        /// <summary>
        /// No IsConnected check here; index 1 with on true calls TurnOn(3), and any other index
        /// throws before the client is contacted.
        /// </summary>
        public void SetPower(int index, bool on) {
            int fan;
            if (index == 0) {
                fan = 2;
            } else if (index == 1) {
                fan = 3;
            } else {
                throw new ArgumentOutOfRangeException("Invalid fan index: " + index);
            }

            if (on)
                _heaterFanClient.TurnOn(fan);
            else
                _heaterFanClient.TurnOff(fan);
        }
    }
}
