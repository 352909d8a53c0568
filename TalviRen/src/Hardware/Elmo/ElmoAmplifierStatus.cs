/*
 * Amplifier fault codes; 3, 5, 7 and 11 reappear in ElmoDriveFaultBitmask shifted left by 12.
 */
namespace TalviRen.Hardware.Elmo
{
  // amplifier fault states
  public enum ElmoAmplifierStatus
  {
    OK                   = 0,
    Undervoltage         = 3,
    Overvoltage          = 5,
    SafetyState          = 7,
    ShortCircuit         = 11,
    Overtemperature      = 13
  }
}
