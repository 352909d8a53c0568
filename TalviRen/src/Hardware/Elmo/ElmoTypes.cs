using System;

namespace TalviRen.Hardware.Elmo
{
    /// <summary>
    /// The axis a drive serves, as set on its rotary switch. The two sets of names are the same
    /// positions.
    /// </summary>
    public enum ElmoRotarySwitchID : ushort
    {
        None = 0,
        MountAxis0 = 1,
        MountAxis1 = 2,
        DomeRotation = 3,
        DomeShutter = 4,
        DomeWindow = 5,
        Focuser1 = 6,
        Focuser2 = 7,
        Rotator1 = 8,
        Rotator2 = 9,
        Azimuth = MountAxis0,
        Altitude = MountAxis1,
        EnclosureRotation = DomeRotation,
        EnclosureShutter = DomeShutter,
        EnclosureWindow = DomeWindow,
        Focus1 = Focuser1,
        Focus2 = Focuser2,
        Rot1 = Rotator1,
        Rot2 = Rotator2,
    }

    /// <summary>
    /// Drive status word (CiA 402, object 0x6041).
    /// </summary>
    [Flags]
    public enum ElmoStatusWordFlags
    {
        ReadyToSwitchOn = 1 << 0,
        SwitchedOn = 1 << 1,
        OperationEnabled = 1 << 2,
        Fault = 1 << 3,
        VoltageEnabled = 1 << 4,
        QuickStop = 1 << 5,
        SwitchOnDisabled = 1 << 6,
        Warning = 1 << 7,
        ManufacturerSpecific = 1 << 8,
        Remote = 1 << 9,
        TargetReached = 1 << 10,
        InternalLimitActive = 1 << 11,
        SetpointAcknowledge = 1 << 12,
        FollowingError = 1 << 13,
    }

    /// <summary>
    /// Drive control word (CiA 402, object 0x6040).
    /// </summary>
    [Flags]
    public enum ElmoControlWordFlags
    {
        SwitchOn = 1 << 0,
        EnableVoltage = 1 << 1,
        QuickStop = 1 << 2,
        EnableOperation = 1 << 3,
        NewSetpoint = 1 << 4,
        ChangeSetImmediately = 1 << 5,
        Relative = 1 << 6,
        FaultReset = 1 << 7,
        Halt = 1 << 8,
    }

    /// <summary>
    /// Reads and writes drive variables by their command names ("PX", "UM", ...).
    /// </summary>
    public interface IElmoValueGetterSetter
    {
        double GetDouble(string command);
        int GetInt(string command);
        void SetValue(string command, int value);
        void SetValue(string command, double value);
    }
}
