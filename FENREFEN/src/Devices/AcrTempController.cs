/*
 * Adapts the temperature-controller contract to the shared App.Acr object: fan states and
 * temperatures are returned directly from it, and power requests are ignored.
 */
#region


#endregion

namespace FENREFEN.Devices {
    internal class AcrTempController : IBasicTempController {
        public AcrTempController() {
        }

        public string[] GetFanNames() {
            return new [] { "Rear", "Secondary", "M3", "Side", "Cabinet" };
        }

        public bool[] GetFanStatus() {
            return App.Acr.IsFanZoneOn;
        }

        public double[] GetTemperatures() {
            return App.Acr.LatestTempC;
        }

        public void SetPower(int index, bool on) {
            // fan control is not supported on the ACR
        }
    }
}
