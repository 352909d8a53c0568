namespace TalviRen.Hardware.ObservaDome
{
  // azimuth axis rotation state, expressed as a composite enumeration
  public enum RotationState
  {
    /// <summary>
    /// Zero is halted, and unknown is 255 so it sits outside the movement states.
    /// </summary>
    Halted               = 0,
    MovingLeft           = 1,
    MovingRight          = 2,
    GotoInProgress       = 3,
    FindHomeInProgress   = 4,
    ParkInProgress       = 5,
    Unknown              = 255
  }
}
