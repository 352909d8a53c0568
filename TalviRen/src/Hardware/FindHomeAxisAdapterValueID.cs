namespace TalviRen.Hardware
{
  // IDs of values used by the find home axis adapter
  public enum FindHomeAxisAdapterValueID
  {
    /// <summary>
    /// Implicit values 0 to 6; the ID is the position, so new IDs go at the end.
    /// </summary>
    IsNegativeSoftwareLimitEnabled,
    IsPositiveSoftwareLimitEnabled,
    HomeSensor,
    Position,
    IsMotorEnabled,
    IsMoveInProgress,
    MotorError
  }
}
