namespace TalviRen.Hardware.Elmo
{
  // enumerates possible states of the home routine's center axis control script
  public enum ElmoHomingScriptState
  {
    /// <summary>
    /// NotRunning is 0, the default state.
    /// </summary>
    NotRunning,
    Starting,
    MovingToRegionSensor,
    MovingToIndexMark,
    /// <summary>
    /// The last three states end the script.
    /// </summary>
    Succeeded,
    Failed,
    Cancelled
  }
}
