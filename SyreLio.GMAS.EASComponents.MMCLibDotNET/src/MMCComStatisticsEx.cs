using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Holds the communication parameters received from MMC after reading EtherCAT Network diagnostics
    /// </summary>
    public class MMCComStatisticsEx
    {
        #region static members

        /// <summary>
        /// Reads the 2-byte AL status register and tests bit 0x2. A null node or any failure
        /// reading the memory returns false, so false can also mean the value was unreadable.
        /// </summary>
        public static bool IsPDIWatchDogExpierd(IMMCNode node)
        {
            if (node == null)
                return false;

            try
            {
                byte[] data;
                node.EthercatReadMemoryRange(TypeOfMemory.ETHERCAT_MEM_AL_STATUS, 2, out data);
                return (BitConverter.ToUInt16(data, 0) & 0x2/*PDI watchdog expiry bit*/) != 0;
            }
            catch { return false; }
         }

        /// <summary>
        /// Returns byte 12 of a 32-byte error counter read. A null node or any failure returns 0,
        /// which looks the same as a real count of zero.
        /// </summary>
        public static byte ECATProcessingUnitError(IMMCNode node)
        {
            if (node == null)
                return 0;

            try
            {
                byte[] data;
                node.EthercatReadMemoryRange(TypeOfMemory.ETHERCAT_MEM_RX_ERROR_COUNTER, 32, out data);
                return data[12/*ECAT processing unit error counter*/];
            }
            catch { return 0; }
        }

        /// <summary>
        /// Same read as ECATProcessingUnitError, but returns byte 13. A null node or any failure
        /// again returns 0.
        /// </summary>
        public static byte PDIErrorCounter(IMMCNode node)
        {
            if (node == null)
                return 0;

            try
            {
                byte[] data;
                node.EthercatReadMemoryRange(TypeOfMemory.ETHERCAT_MEM_RX_ERROR_COUNTER, 32, out data);
                return data[13/*PDI error counter*/];
            }
            catch { return 0; }
        }

        #endregion
        
        /// <summary>
        /// Masters send error count
        /// </summary>
        public UInt32 dwSendErrors;

        /// <summary>
        /// Masters rec error count
        /// </summary>
        public UInt32 dwReceiveErrors;
        
        /// <summary>
        /// Master working counter
        /// </summary>
        public UInt32 dwWrongWC;

        /// <summary>
        /// parse error
        /// </summary>
        public UInt32 dwParseErrors;

        /// <summary>
        /// EtherCAT SII Content array for all slaves (Old method that used for debug and development only. It's not recommended to use this method in customer solution. )
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 76, ArraySubType = UnmanagedType.Struct)]
        public ECAT_SII_CONTENT[] pstSII_Content;

        /// <summary>
        /// Total EtherCAT slave count including First bus coupler/ Master.
        /// </summary>
        public UInt16 usNumOfSlaves;

        /// <summary>
        /// status word, not in use
        /// </summary>
        public UInt16 usStatus;

        /// <summary>
        /// Last error id
        /// </summary>
        public Int16 usErrorID;

        /// <summary>
        /// Master state
        /// </summary>
        public byte ucMasterState;

        /// <summary>
        /// Deprecation Notice: This field will be deprecated in the next release and replaced with pucAxesDiagnosticState that will provide more information.
        /// Translated byte array representing the current diagnostics state of the EtherCAT slaves
        /// 0x38 for offline.
        /// 0x08 for operational
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 76, ArraySubType = UnmanagedType.U1)]
        public byte[] pucAxesState;

        /// <summary>
        /// Translated byte array representing the diagnostics EtherCAT state of the axes, more detailed than pucAxesState
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 76, ArraySubType = UnmanagedType.U1)]
        public byte[] pucAxesDiagnosticState;

        /// <summary>
        /// Translated byte array representing the diagnostics EtherCAT state of the master
        /// </summary>
        public byte ucMasterDiagnosticState;

        /// <summary>
        /// The three arrays must stay at 76 entries to match SizeConst in their MarshalAs
        /// attributes. Each SII entry is created explicitly so that none of them is left null.
        /// </summary>
        public MMCComStatisticsEx()
        {
            //Init SII structures array
            pstSII_Content = new ECAT_SII_CONTENT[76];
            for (int i = 0; i < 76; i++)
            {
                pstSII_Content[i] = new ECAT_SII_CONTENT();
            }

            pucAxesState = new byte[76];
            pucAxesDiagnosticState = new byte[76]; 
        }
        /// <summary>
        /// This axes state is reproted when the MOT and PC are connected and the EtherCAT master is in INIT state.
        /// </summary>
        public bool IsOfflineProp(int slave)
        {
            // Valid slave indices are 0 to 75, matching the 76-entry arrays. Any other index
            // throws ArgumentException instead of IndexOutOfRange.
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            // Each IsX method below tests one bit of pucAxesDiagnosticState, from 0x01 up to 0x20.
            // Any number of these bits can be set at the same time.
            return (pucAxesDiagnosticState[slave] & 0x01) != 0;
        }

        /// <summary>
        /// The EtherCAT slave state does not conform with the configuration state.
        /// Note: If the EtherCAT master is in state SAFE_OP or state OP, the non conforming slave states are prompted.
        /// </summary>
        public bool IsWrongEtherCATState(int slave)
        {
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            return (pucAxesDiagnosticState[slave] & 0x02) != 0;
        }

        /// <summary>
        /// Cannot change slave
        /// </summary>
        public bool IsEtherCATStateNotConfigured(int slave)
        {
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            return (pucAxesDiagnosticState[slave] & 0x04) != 0;
        }
        /// <summary>
        /// Slave is not compatible with mapping configuration, MMC doesn’t support current device
        /// Note: Refer to MMC supported device list.
        /// </summary>
        public bool IsWrongDeviceType(int slave)
        {
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            return (pucAxesDiagnosticState[slave] & 0x08) != 0;
        }
        /// <summary>
        /// The current slave is not available
        /// </summary>
        public bool IsInitializationFailed(int slave)
        {
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            return (pucAxesDiagnosticState[slave] & 0x10) != 0;
        }

        /// <summary>
        /// Note :This case is not supported since mailbox protocols are not supported. In GMAS already exists (FoE)
        /// </summary>
        public bool IsMailboxInitializationFailed(int slave)
        {
            if (slave < 0 || slave >= 76)
            {
                throw new ArgumentException("Slave value must be in the range from 0 to " + (75).ToString(), "slave");
            }
            return (pucAxesDiagnosticState[slave] & 0x20) != 0;
        }
       
    }
}
