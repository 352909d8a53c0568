/*
 * Declares the value types and enums used to pass requests and results to and from an SBIG camera
 * driver through platform invoke. None of the structs has a StructLayout attribute, so C# gives
 * them sequential layout and the native side reads the fields in declaration order. Reordering,
 * adding or retyping a field changes the byte layout the driver reads or writes. Fixed-size
 * strings and arrays are placed inline through MarshalAs attributes, so each struct has a constant
 * size. Most enums are backed by ushort so they take two bytes inside these structs.
 */
using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
	public struct GetCCDInfoResults0
	{
		public ushort firmwareVersion;
		public CameraType cameraType;
		/// <summary>
		/// ByValTStr with SizeConst 64 places a 64-character buffer inside the struct; a longer
		/// name is cut off, and one slot goes to the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string name;
		public ushort readoutModes;
		/// <summary>
		/// The 20 ReadoutInfo records sit inline one after another rather than behind a pointer, so
		/// this struct's size includes twenty times the size of ReadoutInfo.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray,SizeConst = 20, ArraySubType = UnmanagedType.Struct)]
		public ReadoutInfo[] readoutInfo;
	}

	public struct GetCCDInfoResults3
	{
		public ushort adSize;
		public ushort filterType;
	}

	public struct GetCCDInfoResults4
	{
		public ushort capabilitiesBits;
		public ushort dumpExtra;
	}

	public struct GetCCDInfoResults6
	{
		/// <summary>
		/// These three fields are 32 bits wide, unlike the ushort fields in the other
		/// GetCCDInfoResults structs.
		/// </summary>
		public uint cameraBits;
		public uint ccdBits;
		public uint extraBits;
	}
	public struct GetDriverInfoParams
	{
		public ushort request;
	}
	public struct GetDriverInfoResults0
	{
		public ushort version;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
		public string name;
		public ushort maxRequest;
	}

	/// <summary>
	/// The ushort backing makes imagingABG a two-byte field inside GetCCDInfoResults2.
	/// </summary>
	public enum ImagingAbg : ushort
	{
		ABG_NOT_PRESENT = 0,
		ABG_PRESENT = 1
	}

	public enum LedState : ushort
	{
		LED_OFF = 0,
		LED_ON = 1,
		LED_BLINK_LOW = 2,
		LED_BLINK_HIGH = 3,
	}

	/// <summary>
	/// Both enums here are backed by ushort, so this struct is three consecutive two-byte fields.
	/// </summary>
	public struct MiscellaneousControlParams
	{
		public ushort fanEnable;
		public SbigShutterCommand shutterCommand;
		public LedState ledState;
	}

	/*************************** Query Command Status *****************************/
	public struct QueryCommandStatusParams
	{
		/// <summary>
		/// Typed as SbigCommand, so it marshals as a two-byte command code.
		/// </summary>
		public SbigCommand command;
	}
	 
	 
	public struct QueryCommandStatusResults
	{
		public ushort status;
	}
	 /************************** Query USB ***************************/
	 public struct OpenDeviceParams
	 {
		  public DeviceType deviceType;
		  public ushort lptBaseAddress;
		  public uint ipAddress;
	 }
	 
	 public struct QueryUsbInfo
	 {
		  public ushort cameraFound;
		  public CameraType cameraType;
		  [MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
		  public string name;
		  /// <summary>
		  /// Ten-character inline buffer, so at most nine serial characters survive next to the
		  /// terminator.
		  /// </summary>
		  [MarshalAs(UnmanagedType.ByValTStr, SizeConst=10)]
		  public string serialNumber;
	 }

	public struct QueryUsbResults
	{
		public ushort camerasFound;
		/// <summary>
		/// Four QueryUsbInfo records are stored inline, each with 74 characters of inline string,
		/// so this array makes up most of the struct's size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
		public QueryUsbInfo[] usbInfo;
	}

	public struct GetCCDInfoResults2
	{
		public ushort badColumns;
		/// <summary>
		/// Four ushort values are stored inline; with no ArraySubType given, each element marshals
		/// as its managed ushort type.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public ushort[] columns;
		public ImagingAbg imagingABG;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
		public string serialNumber;
	}

	/************************** Query Exposure ***************************/
	public enum SbigExposureStatus
	{
		/// <summary>
		/// These values follow declaration order, from Idle as 0 to Complete as 3, and unlike the
		/// other enums here they keep the default int backing.
		/// </summary>
		Idle,
		Unknown,
		Exposing,
		Complete
	}

	/// <summary>
	/// Holds one exposure status for each of two CCDs, plus a flag for waiting on a trigger.
	/// </summary>
	public struct SbigExposureStatusResult
	{
		public SbigExposureStatus ImagingCcd;
		public SbigExposureStatus TrackingCcd;
		public bool IsWaitingForTrigger;
	}
	 
	/*********************** Readout Line *****************************************/
	 public enum ReadoutBinningMode : ushort
	 {
		  /// <summary>
		  /// Modes are numbered explicitly from 0 to 10 with no gaps.
		  /// </summary>
		  RM_1X1                 = 0,
		  RM_2X2                 = 1,
		  RM_3X3                 = 2,
		  RM_NX1				 = 3,
		  RM_NX2				 = 4,
		  RM_NX3				 = 5,
		  RM_1X1_VOFFCHIP		 = 6,
		  RM_2X2_VOFFCHIP		 = 7,
		  RM_3X3_VOFFCHIP		 = 8,
		  RM_9X9				 = 9,
		  RM_NXN				 = 10
	 }
	 
	 public struct ReadoutLineParams
	 {
		  public SbigCcdRequest ccd;
		  public ReadoutBinningMode readoutMode;
		  /// <summary>
		  /// Both are ushort, so the start and the length of a line can each reach at most 65535.
		  /// </summary>
		  public ushort pixelStart;
		  public ushort pixelLength;
	 }
	 
	/*********************** Start Readout **************************************/
	 
	 public struct StartReadoutParams
	 {
		  public SbigCcdRequest ccd;
		  public ReadoutBinningMode readoutMode;
		  /// <summary>
		  /// The four ushort fields that end the struct are top, left, height and width;
		  /// StartExposureParams2 ends with the same four fields.
		  /// </summary>
		  public ushort top;
          public ushort left;
          public ushort height;
          public ushort width;
	 }
	/************************** Readout Info **************************/
	public struct ReadoutInfo
	{
		public ReadoutBinningMode mode;
		public ushort width;
		public ushort height;
		public ushort gain;
		/// <summary>
		/// These two 32-bit fields come after four two-byte fields, which total eight bytes, so
		/// they fall on a 4-byte boundary without padding.
		/// </summary>
		public uint pixel_width;
		public uint pixel_height;
	}
	 public enum SbigCcdRequest : ushort
	 {
		  /// <summary>
		  /// Values 0, 1 and 2 pick which CCD a request applies to.
		  /// </summary>
		  CCD_IMAGING			= 0,
		  CCD_TRACKING			= 1,
		  CCD_EXT_TRACKING		= 2
	 }
	 
	public enum SbigCommand : ushort
	{
		  CC_NULL							= 0,
		  CC_START_EXPOSURE					= 1,
		  CC_END_EXPOSURE					= 2,
		  CC_READOUT_LINE					= 3,
		  CC_DUMP_LINES						= 4,
		  CC_SET_TEMPERATURE_REGULATION		= 5,
		  CC_QUERY_TEMPERATURE_STATUS		= 6,
		  CC_ACTIVATE_RELAY					= 7,
		  CC_PULSE_OUT						= 8,
		  CC_ESTABLISH_LINK					= 9,
		  CC_GET_DRIVER_INFO				= 10,
		  CC_GET_CCD_INFO					= 11,
		  CC_QUERY_COMMAND_STATUS			= 12,
		  CC_MISCELLANEOUS_CONTROL			= 13,
		  CC_READ_SUBTRACT_LINE				= 14,
		  CC_UPDATE_CLOCK					= 15,
		  CC_READ_OFFSET					= 16,
		  CC_OPEN_DRIVER					= 17,
		  CC_CLOSE_DRIVER					= 18,
		  CC_TX_SERIAL_BYTES				= 19,
		  CC_GET_SERIAL_STATUS				= 20,
		  CC_AO_TIP_TILT					= 21,
		  CC_AO_SET_FOCUS					= 22,
		  CC_AO_DELAY						= 23,
		  CC_GET_TURBO_STATUS				= 24,
		  CC_END_READOUT					= 25,
		  CC_GET_US_TIMER					= 26,
		  CC_OPEN_DEVICE					= 27,
		  CC_CLOSE_DEVICE					= 28,
		  CC_SET_IRQL						= 29,
		  CC_GET_IRQL						= 30,
		  CC_GET_LINE						= 31,
		  CC_GET_LINK_STATUS				= 32,
		  CC_GET_DRIVER_HANDLE				= 33,
		  CC_SET_DRIVER_HANDLE				= 34,
		  CC_START_READOUT					= 35,
		  CC_GET_ERROR_STRING				= 36,
		  CC_SET_DRIVER_CONTROL				= 37,
		  CC_GET_DRIVER_CONTROL				= 38,
		  CC_USB_AD_CONTROL					= 39,
		  CC_QUERY_USB						= 40,
		  CC_GET_PENTIUM_CYCLE_COUNT		= 41,
		  CC_RW_USB_I2C						= 42,
		  CC_CFW							= 43,
		  CC_BIT_IO							= 44,
		  CC_USER_EEPROM					= 45,
		  CC_AO_CENTER						= 46,
		  CC_BTDI_SETUP						= 47,
		  CC_MOTOR_FOCUS					= 48,
		  CC_QUERY_ETHERNET					= 49,
		  CC_START_EXPOSURE2				= 50,
		  CC_SET_TEMPERATURE_REGULATION2	= 51,
		  CC_READ_OFFSET2					= 52,
		  CC_DIFF_GUIDER					= 53,
		  CC_COLUMN_EEPROM					= 54,
		  CC_CUSTOMER_OPTIONS				= 55,
		  CC_DEBUG_LOG						= 56,
		  /// <summary>
		  /// Codes run from 0 to 56 without gaps and then resume at 90. Casting a number from 57 to
		  /// 89 to SbigCommand still succeeds, but ToString gives back the bare number.
		  /// </summary>
		  CC_SEND_BLOCK						= 90,
		  CC_SEND_BYTE						= 91,
		  CC_GET_BYTE						= 92,
		  CC_SEND_AD						= 93,
		  CC_GET_AD							= 94,
		  CC_CLOCK_AD						= 95,
		  CC_SYSTEM_TEST					= 96,
		  CC_GET_DRIVER_OPTIONS				= 97,
		  CC_SET_DRIVER_OPTIONS				= 98,
		  CC_FIRMWARE						= 99,
		  CC_BULK_IO						= 100,
		  CC_LAST_COMMAND					= 101,
	}
	 
	public enum SbigResult : ushort
	{
		  /// <summary>
		  /// Result codes run from 0 to 39 with no gaps, so any value above 39 has no name in this
		  /// enum.
		  /// </summary>
		  CE_NO_ERROR						= 0,
		  CE_CAMERA_NOT_FOUND				= 1,
		  CE_EXPOSURE_IN_PROGRESS			= 2,
		  CE_NO_EXPOSURE_IN_PROGRESS		= 3,
		  CE_UNKNOWN_COMMAND				= 4,
		  CE_BAD_CAMERA_COMMAND				= 5,
		  CE_BAD_PARAMETER					= 6,
		  CE_TX_TIMEOUT						= 7,
		  CE_RX_TIMEOUT						= 8,
		  CE_NAK_RECEIVED					= 9,
		  CE_CAN_RECEIVED					= 10,
		  CE_UNKNOWN_RESPONSE				= 11,
		  CE_BAD_LENGTH						= 12,
		  CE_AD_TIMEOUT						= 13,
		  CE_KBD_ESC						= 14,
		  CE_CHECKSUM_ERROR					= 15,
		  CE_EEPROM_ERROR					= 16,
		  CE_SHUTTER_ERROR					= 17,
		  CE_UNKNOWN_CAMERA					= 18,
		  CE_DRIVER_NOT_FOUND				= 19,
		  CE_DRIVER_NOT_OPEN				= 20,
		  CE_DRIVER_NOT_CLOSED				= 21,
		  CE_SHARE_ERROR					= 22,
		  CE_TCE_NOT_FOUND					= 23,
		  CE_AO_ERROR						= 24,
		  CE_ECP_ERROR						= 25,
		  CE_MEMORY_ERROR					= 26,
		  CE_DEVICE_NOT_FOUND				= 27,
		  CE_DEVICE_NOT_OPEN				= 28,
		  CE_DEVICE_NOT_CLOSED				= 29,
		  CE_DEVICE_NOT_IMPLEMENTED			= 30,
		  CE_DEVICE_DISABLED				= 31,
		  CE_OS_ERROR						= 32,
		  CE_SOCK_ERROR						= 33,
		  CE_SERVER_NOT_FOUND				= 34,
		  CE_CFW_ERROR						= 35,
		  CE_MF_ERROR						= 36,
		  CE_FIRMWARE_ERROR					= 37,
		  CE_DIFF_GUIDER_ERROR 				= 38,
		  CE_NEXT_ERROR						= 39,
	}
	 
	public enum SbigShutterCommand : ushort
	{
		  /// <summary>
		  /// Shutter commands are numbered from 0 to 5 in order.
		  /// </summary>
		  SC_LEAVE_SHUTTER			= 0,
		  SC_OPEN_SHUTTER			= 1,
		  SC_CLOSE_SHUTTER			= 2,
		  SC_INITIALIZE_SHUTTER		= 3,
		  SC_OPEN_EXT_SHUTTER		= 4,
		  SC_CLOSE_EXT_SHUTTER		= 5,
	}
	 
	 public struct StartExposureParams2
	 {
		  public SbigCcdRequest ccd;
		  /// <summary>
		  /// This is the only 32-bit field. Under sequential layout it is aligned to 4 bytes, so
		  /// two bytes of padding follow the two-byte ccd field and exposureTime starts at byte
		  /// offset 4.
		  /// </summary>
		  public uint exposureTime;
		  public AbgState7 abgState;
		  public SbigShutterCommand openShutter;
		  public ReadoutBinningMode readoutMode;
		  public ushort top;
          public ushort left;
          public ushort height;
          public ushort width;
	 }
	 
}
