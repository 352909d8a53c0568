/*
 * Flapper command results, where 0 is success and 255 is an unknown error.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Flapper command error values
  
  public enum ShutterCommandResult
  {
    CMD_OK                = 0,
    /// <summary>
    /// An alias of CMD_OK; both are 0, so an acknowledged command compares equal to success.
    /// </summary>
    CMD_ACKED             = CMD_OK,
    CMD_ERR_OUTOFRANGE    = 1,
    CMD_ERR_MISSINGPARAM  = 2,
    CMD_ERR_UNSUPPORTED   = 3,
    CMD_ERR_FAILED        = 4,
    CMD_ERR_NOTREADY      = 5,
    CMD_ERR_UNKNOWN       = 255
  }
}
