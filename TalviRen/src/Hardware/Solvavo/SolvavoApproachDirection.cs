namespace TalviRen.Hardware.Solvavo
{
  // enumerates the backlash approach directions
  public enum SolvavoApproachDirection
  {
    /// <summary>
    /// Positive is 0 and Negative 1.
    /// </summary>
    Positive,   // approach a slew move from the positive direction
    Negative    // approach a slew move from the negative direction
  }
}
