/*
 * Bit meanings for a uint drive fault word: most members are single-bit flags, but bits 12 to 15
 * hold one of several codes as a field.
 */
namespace TalviRen.Hardware.Elmo
{
  // bit mask returned in the low order bits of the AF response message
  public enum ElmoDriveFaultBitmask : uint
  {
    MainFeedbackError                   = 1 << 0,
    CommutationFailDuringMotorOn        = 1 << 1,
    HallMainFeedbackMismatch            = 1 << 2,
    CurrentExceededPeakLimit            = 1 << 3,
    ExternalInhibitTriggered            = 1 << 4,
    Reserved1                           = 1 << 5,
    HallSensorSpeedTooHigh              = 1 << 6,
    SpeedTrackingError                  = 1 << 7,
    PositionTrackingError               = 1 << 8,
    Reserved2                           = 1 << 9,
    Reserved3                           = 1 << 10,
    HeartbeatEvent                      = 1 << 11,
    /// <summary>
    /// Bits 12 to 15 form a code field, not flags: Safety (0x7000) and ShortProtection (0xB000)
    /// both contain every bit of Undervoltage (0x3000), so a HasFlag test for Undervoltage is also
    /// true for them; mask with 0xF000 and compare for equality.
    /// </summary>
    Undervoltage                        = 3 << 12,
    Overvoltage                         = 5 << 12,
    Safety                              = 7 << 12,
    ShortProtection                     = 11 << 12,
    Reserved4                           = 1 << 16,
    Overspeed                           = 1 << 17,
    Reserved5                           = 1 << 18,
    Reserved6                           = 1 << 19,
    Reserved7                           = 1 << 20,
    MotorStuck                          = 1 << 21,
    FeedbackOutOfLimits                 = 1 << 22,
    NumericOverflow                     = 1 << 23,
    GantrySlaveDisabled                 = 1 << 24,
    Reserved8                           = 1 << 25,
    Reserved9                           = 1 << 26,
    Reserved10                          = 1 << 27,
    Reserved11                          = 1 << 28,
    FailedToStartMotor                  = 1 << 29,
    Reserved12                          = 1 << 30,
    /// <summary>
    /// The 1u is needed because 1 &lt;&lt; 31 is a negative int constant, which a uint-based enum
    /// member cannot take.
    /// </summary>
    Reserved13                          = 1u << 31
  }
}
