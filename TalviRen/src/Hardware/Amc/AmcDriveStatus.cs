/*
 * Holds the seven 16-bit status words that AmcDrive.GetDriveStatus fills in reply order, and
 * exposes three single-bit flags taken from them.
 */
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Amc
{
    public class AmcDriveStatus
    {
        public ushort DriveBridgeStatus;
        public ushort DriveProtectionStatus;
        public ushort SystemProtectionStatus;
        public ushort DriveStatus1;
        public ushort DriveStatus2;
        public ushort DriveStatus3;
        public ushort ActiveConfigStatus;

        /// <summary>
        /// Each flag tests one bit through BitfieldHelper: bit 0 here, then bit 7 of
        /// SystemProtectionStatus and bit 0 of ActiveConfigStatus below.
        /// </summary>
        public bool IsBridgeEnabled
        {
            get
            {
                return BitfieldHelper.IsBitSet(0, DriveBridgeStatus);
            }
        }

        public bool IsMotorOverSpeed
        {
            get
            {
                return BitfieldHelper.IsBitSet(7, SystemProtectionStatus);
            }
        }

        public bool IsAbsolutePositionValid
        {
            get
            {
                return BitfieldHelper.IsBitSet(0, ActiveConfigStatus);
            }
        }

        public AmcDriveStatus()
        {
        }
    }
}
