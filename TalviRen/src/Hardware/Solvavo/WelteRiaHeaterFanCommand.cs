namespace TalviRen.Hardware.Solvavo
{
  // 12V device control commands for heaters and fans

  public enum WelteRiaHeaterFanCommand
  {
    HFIO_NUMCHANS     = 1,     // report number of heater/fan I/O channels
    HFIO_ONMANUAL     = 2,     // turn on channel
    HFIO_OFF          = 3,     // turn off channel
    /// <summary>
    /// Value 4 follows the three commented commands.
    /// </summary>
    HFIO_BITCTRLCH    = 4
  }
}
