/*
 * Builds a static catalogue of device dictionary entries and exposes the most-used ones as named
 * static fields. Each entry is an index/subindex pair with a .NET value type and a readable
 * description. Init fills the shared All list once, in the order of its calls, through the private
 * Add helper. Add appends each entry and returns it so it can also be stored in a field.
 * FindByIndex searches that list, so Init must run before any lookup or field use; until then All
 * and every field are null. A second class describes a register by address, value type and access
 * flags, and derives its byte length and read/write permission from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Hardware.TalsaRen
{
    /// <summary>
    /// All members are static, so one catalogue is shared by every caller in the process and no
    /// instance is ever needed.
    /// </summary>
    public class TalsaRenSdoObjects
    {
        // All SDOs
        public static List<TalsaRenSdoObject> All        { get; private set; }

        /// <summary>
        /// Each named field is assigned exactly once in Init from the return value of Add, so it is
        /// the same object that sits in All, not a copy.
        /// </summary>
        public static TalsaRenSdoObject  ErrorRegister;
        public static TalsaRenSdoObject  StatusRegister;

        // Sync manager 2 (outputs) SDOs
        public static TalsaRenSdoObject  SM2SyncMode;
        /// <summary>
        /// The SM2 and SM3 groups pair up name for name: each pair shares subindex and type and
        /// differs only in index, 0x1C32 versus 0x1C33.
        /// </summary>
        public static TalsaRenSdoObject  SM2CycleTimeNsec;
        public static TalsaRenSdoObject  SM2ShiftTime;
        public static TalsaRenSdoObject  SM2SupportedSyncModes;
        public static TalsaRenSdoObject  SM2MinCycleTimeNsec;
        public static TalsaRenSdoObject  SM2CalcAndCopyTime;
        public static TalsaRenSdoObject  SM2MinDelayTime;
        public static TalsaRenSdoObject  SM2Command;
        public static TalsaRenSdoObject  SM2MaxDelayTime;
        public static TalsaRenSdoObject  SM2EventMissedCounter;
        public static TalsaRenSdoObject  SM2CycleExceededCounter;
        public static TalsaRenSdoObject  SM2ShiftTooShortCounter;

        // Sync manager 3 (inputs) SDOs
        public static TalsaRenSdoObject  SM3SyncMode;
        public static TalsaRenSdoObject  SM3CycleTimeNsec;
        public static TalsaRenSdoObject  SM3ShiftTime;
        public static TalsaRenSdoObject  SM3SupportedSyncModes;
        public static TalsaRenSdoObject  SM3MinCycleTimeNsec;
        public static TalsaRenSdoObject  SM3CalcAndCopyTime;
        public static TalsaRenSdoObject  SM3MinDelayTime;
        public static TalsaRenSdoObject  SM3Command;
        public static TalsaRenSdoObject  SM3MaxDelayTime;
        public static TalsaRenSdoObject  SM3EventMissedCounter;
        public static TalsaRenSdoObject  SM3CycleExceededCounter;
        public static TalsaRenSdoObject  SM3ShiftTooShortCounter;

        /// <summary>
        /// These fields cover only some of the entries Init registers. Entries added without an
        /// assignment can be reached only through All or FindByIndex.
        /// </summary>
        public static TalsaRenSdoObject  TimestampUsec;
        public static TalsaRenSdoObject  DCInhibitTimeMsec;
        public static TalsaRenSdoObject  ExtendedErrorCode;
        public static TalsaRenSdoObject  AnalogInputMillivolts;
        public static TalsaRenSdoObject  DCSupplyMillivolts;
        public static TalsaRenSdoObject  UserInteger;
        public static TalsaRenSdoObject  UserFloat;
        public static TalsaRenSdoObject  ExtrapolationTimeoutCycles;
        public static TalsaRenSdoObject  ECErrorCode;
        public static TalsaRenSdoObject  AbortConnectionCode;
        public static TalsaRenSdoObject  ErrorCode;
        public static TalsaRenSdoObject  ControlWord;
        public static TalsaRenSdoObject  StatusWord;
        public static TalsaRenSdoObject  QuickStopOption;
        public static TalsaRenSdoObject  ShutdownOption;
        public static TalsaRenSdoObject  DisableOpOption;
        public static TalsaRenSdoObject  HaltOption;
        public static TalsaRenSdoObject  FaultReactionOption;
        public static TalsaRenSdoObject  OperationModeIn;
        public static TalsaRenSdoObject  OperationModeOut;
        public static TalsaRenSdoObject  EncoderIncrements;
        public static TalsaRenSdoObject  TorqueDemand;
        public static TalsaRenSdoObject  RatedCurrent;
        public static TalsaRenSdoObject  RatedTorque;
        public static TalsaRenSdoObject  ActualTorque;
        public static TalsaRenSdoObject  ActualCurrent;
        public static TalsaRenSdoObject  PositionOffset;
        public static TalsaRenSdoObject  InterpolationTimeIntervals;
        public static TalsaRenSdoObject  InterpolationTimeUnit;
        public static TalsaRenSdoObject  DigitalInputs;
        public static TalsaRenSdoObject  DigitalOutputs;

        /// <summary>
        /// A second call returns at the guard and leaves the list and every field as they were, so
        /// repeated calls add no duplicates.
        /// </summary>
        public static void Init()
        {
            if (All != null) return;
            // The list is created before the first Add because Add appends to All directly and
            // would otherwise have nowhere to put the entry.
            All = new List<TalsaRenSdoObject>();

            // Standard objects
            Add(0x1000, 0x00, typeof(uint),  "Device Type");
            // The device type entry above is registered but kept in no field. FindByIndex(0x1000)
            // still finds it because its subindex is 0, the default.
            ErrorRegister      = Add(0x1001, 0x00, typeof(byte), "Error Register");
            StatusRegister     = Add(0x1002, 0x00, typeof(uint), "Manufacturer Status Register");
            // Index 0x1003 holds an array size at subindex 0 and an element at subindex 1. A call
            // with only the index, FindByIndex(0x1003), therefore returns the size entry, not the
            // error field.
            Add(0x1003, 0x00, typeof(byte), "Pre-defined error array size");
            Add(0x1003, 0x01, typeof(uint), "Pre-defined error field #1");
            Add(0x10E0, 0x01, typeof(short), "Device ID: Configured Alias Register");
            Add(0x10E0, 0x02, typeof(short), "Device ID: Write Configured Alias Persistent");
            Add(0x1018, 0x01, typeof(uint),  "Vendor ID");
            Add(0x1018, 0x02, typeof(uint),  "Product Code");
            Add(0x1018, 0x03, typeof(uint),  "Revision Number");
            Add(0x1018, 0x04, typeof(uint),  "Serial Number");
            Add(0x10F1, 0x01, typeof(uint),  "Sync Monitor: Local error reaction (RO)");
            Add(0x10F1, 0x02, typeof(uint),  "Sync Monitor: Sync error counter limit (RW)");

            // Sync manager 2 (Outputs) SDOs
            SM2SyncMode             = Add(0x1C32, 0x01, typeof(ushort), "SM2 (Outputs) synchronization mode");
            SM2CycleTimeNsec        = Add(0x1C32, 0x02, typeof(uint),   "SM2 cycle time (ns)");
            SM2ShiftTime            = Add(0x1C32, 0x03, typeof(uint),   "SM2 shift time (ns)");
            SM2SupportedSyncModes   = Add(0x1C32, 0x04, typeof(ushort), "SM2 supported sync modes");
            SM2MinCycleTimeNsec     = Add(0x1C32, 0x05, typeof(uint),   "SM2 minimum cycle time (ns)");
            SM2CalcAndCopyTime      = Add(0x1C32, 0x06, typeof(uint),   "SM2 calc and copy time (ns)");
            SM2MinDelayTime         = Add(0x1C32, 0x07, typeof(ushort), "SM2 minimum delay time");
            // Per its description, writing 1 here fills in subindexes 3, 5, 6 and 9 of 0x1C32.
            // Until that happens, reads of SM2ShiftTime, SM2MinCycleTimeNsec, SM2CalcAndCopyTime
            // and SM2MaxDelayTime may not be current.
            SM2Command              = Add(0x1C32, 0x08, typeof(ushort), "SM2 command (write 1 to populate subindexes 3,5,6,9)");
            SM2MaxDelayTime         = Add(0x1C32, 0x09, typeof(uint),   "SM2 maximum delay time");
            SM2EventMissedCounter   = Add(0x1C32, 0x0B, typeof(ushort), "SM2 number of missed events");
            SM2CycleExceededCounter = Add(0x1C32, 0x0C, typeof(ushort), "SM2 cycle exceeded counter");
            SM2ShiftTooShortCounter = Add(0x1C32, 0x0D, typeof(ushort), "SM2 shift too short counter");

            // Sync manager 3 (Inputs) SDOs
            SM3SyncMode             = Add(0x1C33, 0x01, typeof(ushort), "SM3 (Inputs) synchronization mode");
            SM3CycleTimeNsec        = Add(0x1C33, 0x02, typeof(uint),   "SM3 cycle time (ns)");
            SM3ShiftTime            = Add(0x1C33, 0x03, typeof(uint),   "SM3 shift time (ns)");
            SM3SupportedSyncModes   = Add(0x1C33, 0x04, typeof(ushort), "SM3 supported sync modes");
            SM3MinCycleTimeNsec     = Add(0x1C33, 0x05, typeof(uint),   "SM3 minimum cycle time (ns)");
            SM3CalcAndCopyTime      = Add(0x1C33, 0x06, typeof(uint),   "SM3 calc and copy time (ns)");
            SM3MinDelayTime         = Add(0x1C33, 0x07, typeof(ushort), "SM3 minimum delay time");
            SM3Command              = Add(0x1C33, 0x08, typeof(ushort), "SM3 command (write 1 to populate subindexes 3,5,6,9)");
            SM3MaxDelayTime         = Add(0x1C33, 0x09, typeof(uint),   "SM3 maximum delay time");
            SM3EventMissedCounter   = Add(0x1C33, 0x0B, typeof(ushort), "SM3 number of missed events");
            SM3CycleExceededCounter = Add(0x1C33, 0x0C, typeof(ushort), "SM3 cycle exceeded counter");
            SM3ShiftTooShortCounter = Add(0x1C33, 0x0D, typeof(ushort), "SM3 shift too short counter");

            // Elmo objects
            TimestampUsec        = Add(0x2041, 0x00, typeof(uint),   "Elmo TM Timestamp (usec)");
            DCInhibitTimeMsec    = Add(0x2046, 0x00, typeof(ushort), "DC inhibit time (msec)");
            // The named field points at the size entry at subindex 0. The six detail entries that
            // follow are reached with FindByIndex(0x2081, n) for n from 1 to 6.
            ExtendedErrorCode    = Add(0x2081, 0x00, typeof(byte),   "Extended error code EE[] size");
            Add(0x2081, 0x01, typeof(int),    "EE[1] Feedback error details");
            Add(0x2081, 0x02, typeof(int),    "EE[2] Profiler initializion error details (if EC=74)");
            Add(0x2081, 0x03, typeof(int),    "EE[3] Download procedure error details (if EC=81)");
            Add(0x2081, 0x04, typeof(int),    "EE[4] SDO Abort message details");
            Add(0x2081, 0x05, typeof(int),    "EE[5] Motor On fault details (if EC=48)");
            Add(0x2081, 0x06, typeof(int),    "EE[6] ECAM init error details (if EC=27)");
            Add(0x2203, 0x00, typeof(uint), "Application object (maybe RMS current?)");
            AnalogInputMillivolts = Add(0x2205, 0x01, typeof(short),  "Analog input (mV)");
            DCSupplyMillivolts    = Add(0x2206, 0x00, typeof(ushort), "5V DC supply (mV)");
            // Only element 1 of each of these two indices is registered, so FindByIndex(0x2F00, 2)
            // returns null.
            UserInteger          = Add(0x2F00, 0x01, typeof(int),    "UI[1]");
            UserFloat            = Add(0x2F01, 0x01, typeof(float),  "UF[1]");
            ExtrapolationTimeoutCycles = Add(0x2F75, 0x00, typeof(short), "Extrapolation timeout cycles");
            ECErrorCode   = Add(0x306A, 0x01, typeof(int),    "Elmo EC (Error Code) value");

            // CoE objects
            AbortConnectionCode = Add(0x6007, 0x00, typeof(short),  "Abort connection option code");
            ErrorCode           = Add(0x603F, 0x00, typeof(ushort), "Error code");
            ControlWord         = Add(0x6040, 0x00, typeof(ushort), "Control word");
            StatusWord          = Add(0x6041, 0x00, typeof(ushort), "Status word");
            QuickStopOption     = Add(0x605A, 0x00, typeof(short),  "Quick stop option code");
            ShutdownOption      = Add(0x605B, 0x00, typeof(short),  "Shutdown option code");
            DisableOpOption     = Add(0x605C, 0x00, typeof(short),  "Disable operation option code");
            HaltOption          = Add(0x605D, 0x00, typeof(short),  "Halt option code");
            FaultReactionOption = Add(0x605E, 0x00, typeof(short),  "Fault reaction option code");
            // The requested mode and the reported mode live at separate indices, 0x6060 and
            // 0x6061. Writing OperationModeIn does not change what OperationModeOut holds until
            // the device reports the switch.
            OperationModeIn     = Add(0x6060, 0x00, typeof(byte),   "Set operation mode");
            OperationModeOut    = Add(0x6061, 0x00, typeof(byte),   "Current operation mode");
            Add(0x6062, 0x00, typeof(int),    "Position demand");
            Add(0x6064, 0x00, typeof(int),    "Position actual");
            Add(0x6065, 0x00, typeof(uint),   "Following error window");
            Add(0x6066, 0x00, typeof(ushort), "Following error timeout (ms)");
            Add(0x606B, 0x00, typeof(int),    "Velocity demand");
            Add(0x606C, 0x00, typeof(int),    "Velocity actual");
            Add(0x6072, 0x00, typeof(ushort), "Max torque");
            Add(0x6073, 0x00, typeof(ushort), "Max current");
            TorqueDemand        = Add(0x6074, 0x00, typeof(short),  "Torque demand");
            RatedCurrent        = Add(0x6075, 0x00, typeof(uint),   "Rated current");
            RatedTorque         = Add(0x6076, 0x00, typeof(uint),   "Rated torque");
            ActualTorque        = Add(0x6077, 0x00, typeof(short),  "Torque actual");
            ActualCurrent       = Add(0x6078, 0x00, typeof(short),  "Current actual");
            Add(0x6079, 0x00, typeof(uint),   "DC link voltage");
            Add(0x607A, 0x00, typeof(int),    "Target position (CSP/PP mode)");
            Add(0x607B, 0x01, typeof(int),    "Min position range limit");
            Add(0x607B, 0x02, typeof(int),    "Max position range limit");
            Add(0x607D, 0x01, typeof(int),    "Min software position limit");
            Add(0x607D, 0x02, typeof(int),    "Max software position limit");
            Add(0x607F, 0x00, typeof(uint),   "Max profile velocity");
            Add(0x6080, 0x00, typeof(uint),   "Max motor velocity");
            Add(0x6081, 0x00, typeof(uint),   "Profile velocity (PV/PP mode)");
            Add(0x6082, 0x00, typeof(uint),   "End velocity");
            Add(0x6083, 0x00, typeof(uint),   "Profile acceleration (PV/PP mode)");
            Add(0x6084, 0x00, typeof(uint),   "Profile deceleration (PV/PP mode)");
            Add(0x6085, 0x00, typeof(uint),   "Quick stop deceleration");
            Add(0x6086, 0x00, typeof(short),  "Motion profile type");
            Add(0x6087, 0x00, typeof(uint),   "Torque slope");
            // Registered at subindex 1 only, so a lookup of 0x608F must pass subindex 1 to find
            // it.
            EncoderIncrements   = Add(0x608F, 0x01, typeof(uint),   "Encoder scale increments");
            PositionOffset      = Add(0x60B0, 0x00, typeof(int),    "Position offset");
            Add(0x60B1, 0x00, typeof(int),    "Velocity offset");
            Add(0x60B2, 0x00, typeof(short),  "Torque offset");
            // Per the two descriptions, the period in seconds is the value of subindex 1 times ten
            // to the power of subindex 2. For example, 1 with -3 gives 1 ms, and 250 with -6 gives
            // 250 microseconds. Subindex 2 is typed sbyte because the exponent is negative for
            // sub-second units.
            InterpolationTimeIntervals = Add(0x60C2, 0x01, typeof(byte),  "Interpolation time period (units determined by 60C2.2)");
            InterpolationTimeUnit      = Add(0x60C2, 0x02, typeof(sbyte), "Interpolation time index (sets units for 60C2.1: 10^x sec; -2 = 0.01 sec, -6 = 1 microsec");
            Add(0x60F2, 0x00, typeof(ushort), "Positioning option codes");
            Add(0x60F4, 0x00, typeof(int),    "Following error actual value");
            Add(0x60FA, 0x00, typeof(int),    "Control effort");
            DigitalInputs       = Add(0x60FD, 0x00, typeof(uint), "Digital inputs");
            // Unlike DigitalInputs, this entry sits at subindex 1. FindByIndex(0x60FE) with the
            // default subindex 0 therefore returns null, not DigitalOutputs.
            DigitalOutputs      = Add(0x60FE, 0x01, typeof(uint), "Digital outputs");
            Add(0x60FF, 0x00, typeof(int),    "Target velocity (CSV mode)");
        }

        /// <summary>
        /// Needs Init to have run, since it reads All directly. Subindex defaults to 0, which
        /// matches the single-value entries registered at subindex 0.
        /// </summary>
        public static TalsaRenSdoObject FindByIndex(ushort index, byte subindex=0)
        {
            // A linear scan in registration order that returns the first entry matching both index
            // and subindex, or null when none does. For example, (0x1C32, 0x02) returns
            // SM2CycleTimeNsec. Add does not reject repeated pairs, so if one were registered
            // twice, the earlier entry would always win.
            return All.Where(sdo => sdo.Index == index && sdo.Subindex == subindex).FirstOrDefault();
        }

        /// <summary>
        /// Does no duplicate or range check. It only builds the entry, appends it to All and hands
        /// it back, so Init can register and name an entry in one statement.
        /// </summary>
        private static TalsaRenSdoObject Add(ushort index, byte subIndex, Type type, string description)
        {
            TalsaRenSdoObject sdo = new TalsaRenSdoObject(index, subIndex, type, description);
            All.Add(sdo);
            return sdo;
        }
    }

    /// <summary>
    /// Unlike the catalogue above, this is a plain instance type with public mutable fields, and
    /// each register is described on its own by whoever constructs it.
    /// </summary>
    public class TalsaRenRegister
    {
        public ushort Address;
        public Type DataType;
        public string Description;
        public string DetailedDescription;
        public RegAccess Access;

        /// <summary>
        /// Computed on each read from DataType with Marshal.SizeOf, which gives the unmanaged size
        /// in bytes. For example, typeof(ushort) gives 2 and typeof(uint) gives 4. Changing
        /// DataType later changes Length with it.
        /// </summary>
        public int Length => System.Runtime.InteropServices.Marshal.SizeOf(DataType);
        /// <summary>
        /// HasFlag is true when every bit of the given flag is set in Access. An Access combining
        /// Read and Write therefore makes both this and CanWrite true.
        /// </summary>
        public bool CanRead => Access.HasFlag(RegAccess.Read);
        public bool CanWrite => Access.HasFlag(RegAccess.Write);

        /// <summary>
        /// Stores the arguments as given, with no check of the type or of the access value.
        /// </summary>
        public TalsaRenRegister(ushort address, Type type, RegAccess access, string description, string detailedDescription)
        {
            Address = address;
            DataType = type;
            Access = access;
            Description = description;
            DetailedDescription = detailedDescription;
        }
    }
}
