using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Contains a reference to the sub-structure array that contain diagnostics per EtherCAT slave.
    /// </summary>
    public class MmcCommDiagnosticsEx
    {
        /// <summary>
        /// Status flag
        /// </summary>
        public UInt16 usStatus;

        /// <summary>
        /// error ID returned from the execution
        /// </summary>
        public Int16 usErrorID;

        /// <summary>
        /// Number of slave nodes (including master) detected in main network.
        /// </summary>
        public ushort usMainSlaveCount;

        /// <summary>
        /// Number of slave nodes (including master) detected in redundant network.
        /// </summary>
        public ushort usRedundancySlaveCount;

        /// <summary>
        /// State of network
        /// 0 - redundancy is off;
        /// 1 - main network is broken, results in redundant network state;
        /// 2 - redundant network is broken, results in main network state;
        /// 3 - both main and redundant network is broken.
        /// Redundancy of first and last nodes in main network cannot be verified, because either first or last node status is unknown.
        /// </summary>
        public ushort usNetworkState;

        /// <summary>
        /// An array of structures containing EtherCAT diagnostics information per EtherCAT slave
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray)]
        public MMC_ETHERCAT_DIAGNOSTICS_INFO[] DiagnosticsSlavesArr;

        /// <summary>
        /// memory alignment must be reproduced in delphi
        /// </summary>
        public ushort usAllignment;

        /// <summary> spare
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 50)]
        public UInt32[] ulSpare;

        /// <summary>
        /// Both arrays are allocated up front so the structure matches the fixed marshalled layout:
        /// 50 spare words and 100 slave entries.
        /// </summary>
        public MmcCommDiagnosticsEx()
        {
            // The length must stay equal to SizeConst 50, or marshalling the structure will fail.
            ulSpare = new UInt32[50];

            //Create a c# array of 100 slaves of struct MMC_ETHERCAT_DIAGNOSTICS_INFO
            DiagnosticsSlavesArr = new MMC_ETHERCAT_DIAGNOSTICS_INFO[100];

            DiagnosticsSlavesArr.Initialize();
        }
    }
}
