/*
 * Shared controller contract: fan names, fan on/off states, per-index fan power, and temperature
 * readings.
 */
namespace FENREFEN.Devices {
    internal interface IBasicTempController {
        string[] GetFanNames();
        bool[] GetFanStatus();
        void SetPower(int index, bool on);
        double[] GetTemperatures();
    }
}
