/*
 * Returns fixed values for the temperature-controller contract: two fans always reported off,
 * three constant temperatures, and power requests ignored.
 */
#region


#endregion

namespace FENREFEN.Devices {
    internal class SimulatorTempController : IBasicTempController {
        public string[] GetFanNames() {
            return new [] { "Rear fans", "Side fans" };
        }

        public bool[] GetFanStatus() {
            return new bool[2];
        }

        public double[] GetTemperatures() {
            return new [] { 20.1, 21.8, 22.3 };
        }

        public void SetPower(int index, bool on) { }
    }
}
