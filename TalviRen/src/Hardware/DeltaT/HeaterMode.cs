/*
 * Heater modes are numbered from 1, so default(HeaterMode), which is zero, names no mode.
 */
namespace TalviRen.Hardware.DeltaT
{
  // heater operating modes
  public enum HeaterMode
  {
    Manual   = 1,
    Relative = 2,
    Absolute = 3,
    Override = 4
  }
}
