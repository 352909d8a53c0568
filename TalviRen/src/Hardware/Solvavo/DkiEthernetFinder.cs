using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using NLog;

namespace TalviRen.Hardware.Solvavo {
    //!
    //! This class finds IP Enabled Devices (IPEDs) on the network.
    //!
    //! Only one instance of this class should be needed per board on the network, because the
    //! (QA-890) Ethernet chip will presumably always be configured to use DHCP - and therefore the
    //! board's main IP address may change from its default IP address to an unknown IP address
    //! when the board is powered up or the Ethernet cable is connected/reconnected.
    //!
    //! This lets us find out what that address is, and therefore connect to it through the
    //! DkiEthernetComm class.
    //!
    public class DkiEthernetFinder {
        public DkiEthernetFinder() {
            TimeoutMsec = 2000;
        }

        public int TimeoutMsec {
            get; set;
        }

        public bool IsSearching {
            get; private set;
        }

        public Exception LastError {
            get; private set;
        }

        public DkiEthernetFinderResult LastResult {
            get; private set;
        }

        public bool HasError {
            get { return LastError != null; }
        }

        public Stopwatch SearchTime {
            get; private set;
        }

        private object _locker = new object();

        //!
        //! Starts this instance searching for any devices on the network.
        //!
        //! Actually sends a message to the broadcast IP address, which will be
        //! received by any server software that is listening for messages on port 23.
        //!
        public void BeginSearching() {
            // Sends to the limited broadcast address.
            BeginSearching("255.255.255.255");
        }

        public void BeginSearching(string broadcastIpAddress) {
            SearchTime = Stopwatch.StartNew();

            // Discovery request payload, sent to UDP port 23.
            byte[] sendBytes = new byte[]{255, 4, 2, 251};

            IPEndPoint localEp = new IPEndPoint(IPAddress.Any, 0);

            UdpClient client = null;

            try {
                IsSearching = true;
                LastError = null;

                client = new UdpClient(localEp);
                client.Client.ReceiveTimeout = TimeoutMsec;
                client.Client.SendTimeout = TimeoutMsec;
                client.Send(sendBytes, sendBytes.Length, broadcastIpAddress, 23);

                //HandleIncomingData is an async callback to receive a datagram from anywhere
                object[] args = new object[2]{ 
                    client,
                    localEp
                };
                // Completion is signalled only through IsSearching, LastResult and LastError,
                // which are set on a pool thread; callers must poll them.
                IAsyncResult pending = client.BeginReceive(new AsyncCallback(HandleIncomingData), args);
                // Closing the socket when no reply arrives in time completes the receive,
                // so HandleIncomingData records the error and ends the search.
                ThreadPool.RegisterWaitForSingleObject(pending.AsyncWaitHandle, (state, timedOut) => {
                    if (timedOut) {
                        ((UdpClient)state).Close();
                    }
                }, client, TimeoutMsec, true);
            }
            catch (Exception e) {
                if (client != null) {
                    client.Close();
                }
                IsSearching = false;
                LastError = new Exception("Error searching for device: " + e.Message, e);
                SearchTime.Stop();
            }
        }

        private void HandleIncomingData(IAsyncResult ar) {
            object[] iarg = (object[])ar.AsyncState;
            UdpClient client = (UdpClient)iarg[0];
            IPEndPoint localEp = (IPEndPoint)iarg[1];

            try {
                // EndReceive overwrites localEp with the sender, so the result records the
                // replying board's address.
                byte[] bytes = client.EndReceive(ar, ref localEp);

                // Only the first reply is taken, so with several boards on the network only one is
                // reported.
                client.Close();

                LastResult = DkiEthernetFinderResult.FromBytes(localEp.Address, bytes);
            }
            catch (Exception e) {
                LastError = e;
            }
            
            IsSearching = false;
            SearchTime.Stop();
        }
    }
}
