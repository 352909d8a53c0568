/*
 * Declares the COM interface for the ASCOM chooser, tagged with its ProgID, and a factory that
 * builds an instance through ComClass<T>.Create without passing a ProgID.
 */
using System.Runtime.InteropServices;
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers.ASCOM
{
  // IAscomUtilities_Chooser COM itf for ASCOM.Utilities.Chooser
  [ComProgId("ASCOM.Utilities.Chooser")]
  public interface IAscomUtilities_Chooser
  {
    string DeviceType { get; set; }
    string Choose(string CurrentDriverID);
  }

  public static class AscomUtilities_Chooser
  {
    public static IAscomUtilities_Chooser Create()
    {
      return ComClass<IAscomUtilities_Chooser>.Create();
    }
  }
}
