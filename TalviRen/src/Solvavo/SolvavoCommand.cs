namespace TalviRen.Solvavo
{
	/// <summary>
	/// Values go onto the wire as single bytes; a value outside the enum is printed as hex by
	/// SolvavoPacket.ToString.
	/// </summary>
	public enum SolvavoAddress
	{
		HandController = 13,
		HandControllerV2 = 15, 
		FocusAndTemp = 18,
		RotatorAndFan = 19,
		Computer = 32,
		DeltaT = 50,
	}

	/// <summary>
	/// Each value is the command byte that follows the two address bytes in a frame.
	/// </summary>
	public enum SolvavoCommand
	{
		// Motor commands
		MTR_GET_POS = 1, // Present
		MTR_OFFSET_CNT = 4, // Present
		MTR_PTRACK = 6, // Present
		MTR_NTRACK = 7, // Present
		MTR_GOTO_OVER = 19, // Absent
		MTR_GOTO_POS2 = 23, // Absent
		MTR_SLEWLIMITMIN = 26, // Present
		MTR_SLEWLIMITMAX = 27, // Present
		MTR_SLEWLIMITGETMIN = 28, // Present
		MTR_SLEWLIMITGETMAX = 29, // Present
		MTR_PMSLEW_RATE = 36, // Present
		MTR_NMSLEW_RATE = 37, // Present

		// Fans/Temps
		TEMP_GET = 38,
		FANS_SET = 39,
		FANS_GET = 40,
		GET_TEMP_SENSOR_ROM = 41,
		GET_TEMP_SENSOR_SCRATCHPAD = 42,
		GET_NUM_TEMP_SENSORS = 43,
		GET_TEMP_SENSOR_ADDRESS = 46,
		SET_TEMP_SENSOR_ADDRESS = 47,

		MTR_GET_CALIBRATION_STATE = 48,
		MTR_SET_CALIBRATION_STATE = 49,

		// Other Commands
		CMD_FORCE_RESET = 128, // Absent
		PROGRAMMER_ENABLE = 129,

		// Dew heaters
		COH_NUMHEATERS = 176, // Present
		COH_ON_MANUAL = 177, // Present
		COH_ON_ABSOLUTE = 178, // Present
		COH_ON_RELATIVE = 179, // Present
		COH_OFF = 180, // Present
		COH_REPORT = 181, // Present
		COH_TSASSOCIATE = 182, // Present
		COH_DETECTPOWER = 183, // Present
		COH_POWERLOSSACTION = 184, // Present
		COH_RESCAN = 191, // Present

		MTR_GET_STOP_DETECT = 238, // Absent
		MTR_STOP_DETECT = 239, // Absent

		MTR_GET_APPROACH_DIRECTION = 252,
		MTR_APPROACH_DIRECTION = 253,

		GET_VERSION = 254,
	}

	public enum HeaterState
	{
		Off = 0x00,
		On = 0x01,
		UserOn = 0x02
	};

	public enum HeaterMode
	{
		Manual = 0x01,
		Relative = 0x02,
		Absolute = 0x03,
		Override = 0x04
	};

	/// <summary>
	/// Error codes start at 0x80, so they do not overlap the HeaterState or HeaterMode values.
	/// </summary>
	public enum HeaterError
	{
		None = 0x80,
		UserModeActive = 0x81,
		InvalidHeater = 0x82,
		SetPointRange = 0x83,
		PwmPeriod = 0x84,
		PwmDutyCycle = 0x85
	};
}
