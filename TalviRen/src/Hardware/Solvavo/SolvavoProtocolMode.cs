namespace TalviRen.Hardware.Solvavo
{
  // Operating modes of the SOLVAVO controller's port
  public enum SolvavoProtocolMode
  {
    /// <summary>
    /// PCPort is 0, the default mode.
    /// </summary>
    PCPort,            // operating as a native PC device
    /// <summary>
    /// In this mode traffic is relayed between a hand control and the telescopes.
    /// </summary>
    HandControlPassthru // passing through tx/rx between a hand control and the real telescopes
  }
}
