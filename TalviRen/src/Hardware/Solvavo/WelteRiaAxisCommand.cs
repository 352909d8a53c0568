namespace TalviRen.Hardware.Solvavo
{
  // Enumerates commands on devices accepting the ZENMEFEN Bus axis command set
  public enum WelteRiaAxisCommand
  {
    /// <summary>
    /// Codes 1 to 11 are contiguous; 250 and 254 are outside that run.
    /// </summary>
    GET_VALUES      = 1,
    SET_VALUE       = 2,
    STOP            = 3,
    GOTO_POS        = 4,
    SET_ENCODER     = 5,
    ENABLE_MOTOR    = 6,
    DISABLE_MOTOR   = 7,
    MOVE_SWITCH     = 8,
    GET_SWITCH      = 9,
    GET_ADC         = 10,
    CURRENT_LIMIT   = 11,
    /// <summary>
    /// 254 matches the version code of the other command sets.
    /// </summary>
    CMD_EEPROM      = 250,
    GET_VERSION     = 254
  }
}
