namespace TalviRen.Hardware.Solvavo
{
  // commands supported by the temperature sensor subsystem
  public enum WelteRiaTemperatureCommand
  {
    /// <summary>
    /// Values match the same-named SolvavoCommand codes, so the order here is not numeric.
    /// </summary>
    COH_RESCAN                  = 191,
    GET_NUM_TEMP_SENSORS        = 43,
    GET_TEMP_SENSOR_ROM         = 41,
    GET_TEMP_SENSOR_SCRATCHPAD  = 42,
    TEMP_GET                    = 38,
    /// <summary>
    /// Shares code 45 with MTR_SETSTOPTHRESHOLD in SolvavoCommand.
    /// </summary>
    TS_POLLING                  = 45,
    GET_TEMP_SENSOR_ADDRESS     = 46,
    SET_TEMP_SENSOR_ADDRESS     = 47
  }
}
