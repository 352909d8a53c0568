namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Command codes sent to the flap controller board; values are fixed by the board, so
    /// renumbering breaks communication. Codes 0x07 to 0x0E are not defined here.
    /// </summary>
    public enum ShutterAxisCommand
    {
        FLX_OPEN = 0x01,
        FLX_CLOSE = 0x02,
        FLX_SPEED = 0x03,
        FLX_STATUS  = 0x04,
        FLX_STOP = 0x05,
        FLX_ADC = 0x06,

        FLX_TIMEOUT = 0x07,
        FLX_CURRLIM = 0x08,
        FLX_POSITION = 0x09,

       FLX_RESET = 0x0F, 
        CMD_FORCE_RESET = 128,
        CMD_RESTOREDFLTS = 233,
        FLX_GET_VERSION = 254,
    }

    /// <summary>
    /// Result codes returned by the board.
    /// </summary>
    public enum FlapperStatusResult
    {
        CMD_OK = 0x00, // command okay
        CMD_ERR_OUTOFRANGE = 0x01, // parameter is out of range
        CMD_ERR_MISSINGPARAM = 0x02, // parameter missing
        CMD_ERR_UNSUPPORTED = 0x03, // the command is valid but is not supported in the current point of code
        CMD_ERR_FAILED = 0x04, // the command is valid but could not be completed (f.i. FLX_OPEN is requested but the flapper is already open)
        /// <summary>
        /// Catch-all failure code, outside the 0x00 to 0x04 sequence.
        /// </summary>
        CMD_ERR_UNKNOWN = 0xFF, // command not succeded, reason unknown 
    }
}
