/*
 * Declares a two-method contract for creating and destroying a device.
 */
using FENREFEN.Devices.DevModel;


namespace FENREFEN.Devices.DevModel
{
    public interface DeviceProfile
    {
        void CreateDevice();
        void DestroyDevice();
    }
}
