using System;
using System.Net;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Helper static class for operations with external firewall software with inbound UDP ports queries
    /// </summary>
    public static class TftpHelper
    {
        /// <summary>
        /// Ordinary TFTP port
        /// </summary>
        public const int TftpPort = 69;
        /// <summary>
        /// internetwork: UDP, TCP, etc.
        /// </summary>
        public const int AfInet = 2;

        /// <summary>
        /// Native row layout: the port sits in network byte order in the first two of its four
        /// bytes.
        /// </summary>
        public struct MIB_UDPROW_OWNER_PID
        {
            public uint localAddr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] localPort;
            public int owningPid;
        }

        /// <summary>
        /// Table of running UDP processes in the system with process id
        /// </summary>
        public struct MIB_UDPTABLE_OWNER_PID
        {
            public uint dwNumEntries;
            /// <summary>
            /// SizeConst 1 only marshals the header plus the first row; the rest are read one by
            /// one using pointer arithmetic.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public MIB_UDPROW_OWNER_PID[] table;
        }

        /// <summary>
        /// Types of tables can be retrieved through API
        /// </summary>
        public enum UdpTableClass
        {
            UDPTableBasic,
            UDPTableOwnerPid,
            UDPTableOwnerModule,
        }

        /// <summary>
        /// Table of running UDP processes in the system with process id
        /// </summary>
        /// <param name="pUdpTable">Pointer to the memory stream</param>
        /// <param name="pdwSize">Pointer to the table size, bytes</param>
        /// <param name="bOrder">Set True to order the addresses</param>
        /// <param name="ulAf">Internetwork version</param>
        /// <param name="tableClass">Type of retriebed UDP records</param>
        /// <param name="reserved">reserved parameter</param>
        /// <returns>0 on success</returns>
        [DllImport("iphlpapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint GetExtendedUdpTable(IntPtr pUdpTable, ref int pdwSize, bool bOrder, int ulAf, UdpTableClass tableClass, uint reserved = 0);
        
        /// <summary>
        /// UDP repord representation
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class UdpProcessRecord
        {
            /// <summary>
            /// UDP packet receiver local address
            /// </summary>
            [DisplayName("Local Address")]
            public IPAddress LocalAddress { get; set; }
            /// <summary>
            /// UDP packet receiver local port
            /// </summary>
            [DisplayName("Local Port")]
            public uint LocalPort { get; set; }
            /// <summary>
            /// Process id, that owns this socket
            /// </summary>
            [DisplayName("Process ID")]
            public int ProcessId { get; set; }
            /// <summary>
            /// Process name, that owns this socket
            /// </summary>
            [DisplayName("Process Name")]
            public string ProcessName { get; set; }

            /// <summary>
            /// Overloaded Ctor
            /// 
            /// Initializes all the properties
            /// </summary>
            /// <param name="localAddress">Local address field to set</param>
            /// <param name="localPort">LocalPort field to set</param>
            /// <param name="pId">Process id owning the UDP receiver</param>
            public UdpProcessRecord(IPAddress localAddress, uint localPort, int pId)
            {
                this.LocalAddress = localAddress;
                this.LocalPort = localPort;
                this.ProcessId = pId;

                // The process may have exited since the table was read; the name then stays null.
                if (Process.GetProcesses().Any(process => process.Id == pId))
                {
                    this.ProcessName = Process.GetProcessById(this.ProcessId).ProcessName;
                }
            }
        }

        /// <summary>
        /// Retrieves all UDP processes and ports records with owning PIDs
        /// </summary>
        /// <returns></returns>
        public static List<UdpProcessRecord> GetAllUdpConnections()
        {
            // The first call with a null buffer only reports the needed size in bufferSize.
            int bufferSize = 0;

            // How much memory from OS is required to hold UDP structure? It is stored as a memory stream
            GetExtendedUdpTable(IntPtr.Zero, ref bufferSize, true, AfInet, UdpTableClass.UDPTableOwnerPid);
            // The table can grow between the two calls, and a larger table makes the second call
            // fail, giving null.
            IntPtr pUdpTable = Marshal.AllocHGlobal(bufferSize);

            try
            {
                //retrieve the table
                if (GetExtendedUdpTable(pUdpTable, ref bufferSize, true, AfInet, UdpTableClass.UDPTableOwnerPid) != 0)
                {
                    return null;
                }

                MIB_UDPTABLE_OWNER_PID table =
                    (MIB_UDPTABLE_OWNER_PID)Marshal.PtrToStructure(pUdpTable, typeof(MIB_UDPTABLE_OWNER_PID));

                //get the number of entries in the table
                IntPtr pUdpRow = (IntPtr)((long)pUdpTable + Marshal.SizeOf(table.dwNumEntries));

                List<UdpProcessRecord> udpProcessRecords = new List<UdpProcessRecord>();
                for (int i = 0; i < (long)table.dwNumEntries; i++)
                {
                    // Create and fill new UDP OS Record
                    MIB_UDPROW_OWNER_PID row = (MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(pUdpRow, typeof(MIB_UDPROW_OWNER_PID));
                    // The two port bytes are swapped from network order; for example bytes
                    // 0x00,0x45 give 69.
                    udpProcessRecords.Add(new UdpProcessRecord(new IPAddress(row.localAddr), BitConverter.ToUInt16(new byte[2] { row.localPort[1], row.localPort[0] }, 0), row.owningPid));
                    // Step by the marshalled row size, 12 bytes: address, 4 port bytes and pid.
                    pUdpRow = (IntPtr)((long)pUdpRow + Marshal.SizeOf(row));   //next entry
                }

                //Distinct list containing the processes with associated port number
                return udpProcessRecords.Distinct().ToList();
            }
            catch
            {
                // Any marshalling failure is reported as null, the same as a failed API call.
                return null;
            }
            finally
            {
                // Free up allocated memory!
                Marshal.FreeHGlobal(pUdpTable);
            }
        }
        /// <summary>
        /// Checks the machine has an external firewall blocking the local udp port 69
        /// </summary>
        /// <param name="host">Ethernet card local address</param>
        /// <returns>False, if external firewall blocking udp 69</returns>
        public static bool CheckTftpPort(IPAddress host)
        {
            var udpRecords = GetAllUdpConnections();
            // Port 69 already held on this address means another process owns it, so false; a
            // failed lookup gives true.
            if (udpRecords != null && udpRecords.Any(udpRecord => udpRecord.LocalAddress.Equals(host) && udpRecord.LocalPort == TftpPort))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the machine has an external firewall blocking the local udp port 69
        /// </summary>
        /// <param name="host">Ethernet card local address</param>
        /// <returns>False, if external firewall blocking udp 69</returns>
        public static bool CheckTftpPort(string host)
        {
            // IPAddress.Parse throws on a malformed address.
            return CheckTftpPort(IPAddress.Parse(host));
        }

        /// <summary>
        /// Checks Tftp connection availability for the given Mmc controller handle
        /// </summary>
        /// <param name="mmcHandle">Controller handle</param>
        /// <returns>True if the handle is valid and an external firewall doesn`t block</returns>
        public static bool CheckTftpPort(int mmcHandle)
        {
            // An unknown handle counts as unavailable rather than throwing.
            var conn = MMCConnection.GetConnection(mmcHandle);
            if (conn == null)
            {
                return false;
            }
            return CheckTftpPort(conn.HostAddress);
        }
    }
}
