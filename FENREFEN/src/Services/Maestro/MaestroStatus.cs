using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace TalviRenMaestro
{
    /// <summary>
    /// One status read of all axes; Axis[i] is null where the controller has no axis i.
    /// </summary>
    public class MaestroStatus
    {
        public DateTime UtcTimeReceived;
        public double RoundTripTimeMsec;
        public MaestroAxisStatus[] Axis;
    }

    public class MaestroAxisStatus
    {
        public MC_STATE_SINGLE AxisStatus;
        public ushort StatusWord;
        public ushort AxisErrorID;
        public int PosCounts;
        public int TargetPosCounts;
        public int FollowingErrorCounts;
        public double VelCountsPerSec;
        public double TargetVelCountsPerSec;
        /// <summary>
        /// Actual torque in thousandths of the drive's rated (continuous) current.
        /// </summary>
        public double RawTorque;
        public bool Input1;
        public bool Input2;
        public int LastEmergencyCode;
        public int AuxPositionValue;

        /// <summary>
        /// Status word bit 2: operation enabled.
        /// </summary>
        public bool IsMotorEnabled => (StatusWord & 0x0004) != 0;

        /// <summary>
        /// Status word bit 3 (fault) or the axis in its error-stop state.
        /// </summary>
        public bool HasError => (StatusWord & 0x0008) != 0 || AxisStatus.HasFlag(MC_STATE_SINGLE.ERROR_STOP);

        public string EmergencyCodeDescription => $"Drive emergency code 0x{LastEmergencyCode:X4}";
    }
}
