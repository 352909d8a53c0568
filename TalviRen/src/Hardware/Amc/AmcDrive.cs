/*
 * Drives an AMC servo controller over a serial link by exchanging one request packet and one
 * fixed-length reply at a time. Connect must succeed first: it opens the port that every other
 * call reads and writes, and ReadValues and WriteValues throw while IsConnected is false. Those
 * two methods build an AmcPacket, flush stale input, send the frame, read exactly the reply length
 * they expect, and parse it with AmcPacket.FromBytes. Each higher-level method maps one drive
 * operation onto an index, an offset and little-endian data words. It then passes the reply to
 * CheckResponseCode, so any status other than Complete becomes an exception. Traffic and timings
 * are reported through TextLogged when LoggingEnabled is set.
 */
using System;
using System.Linq;
using System.Text;
using TalviRen.Datastruct;
using TalviRen.Extensions;
using System.Diagnostics;


namespace TalviRen.Hardware.Amc
{
    /// <summary>
    /// Used to communicate with an AMC drive over RS-485.
    /// The RS-485 network should be connected to a Raspberry Pi's GPIO
    /// </summary>
    public class AmcDrive
    {
        /// <summary>
        /// The serial port owned by this object. It is null before Connect, after a failed Connect
        /// and after Disconnect, and IsConnected relies on that.
        /// </summary>
        private SelvoNia _port;

        /// <summary>
        /// Gains passed to AmcConvert by the velocity, acceleration and current conversions. They
        /// are read on every conversion, so edits take effect on the next call.
        /// </summary>
        public AmcDriveConstants DriveConstants;

        public AmcDrive()
        {
            // Logging starts enabled, but nothing is emitted until a handler subscribes to
            // TextLogged.
            LoggingEnabled = true;
            DriveConstants = new AmcDriveConstants();
        }

        /// <summary>
        /// Receives each log line: sent and received hex, parsed packets, round-trip times and
        /// discarded bytes.
        /// </summary>
        public event Action<string> TextLogged;

        public bool IsConnected
        {
            get
            {
                return _port != null && _port.IsOpen;
            }
        }

        public bool LoggingEnabled { get; set; }

        public SelvoNia Port
        {
            get
            {
                return _port;
            }
        }

        public AmcCommSession CommSession { get; private set; }

        /// <summary>
        /// Opens the port at the given baud rate and creates the CommSession around it. On any
        /// failure the port field is cleared and the original exception is rethrown, so IsConnected
        /// stays false.
        /// </summary>
        public void Connect(string comPort, int baudRate = 115200)
        {
            try
            {
                _port = new SelvoNia(comPort, baudRate);

                // Configure timeout so when we try to read, it will return
                // quickly if there's no data.
                _port.ReadTimeout = 500;
                _port.WriteTimeout = 500;
                _port.Open();

                CommSession = new AmcCommSession(_port);
            }
            catch
            {
                _port = null;
                throw;
            }
        }

        /// <summary>
        /// Closes and forgets the port. The finally block clears the field even when Close throws,
        /// so IsConnected reads false afterwards.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_port != null)
                {
                    _port.Close();
                }
            }
            finally
            {
                _port = null;
            }
        }

        /// <summary>
        /// Drains the receive buffer until BytesToRead reports zero, looping because more bytes can
        /// arrive while a batch is read, and logs each batch. It uses the port without a null
        /// check; ReadValues and WriteValues call it only after checking IsConnected.
        /// </summary>
        public void DiscardWaiting()
        {
            // discard anything that's waiting on the serial port
            while (true)
            {

                int numWaiting = this._port.BytesToRead;
                if (numWaiting == 0)
                {
                    // nothing left!
                    return;
                }

                byte[] preBytes = new byte[numWaiting];
                // Read may return fewer bytes than requested, so only numRead bytes are logged.
                int numRead = this._port.Read(preBytes, 0, numWaiting);

                Log("DISCARD: " + preBytes.ToHexString(numRead));
            }
        }

        /// <summary>
        /// Sends a read request for numWordsToRead 16-bit words at index and offset of the drive at
        /// address, and returns the parsed reply. It throws InvalidOperationException when not
        /// connected, and rethrows the FromBytes exception when the reply fails to parse.
        /// </summary>
        public AmcPacket ReadValues(byte address, byte index, byte offset, byte numWordsToRead)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }

            var stopWatch = Stopwatch.StartNew();

            AmcPacket request = new AmcPacket();
            request.Address = address;
            // The sequence number is always 1, and one request is outstanding at a time.
            request.SequenceNumber = 1;
            request.Command = 1; // 1 = Read
            request.Index = index;
            request.Offset = offset;
            request.NumDataWords = numWordsToRead;

            // A read request has no data bytes, so GetBytes yields only the eight header bytes;
            // NumDataWords tells the drive how many words to send back.
            byte[] preBytes = request.GetBytes().ToArray();

            // Flushing before the write keeps leftover bytes from an earlier exchange from being
            // read as the start of this reply.
            DiscardWaiting();
            Log("SEND: " + preBytes.ToHexString());
            Log(request.ToString());
            _port.Write(preBytes, 0, preBytes.Length);

            // Assume that the drive will reply with a message consisting of the eight-byte header,
            // the number of bytes for data, and then two bytes for the data CRC
            int numBytesToRead = 8 + 2 * numWordsToRead + 2;

            // Reads the length computed above; for example, two words give 8 + 4 + 2 = 14 bytes.
            byte[] readBytes = ReadExactly(numBytesToRead);
            Log("RTT: " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            Log("RECV: " + readBytes.ToHexString());

            try
            {
                // FromBytes keeps the data section only when the reply's command field is 2 and
                // its word count is nonzero, so DataBytes is empty otherwise.
                AmcPacket response = AmcPacket.FromBytes(readBytes);
                Log(response.ToString());
                return response;
            }
            catch (Exception ex)
            {
                Log("Packet error: " + ex.Message);
                // The parse error is logged and rethrown unchanged, so callers still see the
                // original exception.
                throw;
            }
        }

        /// <summary>
        /// Sends a write request whose data section is dataToWrite and reads back a header-only
        /// reply. Callers pass whole 16-bit words; for example, four bytes give NumDataWords = 2.
        /// </summary>
        public AmcPacket WriteValues(byte address, byte index, byte offset, params byte[] dataToWrite)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }

            var stopWatch = Stopwatch.StartNew();

            AmcPacket request = new AmcPacket();
            request.Address = address;
            request.SequenceNumber = 1;
            request.Command = 2; // 2 = Write
            request.Index = index;
            request.Offset = offset;
            request.NumDataWords = (byte)(dataToWrite.Length / 2); // Two bytes per data word

            request.DataBytes = dataToWrite;

            byte[] preBytes = request.GetBytes().ToArray();

            DiscardWaiting();
            Log("SEND: " + preBytes.ToHexString());
            Log(request.ToString());

            _port.Write(preBytes, 0, preBytes.Length);

            // Assume that the drive will reply with a blank 8-byte message. There is no data and no data checksum
            int numBytesToRead = 8;

            // For a write, only the eight header bytes are read, so ResponseCode comes from the
            // header's status byte.
            byte[] readBytes = ReadExactly(numBytesToRead);
            Log("RTT: " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
            Log("RECV: " + readBytes.ToHexString());

            try
            {
                AmcPacket response = AmcPacket.FromBytes(readBytes);
                Log(response.ToString());
                return response;
            }
            catch (Exception ex)
            {
                Log("Packet error: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes one word to index 7, offset 0. The first byte is 14 to enable and 0 to disable,
        /// and the second byte is always 0.
        /// </summary>
        public void SetWriteAccess(byte address, bool writeAccessEnabled)
        {
            // non-persisted
            byte dataLow = 0;

            byte dataHigh = 0;
            if (writeAccessEnabled)
            {
                dataHigh = 14;
            }

            var response = WriteValues(address, 7, 0, dataHigh, dataLow);

            CheckResponseCode(response, "Error enabling write access");
        }

        /// <summary>
        /// Writes the control word at index 1, offset 0 with flag 2 to enable or flag 1 to disable
        /// in the first byte. A rejected reply throws with the matching verb.
        /// </summary>
        public void SetDriveEnabled(byte address, bool enabled)
        {
            // non-persisted
            byte dataLow = 0;

            byte dataHigh = 0;
            if (enabled)
            {
                dataHigh = 2; // 'Enable' flag
            }
            else
            {
                dataHigh = 1; // 'Disable' flag
            }

            var response = WriteValues(address, index: 1, offset: 0, dataToWrite: new byte[] { dataHigh, dataLow });

            string prefix = enabled ? "enabling" : "disabling";
            CheckResponseCode(response, "Error " + prefix + " drive");
        }

        /// <summary>
        /// Start the homing routine and move to the index pulse, interpreting it as counts 0.
        /// </summary>
        /// <param name="address"></param>
        public void FindHome(byte address)
        {
            // bit 5: goHome flag
            byte dataHigh = 32;

            byte dataLow = 0;

            // As in the other control-word commands, the flag goes in the first data byte and the
            // second byte stays zero.
            var response = WriteValues(address, index: 1, offset: 0, dataToWrite: new byte[] { dataHigh, dataLow });

            CheckResponseCode(response, "Error starting homing routine");
        }

        public void RunPhaseDetect(byte address)
        {
            // bit 2: runPhaseDetect flag
            byte dataHigh = 4;

            byte dataLow = 0;

            // Writes the control word at index 1, offset 0 with only bit 2 of the first byte set,
            // value 4.
            var response = WriteValues(address, index: 1, offset: 0, dataToWrite: new byte[] { dataHigh, dataLow });

            CheckResponseCode(response, "Error running phase detect");
        }

        /// <summary>
        /// Only the sign of direction matters: negative sends 16 (bit 4), positive sends 8 (bit 3),
        /// and zero sends 0, so neither jog bit is set. Unlike the other control-word commands,
        /// this one writes offset 1.
        /// </summary>
        public void Jog(byte address, int direction)
        {
            // bit 3: Jog forward CW
            // bit 4: Jog reverse CCW

            byte dataHigh = 0;
            if (direction < 0)
            {
                dataHigh = 16; // jog ccw
            }
            else if (direction > 0)
            {
                dataHigh = 8; // jog cw
            }

            byte dataLow = 0;

            var response = WriteValues(address, index: 1, offset: 1, dataToWrite: new byte[] { dataHigh, dataLow });

            CheckResponseCode(response, String.Format("Error jogging in direction {0}", direction));
        }

        /// <summary>
        /// Writes the raw value as a little-endian int32, two words, at index 62, offset 4.
        /// </summary>
        public void SetJogVelocityRaw(byte address, int rawValue)
        {
            var bytes = new EndianStructBuilder(Endianness.LittleEndian);

            bytes.AddInt32(rawValue); // Jog Velocity (int32)

            var response = WriteValues(address, index: 62, offset: 4, dataToWrite: bytes.GetBytes());

            CheckResponseCode(response, String.Format("Error setting jog velocity to {0}", rawValue));
        }

        /// <summary>
        /// Set jog velocity using internal scaling used by AMC
        /// </summary>
        public void SetJogVelocityCountsPerSec(byte address, double countsPerSec)
        {
            // AmcConvert scales counts per second to the drive's raw units with DriveConstants.Ki
            // and Ks.
            int raw = AmcConvert.Ds1CountsToRaw(countsPerSec, DriveConstants.Ki, DriveConstants.Ks);
            if (raw == 0)
            {
                // Jogging is silent no-op if velocity is zero, this is bad.
                Trace.WriteLine("Can't set zero jog velocity!");
                // A result of zero is raised to 1; negative values pass through unchanged.
                raw = 1;
            }

            SetJogVelocityRaw(address, raw);
        }

        /// <summary>
        /// The same raw value fills both int32 fields, deceleration first: eight bytes, or four
        /// words, starting at index 62, offset 0.
        /// </summary>
        public void SetJogAccelDecelRaw(byte address, int rawValue)
        {
            var bytes = new EndianStructBuilder(Endianness.LittleEndian);

            bytes.AddInt32(rawValue); // Jog Deceleration (int32)
            bytes.AddInt32(rawValue); // Jog Acceleration (int32)

            var response = WriteValues(address, index: 62, offset: 0, dataToWrite: bytes.GetBytes());

            CheckResponseCode(response, String.Format("Error setting acceleration to {0}", rawValue));
        }

        /// <summary>
        /// Set jog accel/decel using internal scaling used by AMC
        /// </summary>
        public void SetJogAccelDecelCountsPerSecSqr(byte address, double countsPerSecSqr)
        {
            // Uses only Ks, and the raw value then goes to both jog acceleration and deceleration.
            int raw = AmcConvert.Da4CountsToRaw(countsPerSecSqr, DriveConstants.Ks);
            SetJogAccelDecelRaw(address, raw);
        }

        /// <summary>
        /// Loads newValueCounts into index 57, offset 0. It then reads the control word at index 1,
        /// sets bit 3 of its first byte and writes both bytes back. Each of the three exchanges is
        /// checked, so a failure stops the sequence with its own message.
        /// </summary>
        public void SetPosition(byte address, int newValueCounts)
        {
            var bytes = new EndianStructBuilder(Endianness.LittleEndian);

            bytes.AddInt32(newValueCounts); // Position value in counts

            var response = WriteValues(address, index: 57, offset: 0, dataToWrite: bytes.GetBytes());

            CheckResponseCode(response,
                String.Format("Error setting position to {0}", newValueCounts));

            // Need to read-modify-write to cause the Control1 register
            // to take effect _on_ the drive (control words are set-once).
            response = ReadValues(address, index: 1, offset: 0, numWordsToRead: 1);
            CheckResponseCode(response,
                String.Format("Error reading control word for position {0}", newValueCounts));
            // These indices need the reply to carry a data section; when DataBytes is empty they
            // throw IndexOutOfRangeException.
            byte ctrlByte0 = response.DataBytes[0];
            byte ctrlByte1 = response.DataBytes[1];

            // Change ctrlByte0 to trigger config change
            byte newCtrlByte0 = (byte)(ctrlByte0 | 0b_0000_1000); // bit 3 = pos cfg change

            // Write back both bytes again
            response = WriteValues(address, index: 1, offset: 0,
                dataToWrite: new byte[] { newCtrlByte0, ctrlByte1 });
            CheckResponseCode(response,
                String.Format("Error applying new position value {0}", newValueCounts));
        }


        /// <summary>
        /// Writes the raw deceleration as a little-endian int32 at index 98, offset 2.
        /// </summary>
        public void SetStopDecelerationRaw(byte address, int decelRaw)
        {
            var bytes = new EndianStructBuilder(Endianness.LittleEndian);

            bytes.AddInt32(decelRaw);

            var response = WriteValues(address, index: 98, offset: 2, dataToWrite: bytes.GetBytes());

            CheckResponseCode(response, String.Format("Error setting stop deceleration to {0}", decelRaw));
        }

        public void SetStopDecelerationCountsPerSecSqr(byte address, double countsPerSecSqr)
        {
            // Uses the Da1 scaling with Ks, a different conversion from the Da4 used for jog
            // acceleration.
            int raw = AmcConvert.Da1CountsToRaw(countsPerSecSqr, DriveConstants.Ks);
            SetStopDecelerationRaw(address, raw);
        }

        /// <summary>
        /// Three writes run in this order, and each is checked, so a failure stops before later
        /// steps are sent. First the control word at index 1 gets 16 in its first byte. Then index
        /// 201 receives the word pairs 5, 1 and then 6, 0.
        /// </summary>
        public void EnableMotionEngine(byte address)
        {

            // First detect the motor commutation parameters.
            // This procedure is non-persistent, need to repeat on each reset
            var response = WriteValues(address, index: 1, offset: 0, dataToWrite: new byte[] { 16, 0 });
            CheckResponseCode(response, "Error enabling motion engine");

            // Set input mode to serial (USB)
            response = WriteValues(address, index: 201, offset: 0, dataToWrite: new byte[] { 5, 0, 1, 0 });
            CheckResponseCode(response, "Error setting comm channel mode on motion engine");

            // Enable indexer mode, which allows our custom commands
            response = WriteValues(address, index: 201, offset: 0, dataToWrite: new byte[] { 6, 0, 0, 0 });
            CheckResponseCode(response, "Error enabling indexer mode on motion engine");
        }

        public void DisableMotionEngine(byte address)
        {
            // Clears every flag in the control word at index 1, offset 0 by writing two zero
            // bytes.
            var response = WriteValues(address, index: 1, offset: 0, dataToWrite: new byte[] { 0, 0 });
            CheckResponseCode(response, "Error disabling motion engine");
        }

        /// <summary>
        /// Sends command word 2 with a zero argument to index 201, the same command channel that
        /// EnableMotionEngine and MotionEngineGoto use.
        /// </summary>
        public void AbortMotionEngineMovement(byte address)
        {
            // CMD = 2
            var response = WriteValues(address, index: 201, offset: 0, dataToWrite: new byte[] { 2, 0, 0, 0 });
            CheckResponseCode(response, "Error aborting motion engine movement");
        }

        /// <summary>
        /// Converts the target velocity and acceleration to raw units and sends a move description
        /// to index 202. It then starts the move with command 4 at index 201, which is sent only if
        /// the first write was accepted.
        /// </summary>
        public void MotionEngineGoto(byte address,
            int targetPositionCounts,
            double targetVelCountsPerSec,
            double targetAccCountsPerSecSqr)
        {
            // Velocity uses the Ds3 scaling and is sent as a 64-bit field; acceleration uses Da5,
            // which also takes the velocity.
            long targetVelRaw = AmcConvert.Ds3CountsToRaw(targetVelCountsPerSec, DriveConstants.Ks);
            uint targetAccRaw = AmcConvert.Da5CountsToRaw(
                targetAccCountsPerSecSqr,
                targetVelCountsPerSec,
                DriveConstants.Ks);

            // Layout: four int16 option words (8 bytes), the int32 target position (4), the int64
            // velocity (8) and two uint32 acceleration fields (8), which is 28 bytes or 14 words
            // in all.
            var msgBuilder = new EndianStructBuilder(Endianness.LittleEndian);
            msgBuilder.AddInt16(32); // (0) Index bits: Append this command
            msgBuilder.AddInt16(8); // (1) Opc0 bits: prepare a relative move

            // Opc1: load-and-execute
            msgBuilder.AddInt16(0); // (2) Opc1 bits: load-and-execute
            msgBuilder.AddInt16(0); // (3) Opc2 bits: Move to other side of commutation table

            msgBuilder.AddInt32(targetPositionCounts);
            msgBuilder.AddInt64(targetVelRaw);
            msgBuilder.AddUInt32(targetAccRaw);
            // The same acceleration value fills both acceleration fields.
            msgBuilder.AddUInt32(targetAccRaw);

            // CMD = 6
            var response = WriteValues(address, index: 202, offset: 0, dataToWrite: msgBuilder.GetBytes());
            CheckResponseCode(response, "Error sending dynamic index to motion engine");

            // Now enable it by sending command 4
            response = WriteValues(address, index: 201, offset: 0, dataToWrite: new byte[] { 4, 0, 0, 0 });
            CheckResponseCode(response, "Error starting dynamic index movement");
        }

        public void ClearEventHistory(byte address)
        {
            // Writes 0xFF to all twelve bytes, six words, at index 3, offset 0.
            var response = WriteValues(address, index: 3, offset: 0, dataToWrite: new byte[]
            {
                // All event codes
                0xFF, 0xFF, 0xFF, 0xFF,
                0xFF, 0xFF, 0xFF, 0xFF,

                // All timestamps
                0xFF, 0xFF, 0xFF, 0xFF,
            });
            CheckResponseCode(response, "Error clearing event history");
        }

        public int GetEncoderCounts(byte address)
        {
            // Two words hold one little-endian int32 count.
            var response = ReadValues(address, index: 14, offset: 0, numWordsToRead: 2);
            CheckResponseCode(response, "Error getting encoder position");

            int position = response.DataParser.GetInt32();
            return position;
        }

        /// <summary>
        /// Get linear velocity (counts per second) that is computed from the post-filtered velocity
        /// </summary>
        public double GetVelocityMeasuredPostFilterCountsPerSec(byte address)
        {
            // Reads the raw int32 velocity at index 17, offset 2 and converts it back to counts
            // per second with Ki and Ks.
            var response = ReadValues(address, index: 17, offset: 2, numWordsToRead: 2);
            CheckResponseCode(response, "Error getting velocity");

            int rawVelocity = response.DataParser.GetInt32();
            double velCounts = AmcConvert.Ds1RawToCounts(rawVelocity, DriveConstants.Ki, DriveConstants.Ks);
            return velCounts;
        }

        /// <summary>
        /// Reads one word at index 16, offset 3 as a signed int16, so the result stays within
        /// -32768 to 32767.
        /// </summary>
        public int GetMeasuredDcCurrentRaw(byte _address)
        {
            var response = ReadValues(_address, index: 16, offset: 3, numWordsToRead: 1);
            CheckResponseCode(response, "Error getting current");

            int rawValue = response.DataParser.GetInt16();
            return rawValue;
        }

        /// <summary>
        /// Get DC current in amps.
        /// </summary>
        public double GetMeasuredDcCurrentAmps(byte address)
        {
            int rawValue = GetMeasuredDcCurrentRaw(address);
            // Scaled to amps with DriveConstants.Kp.
            return AmcConvert.Dc1RawToAmps(rawValue, DriveConstants.Kp);
        }

        /// <summary>
        /// Get AMC internal clock in msec
        /// </summary>
        public long GetClockMsec(byte address)
        {
            // Three words, six bytes, are parsed as one 48-bit little-endian value.
            var response = ReadValues(address, index: 40, offset: 0, numWordsToRead: 3);
            CheckResponseCode(response, "Error getting clock");

            long clock = response.DataParser.GetInt48();
            return clock;
        }

        public int GetMeasuredPositionCounts(byte address)
        {
            var response = ReadValues(address, index: 18, offset: 0, numWordsToRead: 2);
            CheckResponseCode(response, "Error retrieving measured position");

            int result = response.DataParser.GetInt32();
            return result;
        }

        public int GetFollowingErrorCounts(byte address)
        {
            // Reads the same index 18 as the measured position, but at offset 6.
            var response = ReadValues(address, index: 18, offset: 6, numWordsToRead: 2);
            CheckResponseCode(response, "Error retrieving following error");

            int result = response.DataParser.GetInt32();
            return result;
        }

        public AmcDriveStatus GetDriveStatus(byte address)
        {
            // The seven words are assigned to the status fields in reply order, each taken from
            // the reply's single cached DataParser.
            var response = ReadValues(address, index: 2, offset: 0, numWordsToRead: 7);
            CheckResponseCode(response, "Error retrieving drive status");

            var ds = new AmcDriveStatus();
            var dp = response.DataParser;
            ds.DriveBridgeStatus = dp.GetUInt16();
            ds.DriveProtectionStatus = dp.GetUInt16();
            ds.SystemProtectionStatus = dp.GetUInt16();
            ds.DriveStatus1 = dp.GetUInt16();
            ds.DriveStatus2 = dp.GetUInt16();
            ds.DriveStatus3 = dp.GetUInt16();
            ds.ActiveConfigStatus = dp.GetUInt16();
            return ds;
        }


        public int GetActiveMode(byte address)
        {
            var response = ReadValues(address, index: 211, offset: 2, numWordsToRead: 1);
            CheckResponseCode(response, "Error getting active mode");

            int result = response.DataParser.GetInt16();
            return result;
        }

        public string GetActiveModeString(byte address)
        {
            // Codes 0 to 3 get names; any other value is returned as an unknown mode with its
            // number.
            int activeModeNum = GetActiveMode(address);
            if (activeModeNum == 0) return "Standby mode";
            if (activeModeNum == 1) return "Homing mode";
            if (activeModeNum == 2) return "Jog mode";
            if (activeModeNum == 3) return "Motion engine mode";

            return String.Format("Unknown mode ({0})", activeModeNum);
        }

        public int GetMotionEngineStatus(byte address)
        {
            var response = ReadValues(address, index: 41, offset: 4, numWordsToRead: 1);
            CheckResponseCode(response, "Error getting motion engine status");

            int result = response.DataParser.GetInt16();
            return result;
        }

        public string GetMotionEngineStatusString(byte address)
        {
            int mex = GetMotionEngineStatus(address);
            // Negative or out-of-range codes yield UNKNOWN(n) instead of indexing past the end of
            // AmcStrings.MotionEngineState.
            if (mex < 0 || mex >= AmcStrings.MotionEngineState.Length)
            {
                return String.Format("UNKNOWN({0})", mex);
            }

            return AmcStrings.MotionEngineState[mex];
        }

        /// <summary>
        /// Turns any status other than Complete, including UnrecognizedResponseCode, into an
        /// Exception whose message begins with prefixText.
        /// </summary>
        private void CheckResponseCode(AmcPacket response, string prefixText)
        {
            if (response.ResponseCode != AmcResponseCode.Complete)
            {
                throw new Exception(prefixText + "; Response code: " + response.ResponseCode.ToString());
            }
        }

        /// <summary>
        /// Calls Read repeatedly until the buffer is full, since one Read may return only part of
        /// the reply. Each pass logs its progress and duration. The logged hex covers the whole
        /// buffer, so unfilled positions show as zero.
        /// </summary>
        private byte[] ReadExactly(int numBytesToRead)
        {
            byte[] bytes = new byte[numBytesToRead];
            int numRead = 0;
            while (numRead < numBytesToRead)
            {
                var stopWatch = Stopwatch.StartNew();
                numRead += _port.Read(bytes, numRead, numBytesToRead - numRead);
                stopWatch.Stop();
                Log($"RECV ({numRead}/{numBytesToRead}): {(bytes.ToHexString())} (in {stopWatch.ElapsedMilliseconds} ms)");
            }
            return bytes;
        }


        /// <summary>
        /// Skips delivery when logging is off; the null-conditional call avoids an exception when
        /// no handler is attached.
        /// </summary>
        private void Log(string text)
        {
            if (LoggingEnabled)
            {
                TextLogged?.Invoke(text);
            }
        }
    }
}
