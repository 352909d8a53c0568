/*
 * Turns a COMPAX3 status word into readable text and names each of its sixteen bits as a mask.
 * GetStatusWordDescription prints the value in hex and binary, then one line per bit from bit 0 to
 * bit 15, giving the bit's 0 or 1 and the state it labels. The masks are separate constants that
 * callers can AND with a status word to test one bit.
 */
using System;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// From the COMPAX3 manual.
    /// </summary>
    public class StatusWord1Bit
    {
        public static string GetStatusWordDescription(int statusWordValue)
        {
            // Convert.ToString with base 16 gives lowercase hex without padding, so 26 prints as
            // "0x1a" before the binary form.
            string result = "0x" + Convert.ToString(statusWordValue, 16) + " " + StringUtil.ToBinaryString(statusWordValue, 16, 4) + Environment.NewLine;

            // Each line shifts its bit down to position 0 and masks with 1, so it always prints 0
            // or 1; for 0x506 (binary 0101 0000 0110) bits 1, 2, 8 and 10 print 1.
            result += (statusWordValue & 1).ToString() + " (1=Ready to switch on)" + Environment.NewLine;
            result += ((statusWordValue >> 1) & 1).ToString() + " (1=Switched on)" + Environment.NewLine;
            result += ((statusWordValue >> 2) & 1).ToString() + " (1=Operation enable)" + Environment.NewLine;
            result += ((statusWordValue >> 3) & 1).ToString() + " (1=Fault (C3 reports error))" + Environment.NewLine;
            // Bits 4 and 5 are labelled by their 0 state, so here a printed 0, not 1, means the
            // named condition holds.
            result += ((statusWordValue >> 4) & 1).ToString() + " (0=Voltage enable)" + Environment.NewLine;
            result += ((statusWordValue >> 5) & 1).ToString() + " (0=Quick stop)" + Environment.NewLine;
            result += ((statusWordValue >> 6) & 1).ToString() + " (1=Switch on disable)" + Environment.NewLine;
            result += ((statusWordValue >> 7) & 1).ToString() + " (Reserved)" + Environment.NewLine;
            result += ((statusWordValue >> 8) & 1).ToString() + " (1=Drive motionless)" + Environment.NewLine;
            result += ((statusWordValue >> 9) & 1).ToString() + " (1=Remote (Parameters changeable via EPL))" + Environment.NewLine;
            result += ((statusWordValue >> 10) & 1).ToString() + " (1=Target reached)" + Environment.NewLine;
            result += ((statusWordValue >> 11) & 1).ToString() + " (1=Internal limit active)" + Environment.NewLine;
            result += ((statusWordValue >> 12) & 1).ToString() + " (1=Setpoint acknowledge)" + Environment.NewLine;
            result += ((statusWordValue >> 13) & 1).ToString() + " (1=Following error)" + Environment.NewLine;
            result += ((statusWordValue >> 14) & 1).ToString() + " (Always 0)" + Environment.NewLine;
            // This line adds no trailing newline, so the returned text ends right after the bit 15
            // line.
            result += ((statusWordValue >> 15) & 1).ToString() + " (1=Registration mark detected)";

            return result;
        }

        /// <summary>
        /// Each mask is 1 shifted by the same bit number the description reads; for example,
        /// TargetReached is 1024 (0x400), so a nonzero status word AND TargetReached means bit 10
        /// is set.
        /// </summary>
        public static readonly int ReadyToSwitchOn           = (1 << 0);
        public static readonly int SwitchedOn                = (1 << 1);
        public static readonly int OperationEnable           = (1 << 2);
        public static readonly int Fault                     = (1 << 3);
        public static readonly int VoltageEnable              = (1 << 4);
        public static readonly int QuickStop                  = (1 << 5);
        public static readonly int SwitchOnDisable            = (1 << 6);
        public static readonly int Reserved1                  = (1 << 7);
        public static readonly int DriveIsMotionless          = (1 << 8);
        public static readonly int RemoteMode                 = (1 << 9);        
        public static readonly int TargetReached              = (1 << 10);
        public static readonly int InternalLimitActive        = (1 << 11);
        public static readonly int SetpointAcknowledged       = (1 << 12);
        public static readonly int FollowingError             = (1 << 13);
        public static readonly int Reserved2                  = (1 << 14);
        public static readonly int RegistrationMarkDetected   = (1 << 15);
    }


}
