using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // Arguments for the EstablishLink command
  [StructLayout(LayoutKind.Sequential)] public struct EstablishLinkParams
  {
    /// <summary>
    /// Name marks it as reserved for the vendor.
    /// </summary>
    public ushort sbigUseOnly;
  }
}
