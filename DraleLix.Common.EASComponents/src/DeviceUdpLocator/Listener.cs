/*
 * Runs one background receive loop per network interface address and collects UDP discovery
 * replies that mention a given device type. Start creates a fresh result list, starts the worker
 * thread and blocks on startEvent until the worker has bound its socket to that address on the
 * discovery port, or has failed. The worker turns each datagram into a string byte by byte, keeps
 * it only if the device type text occurs twice, and records one entry per replying device address.
 * Stop closes the socket, which makes the blocking Receive throw and ends the loop; GetResults
 * then returns the list the worker filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceUdpLocator
{
    public class Listener
    {
        UdpClient client;
        Thread worker;
        /// <summary>
        /// Created fresh on each Start and filled only by the worker thread.
        /// </summary>
        List<IpAddressIdentity> results;
        /// <summary>
        /// Checked once per loop pass; Receive blocks, so setting this flag alone does not end the
        /// loop until the socket is closed too.
        /// </summary>
        bool stopping = false;
        private readonly string deviceType;
        /// <summary>
        /// Lets Start wait until the worker has bound its socket, so a request sent right after
        /// Start finds this listener already bound.
        /// </summary>
        private readonly ManualResetEvent startEvent;

        /// <summary>
        /// Returns 0 before the first Start, while results is still null.
        /// </summary>
        internal int ResultsCount { get { return results == null ? 0 : results.Count; } }

        public Listener(string deviceType)
        {
            startEvent = new ManualResetEvent(false);
            this.deviceType = deviceType;
        }

        public void Start(IPAddress nicIp)
        {
            results = new List<IpAddressIdentity>();
            stopping = false;
            startEvent.Reset();

            // A background thread, so a worker still blocked in Receive does not keep the process
            // alive.
            worker = new Thread(StartListening) {IsBackground = true};
            worker.Start(new ListenerObj { nicIp = nicIp });

            startEvent.WaitOne();
        }

        private void StartListening(object listenerObj)
        {
            ListenerObj inputParams = listenerObj as ListenerObj;
            try
            {
               	client = new UdpClient();
                // Turning exclusive use off and ReuseAddress on lets this socket share the
                // discovery port with the socket UdpLocator.Send binds to the same address and
                // port.
                client.ExclusiveAddressUse = false;
                client.Client.SetSocketOption(SocketOptionLevel.Socket
                    , SocketOptionName.ReuseAddress
                    , true);      
				if (inputParams == null) return;
                IPEndPoint clientIp = new IPEndPoint(inputParams.nicIp, UdpLocatorConsts.SendPort);
                client.Client.Bind(clientIp);
                // Set only after binding succeeds; if binding fails, the catch below sets it
                // instead.
                startEvent.Set();

                while (!stopping)
                {
                    IPEndPoint newIp = new IPEndPoint(IPAddress.Any, UdpLocatorConsts.SendPort);
                    string testDeviceType = deviceType;
                    // Blocks until a datagram arrives; newIp is overwritten with the sender's
                    // endpoint.
                    byte[] recv = client.Receive(ref newIp);
                    string res = string.Empty;
                    // Each byte becomes the char with the same code, so the text matches the
                    // payload byte for byte.
                    foreach (byte b in recv)
                        res += Convert.ToChar(b);

                    // A reply is accepted only when the type text occurs at two different
                    // positions and the first is after index 0. With type GMAS, a reply holding
                    // GMAS at 4 and 20 passes, and one holding it only at 4 is skipped.
                    int indexOfType = res.IndexOf(deviceType, StringComparison.InvariantCultureIgnoreCase);
                    int secondIndexOfType = -1;
                    if(indexOfType>0)
                        secondIndexOfType = res.LastIndexOf(deviceType, StringComparison.InvariantCultureIgnoreCase);
                    // For GOLD, a single occurrence falls back to a search for TITAN. A reply with
                    // GOLD at 4 and TITAN at 20 is accepted and recorded as the Titan type.
                    if (secondIndexOfType == indexOfType && UdpLocator.IsGoldDrive(deviceType))
                    {
                        secondIndexOfType = res.LastIndexOf("TITAN", StringComparison.InvariantCultureIgnoreCase);
                        testDeviceType = "TITAN";
                    }
                    // check if string device type exists more than once, if we found more than one then we are getting a msg that was not resolved( while it was being sent) -> throw it away
                    if (!(indexOfType>0 && secondIndexOfType>0 && indexOfType != secondIndexOfType))
                    {
                        continue;
                    }

                    bool alreadyExist = false;
                    // Deduplicates by device address and this listener's NIC address; the NIC
                    // address is fixed within one loop, so the first accepted reply from each
                    // device wins.
                    foreach (var result in results)
                    {
                        if (result.DeviceIpAddress.ToString().Equals(newIp.Address.ToString()) &&
                            result.NicIpAddress.ToString().Equals(clientIp.Address.ToString()))
                        {
                            alreadyExist = true;
                            break;
                        }
                    }
                    if (!alreadyExist)
                    {
                        // Maps the message code to its display name, for example TITAN to
                        // Platinum.
                        testDeviceType = GetDeviceTypeFromTypeInMsg(testDeviceType);

                        if (UdpLocator.IsGoldDrive(deviceType) || UdpLocator.IsTitanDrive(deviceType))
                        {
                            // Gold and Titan replies need at least 33 bytes so that the serial
                            // bytes at offsets 29 to 32 exist; shorter replies are dropped.
                            if (recv.Length <= 32)
                                continue;
                            // The four bytes are passed in reverse order. On a little-endian host
                            // this reads offsets 29 to 32 as a big-endian number, so 00 00 01 02
                            // gives 258.
                            results.Add(new IpAddressIdentity(newIp.Address, clientIp.Address, testDeviceType,
                                GetDriveSerialNumber(new byte[] {recv[32], recv[31], recv[30], recv[29]})));
                        }
                        else
                            results.Add(new IpAddressIdentityEx(newIp.Address, clientIp.Address, testDeviceType, testDeviceType));
                    }
                }
            }
            catch (Exception)
            {
                // Also reached when Stop closes the socket during Receive; setting the event here
                // keeps Start from waiting forever when binding fails.
                startEvent.Set();
            }
        }

        /// <summary>
        /// The switch is case-sensitive, so only the exact upper-case codes map to names; any other
        /// value gives an empty string.
        /// </summary>
        public string GetDeviceTypeFromTypeInMsg(string discoveredDeviceType)
        {
            switch (discoveredDeviceType)
            {
                case UdpLocator.GoldType:
                    return UdpLocator.GoldDriveName;
                case UdpLocator.TitanType:
                    return UdpLocator.PlatDriveName;
                case UdpLocator.GmasType:
                    return UdpLocator.GmasName;
                case UdpLocator.PmasType:
                    return UdpLocator.PmasName;
                default:
                   return string.Empty;
            }
        }

        /// <summary>
        /// Returns "0" when the array is null or shorter than four bytes, because the conversion
        /// throws and the catch takes over.
        /// </summary>
        internal string GetDriveSerialNumber(byte[] arr)
        {
            try
            {
                uint data = BitConverter.ToUInt32(arr, 0);
                return data.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Exceptions are ignored, so calling Stop before Start, while client is null, only sets
        /// the flag.
        /// </summary>
        public void Stop()
        {
            try
            {
                stopping = true;
                client.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the list the worker fills; FetchDevices reads it only after Stop.
        /// </summary>
        public List<IpAddressIdentity> GetResults()
        {
            return results;
        }
    }

    /// <summary>
    /// Carries the NIC address into the worker through the single object argument of Thread.Start.
    /// </summary>
    internal class ListenerObj
    {
        public IPAddress nicIp;
    }
}
