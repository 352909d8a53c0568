/*
 * COM interface for the DriverHelper chooser, tagged with its ProgID; unlike the ASCOM chooser it
 * also offers a parameterless Choose overload.
 */
using System.Runtime.InteropServices;
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers.ASCOM
{
  // IDriverHelper_Chooser COM itf for ASCOM.Utilities.Chooser
  [ComProgId("DriverHelper.Chooser")]
  public interface IDriverHelper_Chooser
  {
    string DeviceType { get; set; }
    string Choose();
    string Choose(string CurrentDriverID);
  }
}
