namespace TalviRen.Drivers.Camera
{
  // ASCOM camera exposure states
  public enum ExposureState
  {
    /// <summary>
    /// Idle is 0, so a default value reads as not exposing.
    /// </summary>
    Idle,
    Exposing,
    ReadyForDownload
  }
}
