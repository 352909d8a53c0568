/*
 * Maps named motion-controller parameters to integer parameter numbers, either as fixed public
 * static int fields or as methods that add an axis, stream or input index to a base number.
 * GetName reverses the mapping. On its first call it uses reflection to collect every public
 * static int field into a number-to-name table. Numbers produced only by the methods never enter
 * that table, so GetName either returns a bit-range label for them or "UNKNOWN".
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TalviRen.Hardware.Seldelio {
    /// <summary>
    /// Fields are constructed procedurally, so using an enum isn't practical.
    /// </summary>
    public static class AcrParameter {
        /// <summary>
        /// Number-to-field-name cache for GetName. It stays null until the first GetName call fills
        /// it, and later calls reuse it.
        /// </summary>
        static public Dictionary<int, string> _paramName = null;

        #region parameters

        /// <summary>
        /// Per-axis parameters are a base number plus the axis index, so SavedEncoderPosition(3) is
        /// 203.
        /// </summary>
        public static int SavedEncoderPosition(int axis) { return  200 + axis; }
        public static int PrimaryAxisFlags(int axis) { return  4120 + axis; }
        public static int SecondaryAxisFlags(int axis) { return  4168 + axis; }
        public static int TertiaryAxisFlags(int axis) { return 4296 + axis; }
        public static int QuaternaryAxisFlags(int axis) { return 4360 + axis; }
        public static int QuinaryAxisFlags(int axis) { return 4600 + axis; }
        public static int SenaryAxisFlags(int axis) { return 4632 + axis; }
        public static int AriesDriveErrorFlags(int axis) { return 4376 + axis; }
        public static int AriesDriveStatus1Flags(int axis) { return 4392 + axis; }
        public static int AriesDriveStatus2Flags(int axis) { return 4408 + axis; }
        /// <summary>
        /// Axes here are 16 apart, so EncoderInitializationState(2) is 6156 + 32 = 6188.
        /// </summary>
        public static int EncoderInitializationState(int axis) { return 6156 + 16 * axis; }
        public static int Cdk700Revision = 0;
        public static int Cdk700M3MoveTimeoutMsec = 1;
        public static int Cdk700M3MoveKillTime = 2;
        public static int GlobalSystemClock = 6916;
        public static int BoardSerialNumber = 7040;
        public static int BoardFirmwareVersion = 7042;
        public static int BoardUpdateNumber = 7043;
        /// <summary>
        /// The five stream bases are not evenly spaced, so each one is listed explicitly. Any
        /// stream outside 1 to 5 throws, as do all the Stream* methods below that call this.
        /// </summary>
        public static int StreamBase(int stream) {
            if (stream == 1) return 6976;
            else if (stream == 2) return 7072;
            else if (stream == 3) return 7088;
            else if (stream == 4) return 6944;
            else if (stream == 5) return 6960;
            else throw new ArgumentOutOfRangeException("Stream must be between 1 and 5");
        }
        /// <summary>
        /// Each stream's counters sit at fixed offsets 0 to 4 from its base.
        /// </summary>
        public static int StreamCharacterBufferCount(int stream) { return StreamBase(stream); }
        public static int StreamLineBufferCount(int stream) { return StreamBase(stream) + 1; }
        public static int StreamFreeCharacterSpace(int stream) { return StreamBase(stream) + 2; }
        /// <summary>
        /// Equals StreamFreeCharacterSpace(2), which is 7072 + 2. As a field, this value is the one
        /// that gets a name from GetName.
        /// </summary>
        public static int Stream2FreeCharSpace = 7074;
        public static int StreamCommandCounter(int stream) { return StreamBase(stream) + 3; }
        public static int StreamCommunicationTimeout(int stream) { return StreamBase(stream) + 4; }
        /// <summary>
        /// Axes are 256 apart in this block, so CurrentPosition(1) is 12288 + 256 = 12544.
        /// </summary>
        public static int CurrentPosition(int axis) { return 12288 + 256 * axis; }
        public static int TargetPosition(int axis) { return 12289 + 256 * axis; }
        public static int ActualPosition(int axis) { return 12290 + 256 * axis; }
        public static int FollowingError(int axis) { return 12291 + 256 * axis; }
        public static int PrimarySetpoint(int axis) { return 12294 + 256 * axis; }
        public static int SecondarySetpoint(int axis) { return 12295 + 256 * axis; }
        public static int GearOffset(int axis) { return 12296 + 256 * axis; }
        public static int JogOffset(int axis) { return 12297 + 256 * axis; }
        public static int CamOffset(int axis) { return 12298 + 256 * axis; }
        public static int BallscrewOffset(int axis) { return 12299 + 256 * axis; }
        public static int BacklashOffset(int axis) { return 12300 + 256 * axis; }
        public static int FinalOutputSignal(int axis) { return 12319 + 256 * axis; }
        public static int InstantaneousJogVelocity(int axis) { return 12346 + 256 * axis; }
        public static int InstantaneousJogAcceleration(int axis) { return 12347 + 256 * axis; }
        public static int JogVelocitySetting(int axis) { return 12348 + 256 * axis; }
        public static int JogAccelerationSetting(int axis) { return 12349 + 256 * axis; }
        public static int JogDecelerationSetting(int axis) { return 12350 + 256 * axis; }
        public static int JogJerkSetting(int axis) { return 12351 + 256 * axis; }
        public static int PositionScaleFactor(int axis) { return 12375 + 256 * axis; }
        public static int SoftLimitDeceleration(int axis) { return 12422 + 256 * axis; }
        public static int PositiveSoftLimitPosition(int axis) { return 12424 + 256 * axis; }
        public static int NegativeSoftLimitPosition(int axis) { return 12425 + 256 * axis; }
        public static int PositiveTorqueLimit(int axis) { return 12328 + 256 * axis; }
        public static int NegativeTorqueLimit(int axis) { return 12329 + 256 * axis; }
        public static int RemapDigitalIoBits = 32771;
        /// <summary>
        /// These initializers call AnalogInput, so each temperature is a fixed number;
        /// AmbientTemperature is 33288 + 16 * 3 = 33336. Because they are static int fields,
        /// GetName can name them.
        /// </summary>
        public static int PrimaryMirrorTemperature = AnalogInput(0);
        public static int SecondaryMirrorTemperature = AnalogInput(1);
        public static int M3MirrorTemperature = AnalogInput(2);
        public static int AmbientTemperature = AnalogInput(3);
        public static int PrimaryDewHeaterTemperature = AnalogInput(4);
        public static int SecondaryDewHeaterTemperature = AnalogInput(5);
        public static int M3DewHeaterTemperature = AnalogInput(6);
        /// <summary>
        /// Inputs are 16 apart, and the gain and offset for an input sit 2 and 3 above its base.
        /// </summary>
        public static int AnalogInput(int inputNumber)  { return 33288 + 16 * inputNumber; }
        public static int AnalogInputGain(int inputNumber) { return 33290 + 16 * inputNumber; }
        public static int AnalogInputOffset(int inputNumber) { return 33291 + 16 * inputNumber; }
        /// <summary>
        /// EPL per-axis entries also step by 16 per axis.
        /// </summary>
        public static int EplNodeStatus(int axis) { return 37639 + 16 * axis; }
        public static int EplNodeFailureCount(int axis) { return 37641 + 16 * axis; }
        public static int EplDriveVendorId(int axis) { return 37642 + 16 * axis; }
        public static int Compax3ErrorCode(int axis) { return 37643 + 16 * axis; }
        public static int SdoTransferNodeId =  37378;
        public static int SdoTransferIndexNumber = 37379;
        public static int SdoTransferSubIndexNumber = 37380;
        public static int SdoTransferDataType = 37381;
        public static int SdoTransferExpectedLength = 37382;
        public static int SdoTransferActualLength = 37383;
        public static int EplOperationErrorCode = 37386;
        public static int OpenedEplDrive = 37387;
        public static int OpenedEpldDeviceNumber = 37388;
        public static int SdoTransferData = 37520;
        public static int SdoTransferData2 = 37521;
        public static int SdoTransferData3 = 37522;
        /// <summary>
        /// EpldPosition(1) is 38144 + 16 = 38160, and the matching velocity is one higher.
        /// </summary>
        public static int EpldPosition(int axis) { return 38144 + 16 * axis; }
        public static int EpldVelocity(int axis) { return 38145 + 16 * axis; }

        #endregion

        /// <summary>
        /// Returns the field name for a parameter number, a "Bits lo - hi" label for numbers from
        /// 4096 to 6143 that have no field, and "UNKNOWN" for anything else.
        /// </summary>
        static public string GetName(int paramNumber) {
            if (_paramName == null) {
                _paramName = new Dictionary<int, string>();
                // Only fields are returned here, not methods, so per-axis numbers such as
                // PrimaryAxisFlags(0) get no entry.
                FieldInfo[] fields = typeof(AcrParameter).GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo info in fields) {
                    // The field-type check keeps _paramName itself, which is a Dictionary and not
                    // an int, out of the table.
                    if (info.FieldType == typeof(int)) {
                        int pnum = (int)info.GetValue(null);
                        // If two fields share a value, whichever is enumerated later overwrites
                        // the earlier name.
                        _paramName[pnum] = info.Name;
                    }
                }
            }
            // Exact field matches take priority over the bit-range label.
            if (_paramName.ContainsKey(paramNumber)) {
                return _paramName[paramNumber];
            } else if (paramNumber >= 4096 && paramNumber < 6144) {
                // Each number in the range covers 32 bits. For example, 4120 (PrimaryAxisFlags(0))
                // gives lo = 24 * 32 = 768 and hi = 799.
                int lo = (paramNumber - 4096)*32;
                int hi = lo + 31;
                return "Bits {0} - {1}".Fmt(lo, hi);
            }
            else { 
                // Returned for numbers outside 4096 to 6143 that match no field, such as any
                // CurrentPosition value.
                return "UNKNOWN"; 
            }
        }
    }
}
