namespace TalviRen.Hardware.Amc
{
  // Enumerates names of the commands that the AMC unit supports
  public enum AmcCommandName
  {
    /// <summary>
    /// Implicit values 0 to 2; only these names are listed as supported.
    /// </summary>
    DrivePeakCurrentAmps,
    DcBusVolts,
    SwitchingFrequencyHz
  }
}
