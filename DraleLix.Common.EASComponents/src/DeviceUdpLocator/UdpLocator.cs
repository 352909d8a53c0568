/*
 * Finds devices on the local networks by UDP broadcast on the discovery port. FetchDevices opens
 * one Listener for each IPv4 address of every Ethernet or Wi-Fi interface, and broadcasts a
 * request built by DataObject from each of those addresses. It then sleeps for the timeout while
 * the listeners collect replies, stops them, and returns the merged replies sorted by device
 * address. The Locate methods choose the device type and command ID; a PMAS search runs two such
 * rounds, one per command ID, so it takes about twice the timeout.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace DeviceUdpLocator
{
    public class UdpLocator
    {
        public const string GoldType = "GOLD";
        public const string TitanType = "TITAN";
        public const string GmasType = "GMAS";
        public const string PmasType = "PMAS";
        public const string SimplIQDriveName = "SimplIQ";
        public const string GoldDriveName = "Gold";
        public const string PlatDriveName = "Platinum";
        public const string GmasName = "GMAS";
        public const string PmasName = "PMAS";
        public const ushort Eth0CommandID = 0x8000;
        public const ushort Eth3CommandID = 0x8500;

        /// <summary>
        /// The comparison ignores case, so "gold" and "GOLD" both count as Gold.
        /// </summary>
        public static bool IsGoldDrive(string devType) => String.Compare(devType, GoldType, StringComparison.InvariantCultureIgnoreCase) == 0;
        public static bool IsTitanDrive(string devType) => String.Compare(devType, TitanType, StringComparison.InvariantCultureIgnoreCase) == 0;
        public static bool IsGmas(string devType) => String.Compare(devType, GmasType, StringComparison.InvariantCultureIgnoreCase) == 0;
        public static bool IsPmas(string devType) => String.Compare(devType, PmasType, StringComparison.InvariantCultureIgnoreCase) == 0;

        /// <summary>
        /// Handles only GMAS and PMAS; any other type, including GOLD, gives null. A GMAS search
        /// also returns null when no interface address qualifies.
        /// </summary>
        public static List<IpAddressIdentity> LocateMaestroDevices(string deviceType, int timeout)
        {

            if (IsGmas(deviceType))
            {
                return LocateGmasDevices(timeout);
            }
            else if (IsPmas(deviceType))
            {
                var results = LocatePmasEth0Devices(timeout);
                var results2 = LocatePmasEth3Devices(timeout);
                // A round returns null only when no interface address was found. If both rounds
                // return null, the result is null. Otherwise Eth3 results are appended after Eth0
                // results, so the merged list is sorted only within each part.
                if (results == null)
                    return results2;
                if (results2 == null)
                    return results;
                results.AddRange(results2);
                return results;
            }

            return null;
        }

        internal static List<IpAddressIdentity> LocatePmasEth0Devices(int timeout)
        {
            return FetchDevices(PmasType, timeout, Eth0CommandID);
        }

        internal static List<IpAddressIdentity> LocatePmasEth3Devices(int timeout)
        {
            return FetchDevices(PmasType, timeout, Eth3CommandID);
        }

        internal static List<IpAddressIdentity> LocateGmasDevices(int timeout)
        {
            return FetchDevices(GmasType, timeout, Eth0CommandID);
        }

        public static List<IpAddressIdentity> LocateGoldDrives(int timeout)
        {
            return FetchDevices(GoldType, timeout, Eth0CommandID);
        }

        /// <summary>
        /// Blocks the caller for at least timeout milliseconds, plus the time it takes to bind and
        /// send on every address.
        /// </summary>
        internal static List<IpAddressIdentity> FetchDevices(string deviceType, int timeout, ushort commandID = Eth0CommandID)
        {
            //get all PC's NIC IP
            List<IPAddress> allNICs = GetAllNicIp();
            // Returns null rather than an empty list when no address qualifies;
            // LocateMaestroDevices tests for that.
            if (allNICs.Count == 0)
                return null;

            // open for listen port 5657 in all NIC's
            List<Listener> listeners = new List<Listener>();
            foreach (IPAddress NIC in allNICs)
            {
                Listener l = new Listener(deviceType);
                // Start blocks until this listener is bound, so every listener is ready before any
                // request goes out.
                l.Start(NIC);
                listeners.Add(l);
                // Sleep(0) only yields the rest of the time slice to other ready threads.
                Thread.Sleep(0);
            }

            // request msg is sent from all NIC's 
            foreach (IPAddress NIC in allNICs)
            {
                // The GMAS type is sent with the chosen command ID, while the listeners still look
                // for PMAS in replies. Every other type is sent with the Eth0 command ID, whatever
                // commandID was passed.
                if (IsPmas(deviceType)) // pmas is same as gmas but use different communication ID
                    Send(NIC, GmasType, commandID);
                else
                    Send(NIC, deviceType, Eth0CommandID);
                Thread.Sleep(0);
            }

            // wait for timeout to accept responses
            Thread.Sleep(timeout);

            //close all listeners ports
            foreach (Listener l in listeners)
            {
                // Closing each socket ends that listener's blocking Receive before its results are
                // gathered.
                l.Stop();
                Thread.Sleep(0);
            }

            //gather results
            List<IpAddressIdentity> res = new List<IpAddressIdentity>();
            foreach (Listener l in listeners)
            {
                // Duplicates are removed only inside one listener, so a device whose reply reaches
                // two interface addresses appears twice.
                if (l.ResultsCount != 0)
                    res.AddRange(l.GetResults());
            }

            // sort results in altanumeric order (so that user won't be confused since everytime it randomly sorted)
            return SortDevices(res);
        }

        internal static void Send(IPAddress nicIp, string deviceType, ushort commandID)
        {
            Send(nicIp, IPAddress.Broadcast, deviceType, commandID);
        }

        public static void Send(IPAddress nicIp, IPAddress destIp, string deviceType, ushort commandID)
        {
            DataObject dataObject = new DataObject(deviceType, commandID);
            Send(nicIp, destIp, dataObject.ToBytes());
        }

        /// <summary>
        /// Binding to the NIC address on the discovery port gives the datagram that source address
        /// and source port 5657. ReuseAddress lets this bind succeed while that address's Listener
        /// holds the same port. Failures are swallowed, so a failing interface just yields no
        /// replies.
        /// </summary>
        public static void Send(IPAddress nicIp, IPAddress destIp, byte[] arrToSend)
        {
            try
            {
                UdpClient client = new UdpClient();
                client.ExclusiveAddressUse = false;
                client.Client.SetSocketOption(SocketOptionLevel.Socket
                    , SocketOptionName.ReuseAddress
                    , true);
                IPEndPoint clientIp = new IPEndPoint(nicIp, UdpLocatorConsts.SendPort);
                client.Client.Bind(clientIp);
                client.Send(arrToSend, arrToSend.Length, new IPEndPoint(destIp, UdpLocatorConsts.SendPort));
                client.Close();
            }
            catch (Exception)
            {
            }
        }

        internal static List<IPAddress> GetAllNicIp()
        {
            List<IPAddress> result = new List<IPAddress>();
            try
            {
                NetworkInterface[] alLinterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface netif in alLinterfaces)
                {
                    // Only Ethernet and Wi-Fi adapters are searched, and operational status is not
                    // checked, so an adapter that is down still contributes its addresses.
                    if (netif.NetworkInterfaceType != NetworkInterfaceType.Wireless80211 &&
                        netif.NetworkInterfaceType != NetworkInterfaceType.Ethernet) continue;

                    foreach (var uAddressInfo in netif.GetIPProperties().UnicastAddresses)
                    {
                        if (uAddressInfo.Address.AddressFamily == AddressFamily.InterNetwork) // IPv4
                        {
                            result.Add(uAddressInfo.Address);
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                // On an error, the addresses gathered up to that point are still returned.
                return result;
            }
        }

        public static List<IpAddressIdentity> SortDevices(List<IpAddressIdentity> list)
        {
            if (list == null)
                return null;
            list.Sort((ip1, ip2) => String.Compare(ip1.DeviceIpAddress.ToString(),
                                                   ip2.DeviceIpAddress.ToString(),
                                                   StringComparison.InvariantCultureIgnoreCase));
            return list;
        }
    }
}
