/*
 * Stands for the "None" OTA accessory choice, with config ID "none". It is flagged as the null
 * device and adds no setup or teardown of its own.
 */
using FENREFEN.Services;

namespace FENREFEN.Devices.Profiles
{
#pragma warning disable IDE0060 // Remove unused parameter
    internal class NoOtaAccessoryDeviceProfile : OtaAccessoryDeviceProfile
    {
        public NoOtaAccessoryDeviceProfile(): base("None", "none")
        {
            IsNullDevice = true;
        }
    }
#pragma warning restore IDE0060 // Remove unused parameter
}
