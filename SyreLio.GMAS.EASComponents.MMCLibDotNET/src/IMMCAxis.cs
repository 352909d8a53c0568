/*
 * Contract for one axis: read-only values describe the outcome of its latest command, its
 * connection handle and its identifiers, and the methods cover notification blocks, cam motion, a
 * stop event and status register reads. Cam calls return a short, and other results come back
 * through out or ref parameters. StopEventReset, WaitForStopEvent and IsStopEventSet all act on
 * the same stop signal.
 */
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCAxis
    {
        /// <summary>
        /// A ManualResetEvent stays signalled until it is reset, so it releases every waiter rather
        /// than just one.
        /// </summary>
        ManualResetEvent WaitHandle { get; }

        MMC_CAN_REPLY_DATA_OUT LastCANReplyData { get; }
        IDCommands LastErrorCommand { get; }
        MMCErrors LastError { get; }
        LibraryErrors LastLibraryError { get; }
        ushort LastStatus { get; }
        bool IsValid { get; }
        bool IsLittleEndian { get; }
        int ConnectionHandle { get; }
        ushort DriveID { get; }
        ushort DriveReference { get; }
        ushort AxisReference { get; }
        string AxisName { get; }
        
        void InsertNotificationFb(int eventCode, out uint fbHandle, out ushort cmdStatus, out short errorId);

        /// <summary>
        /// The two CamIn overloads differ only in how the master is given: by reference number
        /// here, or by node object in the next one.
        /// </summary>
        short CamIn(ushort masterReference, double masterOffset, double slaveOffset, double masterScaling, double slaveScaling, double masterStartDistance, double masterSyncPosition, ECAM_VALUE_SRC_ENUM masterValueSource, MC_BUFFERED_MODE_ENUM bufferMode, uint startMode, CURVE_TYPE_ENUM curveType, ECAM_PERIODIC_ENUM periodicMode, uint camTableID, bool autoOffset, bool execute);
        short CamIn(IMMCNode master, double masterOffset, double slaveOffset, double masterScaling, double slaveScaling, double masterStartDistance, double masterSyncPosition, ECAM_VALUE_SRC_ENUM masterValueSource, MC_BUFFERED_MODE_ENUM bufferMode, uint startMode, CURVE_TYPE_ENUM curveType, ECAM_PERIODIC_ENUM periodicMode, uint camTableID, bool autoOffset, bool execute);
        short CamOut(bool execute);
        short CamStatus(out uint endOfProfile, out uint currentIndex, out uint cycle, out uint tableIndex);

        void StopEventReset();
        bool WaitForStopEvent(int timeout);
        bool IsStopEventSet();

        /// <summary>
        /// Both overloads fill variables that the caller owns, passed by ref, and the second also
        /// fills an end-of-motion reason byte.
        /// </summary>
        void GetStatusRegister(ref uint statusRegister, ref uint mcsLimitRegister);
        void GetStatusRegister(ref uint statusRegister, ref uint mcsLimitRegister, ref byte endMotionReason);
    }
}
