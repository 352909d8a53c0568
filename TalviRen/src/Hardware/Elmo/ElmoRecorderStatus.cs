namespace TalviRen.Hardware.Elmo
{
  // enumerates the recorder status values
  public enum ElmoRecorderStatus
  {
    /// <summary>
    /// Zero is inactive; 2 means the recording is complete.
    /// </summary>
    NotActive               = 0,
    WaitingForTrigger       = 1,
    RecordingComplete       = 2,
    RecordingInProgress     = 3
  }
}
