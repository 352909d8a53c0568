/*
 * Byte-sized dome command and reply codes, all between 0x80 and 0xA0 with the high bit set.
 */
namespace TalviRen.Hardware.ObservaDome
{
  // enumerates command codes
  public enum CommandCode : byte
  {
    OpenShutter           = 0x80,
    CloseShutter          = 0x81,
    GetShutterState       = 0x82,
    ReturnShutterState    = 0x83,
    JogDome               = 0x86,
    HaltDome              = 0x87,
    GotoAzimuth           = 0x88,
    GetAzimuth            = 0x89,
    /// <summary>
    /// This follows GetAzimuth (0x89) but is 0x90, not 0x8A; the codes have gaps, so none can be
    /// derived by adding to another.
    /// </summary>
    ReturnAzimuth         = 0x90,
    FindHome              = 0x91,
    HaltShutter           = 0x98,
    CloudOverride         = 0x99,
    ParkDome              = 0x9A,
    GetAzState            = 0x9B,
    ReturnAzState         = 0x9C,
    SetAzimuth            = 0x9E,
    CmdSuccess            = 0xA0
  }
}
