/*
 * Gives named ACR bit numbers so callers can set, clear or test controller bits without writing
 * raw numbers. Controller-wide bits are fixed static readonly ints. Per-axis and per-program bits
 * come from small methods that add 32 times the index to a base number. Serial stream bits are
 * offsets from a base chosen by a lookup. Three nested classes hold fixed numbers for individual
 * telescope models, and the same number can mean different things in different nested classes.
 * Nothing here talks to hardware; callers pass these numbers to whatever sets or reads the bit.
 */
using System;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Enumeration of ACR bit numbers for various hardware devices/motor drives
    /// </summary>
    public class AcrBit
    {
        /// <summary>
        /// Controller-wide bits with no axis index. They are static readonly rather than const, so
        /// they cannot be used as switch case labels.
        /// </summary>
        public static readonly int KillAllMovesRequestMaster = 522;
        public static readonly int UnlatchedMotionEnableInput = 5646;
        public static readonly int ShowProgramLineNumbers = 5651;

        #region AcrBit consts for individual axes (usually abstracted into a library or a set of functions)

        /// <summary>
        /// Each axis owns a block of 32 bits, so the bit is the base plus 32 times the axis; for
        /// example axis 2 gives 1544 + 64 = 1608. The axis is used as given.
        /// </summary>
        public static int FocuserEncoderSavingDisabled(int axis) { return 1544 + 32 * axis; }

        /// <summary>
        /// Jog bits for one axis sit in the same 32-bit block layout; JogActive(1) is 792 + 32 =
        /// 824, and forward and reverse are 4 and 5 past JogActive for the same axis.
        /// </summary>
        public static int JogActive(int axis) { return 792 + 32 * axis; }
        public static int JogForward(int axis) { return 796 + 32 * axis; }
        public static int JogReverse(int axis) { return 797 + 32 * axis; }

        /// <summary>
        /// Indexed by program number rather than axis, with the same 32-bit stride; program 0 gives
        /// running 1024, run 1032 and halt 1033.
        /// </summary>
        public static int IsProgramRunning(int programNumber) { return 1024 + 32 * programNumber; }
        public static int RunProgram(int programNumber) { return 1032 + 32 * programNumber; }
        public static int HaltProgram(int programNumber) { return 1033 + 32 * programNumber; }

        /// <summary>
        /// The stream bases are not evenly spaced, so each stream is looked up. Only streams 1 to 5
        /// are accepted, and any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static int StreamBase(int stream)
        {
            if (stream == 1)
                return 4152;
            else if (stream == 2)
                return 5760;
            else if (stream == 3)
                return 5792;
            else if (stream == 4)
                return 5696;
            else if (stream == 5)
                return 5728;
            else
                throw new ArgumentOutOfRangeException("Stream ID must be between 1 and 5");
        }
        /// <summary>
        /// The stream flags are fixed offsets from the stream's base. Echo is +0, error reporting
        /// +1 and command prompt +2, so StreamDisableCommandPrompt(2) is 5760 + 2 = 5762. An
        /// invalid stream throws from StreamBase.
        /// </summary>
        public static int StreamEnableCharacterEcho(int stream) { return StreamBase(stream) + 0; }
        public static int StreamDisableErrorReporting(int stream) { return StreamBase(stream) + 1; }
        public static int StreamDisableCommandPrompt(int stream) { return StreamBase(stream) + 2; }

        /// <summary>
        /// Drive control and status bits for each axis. KillAllMotionRequest(0) is 8467 and
        /// KillAllMotionRequest(1) is 8499, the same values as KillAllMotionRequestAzm and
        /// KillAllMotionRequestAlt near the end of the class.
        /// </summary>
        public static int InvertMotionDirection(int axis) { return 8455 + 32 * axis; }
        public static int DriveEnableOutput(int axis) { return 8465 + 32 * axis; }
        public static int DriveReset(int axis) { return 8466 + 32 * axis; }
        public static int KillAllMotionRequest(int axis) { return 8467 + 32 * axis; }

        public static int PhysicalDriveEnableState(int axis) { return 8476 + 32 * axis; }
        public static int DriveFaultLatched(int axis) { return 8477 + 32 * axis; }
        public static int LatchedExcessPositionError(int axis) { return 8479 + 32 * axis; }

        /// <summary>
        /// Fault bits for Aries drives, one 32-bit block per axis; AriesEncoderLossFault(1) is
        /// 10006 + 32 = 10038.
        /// </summary>
        public static int AriesDriveFaulted(int axis) { return 9498 + 32 * axis; }
        public static int AriesMotorThermalModelFault(int axis) { return 9987 + 32 * axis; }
        public static int AriesBadHallStateFault(int axis) { return 9989 + 32 * axis; }
        public static int AriesEncoderLossFault(int axis) { return 10006 + 32 * axis; }
        public static int AriesNetworkLossFault(int axis) { return 10007 + 32 * axis; }

        public static int JogMoveInterrupt(int axis) { return 16147 + 32 * axis; }

        /// <summary>
        /// The soft-limit state bits, 16136 and 16137, come before the jog interrupt bit, 16147,
        /// inside the same per-axis block, and the enable bits follow at 16150 and 16151.
        /// </summary>
        public static int PositiveSoftLimitCurrentState(int axis) { return 16136 + 32 * axis; }
        public static int NegativeSoftLimitCurrentState(int axis) { return 16137 + 32 * axis; }
        public static int PositiveSoftLimitEnabled(int axis) { return 16150 + 32 * axis; }
        public static int NegativeSoftLimitEnabled(int axis) { return 16151 + 32 * axis; }

        #endregion

        /// <summary>
        /// Fixed bit numbers for one telescope model. The M3 monitor bits (128 to 134), the M3
        /// limit, alarm and motor bits match WELVARIA, but the fan and heater bits do not; for
        /// example PrimaryHeater is 292 here and 289 in WELVARIA.
        /// </summary>
        public static class CDK700WF
        {
            /// <summary>
            /// The M3 monitor bits run in order from 128 (ping) to 134 (timed out).
            /// </summary>
            public static readonly int M3MonitorPing = 128;
            public static readonly int M3MonitorRequestCw = 129;
            public static readonly int M3MonitorRequestCcw = 130;
            public static readonly int M3MonitorRequestStop = 131;
            public static readonly int M3MonitorMotionComplete = 132;
            public static readonly int M3MonitorMotionAborted = 133;
            public static readonly int M3MonitorMotionTimedOut = 134;

            /// <summary>
            /// The region and limit numbers are interleaved: 256 to 263 hold the azimuth, altitude
            /// and M3 bits in an order that is not grouped by axis.
            /// </summary>
            public static readonly int AzmCwRegion = 256;
            public static readonly int AzmCcwRegion = 258;
            public static readonly int AzmCwLimit = 260;
            public static readonly int AzmCcwLimit = 262;
            public static readonly int AltUpperLimit = 261;
            public static readonly int AltLowerLimit = 263;
            public static readonly int M3CwLimitPort1 = 259;
            public static readonly int M3CcwLimitPort2 = 257;

            public static readonly int AzmHomeMask = 264;
            public static readonly int AltHomeMask = 266;

            public static readonly int M3MotorAlarm = 268;

            public static readonly int FanZone1Rear = 288;
            public static readonly int FanZone2Side = 290;
            public static readonly int PrimaryHeater = 292;
            public static readonly int SecondaryHeater = 294;
            public static readonly int M3Heater = 289;

            public static readonly int M3MotorStart = 296;
            public static readonly int M3MotorDirectionCcw = 298;
            public static readonly int M3MotorResetAlarm = 300;
            public static readonly int M3MotorUsePot = 302;

            public static readonly int M3MotorReleaseBrake = 297;
        }

        /// <summary>
        /// These numbers overlap the WELVARIA region bits but mean different things; for example 3329
        /// is the azimuth CW region here and the axis 0 CCW region there.
        /// </summary>
        public static class CDK700
        {
            public static readonly int AzmCwRegion = 3329;
            public static readonly int AzmCcwRegion = 3330;

            public static readonly int AzmCwLimit = 3331;
            public static readonly int AzmCcwLimit = 3332;
            public static readonly int AzmHomeMask = 3333;

            public static readonly int AltUpperLimit = 3337;
            public static readonly int AltLowerLimit = 3338;
            public static readonly int AltHomeMask = 3339;
        }


        /// <summary>
        /// Fixed bit numbers for another model. Several names share one number: ReadHeadHeater and
        /// AzmReadHeadHeater are both 295, AltReadHeadHeater and BrakeHighVoltage are both 299, and
        /// Rot1ReadHeadHeater and BrakeLowVoltage are both 301, so setting either name of a pair
        /// changes the same bit.
        /// </summary>
        public static class WELVARIA
        {
            public static readonly int M3MonitorPing = 128;
            public static readonly int M3MonitorRequestCw = 129;
            public static readonly int M3MonitorRequestCcw = 130;
            public static readonly int M3MonitorRequestStop = 131;
            public static readonly int M3MonitorMotionComplete = 132;
            public static readonly int M3MonitorMotionAborted = 133;
            public static readonly int M3MonitorMotionTimedOut = 134;

            public static readonly int M3CwLimitPort1 = 259;
            public static readonly int M3CcwLimitPort2 = 257;
            public static readonly int M3MotorAlarm = 268;

            /// <summary>
            /// Region and limit bits use blocks of 8 starting at 3328: axis 0 at 3328, axis 1 at
            /// 3336, rotator 1 at 3344, rotator 2 at 3352. The focuser home bits are at 3364 and
            /// 3372.
            /// </summary>
            public static readonly int Axis0CwRegion = 3328;
            public static readonly int Axis0CcwRegion = 3329;

            public static readonly int Axis1LowerLimit = 3336;
            public static readonly int Axis1UpperLimit = 3337;

            public static readonly int Rot1CwRegion = 3344;
            public static readonly int Rot1CcwRegion = 3345;

            public static readonly int Rot2CwRegion = 3352;
            public static readonly int Rot2CcwRegion = 3353;

            public static readonly int Port1FocuserHome = 3364;
            public static readonly int Port2FocuserHome = 3372;

            public static readonly int FanZone1Rear = 288;
            public static readonly int FanZone2Secondary = 290;
            public static readonly int FanZone3M3 = 292;
            public static readonly int FanZone4Side = 294;
            public static readonly int FanZone5Cabinet = 303;

            public static readonly int PrimaryHeater = 289;
            public static readonly int SecondaryHeater = 291;
            public static readonly int M3Heater = 293;
            public static readonly int ReadHeadHeater = 295;

            public static readonly int AzmReadHeadHeater = 295;
            public static readonly int AltReadHeadHeater = 299;
            public static readonly int Rot1ReadHeadHeater = 301;
            public static readonly int ShutterActuatorHeater = 304;
            public static readonly int CableTrayHeater = 306;
            public static readonly int Rot2ReadHeadHeater = 308;

            public static readonly int BrakeHighVoltage = 299;
            public static readonly int BrakeLowVoltage = 301;

            public static readonly int M3MotorStart = 296;
            public static readonly int M3MotorDirectionCcw = 298;
            public static readonly int M3MotorResetAlarm = 300;
            public static readonly int M3MotorUsePot = 302;
            public static readonly int M3MotorReleaseBrake = 297;

        }

        /// <summary>
        /// CAN network control and status bits. Start and reset are 11265 and 11266, and the status
        /// bits follow at 11269 to 11271 and 11281 to 11282.
        /// </summary>
        public static readonly int StartCanNetwork = 11265;
        public static readonly int ResetCanNetwork = 11266;
        public static readonly int CanNetworkOperational = 11269;
        public static readonly int CanNetworkStartFailed = 11270;
        public static readonly int CanNetworkNodeFailure = 11271;
        public static readonly int CanNetworkStarting = 11281;
        public static readonly int CanNetworkResetting = 11282;

        /// <summary>
        /// EPL network bits follow the same pattern: start and reset, then SDO send and get at
        /// 16642 and 16643, then status bits.
        /// </summary>
        public static readonly int StartEplNetwork = 16640;
        public static readonly int ResetEplNetwork = 16641;
        public static readonly int SendViaSdoTransfer = 16642;
        public static readonly int GetViaSdoTransfer = 16643;

        public static readonly int EplNetworkOperational = 16649;
        public static readonly int EplNetworkStartFailed = 16650;
        public static readonly int EplNetworkNodeFailure = 16651;
        public static readonly int EplNetworkStarting = 16656;
        public static readonly int EplNetworkResetting = 16657;

        /// <summary>
        /// These are the per-axis KillAllMotionRequest bits written out for axis 0 and axis 1: 8467
        /// + 32 = 8499.
        /// </summary>
        public static readonly int KillAllMotionRequestAzm = 8467;
        public static readonly int KillAllMotionRequestAlt = 8499;

    }

}
