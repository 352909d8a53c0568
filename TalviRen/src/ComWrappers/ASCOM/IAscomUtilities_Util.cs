/*
 * Declares a COM interface with one dew-point method and a factory that builds it through
 * ComClass<T>.Create from a ProgID the caller supplies; the interface carries no ComProgId
 * attribute.
 */
using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
  // IAscomUtilities_Util COM itf for ASCOM.Utilities.Util
  public interface IAscomUtilities_Util
  {
    double Humidity2DewPoint(double RelativeHumidity, double AmbientTemperature);
  }

  public static class AscomUtilities_Util
  {
    public static IAscomUtilities_Util Create(string progId)
    {
      return SafeComWrapper.ComClass<IAscomUtilities_Util>.Create(progId);
    }
  }
}
