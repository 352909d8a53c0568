using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // Arguments for the EndReadout command
  [StructLayout(LayoutKind.Sequential)] public struct EndReadoutParams
  {
    /// <summary>
    /// Selects the CCD whose readout ends.
    /// </summary>
    public SbigCcdRequest ccd;
  }
}
