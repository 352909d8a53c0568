/*
 * Heater errors start at 0x80 and count up, ending with PwmDutyCycle at 0x85.
 */
namespace TalviRen.Hardware.DeltaT
{
  // heater-specific error codes
  public enum HeaterError
  {
    None = 0x80, 
    UserModeActive,
    InvalidHeater, 
    SetPointRange, 
    PwmPeriod, 
    PwmDutyCycle
  }
}
