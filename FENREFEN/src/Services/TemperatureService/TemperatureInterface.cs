/*
 * Wraps one temperature service together with the device profile of its controller, forwarding
 * connect, disconnect and status reads to the service and handing the profile back unchanged.
 */
using FENREFEN.Devices.Profiles;

namespace FENREFEN.Services.TemperatureService {
    public class TemperatureInterface
    {
        private readonly ITemperatureService _service;
        private readonly DeviceProfile _controllerDeviceProfile;

        public TemperatureInterface(ITemperatureService service, DeviceProfile controllerDeviceProfile) {
            _service = service;
            _controllerDeviceProfile = controllerDeviceProfile;
        }

        public void Connect() => _service.Connect();
        public void Disconnect() => _service.Disconnect();
        public bool IsConnected => _service.IsConnected;
        public DeviceProfile ControllerProfile => _controllerDeviceProfile;

        /// <summary>
        /// Callers such as GetAllValidTempSensors still check IsConnected and each sensor's
        /// validity on the returned status.
        /// </summary>
        public TempControllerStatus GetStatus() {
            return _service.Temps_GetStatus();
        }
    }
}
