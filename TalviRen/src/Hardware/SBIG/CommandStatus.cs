/*
 * Driver command status codes stored as ushort, from idle 0 through integration complete 3.
 */
namespace TalviRen.Hardware.SBIG
{
  // driver command status codes
  public enum CommandStatus : ushort
  {
    CS_IDLE                = 0,
    CS_IN_PROGRESS         = 1,
    CS_INTEGRATING         = 2,
    CS_INTEGRATION_COMPLETE = 3
  }
}
