/*
 * Declares an internal contract for fan names and states, indexed power switching, and temperature
 * readings.
 */
namespace FENREFEN.Devices
{
    internal interface IUglyTempController
    {
        string[] GetFanNames();
        bool[] GetFanStatus();
        void SetPower(int index, bool on);
        double[] GetTemperatures();
    }
}
