using System;
using System.Linq;
using TalviRen.Hardware;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Class for controlling a Motor SOLVAVO axis.
    /// 
    /// Does not hold a serial port connection, but sends and receives commands via
    /// a single axis on the DTC-1 pass-through.
    /// </summary>
    public class SolvavoAxis
    {
        IAuxCommSession _comm;
        const int PEC_ADDR_BASE = 64;
        public const int NUM_PEC_BINS = 88;

        public SolvavoAxis(AuxAddress address, IAuxCommSession commSession)
        {
            this.Address = address;
            _comm = commSession;
        }

        public AuxAddress Address { get; set; }

        /// <summary>
        /// GetVersion gets the firmware version for the connected SOLVAVO axis.
        /// Typical values are 1.1, 1.4.
        /// Older versions return just one byte (the major version number).
        /// </summary>
        public string GetVersion()
        {
            // Older firmware replies with a single byte and newer with two, so both reply sizes
            // are accepted. Only a two-byte reply is formatted as "major.minor", and any other
            // reply is shown as hex.
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.GET_VERSION, new int[] { 1, 2, 4 });

            if (resp.DataBytes.Count == 2)
            {
                return string.Format("{0}.{1}", resp.DataBytes[0], resp.DataBytes[1]);
            }
            else
            {
                return StringUtil.ToHexString(resp.DataBytes);
            }
        }

        /// <summary>
        /// GetModel returns the axis motor model, the precise interpretation
        /// of which has never been revealed.
        /// 155 = ET235, 63 = EMM
        /// </summary>
        public int GetModel()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_GET_MODEL, 2);
            return resp.DataBytes[0];
        }

        /// <summary>
        /// GetPosition returns the current motor encoder position in ticks.
        /// </summary>
        public int GetPosition()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_GET_POS, 3);
            // The three reply bytes are read big-endian, so bytes 0x01 0x86 0xA0 give 65536 +
            // 34304 + 160 = 100000. No sign is extended, so the result always lies between 0 and
            // 16777215.
            return (resp.DataBytes[0] << 16) + (resp.DataBytes[1] << 8) + (resp.DataBytes[2]);
        }

        /// <summary>
        /// GotoCoarse issues a coarse goto command for the destination in ticks.
        /// 
        /// Once the goto is complete, the firmware "remembers" this destination
        /// and will not move again until a new goto change is issued.
        /// </summary>
        /// <param name="targetPositionTicks">Destination in ticks</param>
        public void GotoCoarse(int targetPositionTicks)
        {
            // A reply with an empty payload, a one-byte payload or a twelve-byte payload is
            // accepted. The position is sent as three bytes, so it must fit in 24 bits.
            SendReceiveRetry(
                SolvavoCommand.MTR_GOTO,
                new int[] { 0, 1, 12 },
                SolvavoConvert.ValueToBytes(targetPositionTicks, 3));
        }

        /// <summary>
        /// GotoFine issues a fine goto command for the destination in ticks.
        /// 
        /// Once the goto is complete, the firmware "remembers" this destination
        /// and will not move again until a new goto change is issued.
        /// </summary>
        /// <param name="targetPositionTicks">Destination in ticks</param>
        public void GotoFine(int targetPositionTicks)
        {
            SendReceiveRetry(
                SolvavoCommand.MTR_GOTO_POS2,
                new int[] { 0, 1, 12 },
                SolvavoConvert.ValueToBytes(targetPositionTicks, 3));
        }

        /// <summary>
        /// GotoRate issues a goto for which the firmware ramps to a target velocity
        /// before arriving at the destination and switching to track mode at a
        /// constant ending velocity.
        /// </summary>
        /// <param name="targetPositionTicks">Destination in ticks</param>
        /// <param name="velocityTicksPerSec">Velocity to attain at destination, in ticks</param>
        public void GotoRate(int targetPositionTicks, int velocityTicksPerSec)
        {
            // The end velocity is converted to the firmware track-rate unit before it is packed.
            // Sending raw ticks per second here would give the wrong speed.
            int rateValue = SolvavoConvert.TicksPerSecondToTrackRate(velocityTicksPerSec);
            byte[] positionTicksBytes = SolvavoConvert.ValueToBytes(targetPositionTicks, 3);
            byte[] rateBytes = SolvavoConvert.ValueToBytes(rateValue, 3);
            // The payload is the 3-byte target followed by the 3-byte rate, six bytes in all. The
            // same command sent by GotoFine carries only the three position bytes.
            var command = new byte[]
            {
                positionTicksBytes[0], positionTicksBytes[1], positionTicksBytes[2],
                rateBytes[0], rateBytes[1], rateBytes[2]
            };
            SendReceiveRetry(SolvavoCommand.MTR_GOTO_POS2, 1, command);
        }

        /// <summary>
        /// Sets the encoder position sent to the firmware. Subsequent GetPosition results
        /// will be offset from the firmware value by the amount of the given encoder position.
        /// For example, if the current firmware position is 100000, and SetEncoderPosition
        /// is called with 1000, then the next GetPosition result will be 99000.
        /// 
        /// This differs from an "absolute" offset capability.
        /// For example, after the call to SetEncoderPosition(1000), a second call to
        /// SetEncoderPosition(2000) will have a net encoder offset of 1000. That is,
        /// the offsets are summed rather than treated as absolute values.
        /// </summary>
        /// <param name="newEncoderPosition">Position in ticks</param>
        public void SetEncoderPosition(int newEncoderPosition)
        {
            // The firmware sums successive offsets rather than replacing them, so callers must
            // track the running total themselves.
            SendReceiveRetry(
                SolvavoCommand.MTR_OFFSET_CNT,
                new int[] { 0, 1 },
                SolvavoConvert.ValueToBytes(newEncoderPosition, 3));
        }

        /// <summary>
        /// GetGotoStatus returns whether the most recent GotoXYZ command is
        /// in progress, completed, or was aborted.
        /// 
        /// Note that aborts are not real time. To check for abort, one should
        /// poll until the status is GotoInProgress, abort, and then poll until
        /// either abort or GotoFinishedOrRateInProgress.
        /// </summary>
        public GotoStatus GetGotoStatus()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_GOTO_OVER, 1);

            // Only 0, 254 and 255 have a known meaning. Every other value maps to Unknown instead
            // of raising an error.
            var statusValue = resp.DataBytes[0];

            if (statusValue == 0)
            {
                return GotoStatus.GotoInProgress;
            }
            else if (statusValue == 255)
            {
                return GotoStatus.GotoFinishedOrRateInProgress;
            }
            else if (statusValue == 254)
            {
                return GotoStatus.Aborted;
            }

            return GotoStatus.Unknown;
        }

        /// <summary>
        /// GetMaxSlewLimit returns the highest allowed travel position.
        /// Any slew beyond this position is truncated at this position,
        /// *and the firmware takes no action of its own to stop at that position*.
        /// (It is expected that caller would stop the axis via SlewPositive(0).)
        /// </summary>
        /// <returns>Ticks</returns>
        public int GetMaxSlewLimit()
        {
            // Three-byte and four-byte replies are both accepted, and DataBytesToInt converts
            // whichever length arrives.
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_SLEWLIMITGETMAX, new int[] { 3, 4 });
            return resp.DataBytesToInt();
        }

        /// <summary>
        /// GetMinSlewLimit returns the lowest allowed travel position.
        /// Any slew beyond this position is truncated at this position,
        /// *and the firmware takes no action of its own to stop at that position*.
        /// (It is expected that caller would stop the axis via SlewPositive(0).)
        /// </summary>
        /// <returns>Ticks</returns>
        public int GetMinSlewLimit()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_SLEWLIMITGETMIN, new int[] { 3, 4 });
            return resp.DataBytesToInt();
        }

        /// <summary>
        /// SetMaxSlewLimit sets the highest allowed travel position. Any slew beyond this
        /// position is truncated at this position, *and the firmware takes no action of
        /// its own to stop at that position*. (It is expected that caller would stop the axis
        /// via SlewPositive(0).)
        /// </summary>
        /// <param name="maxSlewLimitTicks">Limit value in ticks</param>
        public void SetMaxSlewLimit(int maxSlewLimitTicks)
        {
            SendReceiveRetry(SolvavoCommand.MTR_SLEWLIMITMAX, 1, SolvavoConvert.ValueToBytes(maxSlewLimitTicks, 3));
        }

        /// <summary>
        /// SetMinSlewLimit sets the lowest allowed travel position. Any slew beyond this
        /// position is truncated at this position, *and the firmware takes no action of
        /// its own to stop at that position*. (It is expected that caller would stop the axis
        /// via SlewPositive(0).)
        /// </summary>
        /// <param name="minSlewLimitTicks">Limit value in ticks</param>
        public void SetMinSlewLimit(int minSlewLimitTicks)
        {
            SendReceiveRetry(SolvavoCommand.MTR_SLEWLIMITMIN, 1, SolvavoConvert.ValueToBytes(minSlewLimitTicks, 3));
        }

        /// <summary>
        /// SlewPositive jogs in the positive (north/east) direction at the given speed,
        /// while subtracting tracking. If tracking speed is same as given slew speed,
        /// then the axis will appear to not move at all.
        /// 
        /// Valid range for speeds: 1 to 100. 0 stops slewing.
        /// </summary>
        /// <param name="speed">Slew speed. Physical values depend on settings in the motor firmware.</param>
        public void SlewPositive(int speed)
        {
            // The cast keeps only the low byte, so any speed outside 0..255 wraps instead of being
            // rejected. The 1..100 range is not checked here.
            SendReceiveRetry(SolvavoCommand.MTR_PMSLEW_RATE, new int[] { 0, 1 }, new byte[] { (Byte)speed });
        }

        /// <summary>
        /// SlewNegative jogs in the negative (south/west) direction at the given speed,
        /// while subtracting tracking. If tracking speed is same as given slew speed,
        /// then the axis will appear to not move at all.
        /// 
        /// Valid range for speeds: 1 to 100. 0 stops slewing.
        /// </summary>
        /// <param name="speed">Slew speed. Physical values depend on settings in the motor firmware.</param>
        public void SlewNegative(int speed)
        {
            SendReceiveRetry(SolvavoCommand.MTR_NMSLEW_RATE, new int[] { 0, 1 }, new byte[] { (Byte)speed });
        }

        /// <summary>
        /// JogPositiveTicksPerSec jogs in the positive (north/east) direction at the given speed.
        /// 
        /// Valid range for speeds: 0 to 16383. 0 stops the jog.
        /// </summary>
        /// <param name="ticksPerSec">Jog speed, in ticks per second.</param>
        public void JogPositiveTicksPerSec(double ticksPerSec)
        {
            // A speed of 0 still converts and is sent, and the firmware treats that as stopping
            // the jog. Stop and StopTrack rely on this.
            int firmwareValue = SolvavoConvert.TicksPerSecondToTrackRate(ticksPerSec);
            SendReceiveRetry(SolvavoCommand.MTR_PTRACK, new int[] { 0, 1 }, SolvavoConvert.ValueToBytes(firmwareValue, 3));
        }

        /// <summary>
        /// JogNegativeTicksPerSec jogs in the negative (south/west) direction at the specified speed.
        /// 
        /// Valid range for speeds: 0 to 16383. 0 stops the jog.
        /// </summary>
        /// <param name="ticksPerSec">Jog speed, in ticks per second.</param>
        public void JogNegativeTicksPerSec(double ticksPerSec)
        {
            int firmwareValue = SolvavoConvert.TicksPerSecondToTrackRate(ticksPerSec);
            SendReceiveRetry(SolvavoCommand.MTR_NTRACK, new int[] { 0, 1 }, SolvavoConvert.ValueToBytes(firmwareValue, 3));
        }

        /// <summary>
        /// JogTicksPerSec jogs in the specified direction at the specified speed
        /// (in ticks per second).
        /// 
        /// Valid range for speed is +-16383.
        /// </summary>
        /// <param name="ticksPerSec">Signed jog speed in ticks per second. Positive means jog
        /// in the positive direction, and negative values mean to jog in the negative.
        /// </param>
        public void JogTicksPerSec(double ticksPerSec)
        {
            // Zero takes the positive branch, so JogTicksPerSec(0) stops the jog through the
            // positive track command.
            if (ticksPerSec >= 0)
            {
                JogPositiveTicksPerSec(ticksPerSec);
            }
            else
            {
                // The negative command takes a magnitude, so the sign is removed here and the
                // direction is carried by the command choice.
                JogNegativeTicksPerSec(Math.Abs(ticksPerSec));
            }
        }

        /// <summary>
        /// Stop halts tracking and stops any slew.
        /// </summary>
        public void Stop()
        {
            // Tracking and slewing are independent motions, and each needs its own zero command to
            // halt. The positive-direction commands are used for both.
            JogPositiveTicksPerSec(0);
            SlewPositive(0);
        }

        /// <summary>
        /// StopSlew halts any slewing.
        /// </summary>
        public void StopSlew()
        {
            SlewPositive(0);
        }

        /// <summary>
        /// StopTrack halts tracking.
        /// </summary>
        public void StopTrack()
        {
            JogPositiveTicksPerSec(0);
        }

        /// <summary>
        /// Sends a command to move the motor in the positive direction to the positive
        /// slew limit until the switch opens. After the switch opens, the firmware
        /// continues moving for the stop delta count before stopping the motor and
        /// setting stop position.
        /// </summary>
        public void MoveToSwitch()
        {
            SendReceiveRetry(SolvavoCommand.MTR_MVSWITCH, new int[] { 0, 1 });
        }
        
        /// <summary>
        /// Returns whether the motor is currently in MoveToSwitch mode.
        /// </summary>
        public bool IsMovingToSwitch()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_MVSWITCH_OVER, 1);
            // The MVSWITCH_OVER reply reads 0 while the move is still running, so a value of 0
            // means the motor is still moving to the switch.
            return resp.DataBytes[0] == 0;
        }

        /// <summary>
        /// IsCalibrated returns whether the motor is calibrated (EEPROM address 64).
        /// </summary>
        public bool IsCalibrated()
        {
            // Address 64 is shared with PEC bin 0, which GetRawPecTable and SetPecTable use.
            // Writing the PEC table therefore also changes the value read here.
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_EEPROM_READ, 1, PEC_ADDR_BASE);
            return resp.DataBytes[0] == 1;
        }

        /// <summary>
        /// SetCalibrationState sets the encoder calibration status
        /// state (EEPROM address 64).
        /// </summary>
        public void SetCalibrationState(bool isCalibrated)
        {
            byte val = 0;
            if (isCalibrated)
            {
                val = 1;
            }

            SendReceiveRetry(SolvavoCommand.MTR_EEPROM_WRITE, 1, PEC_ADDR_BASE, val);
        }

        /// <summary>
        /// IsPulseGuiding returns whether the axis is currently pulse guiding
        /// </summary>
        public bool IsPulseGuiding()
        {
            // The raw command number is sent through the byte overload and cast to SolvavoCommand.
            AuxPacket resp = SendReceiveRetry((byte)39, 1);
            return resp.DataBytes[0] == 1;
        }

        /// <summary>
        /// PulseGuide issues a pulseguide with the given variables
        /// </summary>
        /// <param name="percentSidereal">Percentage of sidereal rate to achieve</param>
        /// <param name="durationHundredthsOfASecond">Duration of guide in 1/100 seconds</param>
        public void PulseGuide(sbyte percentSidereal, byte durationHundredthsOfASecond)
        {
            // The signed percentage is passed as its two's-complement byte, so -10 goes on the
            // wire as 246. No reply payload is expected.
            AuxPacket resp = SendReceiveRetry((byte)38, 0, (byte)percentSidereal, durationHundredthsOfASecond);
        }

        /// <summary>
        /// GetStopDetect returns whether the axis has stop detection enabled.
        /// </summary>
        public bool GetStopDetect()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_GET_STOP_DETECT, 1);
            return resp.DataBytes[0] == 1;
        }

        /// <summary>
        /// SetStopDetect enables or disables the axis's stop detection mode.
        /// </summary>
        public void SetStopDetect(bool stopDetectEnabled)
        {
            byte enabledByte = 0;
            if (stopDetectEnabled) { enabledByte = 1; }
            // No payload is expected in the reply, so there is no success flag to return, unlike
            // SetStopThreshold.
            SendReceiveRetry(SolvavoCommand.MTR_STOP_DETECT, 0, enabledByte);
        }

        /// <summary>
        /// Ticks from EEProm...
        /// </summary>
        public int GetStopThreshold()
        {
            const byte STOPTHRESHOLD_ADDR = 0x0F;
            // The result is a single EEPROM byte, so it always lies in 0..255.
            return ReadEEProm(STOPTHRESHOLD_ADDR);
        }

        /// <summary>
        /// Result is reported as 1 or 0; 1 = OK, 0 = Failure
        /// </summary>
        public bool SetStopThreshold(byte threshold)
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_SETSTOPTHRESHOLD, 1, threshold);
            return resp.DataBytes[0] == 1;
        }

        /// <summary>
        /// Changes the direction the axis moves to seek stop
        /// </summary>
        public bool SetApproachDirection(SolvavoApproachDirection direction)
        {
            AuxPacket resp = SendReceiveRetry(
                SolvavoCommand.MTR_APPROACH_DIRECTION,
                1,
                (byte)direction);

            return resp.DataBytes[0] == 1;
        }

        /// <summary>
        /// Returns the direction the axis is going to seek
        /// </summary>
        public SolvavoApproachDirection GetApproachDirection()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_GET_APPROACH_DIRECTION, 1);
            return (SolvavoApproachDirection)resp.DataBytes[0];
        }

        /// <summary>
        /// Gets the positive backlash value (EEPROM: 208)
        /// </summary>
        /// <returns>Positive backlash value</returns>
        public int GetPositiveBacklash()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_READ_POSBACKLASH, 1);
            return resp.DataBytes[0];
        }

        /// <summary>
        /// Gets the negative backlash value (EEPROM: 1D0)
        /// </summary>
        /// <returns>Negative backlash value</returns>
        public int GetNegativeBacklash()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_READ_NEGBACKLASH, 1);
            return resp.DataBytes[0];
        }

        /// <summary>
        /// Sets the positive backlash value
        /// </summary>
        public void SetPositiveBacklash(int value)
        {
            // Only the low byte of the value is sent, so values above 255 wrap.
            SendReceiveRetry(SolvavoCommand.MTR_BACKLASH_POS, 1, (byte)value);
        }

        /// <summary>
        /// Sets the negative backlash value
        /// </summary>
        public void SetNegativeBacklash(int value)
        {
            SendReceiveRetry(SolvavoCommand.MTR_BACKLASH_NEG, 1, (byte)value);
        }

        /// <summary>
        /// Returns the cordwrap enabled value (0 = false, 1 = true)
        /// </summary>
        public int GetCordwrapEnabled()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_CORDWRAP_SETTING, 1);
            return resp.DataBytes[0];
        }

        /// <summary>
        /// Turns Cordwrap setting on or off
        /// </summary>
        public void SetCordwrapEnabled(bool isEnabled)
        {
            SolvavoCommand command = SolvavoCommand.MTR_CORDWRAP_OFF;

            if (isEnabled)
            {
                command = SolvavoCommand.MTR_CORDWRAP_ON;
            }
            AuxPacket resp = SendReceiveRetry(command, new int[] { 0, 1 });
        }

        /// <summary>
        /// Returns the cordwrap position value (EEPROM: 200 - 202)
        /// </summary>
        public int GetCordwrapPosition()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_CORDWRAP_POSITION, 3);
            return resp.DataBytesToInt();
        }

        /// <summary>
        /// Sets the cordwrap position value (EEPROM: 200 - 202)
        /// </summary>
        public void SetCordwrapPosition(int value)
        {
            AuxPacket resp = SendReceiveRetry(
                SolvavoCommand.MTR_CORDWRAP_SET,
                new int[] { 0, 1 },
                SolvavoConvert.ValueToBytes(value, 3));
        }

        /// <summary>
        /// Returns if rate 9 (custom rate) is enabled or not.
        /// </summary>
        public bool IsCustomRate9Enabled()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.GET_CUSTOM_RATE9_ENABLED, 1);

            return resp.DataBytes[0] != 0;
        }

        /// <summary>
        /// Returns custom rate 9 value and its maximum (in degrees per second);
        /// each is -1 if not reported by the axis
        /// </summary>
        public void GetCustomRate9(out double rate9DegsPerSec, out double maxRate9DegsPerSec)
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.GET_CUSTOM_RATE9, new int[] { 1, 2, 4 });

            // Both outputs default to -1, so callers can tell when a field was missing from a
            // short reply.
            rate9DegsPerSec = -1;
            maxRate9DegsPerSec = -1;

            if (resp.DataBytes.Count >= 2)
            {
                // Each field is a big-endian 16-bit value in thousandths of a degree, so bytes
                // 0x01 0xF4 give 500 / 1000.0 = 0.5 degrees per second.
                rate9DegsPerSec = (resp.DataBytes[0] * 256 + resp.DataBytes[1]) / 1000.0;
            }
            if (resp.DataBytes.Count >= 4)
            {
                maxRate9DegsPerSec = (resp.DataBytes[2] * 256 + resp.DataBytes[3]) / 1000.0;
            }
        }

        /// <summary>
        /// Sends an SOLVAVO command to look for the index mark used for PEC.
        /// </summary>
        public void FindPecIndex()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_INDEX, 0);
        }

        /// <summary>
        /// Returns true if SOLVAVO has found the PEC index mark.
        /// </summary>
        public bool IsPecIndexFound()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_INDEX_FOUND, 1);
            return (resp.DataBytes[0] == 255);
        }

        public void GetPecBin(out byte pecBinIndex, out byte isAtWormIndex)
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_PECBIN, 2);
            pecBinIndex = resp.DataBytes[0];
            isAtWormIndex = resp.DataBytes[1];
        }

        /// <summary>
        /// Sends an SOLVAVO command to start recording the values for a PEC cycle.
        /// </summary>
        public void StartRecordingPec()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_PECTRAIN, 0);
        }

        /// <summary>
        /// Sends an SOLVAVO command to stop recording the values for a PEC cycle.
        /// </summary>
        public void StopRecordingPec()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_CANCEL_TPEC, 0);
        }

        public bool IsPecRecording()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_TPEC_OVER, 1);
            // The TPEC_OVER reply reads 0 while recording is still in progress, so a value of 0
            // means recording.
            return (resp.DataBytes[0] == 0);
        }

        /// <summary>
        /// Sends an SOLVAVO command to start running the PEC table.
        /// </summary>
        public void StartPlayingPec()
        {
            // The trailing byte selects play (1) or stop (0) on the same command.
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_PECPLAY, 0, 1);
        }

        /// <summary>
        /// Sends an SOLVAVO command to stop running the PEC table.
        /// </summary>
        public void StopPlayingPec()
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_PECPLAY, 0, 0);
        }

        /// <summary>
        /// Returns the u-bytes that describe the 88 possible PEC table entries. The returned
        /// values are unsigned.
        /// </summary>
        public byte[] GetRawPecTable()
        {
            // These local constants shadow the class fields of the same names and hold the same
            // values, 88 bins from address 64.
            const int NUM_PEC_BINS = 88;
            const int PEC_ADDR_BASE = 64;
            byte[] pecTable = new byte[NUM_PEC_BINS];

            for (int i = 0; i < NUM_PEC_BINS; i++)
            {
                // The table runs over addresses 64..151, so every address still fits in a byte.
                // Each bin costs one bus round trip, which makes a full read 88 exchanges.
                byte addr = (byte)(PEC_ADDR_BASE + i);
                int binData = ReadEEProm(addr);
                pecTable[i] = (byte)binData;
            }

            return pecTable;
        }
        /// <summary>
        /// Returns the signed PEC data value
        /// </summary>
        public int[] GetSignedPecTable()
        {
            byte[] rawPecTable = GetRawPecTable();
            int[] signedTable = new int[rawPecTable.Length];

            for (int i = 0; i < rawPecTable.Length; i++)
            {
                int value = rawPecTable[i];
                // Each stored byte is a two's-complement signed value, so a raw 200 becomes -56
                // and a raw 127 stays 127.
                if (value > 127)
                {
                    value -= 256;
                }
                signedTable[i] = value;
            }

            return signedTable;
        }

        /// <summary>
        /// Sets the pec table based on a column of single-byte decimal values.
        /// </summary>
        /// <param name="rawPecTable">88-byte decimal-pair column of values.</param>
        public void SetPecTable(byte[] rawPecTable)
        {
            // Exactly 88 bytes are required. A table of any other length is rejected before
            // anything is written, so a bad table never leaves a partial write.
            if (rawPecTable.Length != NUM_PEC_BINS)
            {
                throw new ArgumentException(
                    string.Format(
                    "PEC table has {0} bins, but must have {1} bins",
                    rawPecTable.Length,
                    NUM_PEC_BINS));
            }

            for (int i = 0; i < rawPecTable.Length; i++)
            {
                // The same base address is used as in GetRawPecTable, so a table read back matches
                // what was written. Bin 0 lands on address 64, which IsCalibrated also reads.
                WriteEEProm((byte)(PEC_ADDR_BASE + i), rawPecTable[i]);
            }

            // issue PEC stop recording to ensure th efirmware doesn't overwrite the
            // values we just wrote
            StopRecordingPec();
        }

        /// <summary>
        /// Sends a command to read a byte from the EEProm at the given address
        /// </summary>
        public byte ReadEEProm(byte addr)
        {
            AuxPacket resp = SendReceiveRetry(SolvavoCommand.MTR_EEPROM_READ, 1, addr);
            return resp.DataBytes[0];
        }

        /// <summary>
        /// Sends a command to write a byte to the EEProm at the given address
        /// </summary>
        public void WriteEEProm(byte addr, byte value)
        {
            AuxPacket resp = SendReceiveRetry(
                SolvavoCommand.MTR_EEPROM_WRITE,
                new int[] { 0, 1 },
                addr,
                value);
        }

        AuxPacket SendReceiveRetry(byte command, int expectedPayloadSize, params byte[] data)
        {
            return SendReceiveRetry((SolvavoCommand)command, expectedPayloadSize, data);
        }

        AuxPacket SendReceiveRetry(SolvavoCommand command, int expectedPayloadSize, params byte[] data)
        {
            // All framing, retries and reply-size checking happen in the shared session, and this
            // axis only supplies its own bus address.
            return _comm.SendReceiveRetry(this.Address, command, expectedPayloadSize, data);
        }

        AuxPacket SendReceiveRetry(SolvavoCommand command, int[] expectedPayloadSizes, params byte[] data)
        {
            // This overload is used when the firmware versions differ in reply length, and any
            // listed size is accepted.
            return _comm.SendReceiveRetry(this.Address, command, expectedPayloadSizes, data);
        }
    }
}
