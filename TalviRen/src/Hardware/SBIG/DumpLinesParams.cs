using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
  // This structure holds arguments for the DumpLines command
  [StructLayout(LayoutKind.Sequential)] public struct DumpLinesParams
  {
    /// <summary>
    /// Sequential layout keeps fields in this order for marshalling; do not reorder them.
    /// </summary>
    public SbigCcdRequest ccd;
    public ReadoutBinningMode readoutMode;
    public ushort lineLength;
  }
}
