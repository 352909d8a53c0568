/*
 * Abstract base for mirror cover profiles. It only passes the name and config ID on to
 * DeviceProfile.
 */
using TalviRen;
using FENREFEN.Services;
using NLog;
using System;

namespace FENREFEN.Devices.Profiles
{
    public abstract class MirrorCoverDeviceProfile : DeviceProfile
    {
        public MirrorCoverDeviceProfile(String name, string configID): base(name, configID)
        {
        }
    }
}
