/*
 * Response codes, where 0 stands for a code that is not recognized; the values skip 3, 5 and 7.
 */
namespace TalviRen.Hardware.Amc
{
  // Enumerates the response codes
  public enum AmcResponseCode
  {
    UnrecognizedResponseCode = 0x00,
    Complete = 0x01,
    Incomplete = 0x02,
    InvalidCommand = 0x04,
    NoWriteAccess = 0x06,
    FrameOrCrcError = 0x08
  }
}
