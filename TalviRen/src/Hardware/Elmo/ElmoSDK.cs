/*
 * Turns numeric error codes and fault bitmasks reported by an Elmo drive into exceptions and
 * readable text. ElmoErrorCodes builds a code-to-description table on the first GetDescription
 * call, and the ElmoException constructor that takes only a code uses that table for its message
 * while keeping the code. ElmoDriveFault splits a fault bitmask two ways: it tests single bits
 * against CombinableFaults, and it compares the upper nibble selected by
 * MutuallyExclusiveFaultMask as a whole against MutuallyExclusiveFaults. GetDescriptions runs
 * GetFaults and turns each matched value into a string.
 */
using System;

using NLog;
using TalviRen.Hardware;
namespace TalviRen.Hardware.Elmo
{
  /// <summary>
  /// Carries an optional drive error code alongside the message. ElmoErrorCode keeps its initial -1
  /// unless one of the constructors that take a code is used.
  /// </summary>
  [Serializable]
  public class ElmoException : Exception
  {
    /// <summary>
    /// -1 stands for no drive code. The description table starts at code 1, so -1 never matches a
    /// listed code.
    /// </summary>
    public int ElmoErrorCode = -1;

    /// <summary>
    /// Uses the base default message and leaves ElmoErrorCode at -1.
    /// </summary>
    public ElmoException() : base() { }

    /// <summary>
    /// The chained constructor runs first and looks up the message, and only then is ElmoErrorCode
    /// assigned. For example, 57 gives the message "Motor Must be Off (MO=0)" and ElmoErrorCode 57.
    /// An unlisted code such as 300 gives "Unknown error '300'" but still stores 300.
    /// </summary>
    public ElmoException(int elmoErrorCode)
      : this(ElmoErrorCodes.GetDescription(elmoErrorCode))
    {
      ElmoErrorCode = elmoErrorCode;
    }

    /// <summary>
    /// Message-only form, so ElmoErrorCode stays -1.
    /// </summary>
    public ElmoException(string message) : base(message) { }

    /// <summary>
    /// The caller supplies the message here and the description table is not consulted, so the text
    /// and the stored code need not agree.
    /// </summary>
    public ElmoException(string message, int elmoErrorCode)
      : base(message)
    {
      ElmoErrorCode = elmoErrorCode;
    }

    /// <summary>
    /// Wraps an inner exception, and ElmoErrorCode stays -1.
    /// </summary>
    public ElmoException(string message, Exception inner) : base(message, inner) { }

    /// <summary>
    /// Serialization constructor for the Serializable pattern. It only forwards to the base
    /// constructor.
    /// </summary>
    protected ElmoException(System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
  }

  /// <summary>
  /// Static lookup for the numeric error codes that the drive returns. The named constants serve
  /// callers for direct comparison and also act as keys in the description table, so a constant and
  /// its text cannot drift apart.
  /// </summary>
  public class ElmoErrorCodes
  {
    /// <summary>
    /// Motor-state codes given names so that callers can test for them without matching on
    /// description text.
    /// </summary>
    public const int MotorMustBeOff = 57;
    public const int MotorMustBeOn = 58;
    public const int ChecksumOfDataIncorrect = 142;
    /// <summary>
    /// An alias of 142, not a separate code. GetDescription(CrcNotValid) returns the same text as
    /// GetDescription(ChecksumOfDataIncorrect).
    /// </summary>
    public const int CrcNotValid = ChecksumOfDataIncorrect;

    /// <summary>
    /// Stays null until the first GetDescription call fills it, and after that it is only read.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, string> Descriptions;

    /// <summary>
    /// Always returns a string: the table text for a listed code, or a formatted fallback
    /// otherwise.
    /// </summary>
    public static string GetDescription(int errorCode)
    {
      // Lazy load, so the table is built once on first use and reused by every later call.
      if (Descriptions == null)
        LoadDescriptions();

      // A code missing from the table, such as 0 or anything above 255, gives the "Unknown error"
      // text instead of throwing.
      if (Descriptions.ContainsKey(errorCode))
        return Descriptions[errorCode];
      else
        return String.Format("Unknown error '{0}'", errorCode);
    }

    /// <summary>
    /// Keys must stay unique. The collection initializer calls Add for each pair, so a repeated key
    /// throws ArgumentException when the table is first built. This includes a second use of the
    /// same constant, such as adding CrcNotValid next to ChecksumOfDataIncorrect.
    /// </summary>
    private static void LoadDescriptions()
    {
      // NOTE: The error list here is taken form the SyreLio
      // Manual.

      Descriptions = new System.Collections.Generic.Dictionary<int, string> {
                    {1, "Don't Update"},
                    {	2,	"Bad Command"},
                    {	3,	"Bad Index"},
                    {	4,	"PAL Does not support this sensor"},
                    {	5,	"Has No Interpreter Meaning "},
                    {	6,	"Program is not running"},
                    {	7,	"Mode cannot be started - bad initialization data"},
                    {	8,	"Motion terminated, probably data underflow"},
                    {	9,	"CAN message HW buffer was overrun "},
                    {	10,	"Can not be used by PDO "},
                    {	11,	"Cannot write to flash memory"},
                    {	12,	"Command not available in this unit mode"},
                    {	13,	"Cannot reset communication - UART is busy"},
                    {	14,	"Cannot perform CAN NMT sevice"},
                    {	15,	"CAN Life time exceeded - motor shut down"},
                    {	16,	"Array '[ ]' is expected, or empty expression in array"},
                    {	17,	"Format of UL command is not valid - check the command definition"},
                    {	18,	"Empty Assign"},
                    {	19,	"Command syntax error"},
                    {	20,	"Bad Set Point sending order"},
                    {	21,	"Operand Out of Range"},
                    {	22,	"Zero Division"},
                    {	23,	"Command can not be assigned"},
                    {	24,	"Bad Operation"},
                    {	25,	"Command Not Valid While Moving"},
                    {	26,	"Profiler mode not supported in this unit mode (UM)"},
                    {	27,	"Bad  ECAM setting, refer to EE[6]"},
                    {	28,	"Out Of Limit Range"},
                    {	29,	"CAN set object return an abort when called from interpreter"},
                    {	30,	"No program to continue"},
                    {	31,	"Object does not exist or returned an error"},
                    {	32,	"Communication overrun, parity, noise, or framing error"},
                    {	33,	"Bad sensor setting, check CA[18], CA[19]"},
                    {	34,	"There is a conflict with another command"},
                    {	35,	"Max bus voltage (BV) or max current (MC) is not valid"},
                    {	36,	"Commutation method (CA[17]) or commutation table does not fit to sensor"},
                    {	37,	"Hall sensors are defined to the same place, check CA[4],CA[5] or CA[6]"},
                    {	38,	"PORT C mux is with conflict with other GO[] or cannot be assigned to the output"},
                    {	39,	"Motion start specified for the past"},
                    {	40,	"In Wizard Experiment!"},
                    {	41,	"Command is not supported by this product"},
                    {	42,	"Label was not detected in the User Progam"},
                    {	43,	"CAN state machine in fault(Obj 0x6041 in DS402)"},
                    {	44,	"Comma character - don't use as an error code"},
                    {	45,	"An Attempt to read a write only command"},
                    {	46,	"May Not Use Multicapture Homing Mode With Stop Event"},
                    {	47, "Program does not exist or not Compiled" },
                    { 48, "Motor could not start - fault reason in EE[5]" },
                    { 49, "Ecam must be disabled during init (RM=0)" },
                    { 50, "Stack Overflow" },
                    { 51, "Inhibit OR Abort inputs are active, Cannot start motor" },
                    { 52, "PVT Queue Full" },
                    { 53, "Only For Current" },
                    { 54, "Bad Data Base" },
                    { 55, "Bad Context" },
                    { 56, "The product grade does not support this command" },
                    {	MotorMustBeOff,	"Motor Must be Off (MO=0)"},
                    {	MotorMustBeOn,	"Servo (SO) must be on"},
                    {	59,	"Semicolon - don't use as an error code"},
                    {	60,	"Bad Unit Mode"},
                    {	61,	"Data Base Reset"},
                    {	62,	"Socket change not allowed while capture is enabled"},
                    {	63,	"Question mark character don't use as error code"},
                    {	64,	"Can not set the index of an active table"},
                    {	65,	"Disabled By SW"},
                    {	66,	"Amplifier Not Ready"},
                    {	67,	"Recorder Is Busy or data is uploaded"},
                    {	68,	"Required profiler mode is not supported"},
                    {	69,	"Recorder Usage Error"},
                    {	70,	"Recorder data Invalid"},
                    {	71,	"Homing is busy"},
                    {	72,	"Modulo range must be even"},
                    {	73,	"Socket Profiler must be stopped before setting its position"},
                    {	74,	"Bad profile database see EE[2] or 0x2081 for the failed object number"},
                    {	75,	"DL is in progress"},
                    {	76,	"Error mapping is not allowed while Homing is in progress (HM[1]/HF[1])"},
                    {	77,	"Buffer Too Large"},
                    {	78,	"Out of Program Range"},
                    {	79,	"Sensor setting error, possible conflict with other socket settings"},
                    {	80,	"In DC mode and no speed sensor, need to disable the dynamic brake"},
                    {	81,	"Download failed see specific error in EE[3]"},
                    {	82,	"Program Is Running"},
                    {	83,	"Command is not permitted in a program"},
                    {	84,	"The System Is Not In Point To Point Mode"},
                    {	85,	"STO is not active OR During STO Diagnostic"},
                    {	86,	"PVT table is soon going to underflow"},
                    {	87,	"Hall sensed with illegal value, may be not connected"},
                    {	88,	"Reserved 88"},
                    {	89,	"Reserved 89"},
                    {	90,	"CAN state machine not ready(Obj 0x6041 in DS402)"},
                    {	91,	"Bad PVT Head Pointer"},
                    {	92,	"PDO not configured"},
                    {	93,	"There is a wrong initiation value for this command"},
                    {	94,	"Not allowed while Error mapping (PC[1]) is in progress"},
                    {	95,	"ER[3] Too large for modulo setting applied"},
                    {	96,	"User program time out"},
                    {	97,	"RS232 receive buffer overflow"},
                    {	98,	"Current offsets are beyond the allowed limit"},
                    {	99,	"The sensor does not support this command"},
                    {	100,	"The requested PWM multiplication value is not supported"},
                    {	101,	"Absolute encoder setting problem"},
                    {	102,	"Output Compare (OC[1] / OC[21]) or Emulation (EA[1]) are busy"},
                    {	103,	"Output Compare Sensor Is Not QUAD Enc"},
                    {	104,	"Output Compare Table Length OR Data"},
                    {	105,	"Speed loop KP out of range"},
                    {	106,	"Position loop KP out of range"},
                    {	107,	"Encoder emulation parameters do not match - refer to EE[7]"},
                    {	108,	"Encoder emulation (EA[1]) is already in progress"},
                    {	109,	"unused"},
                    {	110,	"Number exceeds the integer range"},
                    {	111,	"KV vector is invalid"},
                    {	112,	"KV defines scheduled block but scheduling is off"},
                    {	113,	"Exp task queue is full"},
                    {	114,	"Exp task queue is empty"},
                    {	115,	"Exp output queue is full"},
                    {	116,	"Exp output queue is empty"},
                    {	117,	"Bad KV setting for sensor filter"},
                    {	118,	"Bad KV setting"},
                    {	119,	"Analog Sensor filter out of range"},
                    {	120,	"Analog Sensor filter may contain 0 or 2 blocks"},
                    {	121,	"Please wait until Analog Sensor initialized"},
                    {	122,	"Motion mode is not supported or with initialization conflict"},
                    {	123,	"Profiler queue is full"},
                    {	124,	"unused"},
                    {	125,	"Personality not loaded" },
                    { 126, "User Program failed - variable out of program size" },
                    { 127, "Modulo range must be positive" },
                    { 128, "Bad variable index in database - internal compiler error" },
                    { 129, "Variable is not an array" },
                    { 130, "Variable name does not exist" },
                    { 131, "Cannot record local variable" },
                    { 132, "Variable is an array" },
                    { 133, "Number of function input arguments is not as expected" },
                    { 134, "Cannot run local label/function with xq command" },
                    { 135, "Frequency identification failed" },
                    { 136, "A float value is not a number" },
                    { 137, "Program already compiled" },
                    { 138, "Position Interpolation buffer underflow" },
                    { 139, "The number of break points exceeds maximal number" },
                    { 140, "An attempt to set/clear break point at the not relevant line" },
                    { 141, "Boot Identity parameters section is not clear" },
                    {	ChecksumOfDataIncorrect,	"Checksum of data is not correct"},
                    {	143,	"Missing boot identity parameters"},
                    {	144,	"Numeric Stack underflow"},
                    {	145,	"Numeric stack overflow"},
                    {	146,	"Expression stack overflow"},
                    {	147,	"Executable command within math expression"},
                    {	148,	"Nothing in the expression"},
                    {	149,	"Unexpected sentence termination"},
                    {	150,	"Sentence terminator not found"},
                    {	151,	"Parantheses mismatch"},
                    {	152,	"Bad operand type"},
                    {	153,	"Overflow in a numeric operator"},
                    {	154,	"Address is out of data memory segment"},
                    {	155,	"Beyond stack range"},
                    {	156,	"Bad opcode"},
                    {	157,	"No Available program stack"},
                    {	158,	"Out of flash memory range"},
                    {	159,	"Flash verify error"},
                    {	160,	"Program Aborted by another thread"},
                    {	161,	"Program is not halted"},
                    {	162,	"Badly formatted number"},
                    {	163,	"Not enough space in program data segment"},
                    {	164,	"EC command (not an error)"},
                    {	165,	"An attempt to access flash while busy"},
                    {	166,	"The resulted user unit position is out of modulo range (XM[] or YM[])"},
                    {	167,	"Infinite loop in for loop - zero step"},
                    {	168,	"Speed too large to start motor"},
                    {	169,	"Time out using peripheral.(overflow or busy)"},
                    {	170,	"Cannot erase sector in flash memory"},
                    {	171,	"Cannot read from flash memory"},
                    {	172,	"Cannot write to flash memory"},
                    {	173,	"Executable area of program is too large"},
                    {	174,	"Program has not been loaded"},
                    {	175,	"Cannot write program checksum - clear program (CP)"},
                    {	176,	"User code,variables and functions are too large"},
                    {	177,	"Capture/Compare conversion error in analog encoder. Require known quad location"},
                    {	178,	"CAN bus off"},
                    {	179,	"Consumer HB event"},
                    {	180,	"DF is not supported in this communication type"},
                    {	181,	"Writing to Flash program area, faild"},
                    {	182,	"PAL Burn Is In Process or no PAL is burnt or Incompatible PAL version"},
                    {	183,	"PAL Burn (PB Command) Is Disabled"},
                    {	184,	"Capture option already used by other operation"},
                    {	185,	"This element may be modified only when interpolation is not active"},
                    {	186,	"Interpolation queue is full"},
                    {	187,	"Incorrect Interpolation sub-mode"},
                    {	188,	"Gantry slave disable"},
                    {	189,	"CAN message was lost, SW buffer overflow"},
                    {	190,	"Profile Acceleration is out of range"},
                    {	191,	"Motor over temperature"},
                    {	192,	"Reserved"},
                    {	193,	"Reserved"},
                    {	194,	"Reserved"},
                    {	195,	"Reserved"},
                    {	196,	"Reserved"},
                    {	197,	"Reserved"},
                    {	198,	"Reserved"},
                    {	199,	"Reserved"},
                    {   200, "Main feedback error. Refer to EE[1]" },
                    {   201, "Commutation sequence failed" },
                    {   202, "Encoder-Hall sensor mismatch. Refer to XP[7]" },
                    {   203, "Current limit was exceeded" },
                    {   204, "External inhibit input detected" },
                    {   205, "AC fail: Loss of phase" },
                    {   206, "Digital halls run too fast or disconnected " },
                    {   207, "Speed error limit exceeded. Refer to ER[2]" },
                    {   208, "Position limit error exceeded. Refer to ER[3]" },
                    {   209, "Cannot start motor . Bad data base. Refer to CD" },
                    {   210, "Bad ECAM table" },
                    {   211, "Reserved" },
                    {   212, "Reserved" },
                    {   213, "Reserved" },
                    {   214, "Reserved" },
                    {   215, "Reserved" },
                    {   216, "Cannot find zero position without digital halls" },
                    {   217, "Over speed. Refer to HL[2]" },
                    {   218, "Reserved" },
                    {   219, "Reserved" },
                    {   220, "Reserved" },
                    {   221, "Motor stack" },
                    {   222, "Out of position limits. Refer to HL[3], LL[3]" },
                    {   223, "Numerical overflow" },
                    {   224, "Gantry slave is not enabled" },
                    {   225, "Reserved" },
                    {   226, "Reserved" },
                    {   227, "Reserved" },
                    {   228, "Reserved" },
                    {   229, "Cannot start motor because of internal problem" },
                    {   230, "Reserved" },
                    {   231, "Reserved" },
                    {   232, "Reserved" },
                    {   233, "Undervoltage protection" },
                    {   234, "Reserved" },
                    {   235, "Overvoltage protection" },
                    {   236, "Reserved" },
                    {   237, "Safety switch" },
                    {   238, "Reserved" },
                    {   239, "Feedback in error state or not initialized" },
                    {   240, "Reserved" },
                    {   241, "Short protection" },
                    {   242, "Reserved" },
                    {   243, "Over temperature protection" },
                    {   244, "Reserved" },
                    {   245, "Additional inhibit input" },
                    {   246, "None" },
                    {   247, "None" },
                    {   248, "None" },
                    {   249, "None" },
                    {   250, "None" },
                    {   251, "None" },
                    {   252, "None" },
                    {   253, "None" },
                    {   254, "None" },
                    {   255, "None" }

                 };
    }

  }

  // NOTE: although this class, ElmoDriveFault, is in the Elmo SDK namespace, it is not a 
  // direct wrapper of one of the Elmo functions. 
  // 
  // It instead provides a representation of the bitmask returned by an
  // Elmo SDK function in a useable form.
  // 
  /// <summary>
  ///  NOTE: meaning of some faults is implied rather than explicit in the Elmo
  ///  manual. They are drawn from the numbering and jumping from 0x1000 to
  ///  0x2000 bit values.
  /// </summary>
  public class ElmoDriveFault
  {
    /// <summary>
    /// Some faults are mutually exclusive. Because they have a unique
    /// value in the bitmask returned by the Elmo SDK, the function
    /// below can map for the class an int bitmask returned by the 
    /// SDK to a list of active faults, for display or other use.
    /// </summary>
    /// <param name="faultCode"></param>
    /// <returns></returns>
    public static ElmoDriveFaultBitmask[] GetFaults(uint faultCode)
    {
      // The results come in a fixed order: first the matching combinable faults in
      // CombinableFaults order, then any exclusive faults whose value equals the masked code.
      System.Collections.Generic.List<ElmoDriveFaultBitmask> list =
        new System.Collections.Generic.List<ElmoDriveFaultBitmask>();

      // For normal, combinable faults has its index equal to its one-hot binary number
      foreach (var item in CombinableFaults)
      {
        // Any shared bit counts as a match. With faultCode 0x0005, every item whose value has bit
        // 0x0001 or bit 0x0004 is added. A faultCode of zero adds nothing here.
        if ((faultCode & (uint)item) != 0)
          list.Add(item);
      }

      // Faults in mask range are mutually exclusive
      uint tempFaultCode = faultCode & MutuallyExclusiveFaultMask;

      // ...therefore, only check masked code against each fault, if it's a 
      // match take it.
      foreach (var item in MutuallyExclusiveFaults)
      {
        // This uses equality rather than a bit test, because the masked upper bits form one value
        // and not independent flags. For example, faultCode 0x3004 masks to 0x3000, which is added
        // only for an item whose value is exactly 0x3000. A code with no bits in the mask masks to
        // 0 and adds nothing unless some item equals 0.
        if (tempFaultCode == (uint)item)
          list.Add(item);
      }

      // Returns an empty array, not null, when nothing matches.
      return list.ToArray();
    }

    /// <summary>
    /// Selects bits 12 to 15 of faultCode. Bits above 0xFFFF never reach the exclusive comparison
    /// and are seen only by the combinable loop.
    /// </summary>
    public const uint MutuallyExclusiveFaultMask = 0xF000u;

    /// <summary>
    /// Text form of GetFaults, for display, in the same order. The strings come from each value's
    /// ToString, not from the ElmoErrorCodes descriptions.
    /// </summary>
    public static string[] GetDescriptions(uint faultCode)
    {
      System.Collections.Generic.List<string> descriptions =
        new System.Collections.Generic.List<string>();

      // Reuses the same decoding, so the descriptions can never disagree with what GetFaults
      // reports for the same code.
      ElmoDriveFaultBitmask[] faults = GetFaults(faultCode);

      foreach (var f in faults)
      {
        // One string per matched fault, so the result length equals GetFaults(faultCode).Length.
        descriptions.Add(f.ToString());
      }

      return descriptions.ToArray();
    }

    /// <summary>
    /// Each member is compared as a whole against faultCode masked with MutuallyExclusiveFaultMask.
    /// A fault added here can match only if its value lies wholly inside 0xF000.
    /// </summary>
    public static readonly ElmoDriveFaultBitmask[] MutuallyExclusiveFaults =
      { ElmoDriveFaultBitmask.Undervoltage,
        ElmoDriveFaultBitmask.Overvoltage,
        ElmoDriveFaultBitmask.Safety,
        ElmoDriveFaultBitmask.ShortProtection
      };

    /// <summary>
    /// Each member is tested for shared bits with faultCode, and this order sets the order of
    /// GetFaults results. The reserved entries are listed too, so their bits are reported rather
    /// than dropped.
    /// </summary>
    public static readonly ElmoDriveFaultBitmask[] CombinableFaults =
      { ElmoDriveFaultBitmask.MainFeedbackError,
        ElmoDriveFaultBitmask.CommutationFailDuringMotorOn,
        ElmoDriveFaultBitmask.HallMainFeedbackMismatch,
        ElmoDriveFaultBitmask.CurrentExceededPeakLimit,
        ElmoDriveFaultBitmask.ExternalInhibitTriggered,
        ElmoDriveFaultBitmask.Reserved1,
        ElmoDriveFaultBitmask.HallSensorSpeedTooHigh,
        ElmoDriveFaultBitmask.SpeedTrackingError,
        ElmoDriveFaultBitmask.PositionTrackingError,
        ElmoDriveFaultBitmask.Reserved2,
        ElmoDriveFaultBitmask.Reserved3,
        ElmoDriveFaultBitmask.HeartbeatEvent,
        ElmoDriveFaultBitmask.Reserved4,
        ElmoDriveFaultBitmask.Overspeed,
        ElmoDriveFaultBitmask.Reserved5,
        ElmoDriveFaultBitmask.Reserved6,
        ElmoDriveFaultBitmask.Reserved7,
        ElmoDriveFaultBitmask.MotorStuck,
        ElmoDriveFaultBitmask.FeedbackOutOfLimits,
        ElmoDriveFaultBitmask.NumericOverflow,
        ElmoDriveFaultBitmask.GantrySlaveDisabled,
        ElmoDriveFaultBitmask.Reserved8,
        ElmoDriveFaultBitmask.Reserved9,
        ElmoDriveFaultBitmask.Reserved10,
        ElmoDriveFaultBitmask.Reserved11,
        ElmoDriveFaultBitmask.FailedToStartMotor,
        ElmoDriveFaultBitmask.Reserved12,
        ElmoDriveFaultBitmask.Reserved13
      };
  }
}
