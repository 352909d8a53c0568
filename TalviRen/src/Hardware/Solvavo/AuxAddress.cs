namespace TalviRen.Hardware.Solvavo
{
  // Enumerates auxiliary protocol addresses of SOLVAVO devices
  public enum AuxAddress
  {
    /// <summary>
    /// Values are bus addresses and are not contiguous; gaps are addresses not listed here.
    /// </summary>
    /// <summary>
    /// Not an address on the bus: the caller should find the controller's address by asking.
    /// </summary>
    Autodetect              = -1,
    Broadcast               = 0,
    DorrovanHandController = 13,
    DorrovanStarSenseHC    = 14,
    PWHandControllerV2      = 15,
    DorrovanPrimaryAxis    = 16,
    DorrovanSecondaryAxis  = 17,
    SolvavoFocusAndTemp         = 18,
    SolvavoRotatorAndFan        = 19,
    Axis0                   = SolvavoFocusAndTemp,
    Axis1                   = SolvavoRotatorAndFan,
    /// <summary>
    /// The four shutter addresses follow the main controller, 24 to 27, so shutter n is
    /// FlapperMainController plus n.
    /// </summary>
    FlapperMainController   = 23,
    FlapperShutter1         = 24,
    FlapperShutter2         = 25,
    FlapperShutter3         = 26,
    FlapperShutter4         = 27,
    Computer                = 32,
    MirrorCoverStandaloneController_0x23 = 0x23,
    ActuatorExpanderBoard   = 40,
    PlaceholderIrisMaybe    = 41,
    ElmoHat                 = 42,
    WelteRiaBaseController     = 48,
    OtaController           = 49,
    DeltaT                  = 50,
    Series5Controller       = 51,
    /// <summary>
    /// Rotator addresses 52 to 55 and focuser addresses 56 to 59 are consecutive blocks of four.
    /// </summary>
    Rot11                   = 52,
    Rot12                   = 53,
    Rot13                   = 54,
    Rot14                   = 55,
    Unit52                  = Rot11,
    Unit53                  = Rot12,
    Unit54                  = Rot13,
    Unit55                  = Rot14,
    Rotator                 = Rot11,
    Rotater                 = Rot11,
    Rotator2                = Rot12,
    Foc11                   = 56,
    Foc12                   = 57,
    Foc13                   = 58,
    Foc14                   = 59,
    Focuser                 = Foc11,
    Focuser2                = Foc12,
    /// <summary>
    /// Addresses above 127 also fit in one byte as unsigned values.
    /// </summary>
    LSeries                 = 160,
    DorrovanGps            = 176,
    StarSenseCamera         = 180
  }
}
