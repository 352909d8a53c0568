using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
  // IAxisRate COM itf for ASCOM.TeleAxisRate
  public interface IAxisRate
  {
    /// <summary>
    /// Lowest rate of this range.
    /// </summary>
    double Minimum { get; }

    /// <summary>
    /// Highest rate of this range; equal to Minimum for a single fixed rate.
    /// </summary>
    double Maximum { get; }
  }
}
