using System;
using System.Text;
using System.Numerics;
using TalviRen.ControlSystems;
using TalviRen.Datastruct;
using TalviRen.Maths;
using System.Collections.Generic;

namespace TalviRen.Hardware.Elmo
{
    public class ElmoRecorder
    {
        private ElmoCommSession _elmo;
        private int _ts = -1;

        private int _numSampledParameters = 0;
        private int _requestedRecorderGap = 0;

        public ElmoRecorder(ElmoCommSession elmo)
        {
            _elmo = elmo;
        }


        public int NumRequestedSamples { get; private set; }
        public bool WaitingForData { get; private set; }


        /// <summary>
        /// Percent of the recorders total space allocated to pre-trigger. 
        /// This is a whole number between 0 and 100
        /// Only has an effect if a trigger is given
        /// </summary>
        public int PreTriggerPercent { get; set; }


        /// <summary>
        /// Value between 0 and 100. Specifies what percent along a range the trigger level RV[16] variable must meet to
        /// begin recording. 0 = start of range, 100 = end of range.
        /// Only has an effect if a trigger is given
        /// </summary>
        public double TriggerLevel { get; set; }


        public void BeginRecording(int value1ToRecord, int value2ToRecord, int trigger,  
            int recorderGap, int numSamples)
        {
            GetTSOnce(); //Read TS once when we start recording

            _requestedRecorderGap = recorderGap;

            // RR=0 stops any running recording before the channels and trigger are reprogrammed.
            _elmo.ClearRequests();
            _elmo.AddCommandRequest("RR=0");

            _numSampledParameters = 1;
            int rc = 1;//we must 'activate' recorder channels by 'taking their address' to set RC = 1 or 3. 1 = 1st channel, 3 = 2nd and 1st
            _elmo.AddSetValueRequest("RV[1]", value1ToRecord);
            // A negative second value means record one signal only; RC stays 1 and only RV[1] is
            // set.
            if (value2ToRecord >= 0)
            {
                rc = 3;
                _numSampledParameters = 2;
                _elmo.AddSetValueRequest("RV[2]", value2ToRecord);
            }

            // A trigger of -1 means free-running recording; any other value is the recorder
            // variable number used as the trigger source.
            if (trigger == -1)
            {
                _elmo.AddSetValueRequest("RP[3]", 0); //RP[3] - Ignore trigger
            }
            else
            {
                _elmo.AddSetValueRequest("RV[16]", trigger); // Trigger variable
                _elmo.AddSetValueRequest("RP[1]", 32768); // Trigger on rising edge

                _elmo.AddSetValueRequest("RP[2]", PreTriggerPercent); // Pre-trigger (%)
                _elmo.AddSetValueRequest("RP[3]", 2); //Trigger on level (int) 
                //Trigger level is specified by ':' or 'FT' command depending on variable type
                if (ElmoRecorderVariable.GetByNumber(trigger).DataType == ElmoRecorderVarType.Int48)
                    _elmo.AddSetValueRequest("RP[4]", (int)TriggerLevel); //Trigger level (%) only if trigger var is int48
                else
                    _elmo.AddSetValueRequest("FT[1]", TriggerLevel); //All other trigger var types
            }

            // RC and RG are sent before RL, as the note below requires for triggered recording.
            _elmo.AddSetValueRequest("RC", rc);
            _elmo.AddSetValueRequest("RG", _requestedRecorderGap);

            /*
             * Note:
             * For triggering recording to work properly, it seems that RG has to be set >0 before setting RL.
             * Also, despite there apparently being two triggering modes available, RP[3] 0 = ignore and 2 = level, 
             * it appears that it's not possible to set RP[3] to 2 unless RP[4] (Trigger level, what value must be reached to start)
             * is set to >0.
             */
            _elmo.AddSetValueRequest("RL", numSamples);

            // RR=2 starts an immediate recording, RR=3 arms it to wait for the trigger.
            if (trigger == -1)
                _elmo.AddSetValueRequest("RR", 2);
            else
                _elmo.AddSetValueRequest("RR", 3);

            _elmo.SendReceiveThrow();
            // State is only updated once the device accepted the whole batch; a thrown send leaves
            // the previous values.
            WaitingForData = true;
            NumRequestedSamples = numSamples;
        }

        /// <summary>
        /// Convert a given SR value to a Recorder SR value based on flags
        /// </summary>
        /// <param name="statusRegValue"></param>
        /// <returns></returns>
        public ElmoRecorderStatus GetRecorderStatus(int statusRegValue)
        {
            ElmoStatusRegister status = new ElmoStatusRegister(statusRegValue);
            return status.RecorderStatus;
        }

        public ElmoRecorderStatus GetRecorderStatus()
        {
            int statusReg = _elmo.GetInt("SR");
            return GetRecorderStatus(statusReg);
        }

        /// <summary>
        /// Attempts to read the recorded data from the Elmo. If recording is not complete, the outputs are null.
        /// </summary>
        /// <param name="recorded"></param>
        /// <param name="recorded2"></param>
        /// <returns></returns>
        public ElmoRecorderStatus GetRecordedData(out ElmoRecorderResponse recorded, out ElmoRecorderResponse recorded2)
        {
            // Outputs are null and nothing is read unless the status register reports the
            // recording complete.
            ElmoRecorderStatus recorderStatus = GetRecorderStatus();

            if (recorderStatus != ElmoRecorderStatus.RecordingComplete)
            {
                recorded = null;
                recorded2 = null;
                return recorderStatus;
            }

            // Channel bitfield 1 reads the first signal, 2 the second; the second is read only
            // when two parameters were armed.
            List<byte> buffer = ReadRecordedDataBuffer(1);
            List<byte> buffer2 = null;
            if (_numSampledParameters > 1)
            {
                buffer2 = ReadRecordedDataBuffer(2);
            }

            // TS is cached after the first read, so this normally reuses the value fetched when
            // recording began; ForceReadTS refreshes it.
            int ts = GetTSOnce(); //Get this only once because /then/ it's already been read

            recorded = ElmoRecorderResponse.Parse(buffer.ToArray(), ts, _requestedRecorderGap);
            if (buffer2 != null)
                recorded2 = ElmoRecorderResponse.Parse(buffer2.ToArray(), ts, _requestedRecorderGap);
            else
                recorded2 = null;
            
            WaitingForData = false;
            return recorderStatus;
        }

        private List<byte> ReadRecordedDataBuffer(int signalToReadBitfield)
        {
            int maxReadSize = 16384;

            //The range of data to read from the recorder buffer
            int readStartIndex = 0;
            int readEndIndex = NumRequestedSamples - 1; //inclusive. Reader buffer indices are 0-indexed

            List<byte> allRecorderBuffer = new List<byte>();

            // Reads the buffer in chunks of at most 16384 samples using inclusive start/end
            // indices in RP[8]/RP[9]; e.g. 20000 samples reads 0..16383 then 16384..19999.
            // NumRequestedSamples of zero reads nothing and Parse then throws on the empty buffer.
            while (readStartIndex <= readEndIndex)
            {
                int readSize = maxReadSize;

                int chunkEndIndex = readStartIndex + readSize - 1; //inclusive
                if (chunkEndIndex > readEndIndex)
                {
                    chunkEndIndex = readEndIndex;
                }

                //Read
                _elmo.ClearRequests();
                _elmo.AddSetValueRequest("RP[8]", readStartIndex);
                _elmo.AddSetValueRequest("RP[9]", chunkEndIndex);
                ElmoRequest requestbh = _elmo.AddRequest("BH=" + signalToReadBitfield, ElmoRequest.ResponseType.String);
                // Longer timeout because a full chunk of hex text can take a while to transfer.
                _elmo.SendReceiveThrow(5000);

                allRecorderBuffer.AddRange(requestbh.ResponseBytes);

                // Next chunk starts just past the inclusive end, so no sample is read twice.
                readStartIndex = chunkEndIndex + 1;
            }

            return allRecorderBuffer;
        }



        public double Sin1 { get; private set; }
        public double Cos1 { get; private set; }
        public double Quality1 { get; private set; } //As measured by Elmo
        public double Sin2 { get; private set; }
        public double Cos2 { get; private set; }
        public double Quality2 { get; private set; } //As measured by Elmo
        public double Freq { get; private set; } //As measured by Elmo

        public double Amplitude1 { get; private set; }
        public double PhaseShiftDegs1 { get; private set; }
        public double Amplitude2 { get; private set; }
        public double PhaseShiftDegs2 { get; private set; }
        public double GainDb { get; private set; }
        public double RelativePhaseShiftDegs { get; private set; }

        /// <summary>
        /// Iterates through the recorded data and performs analysis. If one signal was recorded, it's by definition measured at [1].
        /// </summary>
        public void GetSineWaveAnalysis()
        {
            _elmo.ClearRequests();

            // Same channel mask convention as RC: 1 for the first signal only, 3 for both.
            int recordedWBits = 1;
            if (_numSampledParameters == 2)
            {
                recordedWBits = 3;
            }

            _elmo.AddSetValueRequest("TW[81]", recordedWBits);

            // Both signals' coefficients are always requested; with one recorded signal the second
            // set is read but not meaningful.
            ElmoRequest reqSin = _elmo.AddDoubleRequest("WS[91]");
            ElmoRequest reqCos = _elmo.AddDoubleRequest("WS[92]");
            ElmoRequest reqQuality1 = _elmo.AddDoubleRequest("WS[99]");
            ElmoRequest reqSin2 = _elmo.AddDoubleRequest("WS[93]");
            ElmoRequest reqCos2 = _elmo.AddDoubleRequest("WS[94]");
            ElmoRequest reqQuality2 = _elmo.AddDoubleRequest("WS[100]");
            ElmoRequest reqFreq = _elmo.AddDoubleRequest("SE[3]");

            _elmo.SendReceiveThrow();

            Sin1 = reqSin.ResponseAsDouble;
            Cos1 = reqCos.ResponseAsDouble;
            Quality1 = reqQuality1.ResponseAsDouble;
            Sin2 = reqSin2.ResponseAsDouble;
            Cos2 = reqCos2.ResponseAsDouble;
            Quality2 = reqQuality2.ResponseAsDouble;
            Freq = reqFreq.ResponseAsDouble;

            // Amplitude and phase come from the sine and cosine coefficients as a polar pair; e.g.
            // Sin=3, Cos=4 gives amplitude 5 and phase about 36.87 degrees.
            Amplitude1 = Math.Sqrt(Cos1 * Cos1 + Sin1 * Sin1);
            double rads1 = Math.Atan2(Sin1, Cos1);
            PhaseShiftDegs1 = MathUtil.RadsToDegs(rads1);

            Amplitude2 = Math.Sqrt(Cos2 * Cos2 + Sin2 * Sin2); //Pg. 95. Note what they apparently think is *I*
            double rads2 = Math.Atan2(Sin2, Cos2);
            PhaseShiftDegs2 = MathUtil.RadsToDegs(rads2);

            GainDb = 0;
            // Gain stays 0 dB when the first amplitude is zero to avoid dividing by zero; a zero
            // second amplitude still yields negative infinity.
            if (Amplitude1 != 0)
            {
                GainDb = 20 * Math.Log10(Amplitude2 / Amplitude1); //Pg. 96 Hmm seems to be 10log. "Can we trust this data" asks the Elmo tech doc.!!
            }

            // Relative phase is first signal minus second, in degrees, with no wrapping into a
            // fixed range.
            RelativePhaseShiftDegs = PhaseShiftDegs1 - PhaseShiftDegs2;
        }

        /// <summary>
        /// Performs a simulated version of the same sine wave analysis performed on real data. 
        /// This is for testing.
        /// 
        /// Assumes 1) the input is being recorded from RV[29] (resulting mocontroller current command), and 2) That the input current 
        /// is measured at the same point as via RV[8] (motor current)
        /// </summary>
        /// <param name="freqHz"></param>
        public void GetSimulatedSineWaveAnalysis(double freqHz) //Version 2: uses complex modelling it seems
        {
            // Builds the complex frequency variable for freqHz and evaluates a fixed resonance
            // model scaled by kt, standing in for the measured response.
            Complex s = TransferFunction.GetS(freqHz);

            double zeta = 0.038;
            double omega = 0.11;
            double a = 1;
            double b = 4e3;
            double kt = 4.898E5;

            Complex model = s*TransferFunction.Resonance(s, zeta, omega, a, b)*(Complex)kt;
            double modelOutputPhaseDegs = MathUtil.RadsToDegs(model.Phase);
            
            // Input is taken as unit amplitude, so the gain is just the model magnitude in dB.
            Amplitude1 = 1;
            Amplitude2 = model.Magnitude;
            Quality1 = Quality2 = 1;

            GainDb = 20*Math.Log10(Amplitude2/Amplitude1); //Pg. 96 Hmm seems to be 10log. "Can we trust this data" asks the Elmo tech doc.!!
            RelativePhaseShiftDegs = modelOutputPhaseDegs;
        }

        public void GetSin1Point(int sampleIndex, out double msec, out double y)
        {
            // TS is in microseconds, so sample period is TS*RG/1e6 s; e.g. TS=50, RG=4 gives
            // 0.0002 s, and sampleIndex 10 lands at 2 ms. Freq of zero makes the period infinite
            // and every sample sits at phase 0.
            double outputSampleTimeSeconds = this._ts*_requestedRecorderGap/1000000.0;
            double period = 1.0/Freq;
            msec = 1000.0*sampleIndex*outputSampleTimeSeconds;
            double rad = 2*Math.PI*((sampleIndex*outputSampleTimeSeconds)/period);
            // Rebuilds the fitted sine at a sample index from the Sin1/Cos1 coefficients and
            // measured Freq, for plotting against recorded data.
            y = Sin1*Math.Sin(rad) + Cos1*Math.Cos(rad);
        }

        /// <summary>
        /// Clears the waiting-for-data state so that a new recording can be made. 
        /// </summary>
        public void Reset()
        {
            WaitingForData = false;
        }

        public void ForceReadTS()
        {
            _ts = _elmo.GetInt("TS");
        }

        private int GetTSOnce()
        {
            // Negative _ts marks TS as not yet read; it is read from the drive at most once unless
            // ForceReadTS is called.
            if (_ts < 0)
            {
                _ts = _elmo.GetInt("TS");
            }
            return _ts;
        }
    }


    public class ElmoRecorderResponse
    {
        //This stuff is for the scale factor. See Elmo RM, Page 95
        public int SampleType; //RM, page 97.
        public int SampleSize;
        public int DataLength;
        public int TimeSampleMultiplier;
        public float ScalingFactor;
        public double[] Values;
        public int SamplingTimeTS {get; private set;}
        public int RecorderGapRG { get; private set; }


        public ElmoRecorderResponse(int samplingTime, int recorderGap)
        {
            SamplingTimeTS = samplingTime;
            RecorderGapRG = recorderGap;
        }


        public double TimeOfSampleIndexMsec(int index)
        {
            // Integer product is computed before the division, so TS*RG*multiplier*index can
            // overflow int on very long recordings; e.g. index 1000, TS 50, RG 4, multiplier 1
            // gives 200 ms.
            return index*SamplingTimeTS*RecorderGapRG*TimeSampleMultiplier/1000.0;
        }

        public string HeaderToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Sample type: {0}", this.SampleType));
            sb.AppendLine(String.Format("Sample size: {0}", this.SampleSize));
            sb.AppendLine(String.Format("Data length: {0}", this.DataLength));
            sb.AppendLine(String.Format("Time sample mult: {0}", this.TimeSampleMultiplier));
            sb.AppendLine(String.Format("Scale factor: {0}", this.ScalingFactor));

            return sb.ToString();
        }

        public static ElmoRecorderResponse Parse(byte[] hexDigitBytes, int samplingTimeTS, int recorderGapRG)
        {
            // The recorder answers with ASCII hex digits, two per byte, so the raw reply is halved
            // before the big-endian header is read.
            byte[] bytes = HexDigitStringToBytes(hexDigitBytes);

            // Header is 1+1+2+2+4 bytes: type, size, length, time multiplier and float scale
            // factor, read in that order.
            int headerLength = 10;
            if (bytes.Length < headerLength)
                throw new FormatException("Recorder response too short to contain header");

            ElmoRecorderResponse response = new ElmoRecorderResponse(samplingTimeTS, recorderGapRG);

            //Exctract the header
            EndianStructParser bin = new EndianStructParser(bytes, Endianness.BigEndian);
            response.SampleType = bin.GetByte();
            response.SampleSize = bin.GetByte();
            response.DataLength = bin.GetInt16();
            response.TimeSampleMultiplier = bin.GetInt16();
            response.ScalingFactor = bin.GetFloat();

            int numItems = response.DataLength;
            int sampleType = response.SampleType;
            int sampleSize = response.SampleSize;
            float scale = response.ScalingFactor;

            // DataLength is a signed Int16, so a header can carry a negative count; the array
            // allocation then fails instead of this check catching it.
            if (numItems > 16384)
                throw new FormatException(string.Format("Recorder response specifies data length {0}, which is too large", numItems));

            double[] ds = new double[numItems];
            for (int i = 0; i < numItems; i++)
            {
                if (sampleType == 0) //Integer type
                {
                    // SampleSize counts hex digits, not bytes: 4 digits is a 16-bit integer and 8
                    // digits is a 32-bit integer or float.
                    if (sampleSize == 4)
                        ds[i] = bin.GetInt16();
                    else if (sampleSize == 8)
                        ds[i] = bin.GetInt32();
                    else
                        throw new FormatException(string.Format("sampletype={0}, sampleSize={1} not supported", sampleType, sampleSize));
                }
                else if (sampleType == 1) //Floating point type
                {
                    if (sampleSize == 8)
                    {
                        ds[i] = bin.GetFloat();
                    }
                    else
                        throw new FormatException(string.Format("sampletype={0}, sampleSize={1} not supported", sampleType, sampleSize));
                }
                else
                    throw new FormatException(string.Format("sampletype={0} not supported", sampleType));

                // Every decoded sample, integer or float, is multiplied by the header scale
                // factor.
                ds[i] *= scale; //Scale factor
            }

            response.Values = ds;
            return response;
        }

        public static byte[] HexDigitStringToBytes(byte[] hexDigits)
        {
            // An odd count of hex digits cannot form whole bytes, so it is rejected before
            // decoding.
            if (hexDigits.Length % 2 != 0)
                throw new FormatException(string.Format("Recorder response length {0} is not even", hexDigits.Length));

            byte[] bytes = new byte[hexDigits.Length / 2];

            for (int i = 0; i < hexDigits.Length; i += 2)
            {
                string byteHexDigits = new string(new[]{(char)hexDigits[i], (char)hexDigits[i+1]});
                byte byteValue = Convert.ToByte(byteHexDigits, 16);//Convert base 16
                bytes[i/2] = byteValue; //manually step my i by 1/2
            }

            return bytes;
        }
    }
}
