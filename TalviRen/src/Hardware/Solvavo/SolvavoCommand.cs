/*
 * Command codes of the SOLVAVO protocol, grouped by role: generic and programmer codes 128 to 132,
 * motor codes mostly 1 to 73 plus a few near 240, heater codes 176 to 191, and configuration codes
 * 224 to 254. Codes are unique within this enum but appear again in other enums.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Enumerates SOLVAVO protocol commands
  public enum SolvavoCommand
  {
    // SOLVAVO generic commands

    CMD_FORCE_RESET       = 128,

    // programmer commands

    PROGRAMMER_ENABLE     = 129,
    /// <summary>
    /// Programmer codes 129 to 132 follow CMD_FORCE_RESET at 128; 129 is also FLM_PROGRAMMER_ENABLE
    /// in ShutterMainCommand.
    /// </summary>
    PROGRAMMER_SOP        = 130,
    PROGRAMMER_DATA       = 131,
    PROGRAMMER_DISABLE    = 132,

    // Telescope motor commands

    MTR_GET_POS           = 1,
    /// <summary>
    /// Motor codes skip 3, 8 to 10, 15 and 20, which are unassigned in this enum.
    /// </summary>
    MTR_GOTO              = 2,
    MTR_OFFSET_CNT        = 4,
    MTR_GET_MODEL         = 5,
    MTR_PTRACK            = 6,
    MTR_NTRACK            = 7,
    MTR_MVSWITCH          = 11,
    MTR_PECTRAIN          = 12,
    MTR_PECPLAY           = 13,
    MTR_PECBIN            = 14,
    MTR_BACKLASH_POS      = 16,
    MTR_BACKLASH_NEG      = 17,
    MTR_MVSWITCH_OVER     = 18,
    MTR_GOTO_OVER         = 19,
    MTR_TPEC_OVER         = 21,
    MTR_CANCEL_TPEC       = 22,
    MTR_GOTO_POS2         = 23,
    MTR_INDEX_FOUND       = 24,
    MTR_INDEX             = 25,
    MTR_SLEWLIMITMIN      = 26,
    MTR_SLEWLIMITMAX      = 27,
    MTR_SLEWLIMITGETMIN   = 28,
    MTR_SLEWLIMITGETMAX   = 29,
    /// <summary>
    /// The custom rate 9 set, get, enable-set and enable-get commands take the consecutive codes 32
    /// to 35.
    /// </summary>
    SET_CUSTOM_RATE9      = 32,
    GET_CUSTOM_RATE9      = 33,
    SET_CUSTOM_RATE9_ENABLED = 34,
    GET_CUSTOM_RATE9_ENABLED = 35,
    MTR_PMSLEW_RATE       = 36,
    MTR_NMSLEW_RATE       = 37,
    /// <summary>
    /// Temperature and fan codes 38 to 47 share numbers with WelteRiaTemperatureCommand; keep both
    /// enums in step.
    /// </summary>
    TEMP_GET              = 38,
    FANS_SET              = 39,
    FANS_GET              = 40,
    GET_TEMP_SENSOR_ROM   = 41,
    GET_TEMP_SENSOR_SCRATCHPAD = 42,
    GET_NUM_TEMP_SENSORS  = 43,
    /// <summary>
    /// Code 44 reads the status bits that GotoStatus enumerates.
    /// </summary>
    MTR_GETMEI            = 44,
    /// <summary>
    /// Shares code 45 with TS_POLLING in WelteRiaTemperatureCommand; the meaning depends on the
    /// receiving device.
    /// </summary>
    MTR_SETSTOPTHRESHOLD  = 45,
    GET_TEMP_SENSOR_ADDRESS = 46,
    SET_TEMP_SENSOR_ADDRESS = 47,
    MTR_EEPROM_READ       = 48,
    MTR_EEPROM_WRITE      = 49,
    MTR_CORDWRAP_ON       = 56,
    MTR_CORDWRAP_OFF      = 57,
    MTR_CORDWRAP_SET      = 58,
    MTR_CORDWRAP_SETTING  = 59,
    MTR_CORDWRAP_POSITION = 60,
    MTR_READ_POSBACKLASH  = 64,
    MTR_READ_NEGBACKLASH  = 65,
    /// <summary>
    /// Approach settings use 66 and 67 to set the fast and slow values, then 68 and 69 to read them
    /// back.
    /// </summary>
    MTR_SET_FAST_APPROACH    = 66,
    MTR_SET_SLOW_APPROACH    = 67,
    MTR_GET_FAST_APPROACH    = 68,
    MTR_GET_SLOW_APPROACH    = 69,
    MTR_SET_AUTOGUIDE_RATE   = 70,
    MTR_GET_AUTOGUIDE_RATE   = 71,
    MTR_SET_SWITCH_CALIBRATION = 72,
    MTR_GET_SWITCH_CALIBRATION = 73,
    /// <summary>
    /// Stop detect and approach direction sit at 238 and 239 and at 252 and 253, away from the
    /// other motor codes; each getter is one below its setter.
    /// </summary>
    MTR_GET_STOP_DETECT   = 238,
    MTR_STOP_DETECT       = 239,
    MTR_GET_APPROACH_DIRECTION = 252,
    MTR_APPROACH_DIRECTION = 253,

    // 12V heater/fan commands

    COH_NUMHEATERS        = 176,
    COH_ON_MANUAL         = 177,
    COH_ON_ABSOLUTE       = 178,
    COH_ON_RELATIVE       = 179,
    COH_OFF               = 180,
    COH_REPORT            = 181,
    COH_TSASSOCIATE       = 182,
    COH_DETECTPOWER       = 183,
    COH_POWERLOSSACTION   = 184,
    /// <summary>
    /// Same code as COH_RESCAN in WelteRiaTemperatureCommand.
    /// </summary>
    COH_RESCAN            = 191,

    // Auxiliary command interpreter configuration commands

    CMD_NETSTATIC         = 224,
    CMD_NETMODE           = 225,
    CMD_NETPORT           = 226,
    CMD_MACADDR           = 227,
    CMD_IPADDR            = 228,
    /// <summary>
    /// 233 and 254 match FLM_RESTOREDFLTS and FLM_GET_VERSION in ShutterMainCommand, and 254 is
    /// also GET_VERSION in WelteRiaAxisCommand.
    /// </summary>
    CMD_RESTOREDFLTS      = 233,
    CMD_EXITAUXMODE       = 240,
    CMD_DEVSERNO          = 241,
    CMD_DEVHWREV          = 242,
    CMD_DEVMACADDR        = 243,
    CMD_DEVLOCK           = 244,
    GET_VERSION           = 254
  }
}
