namespace TalviRen.Hardware.Solvavo
{
  // returned values from ZENMEFEN Bus commands
  public enum WelteRiaCommandResult
  {
    // generic command result status
    CMD_OK                = 0,
    Success               = CMD_OK,
    /// <summary>
    /// Generic results 0 to 5, with 255 for unlisted errors.
    /// </summary>
    CMD_ERR_OUTOFRANGE    = 1,
    CMD_ERR_MISSINGPARAM  = 2,
    CMD_ERR_UNSUPPORTED   = 3,
    CMD_ERR_FAILED        = 4,
    CMD_ERR_LOCKED        = 5,
    CMD_ERR_UNKNOWN       = 255,

    // heater and fan specific errors
    IO_ERR_NONE             = 128,
    /// <summary>
    /// Follows IO_ERR_NONE; 129 to 131 are the errors.
    /// </summary>
    IO_ERR_INVALIDCHANNEL   = 129,
    IO_ERR_PWMPERIOD        = 130,
    IO_ERR_PWMDUTYCYCLE     = 131
  }
}
