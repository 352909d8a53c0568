using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
  // IAscomUtilities_Util COM itf for ASCOM.Utilities.Util
  public interface IAscomUtilities_Util
  {
    /// <summary>
    /// Converts relative humidity and ambient temperature to a dew point.
    /// </summary>
    double Humidity2DewPoint(double RelativeHumidity, double AmbientTemperature);
  }
}
