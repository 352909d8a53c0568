using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // This structure holds arguments for the EndExposure command
  [StructLayout(LayoutKind.Sequential)] public struct EndExposureParams
  {
    /// <summary>
    /// Selects the CCD whose exposure ends.
    /// </summary>
    public SbigCcdRequest ccd;
  }
}
