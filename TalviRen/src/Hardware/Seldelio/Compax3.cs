using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Talks directly to the drive over its RS-232 port using the
    /// SCL protocol defined in Appendix D of the COMPAX3 manual.
    /// </summary>
    /// <remarks>
    /// All timeouts on data reads/writes should be less than 1 second,
    /// or else there may be timing issues, because C3 times out if it
    /// receives one byte every 1 second.
    /// </remarks>
    public partial class Compax3Client
    {
        #region Members

        TalviRen.Serial.Mono.SerialPort _port;

        #endregion

        #region Constructor

        public Compax3Client()
        {

        }

        #endregion

        #region Properties

        public bool IsConnected
        {
            get { return _port != null && _port.IsOpen; }
        }

        #endregion

        #region Methods

        public void Connect(string comPort)
        {
            if (IsConnected)
            {
                Disconnect();
            }

            // Opening a new port first closes any open one, so only one port is held at a time.
            _port = new TalviRen.Serial.Mono.SerialPort(comPort, 115200);
            _port.Open();
            // Timeouts stay at 1 s or below, in line with the drive's per-byte timeout noted in
            // the class remarks.
            _port.ReadTimeout = 1000;
            _port.WriteTimeout = 1000;
        }

        public void Disconnect()
        {
            if (_port != null)
            {
                _port.Close();
                _port = null;
            }
        }

        #region Read Requests

        /// <summary>
        /// Makes a request to read an object.
        /// </summary>
        /// <param name="objectIdString">A phrase like "2222.9"</param>
        public C3Packet ReadObj(string objectIdString)
        {
            var objId = new C3ObjectId(objectIdString);
            return ReadObj(objId);
        }

        public int ReadI24(string objectIDString)
        {
            return ReadObj(objectIDString).I24Value;
        }

        public long ReadI48(string objectIDString)
        {
            return ReadObj(objectIDString).I48Value;
        }

        public double ReadF24(string objectIDString)
        {
            return ReadObj(objectIDString).F24Value;
        }

        public double ReadF48(string objectIDString)
        {
            return ReadObj(objectIDString).F48Value;
        }

        public double ReadReal(string objectIDString)
        {
            return ReadObj(objectIDString).RealValue;
        }

        /// <summary>
        /// Returns the raw bytes associated with an object.
        /// 
        /// Most of the Get___() functions parse into a specific data format,
        /// but sometimes we need the raw data.
        /// </summary>
        /// <param name="objectIDString">A phrase like "2222.9"</param>
        public byte[] ReadRawValue(string objectIDString)
        {
            return ReadObj(objectIDString).ReadResponseRawValue;
        }

        /// <summary>
        /// Makes a request to read an object.
        /// </summary>
        /// <param name="objectId">Which object to read. Will send "read" command
        /// with ID. Don't include any value.</param>
        public C3Packet ReadObj(C3ObjectId objectId)
        {
            var packetToSend = C3Packet.CreateReadObjectPacket(new C3ObjectId[] { objectId });
            var bytes = packetToSend.ToBytes().ToArray();
            _port.Write(bytes, 0, bytes.Length);

            var p = ReadNextPacket();

            // Any other packet type, such as an error response, becomes an exception instead of
            // being parsed as a value.
            if (p.PacketType != C3PacketType.ReadResponse)
            {
                throw new Exception(string.Format("Expected ReadResponse packet, but got {0}", p.PacketType));
            }
            return p;
        }

        /// <summary>
        /// Makes a request to read an object.
        /// </summary>
        /// <param name="objectId">Which objects to read, must be a phrase like "2222.9".
        /// Do not include any response data.</param>
        public C3Packet ReadMultiple(params string[] objectId)
        {
            var objectIds = new C3ObjectId[objectId.Length];
            for (int i = 0; i < objectId.Length; i++)
            {
                objectIds[i] = new C3ObjectId(objectId[i]);
            }

            var packetToSend = C3Packet.CreateReadObjectPacket(objectIds);
            var bytes = packetToSend.ToBytes().ToArray();
            _port.Write(bytes, 0, bytes.Length);

            // Unlike ReadObj, the packet type is not checked here. Callers get whatever arrives,
            // including error packets.
            var p = ReadNextPacket();
            return p;
        }

        /// <summary>
        /// Constructs a string like "666.1" that can be used to read a sample
        /// in the data log.
        /// </summary>
        public static string GetScopeSampleObject(int channel, C3DataType dataType, bool useBulk)
        {
            if (channel < 1 || channel > 4)
            {
                throw new ArgumentOutOfRangeException("channel", channel,
                    string.Format("Channel must be between 1 and 4, got: {0}", channel));
            }

            // I48 counts as 48-bit here, not as a float. The flag only picks the 48-bit object.
            bool isFloatDataType = (dataType == C3DataType.F48 || dataType == C3DataType.I48
                || dataType == C3DataType.REAL);
            // Channels 1-4 map to object pairs 648/649, 650/651, 652/653, 654/656 is not the case:
            // channel 4 gives 654 or 655. The I24/F24 object is even, and the 48-bit object is the
            // next one up. Example: channel 3 with REAL gives 648 + 4 + 1 = 653.
            var objectId = 648 + ((channel - 1) * 2);
            if (isFloatDataType)
            {
                objectId++;
            }
            // Subindex 2 reads one sample per request. Subindex 1 is the bulk read that
            // ReadScopeSamples unpacks 12 bytes at a time.
            int subIndex = 2;
            if (useBulk)
            {
                subIndex = 1;
            }
            return string.Format("{0}.{1}", objectId, subIndex);
        }

        /// <summary>
        /// Reads the samples that were recorded by the DataLogger.
        /// </summary>
        public List<double> ReadScopeSamplesSlow(int channel, C3DataType dataType,
            int numSamplesToRead)
        {
            var samples = new List<double>();
            var obj = GetScopeSampleObject(channel, dataType, false);
            // Each sample costs a full request/response round trip on the serial line.
            for (int i = 0; i < numSamplesToRead; i++)
            {
                double value;
                if (dataType == C3DataType.I48)
                {
                    value = ReadI48(obj);
                }
                else if (dataType == C3DataType.REAL)
                {
                    value = ReadReal(obj);
                }
                else if (dataType == C3DataType.F48)
                {
                    value = ReadF48(obj);
                }
                else if (dataType == C3DataType.F24)
                {
                    value = ReadF24(obj);
                }
                else if (dataType == C3DataType.I24)
                {
                    value = ReadI24(obj);
                }
                else
                {
                    throw new Exception("Unsupported datatype: " + dataType);
                }

                samples.Add(value);
            }

            return samples;
        }

        /// <summary>
        /// Reads the samples that were recorded by the DataLogger.
        /// </summary>
        public List<double> ReadScopeSamples(int channel, C3DataType type, int numSamples)
        {
            // The number of bytes used to encode each value.
            int bytesPerValue;
            Func<IList<byte>, double> parseFn;

            var objList = GetScopeSampleObject(channel, type, true);
            switch (type)
            {
                default:
                    throw new ArgumentException("Unsupported type: " + type);
                case C3DataType.I24:
                    bytesPerValue = 3;
                    parseFn = b => C3Packet.BytesToI24(b);
                    break;
                case C3DataType.F24:
                    bytesPerValue = 3;
                    parseFn = bytesAsIList => C3Packet.BytesToF24(bytesAsIList);
                    break;
                case C3DataType.I48:
                    bytesPerValue = 6;
                    parseFn = b => C3Packet.BytesToI48(b);
                    break;
                case C3DataType.F48:
                    bytesPerValue = 6;
                    parseFn = bytesAsIList => C3Packet.BytesToF48(bytesAsIList);
                    break;
                case C3DataType.REAL:
                    bytesPerValue = 6;
                    parseFn = bytesAsIList => C3Packet.BytesToRealValue(bytesAsIList);
                    break;
            }

            // Each sample we read contains up to 12 bytes (73 limit in SCL, but
            // we are in "Raw mode" apparently)
            int samplesPerObj = 12 / bytesPerValue;

            // Keep reading until we've read all the samples
            var values = new List<double>();
            while (values.Count < numSamples)
            {
                var sampleUnreadCount = numSamples - values.Count;

                // How many samples could we might we try to read with 1 packet
                var numObjSamplesToReadInOnePacket = sampleUnreadCount / samplesPerObj;

                // Don't overflow the packet size. SCL supports 73 values/packet but Compax3 can't
                // handle it (labview code used 30).
                var maxIndvObjsPerPacket = 20;
                if (numObjSamplesToReadInOnePacket > maxIndvObjsPerPacket)
                {
                    numObjSamplesToReadInOnePacket = maxIndvObjsPerPacket;
                }

                // A remainder smaller than samplesPerObj would give zero objects and the loop
                // would never end. Reading one whole object still finishes the job, because the
                // extra values are dropped by the values.Count check below.
                if (numObjSamplesToReadInOnePacket == 0)
                {
                    // We have some samples left to read but in order to read them we need
                    // to read less than samplesPerObj. Fall back to 1 obj at a time
                    numObjSamplesToReadInOnePacket = 1;
                }

                // Please sir, can I have some more
                var objList2 = new string[numObjSamplesToReadInOnePacket];
                for (int i = 0; i < numObjSamplesToReadInOnePacket; i++)
                {
                    objList2[i] = objList;
                }

                // Grab some samples
                var p = this.ReadMultiple(objList2);

                // Parse and append the bytes we read to the list of values
                var bytesRead = p.ReadResponseRawValue;
                // This buffer is reused for every value, so parseFn must use the bytes right away
                // and not keep a reference to them.
                var valueBytes = new byte[bytesPerValue];

                // This assumes the response holds numObjs * 12 raw bytes, concatenated in request
                // order. A shorter response throws IndexOutOfRange.
                var numSamplesToParse = numObjSamplesToReadInOnePacket * samplesPerObj;
                // The values.Count limit drops surplus values from the last object, so the result
                // always has exactly numSamples entries.
                for (int i = 0; i < numSamplesToParse && values.Count < numSamples; i++)
                {
                    var byteOffset = i * bytesPerValue;
                    for (int j = 0; j < bytesPerValue; j++)
                    {
                        valueBytes[j] = bytesRead[byteOffset + j];
                    }                   
                    var value = parseFn(valueBytes);
                    values.Add(value);
                }
            }

            return values;
        }

        /// <summary>
        /// Returns value of "position change at trigger".
        /// </summary>
        public int ScopeReadTriggerEventPosition()
        {
            return ReadI24("656.6");
        }

        public int ScopeGetTriggerDelaySamples()
        {
            return ReadI24("656.7");
        }


        #endregion

        /// <summary>
        /// Blocking call reads until a response is received or an exception occurrs
        /// </summary>
        C3Packet ReadNextPacket()
        {
            // A new packet is built per call, so partial data from an earlier call cannot carry
            // over.
            C3Packet packet = new C3Packet();            
            var readBuffer = new byte[1024];
            while (true)
            {
                // This blocks until the port's ReadTimeout (1 s, set in Connect) expires, then
                // throws. Bytes after the packet end in the same read are discarded, so they never
                // reach the next request.
                int numBytesRead = _port.Read(readBuffer, 0, readBuffer.Length);
                for(int i = 0; i < numBytesRead; i++)
                {
                    packet.AddByte(readBuffer[i]);
                    if (packet.IsPacketFinished)
                    {                        
                        return packet;
                    }
                }
            }
        }
        #endregion

        #region Write Requests

        /// <summary>
        /// Assign an ID to an object and send to COMPAX3 unit.
        /// </summary>
        public C3Packet WriteObj(C3ObjectId c3ObjectId, byte[] value)
        {
            var packetToSend = C3Packet.CreateWriteObjectPacket(c3ObjectId, value);
            var bytes = packetToSend.ToBytes().ToArray();
            _port.Write(bytes, 0, bytes.Length);

            // The response is returned unchecked. The typed Write methods are the ones that
            // require PosAck.
            var response = this.ReadNextPacket();
            return response;
        }

        /// <summary>
        /// Writes a byte array to an object.
        /// </summary>
        /// <param name="objectId">Must be a phrase like "2222.9"</param>
        public C3Packet WriteObj(string objectId, byte[] value)
        {
            var c3ObjectId = new C3ObjectId(objectId);
            return WriteObj(c3ObjectId, value);
        }

        public void WriteI24(string objectId, int value)
        {
            var c3ObjectId = new C3ObjectId(objectId);
            WriteI24(c3ObjectId, value);
        }

        public void WriteI24(C3ObjectId c3ObjectId, int value)
        {
            byte[] valueBytes = TalviRen.Hardware.Seldelio.C3Packet.I24ToBytes(value);
            var response = WriteObj(c3ObjectId, valueBytes);
            // Throws Compax3Exception unless the drive acknowledges the write.
            MustBePosAck(response);
        }

        public void WriteI48(string objectId, long value)
        {
            byte[] valueBytes = TalviRen.Hardware.Seldelio.C3Packet.I48ToBytes(value);
            var response = this.WriteObj(objectId, valueBytes);
            MustBePosAck(response);
        }

        public void WriteF24(string objectId, double value)
        {
            byte[] valueBytes = TalviRen.Hardware.Seldelio.C3Packet.F24ToBytes(value);
            var response = this.WriteObj(objectId, valueBytes);
            // Throws a plain Exception rather than Compax3Exception, so callers that only catch
            // Compax3Exception will not catch it.
            if (response.PacketType != C3PacketType.PosAck)
            {
                throw new Exception(string.Format(
                    "After writing {0}={1}, expected PosAck but received: {2}",
                    objectId, value, response));
            }
        }

        public void WriteF48(string objectId, double value)
        {
            byte[] valueBytes = TalviRen.Hardware.Seldelio.C3Packet.F48ToBytes(value);
            var response = this.WriteObj(objectId, valueBytes);
            MustBePosAck(response);
        }

        public void WriteReal(string objectId, double value)
        {
            byte[] valueBytes = TalviRen.Hardware.Seldelio.C3Packet.RealValueToBytes(value);
            var response = this.WriteObj(objectId, valueBytes);
            if (response.PacketType != C3PacketType.PosAck)
            {
                throw new Exception(string.Format(
                    "After writing {0}={1}, expected PosAck but received: {2}",
                    objectId, value, response));
            }
        }

        /// <summary>
        /// Reads object 820.3 = Configurable axis bus address.
        /// </summary>
        public int GetNodeId()
        {
            return ReadI24("820.3");
        }

        public static string GetAxisNameFromNodeId(int nodeId)
        {
            string axisName = "UNKNOWN AXIS";

            if (nodeId == 1)
                axisName = "Azimuth axis";
            else if (nodeId == 2)
                axisName = "Altitude axis";
            else if (nodeId == 3)
                axisName = "Rotator 1 axis";
            else if (nodeId == 4)
                axisName = "Rotator 2 axis";

            return axisName;
        }

        /// <summary>
        /// Object 2350.1
        /// 
        /// This is the 'C' value in hte 'PD^2 + C' signal generator that we can enable.
        /// </summary>
        /// <param name="value"></param>
        public void SetSignalGeneratorControl(int value)
        {
            WriteI24("2350.1", value);
        }

        /// <summary>
        /// Object 420.2.
        /// 
        /// Size of the following error (deviation up to which a following error message is suppressed).
        /// </summary>
        public double GetFollowingErrorWindow()
        {
            return ReadReal("420.2");
        }

        /// <summary>
        /// Object 420.2.
        /// 
        /// Size of the following error (deviation up to which a following error message is suppressed).
        /// </summary>
        public void SetFollowingErrorWindow(double value)
        {
            WriteReal("420.2", value);
        }

        /// <summary>
        /// Object 420.3.
        /// 
        /// Time delay for following error monitoring.
        /// </summary>
        public int GetFollowingErrorTime()
        {
            return ReadI24("420.3");
        }

        public void SetFollowingErrorTime(int value)
        {
            WriteI24("420.3", value);
        }

        public void SetSignalGeneratorAmplitudeF24(double value)
        {
            WriteF24("2350.2", value);
        }

        public void SetSignalGeneratorAmplitudeReal(double value)
        {
            WriteReal("2350.8", value);
        }

        public void SetSignalGeneratorRealPartC(double value)
        {
            WriteF24("2350.5", value);
        }

        public void SetSignalGeneratorImaginaryPartC(double value)
        {
            WriteF24("2350.6", value);
        }

        public void SetSignalGeneratorTarget(int target)
        {
            WriteI24("2350.3", target);
        }

        /// <summary>
        /// Computes the real/imag values required for the signal
        /// generator to generate a frequency 'freqHz'.
        /// </summary>
        /// <param name="freqHz"></param>
        /// <param name="realPart"></param>
        /// <param name="imagPart"></param>
        public static void FreqToComplex(double freqHz, out double realPart, out double imagPart)
        {
            // The angle per step is 2*pi*f/8000. For example, 100 Hz gives b = 0.0785 rad,
            // realPart about 0.0785 and imagPart about 0.9969.
            int riseTimeSpeedLoop = 8000;
            double twoPi = 2 * Math.PI;
            double a = twoPi * freqHz;
            double b = a / riseTimeSpeedLoop;

            realPart = Math.Sin(b);
            imagPart = Math.Cos(b);
        }

        /// <summary>
        /// Sets the C = complex(realPart, imagPart)
        /// </summary>
        /// <param name="realPart"></param>
        /// <param name="imagPart"></param>
        public void SetSignalGeneratorDComplex(double realPart, double imagPart)
        {
            byte[] realBytes = C3Packet.F24ToBytes(realPart);
            byte[] imagBytes = C3Packet.F24ToBytes(imagPart);
            // The value is 6 bytes: the 3-byte F24 real part first, then the 3-byte F24 imaginary
            // part.
            var valueBytes = new byte[6] {
                realBytes[0], realBytes[1], realBytes[2],
                imagBytes[0], imagBytes[1], imagBytes[2]
            };

            var response = this.WriteObj("2350.7", valueBytes);
            MustBePosAck(response);
        }

        public int GetStatusWord()
        {
            return ReadI24("1000.3");
        }

        /// <summary>
        /// Given the status word, returns a string that describes the meaning of each bit.
        /// </summary>
        /// <param name="statusWordValue"></param>
        public static string StatusWordToString(int statusWordValue)
        {
            string result;

            // Bit 2 (Operation enable) alone decides the "ready"/"inactive" label on the header
            // line.
            bool axisIsReady = (statusWordValue & 4) != 0;
            string readyString = "inactive";
            if (axisIsReady)
                readyString = "ready";

            result = StringUtil.ToBinaryString(statusWordValue, 16, 4) + readyString + Environment.NewLine;

            AppendBitDescription(statusWordValue, 0, "", "Ready to switch on", ref result);
            AppendBitDescription(statusWordValue, 1, "", "Switched on", ref result);
            AppendBitDescription(statusWordValue, 2, "", "Operation enable", ref result);
            AppendBitDescription(statusWordValue, 3, "", "Fault", ref result);
            // Bits 4 and 5 are reported when they are low, matching the "0=" meaning in
            // StatusWord1Bit.
            AppendBitDescription(statusWordValue, 4, "Voltage enable", "", ref result);
            AppendBitDescription(statusWordValue, 5, "Quick stop", "", ref result);
            AppendBitDescription(statusWordValue, 6, "", "Switch on disable", ref result);
            AppendBitDescription(statusWordValue, 7, "", "", ref result);
            AppendBitDescription(statusWordValue, 8, "", "Drive motionless", ref result);
            AppendBitDescription(statusWordValue, 9, "", "EPL-Remote", ref result);
            AppendBitDescription(statusWordValue, 10, "", "Target reached", ref result);
            AppendBitDescription(statusWordValue, 11, "", "Internal limit active", ref result);
            AppendBitDescription(statusWordValue, 12, "", "Setpoint acknowledge", ref result);
            AppendBitDescription(statusWordValue, 13, "", "Following error", ref result);
            AppendBitDescription(statusWordValue, 14, "", "", ref result);
            AppendBitDescription(statusWordValue, 15, "", "Registration mark detected", ref result);

            return result;
        }

        void MustBePosAck(C3Packet packet)
        {
            if (packet.PacketType != C3PacketType.PosAck)
            {                
                throw new Compax3Exception(string.Format("Expected PosAck reponse, but got: {0}",
                    packet));
            }
        }

        /// <summary>
        /// Stores the RAM param values to flash.
        /// </summary>
        public void ValidateParameters()
        {
            WriteI24("210.10", 1);
        }

        public void SetSignalGeneratorRawSignalValue(double value)
        {
            WriteReal("2350.9", value);
        }

        /// <summary>
        /// Object 2210.4
        /// 
        /// Returns the 0-199 value that is an indirect indicator for velocity loop performance.
        /// </summary>
        public int GetVelocityPTerm()
        {
            return ReadI24("2210.4");
        }

        /// <summary>
        /// Object 2210.4.
        /// 
        /// Sets the 0-199 value that is an indirect indicator for velocity loop performance.
        /// 
        /// 200 percent = max speed.
        /// </summary>
        public void SetVelocityPTerm(int percent)
        {
            WriteI24("2210.4", percent);
        }
        #endregion

        #region Scope-Related

        /// <summary>
        /// Returns the "last index written" pointer.
        /// </summary>
        public int ScopeGetNumSamplesRecorded()
        {
            return ReadI24("657.3");
        }

        public void ScopeSetChannelPointer(int channel, int pointer)
        {
            if (channel < 1 || channel > 4)
            {
                throw new ArgumentOutOfRangeException("channel");
            }
            int ix = channel;
            WriteI24(string.Format("{0}.{1}", 645, ix), pointer);
        }

        /// <summary>
        /// Stop the scope. Later, you can read with ScopeGetNumSamplesRecorded()
        /// </summary>
        public void ScopeStop()
        {
            WriteObj("657.1", new byte[3]);
        }

        public void ScopeSetPointer(int channel, int pointer)
        {
            WriteI24(string.Format("645.{0}", channel), pointer);
        }

        public int ScopeGetPointer(int channel)
        {
            return ReadI24(string.Format("645.{0}", channel));
        }

        public void ScopeDisableLogicAnalyzer()
        {
            WriteI24("660.1", 0);
        }

        public void ScopeSetNumSamples(int numSamples)
        {
            WriteI24("657.3", numSamples);
        }

        public int ScopeGetNumChannels()
        {
            return ReadI24("657.5");                        
        }

        public void ScopeSetNumChannels(int numChannels)
        {
            WriteI24("657.5", numChannels);
        }

        public enum TriggerEdge : int
        {
            Falling = 0,
            Rising = 1
        }

        /// <summary>
        /// Sets which channel (starting at 1) to use as the oscilloscope trigger
        /// </summary>
        public void ScopeSetTriggerChannel(int channelStartingAt1)
        {
            // The drive numbers channels from 0, so channel 1 is written as 0.
            WriteI24("656.1", channelStartingAt1 - 1);
        }

        public void ScopeSetTriggerType(int type)
        {
            WriteI24("656.2", type);
        }

        public void ScopeSetTriggerEdge(TriggerEdge edge)
        {
            WriteI24("656.3", (int)edge);
        }

        /// <summary>
        /// Sets trigger level. The object type depends on the type of
        /// Trigger Channel returned by GetTriggerChannel().
        /// </summary>
        /// <param name="triggerLevelType"></param>
        /// <param name="value"></param>
        public void ScopeSetTriggerLevel(C3DataType triggerLevelType, double value)
        {
            string i24Id = "656.4";
            string i48Id = "656.5";

            // The 24-bit types go to 656.4 and the 48-bit types go to 656.5.
            if (triggerLevelType == C3DataType.I24)
            {
                WriteI24(i24Id, (int)value);
            }
            else if (triggerLevelType == C3DataType.F24)
            {
                WriteF24(i24Id, value);
            }
            else if (triggerLevelType == C3DataType.I48)
            {
                // The value goes through an int cast, so levels outside the int range overflow
                // before they are written as I48.
                WriteI48(i48Id, (int)value);

            }
            else if (triggerLevelType == C3DataType.F48)
            {
                WriteF48(i48Id, value);
            }
            else if (triggerLevelType == C3DataType.REAL)
            {
                WriteReal(i48Id, value);
            }
            else
            {
                throw new ArgumentException("Unsupported data type for trigger: "
                    + triggerLevelType);
            }
        }

        /// <summary>
        /// Sets the number of samples recorded before the trigger occurred.
        /// This depends on the sample time used.
        /// </summary>
        /// <param name="numSamplesBeforeTrigger"></param>
        public void ScopeSetTriggerDelaySamples(int numSamplesBeforeTrigger)
        {            
            WriteI24("656.7", numSamplesBeforeTrigger);
        }

        /// <summary>
        /// Sets the trigger mask to the specified binary.
        /// </summary>
        /// <param name="mask"></param>
        public void ScopeSetTriggerMask(int mask)
        {
            WriteI24("656.8", mask);
        }

        /// <summary>
        /// Sets the amount of time between consecutive scope samples.
        /// </summary>
        /// <param name="sampleIntervalX125us"></param>
        public void ScopeSetSampleInterval125us(int sampleIntervalX125us)
        {
            WriteI24("657.4", sampleIntervalX125us);
        }

        public void ScopeSetChannel(int channel, C3ObjectId objectId)
        {
            // The ID bytes of the logged object are written raw, and the write response is not
            // checked.
            WriteObj(string.Format("658.{0}", channel), objectId.ToBytes());           
        }

        /// <summary>
        /// Starts/stops datalogger.
        /// </summary>
        public void ScopeSetStatus(params byte[] statusBytes)
        {
            WriteObj("657.1", statusBytes);
        }

        /// <summary>
        /// Starts the scope. Sets the status.
        /// 
        /// If waitForTrigger is True, then the status will be "Waiting for trigger".
        /// Otherwise, the status will be "Triggered".
        ///             
        /// ScopeSetStatus byte array
        /// ---------------------
        /// {0, 0, 1} is "scope stopped/not ready"        
        /// {0, 0, 33} is "waiting for trigger"
        /// {0, 3, 35} is "running"
        /// {0, 12, 36} is "triggered"
        /// </summary>
        public void ScopeStart(bool waitForTrigger)
        {
            if (waitForTrigger)
            {
                // waitForTrigger=true writes {0,0,1}, and false writes {0,0,33}. This matches the
                // "waiting for trigger" table entry only in the false case.
                ScopeSetStatus(new byte[] { 0, 0, 1 });
            }
            else
            {
                ScopeSetStatus(new byte[] { 0, 0, 33 }); // this does force a trigger                
            }
        }

        /// <summary>
        /// Returns the raw 24-bit scope status value (i.e. same as ScopeGetStatus)
        /// </summary>
        public int ScopeGetStatusRaw()
        {
            return ReadI24("657.1");
        }

        public ScopeStatus ScopeGetStatus()
        {
            return ScopeStatus.Parse(ScopeGetStatusRaw());
        }

        public class ScopeStatus
        {
            public bool WaitingForTrigger;
            public bool Triggered;
            public bool Sampling;
            public bool DataReady;
            public bool Overflowed;
            public bool HasUnknownValue;
            public bool UnknownMidC;
            public int RawValue;

            public static ScopeStatus Parse(int value)
            {
                var status = new ScopeStatus();
                status.RawValue = value;

                //
                // LSB
                //
                var lsb = value & 0xFF; // low byte
                // Only the low byte picks the state. Values 1, 3, 4, 35 and 36 are known, and any
                // other value sets HasUnknownValue.
                if (lsb == 0x1)
                {
                    status.WaitingForTrigger = true;
                }
                else if (lsb == 3)
                {
                    status.Triggered = true;
                    status.Sampling = true;
                }
                else if (lsb == 4)
                {
                    status.Triggered = true;
                    status.DataReady = true;
                }
                else if (lsb == 35)
                {
                    status.Sampling = true;
                }
                else if (lsb == 36)
                {
                    status.DataReady = true;
                }
                else
                {
                    status.HasUnknownValue = true;
                }

                //
                // MidC
                //
                var midC = (value >> 8) & 0xFF;
                // Scope might be in other states? We haven't seen other MidC values yet
                if (midC == 3)
                {
                    status.Overflowed = true;
                }
                else if (midC == 12)
                {
                    status.UnknownMidC = true;
                }

                return status;
            }

            public override string ToString()
            {
                var possibilities = new List<string>();
                if (WaitingForTrigger) possibilities.Add("Waiting for trigger");
                if (Triggered) possibilities.Add("Triggered");
                if (Sampling) possibilities.Add("Sampling");
                if (DataReady) possibilities.Add("Data ready");
                if (Overflowed) possibilities.Add("Overflowed");
                if (HasUnknownValue) possibilities.Add("Unknown");
                if (UnknownMidC) possibilities.Add("UnknownMidC");
                // "Stopped" is shown only when no flag is set. Low byte 0 sets HasUnknownValue, so
                // it is shown as "Unknown" and not "Stopped".
                if (possibilities.Count == 0)
                {
                    possibilities.Add("Stopped");
                }
                return string.Join(", ", possibilities.ToArray());
            }
        }
        #endregion

        /// <summary>
        /// A bit whose description is empty for its current state adds no line at all.
        /// </summary>
        static void AppendBitDescription(int value, int bitNum, string descriptionIfLow, string descriptionIfHigh, ref string result)
        {
                int bit = (value >> bitNum) & 1;
                if (bit == 0)
                {
                    if (descriptionIfLow != "")
                    {
                        result = result + descriptionIfLow + Environment.NewLine;
                    }
                }
                else
                {
                    if (descriptionIfHigh != "")
                    {
                        result = result + descriptionIfHigh + Environment.NewLine;
                    }
                }
        }
    }


    /// <summary>
    /// Generic IO or transmission errors (misparsed packet, timed out read..)
    /// </summary>
    [Serializable]
    public class Compax3Exception : Exception
    {
        public Compax3Exception() { }
        public Compax3Exception(string message) : base(message) { }
        public Compax3Exception(string message, Exception inner) : base(message, inner) { }
        protected Compax3Exception(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }


}
