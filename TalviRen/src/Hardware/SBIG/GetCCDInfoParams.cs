/*
 * A sequential-layout struct holding one ushort-backed request code for GetCCDInfo.
 */
using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // GetCCDInfo parameters
  [StructLayout(LayoutKind.Sequential)] public struct GetCCDInfoParams
  {
    public CcdInfoRequest request;
  }
}
