using System;

namespace TalviRen.Hardware.TalsaRen
{
    [Flags]
    public enum RegAccess
    {
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write,
    }

    /// <summary>
    /// Motion of one axis in a multi-axis motion command; sent as the byte after the axis index.
    /// </summary>
    public enum TalsaRenMotionType : byte
    {
        Stop = 0,
        ProfiledGoto = 1,
        CspPolynomial = 2,
        CspSine = 3,
        CspSquare = 4,
        CspSawtooth = 5,
        CspRandom = 6,
        ProfiledPolynomialPlusSquare = 7,
        ProfiledSquare = 8,
        MultiMoveRapidTrajectoryWithIoTrigger = 9,
    }

    /// <summary>
    /// EtherCAT application-layer state (AL status / AL control registers, low 4 bits).
    /// </summary>
    public enum TalsaRenOpState : byte
    {
        None = 0,
        Init = 1,
        PreOp = 2,
        Bootstrap = 3,
        SafeOp = 4,
        Op = 8,
    }

    /// <summary>
    /// First byte of every reply payload of the controller.
    /// </summary>
    public enum TalsaRenCommandResult : byte
    {
        OK = 1,
    }

    /// <summary>
    /// EtherCAT data-link status register.
    /// </summary>
    [Flags]
    public enum TalsaRenDLStatusFlags
    {
        PdiOperational = 1 << 0,
        DlsUserWatchdog = 1 << 1,
        ExtendedLinkDetection = 1 << 2,
        LinkPort0 = 1 << 4,
        LinkPort1 = 1 << 5,
        LinkPort2 = 1 << 6,
        LinkPort3 = 1 << 7,
        LoopPort0 = 1 << 8,
        CommunicationPort0 = 1 << 9,
        LoopPort1 = 1 << 10,
        CommunicationPort1 = 1 << 11,
        LoopPort2 = 1 << 12,
        CommunicationPort2 = 1 << 13,
        LoopPort3 = 1 << 14,
        CommunicationPort3 = 1 << 15,
    }
}
