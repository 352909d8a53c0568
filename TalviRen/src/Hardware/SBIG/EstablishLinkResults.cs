using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // This structure holds results for the EstablishLink command
  [StructLayout(LayoutKind.Sequential)] public struct EstablishLinkResults
  {
    /// <summary>
    /// Holds NO_CAMERA when no camera is found.
    /// </summary>
    public CameraType cameraType;  // returns the type of camera interfaced
  }
}
