namespace TalviRen.Hardware.Joystick
{
  // enumerates the two possible states of the X and D switches
  public enum LogitechF710Configuration
  {
    /// <summary>
    /// X states take 0 and 1, D states 2 and 3, so each switch has its own pair of values.
    /// </summary>
    SwitchX_ModeOff   = 0,
    SwitchX_ModeOn    = 1,
    SwitchD_ModeOff   = 2,
    SwitchD_ModeOn    = 3,
    // The names the joystick form picks by the axis count the driver reports: XInput (switch X,
    // 7 axes) and DirectInput (switch D, 6 axes), both with Mode off.
    XInput            = SwitchX_ModeOff,
    DirectInputMode   = SwitchD_ModeOff
  }
}
