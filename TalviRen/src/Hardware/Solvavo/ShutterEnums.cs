namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// What a shutter motor board is doing: the high 4 bits of its status byte.
    /// </summary>
    public enum ShutterAxisOperation
    {
        FLX_OP_IDLE = 0,
        FLX_OP_OPENING = 1,
        FLX_OP_CLOSING = 2,
        FLX_OP_BRAKING = 3,
        FLX_OP_TIMEOUT = 4,
        FLX_OP_FAULT = 5,
        FLX_OP_OVERCURRENT = 6,
        FLX_OP_MOTNSTARTERR = 7,
        FLX_OP_MOTNRUNERR = 8,
    }

    public enum ShutterOverallState
    {
        Open,
        Closed,
        Opening,
        Closing,
        PartlyOpen,
        Error,
    }

    /// <summary>
    /// Bus address of each shutter motor board (AuxAddress.FlapperShutter1 to 4).
    /// </summary>
    public enum ShutterAddress
    {
        Shutter1 = AuxAddress.FlapperShutter1,
        Shutter2 = AuxAddress.FlapperShutter2,
        Shutter3 = AuxAddress.FlapperShutter3,
        Shutter4 = AuxAddress.FlapperShutter4,
    }
}
