/*
 * Adds nothing to DeviceProfile, so an L350 profile behaves exactly as its base.
 */
using FENREFEN.Settings;

namespace FENREFEN.Devices.DevModel
{
	public class L350DeviceProfile : DeviceProfile
	{
	}
}
