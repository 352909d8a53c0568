/*
 * Gives the numeric bus address of each device and of the computer; sessions send to these
 * receiver addresses.
 */
namespace TalviRen.Hardware.Solvavo {
  public enum SolvavoAddress {
    DorrovanHandController = 13,
    PeldaNixV2 = 15,
    DorrovanPrimaryAxis = 16,
    DorrovanSecondaryAxis = 17,
    FocusAndTemp = 18,
    RotatorAndFan = 19,
    Computer = 32,
    DeltaT = 50,
    DorrovanGps = 176,
    StarSenseCamera = 180,
  }
}
