/*
 * Runs UDP discovery of controller devices and turns the results into connection descriptors.
 * MMCConnectionInfo adds device and NIC port numbers to the locator's identity. Its shorter
 * constructors default the ports to 4000 and 5000 and take the byte-order flag from IsPmas when
 * the identity doesn't carry one. MMCLocator has two lookup paths. One delegates to
 * LocateMaestroDevices with a fixed timeout and wraps each result. The other starts a listener on
 * a given NIC, sends one probe (two for PMAS), waits out the timeout on the calling thread and
 * returns the sorted replies. Both paths can return null.
 */
using System.Collections.Generic;
using System.Threading;

namespace DraleLix.GMAS.MMCLibDotNET.Locator
{
    public class MMCConnectionInfo : DeviceUdpLocator.IpAddressIdentityEx
    {

        public int DevicePort;
        public int NicPort;

        /// <summary>
        /// Every other constructor chains into this one.
        /// </summary>
        public MMCConnectionInfo(System.Net.IPAddress deviceIpAddress, int devicePort, System.Net.IPAddress nicIpAddress, int nicPort, string deviceId, bool littleEndian)
            :base(deviceIpAddress, nicIpAddress, "", deviceId, littleEndian)
        {
            DevicePort = devicePort;
            NicPort = nicPort;
        }

        public MMCConnectionInfo(System.Net.IPAddress deviceIpAddress, System.Net.IPAddress nicIpAddress, string deviceId, bool littleEndian)
            :this(deviceIpAddress, 4000, nicIpAddress, 5000, deviceId, littleEndian)
        {
        }

        public MMCConnectionInfo(System.Net.IPAddress deviceIpAddress, System.Net.IPAddress nicIpAddress, string deviceId)
            :this(deviceIpAddress, 4000, nicIpAddress, 5000, deviceId, DeviceUdpLocator.UdpLocator.IsPmas(deviceId))
        {
        }

        public MMCConnectionInfo(DeviceUdpLocator.IpAddressIdentityEx identity)
            :this(identity.DeviceIpAddress, identity.NicIpAddress, identity.DeviceId, identity.LittleEndian)
        {
        }

        /// <summary>
        /// The byte-order flag comes from the identity itself when its runtime type is
        /// IpAddressIdentityEx. Otherwise it comes from IsPmas applied to the device ID.
        /// </summary>
        public MMCConnectionInfo(DeviceUdpLocator.IpAddressIdentity identity)
           :this(identity.DeviceIpAddress, identity.NicIpAddress, identity.DeviceId, identity is DeviceUdpLocator.IpAddressIdentityEx ? (identity as DeviceUdpLocator.IpAddressIdentityEx).LittleEndian : DeviceUdpLocator.UdpLocator.IsPmas(identity.DeviceId))
        {
        }

        /// <summary>
        /// Copies the source's values into a new object, so later changes to the source's ports
        /// don't reach the copy.
        /// </summary>
        public MMCConnectionInfo(MMCConnectionInfo info)
            :this(info.DeviceIpAddress, info.DevicePort, info.NicIpAddress, info.NicPort, info.DeviceId, info.LittleEndian)
        {
        }

        /// <summary>
        /// PMAS is tested before GMAS, so an ID that passes both tests gets the Platinum name. An
        /// ID that passes neither is returned unchanged.
        /// </summary>
        public static string MakeTargetName(string deviceId)
        {
            if(DeviceUdpLocator.UdpLocator.IsPmas(deviceId))
            {
                return "Platinum Maestro";
            }
            if(DeviceUdpLocator.UdpLocator.IsGmas(deviceId))
            {
                return "Gold Maestro";
            }
            return deviceId;
        }

    }


    /// <summary>
    /// MMC Locator Class
    /// </summary>
    public static class MMCLocator
    {
        /// <summary>
        /// The fixed wait that the parameterless lookups pass to LocateMaestroDevices.
        /// </summary>
        public const int LocationTimeout = 1500;

        public static List<MMCConnectionInfo> GetMaestroConnectionInfo(string deviceType)
        {
            List<DeviceUdpLocator.IpAddressIdentity> devices = DeviceUdpLocator.UdpLocator.LocateMaestroDevices(deviceType, LocationTimeout);
            // When nothing is found, this returns null rather than an empty list, so callers must
            // check for null.
            if(devices == null || devices.Count == 0)
            {
                return null;
            }
            else
            {
                List<MMCConnectionInfo> ret = new List<MMCConnectionInfo>();
                foreach (var device in devices)
                {
                    ret.Add(new MMCConnectionInfo(device));
                }

                return ret;
            }
        }

        public static List<DeviceUdpLocator.IpAddressIdentity> GetMaestroConnectionInfo(string deviceType, System.Net.IPAddress deviceIpAddress, System.Net.IPAddress nicIpAddress, int locationTimeout)
        {
            try
            {
                // The listener starts before any probe is sent, so replies that arrive right away
                // are still captured.
                DeviceUdpLocator.Listener deviceListener = new DeviceUdpLocator.Listener(deviceType);
                deviceListener.Start(nicIpAddress);
                // Sleep(0) only gives up the rest of the time slice to other ready threads.
                Thread.Sleep(0);
                DeviceUdpLocator.UdpLocator.Send(nicIpAddress, deviceIpAddress, "GMAS", 32768);

                // more broadcasts for pmas
                if(DeviceUdpLocator.UdpLocator.IsPmas(deviceType))
                {
                    Thread.Sleep(0);
                    DeviceUdpLocator.UdpLocator.Send(nicIpAddress, deviceIpAddress, "GMAS", 34048);
                }
                
                // Replies are gathered only during this blocking wait. The value is in
                // milliseconds, as Thread.Sleep takes it.
                Thread.Sleep(locationTimeout);
                // The results are read only after the listener has stopped.
                deviceListener.Stop();
                Thread.Sleep(0);

                return DeviceUdpLocator.UdpLocator.SortDevices(deviceListener.GetResults());
            }
            catch
            {
                return null;
            }
        }


        #region GMAS
        /// <summary>
        /// Get GMAS IP Address
        /// </summary>
        /// <returns></returns>
        public static List<MMCConnectionInfo> GetGmasConnectionInfo()
        {
            return GetMaestroConnectionInfo("GMAS");
        }
        public static List<DeviceUdpLocator.IpAddressIdentity> GetGmasConnectionInfo(System.Net.IPAddress deviceIpAddress, System.Net.IPAddress nicIpAddress, int locationTimeout)
        {
            return GetMaestroConnectionInfo("GMAS", deviceIpAddress, nicIpAddress, locationTimeout);
        }
        #endregion

        #region PMAS
        public static List<MMCConnectionInfo> GetPmasConnectionInfo()
        {
            return GetMaestroConnectionInfo("PMAS");
        }
        public static List<DeviceUdpLocator.IpAddressIdentity> GetPmasConnectionInfo(System.Net.IPAddress deviceIpAddress, System.Net.IPAddress nicIpAddress, int locationTimeout)
        {
            return GetMaestroConnectionInfo("PMAS", deviceIpAddress, nicIpAddress, locationTimeout);
        }
        #endregion

    }
}
