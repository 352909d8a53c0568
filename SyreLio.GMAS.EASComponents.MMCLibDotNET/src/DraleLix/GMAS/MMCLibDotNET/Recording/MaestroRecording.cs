/*
 * Drives a device-side signal recorder over an MMCConnection handle and turns its raw 32-bit
 * sample words into scaled double series. StartRecording reads the setup stored by
 * ConfigureRecording and packs it into two parts: a signal address list with a bitmask (FormRc)
 * and an eight-word trigger block (FormTrigger or FromTriggerEnhanced). It then starts the
 * recorder and reads the data header back. The header readers fill shared fields (sample size,
 * factors, offsets, signal values and types), which UploadRecordingData and FormDataArrayN later
 * use to cut each signal out of the uploaded words. The classic layout puts every signal at a
 * fixed word offset in each record; the enhanced layout, chosen once from the personality's
 * features, packs signals by byte in size order. UploadBuffer is a separate entry point that reads
 * the header itself and keys the result by each signal's raw header value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DraleLix.Common.EASComponents.Recording;
using DraleLix.GMAS.MMCLibDotNET.Personality;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using UploadRecorderHeaderParam = SyreLio.GMAS.EASComponents.MMCLibDotNET.UploadRecorderHeaderParam;
using UploadEnhancedRecorderHeaderParam = SyreLio.GMAS.EASComponents.MMCLibDotNET.UploadEnhancedRecorderHeaderParam;

namespace DraleLix.GMAS.MMCLibDotNET.Recording
{
    /// <summary>
    /// All per-recording state lives in the fields below and is rewritten by StartRecording,
    /// UploadBuffer and the header readers without any locking, so one instance serves one
    /// recording sequence at a time.
    /// </summary>
    public class MaestroRecording : IMaestroRecording
    {
        /// <summary>
        /// Queried for PI_MANAGER2 and PI_MANAGER3, which change how signal addresses are encoded,
        /// which begin call is used and how the header is parsed.
        /// </summary>
        private readonly MaestroPersonality _personality;
        private MaestroRecordingSetup _setup;
        /// <summary>
        /// Written only through ConnectionHandle so that _isBigEndians always matches it.
        /// </summary>
        private int _hndl;
        /// <summary>
        /// True when the connection reports it is not little-endian; decides which of two
        /// consecutive 32-bit words supplies the first four bytes when a 64-bit value is rebuilt.
        /// </summary>
        private bool _isBigEndians;
        /// <summary>
        /// Samples per signal: fixed by StartRecording from the trigger mode, or taken from the
        /// header's Rl field while UploadBuffer runs.
        /// </summary>
        private uint _dataLength;
        /// <summary>
        /// Number of 32-bit words in one sample record; it is the stride of the classic decode loop
        /// and the divisor that sets how many samples fit in a 350-word chunk.
        /// </summary>
        private int _sampleSize;
        /// <summary>
        /// Per-signal scale that every decoded value is multiplied by, indexed like _rvArray.
        /// </summary>
        private double[] _factors;
        /// <summary>
        /// Used by the classic decode: the word position of each signal's first word inside a
        /// record, which already skips the second word of two-word values.
        /// </summary>
        private int[] _offsets;
        /// <summary>
        /// Raw header Value of each signal, whose bits 14-15 are read as the direction; its length
        /// is the signal count, and UploadBuffer uses the entries as result keys.
        /// </summary>
        private uint[] _rvArray;
        /// <summary>
        /// Per signal: Item1 is the header type code that picks the conversion and size, Item2 the
        /// direction bits 14-15 of its header value.
        /// </summary>
        private Tuple<uint, uint>[] _typesArray;
        /// <summary>
        /// Enhanced layout only: bytes from the start of one sample record to the next, used as the
        /// step between a signal's successive values.
        /// </summary>
        private int _enhancedCycleSize;
        /// <summary>
        /// Kept between calls so GetCurrentBufferIndex can alternate between buffers 0 and 1 when
        /// three are reported ready; StartRecording resets it to 0.
        /// </summary>
        private uint _currentReadyBufferNumber;
        /// <summary>
        /// Created on first use and then reused, so every caller of GetRecordingStatus holds the
        /// same object and sees it overwritten by the next call.
        /// </summary>
        private RecordingStatus _recordingStatus;
        /// <summary>
        /// Set by StartRecording and UploadBuffer and cleared by StopRecording; when it and
        /// _isUploadMode are both false, the chunked upload gives up and returns null.
        /// </summary>
        private bool _recorderActive;

        /// <summary>
        /// Enhanced layout only: entry j gives the position in _setup.SignalData of the signal that
        /// sits at position j after OrderEnhancedSignals sorted by size, so decoded series can be
        /// returned in setup order.
        /// </summary>
        private int[] _actualSignalsIndexes;
        /// <summary>
        /// True only while UploadBuffer runs; the header readers then take the length from the
        /// header, buffer 0 is the default, and decoding treats header order as final instead of
        /// mapping through the setup.
        /// </summary>
        private bool _isUploadMode;
        /// <summary>
        /// Product of the header's Rg and Ts scaled by 1E-6, copied into each result as
        /// RecordedResoultion.
        /// </summary>
        private double _res;

        /// <summary>
        /// Feature names looked up in the personality through ContainesFeature; within this class
        /// only PI_MANAGER2, PI_MANAGER3 and ENHANCED_RECORDING are ever checked.
        /// </summary>
        public static readonly string MaestroFeatureVersion_HOME_DS402EX_FB = "HOME_DS402EX_FB";
        public static readonly string MaestroFeatureVersion_KillRepetitiveFB = "HOME_DS402EX_FB";
        public static readonly string MaestroFeatureVersion_UserUnits = "USER UNITS";
        public static readonly string MaestroFeatureVersion_UserAppRunFunc = "USER_APP_RUN_FUNC";
        public static readonly string MaestroFeatureVersion_IsExecutableRunning = "IS_EXECUTABLE_RUNNIG";
        public static readonly string MaestroFeatureVersion_FastReferenceVelocitySupport = "FAST_REF_VEL_SUPPORT";
        public static readonly string MaestroFeatureVersion_PI_MANAGER1 = "PI_MANAGER";
        public static readonly string MaestroFeatureVersion_PI_MANAGER2 = "PI_MANAGER2";
        public static readonly string MaestroFeatureVersion_PI_MANAGER3 = "PI_MANAGER3";
        public static readonly string MaestroFeatureVersion_VELOCITY_FACTOR_SUPPORT = "VELOCITY_FACTOR_SUPPORT";
        public static readonly string HOME_ATTAINED_BIT_STATUS_REGISTER = "HOME_ATTAINED_BIT_STATUS_REGISTER";
        public static readonly string MaestroFeatureVersion_PVT_QUINTIC_TYPE = "PVT_QUINTIC_TYPE";
        public static readonly string MaestroFeatureVersion_PT_ONLINE_SPLINE = "PT_ONLINE_SPLINE";
        public static readonly string MaestroFeatureVersion_SCARA_ROBOT_SUPPORT = "SCARA_ROBOT_SUPPORT";
        public static readonly string MaestroFeatureVersion_ECAM_SUPPORT = "ECAM_SUPPORT";
        public static readonly string MaestroFeatureVersion_GROUP_TRANSITION_MODE = "GROUP_TRANSITION_MODE";
        public static readonly string MaestroFeatureVersion_IEC_EMBEDDED = "IEC_EMBEDDED";
        public static readonly string MaestroFeatureVersion_HOME_ON_BLOCK_EXT = "HOME_ON_BLOCK_EXT";

        /// <summary>
        /// Checked once by the constructor; its presence switches every later call to the enhanced
        /// header, trigger and data layout.
        /// </summary>
        public static readonly string ENHANCED_RECORDING = "ENHANCED_DATA_RECORDING";

        /// <summary>
        /// Values placed in bits 14-15 of a signal address by InOutValue; header entries whose
        /// direction is below ePI_NONE are treated as PI variables when a single bit has to be
        /// picked out.
        /// </summary>
        private enum PIVarDirection
        {
            ePI_INPUT = 0,
            ePI_OUTPUT = 1,
            ePI_NONE = 3
        }

        /// <summary>
        /// Setting a handle also re-reads that connection's byte order, because 64-bit values are
        /// rebuilt differently for big-endian connections.
        /// </summary>
        public int ConnectionHandle
        {
            get { return _hndl; }
            set
            {
                _hndl = value;
                RefreshIsBigEndian();
            }
        }

        private double _autoInterval = 1;
        /// <summary>
        /// Recording span used only in Automatic trigger mode, where StartRecording divides it by
        /// SamplingTime times the time resolution to get the sample count; defaults to 1.
        /// </summary>
        public double AutoInterval
        {
            get { return _autoInterval; }
            set { _autoInterval = value; }
        }

        /// <summary>
        /// Fixed by the constructor from the personality; selects the enhanced or classic begin
        /// call, trigger block, header reader and decoder.
        /// </summary>
        public bool IsEnhancedRecording { get; protected set; }

        /// <summary>
        /// Raised during uploads with the progress value as the sender (a boxed uint while raw
        /// words are read, a boxed int while signals are decoded) and null event arguments.
        /// </summary>
        public event EventHandler AcceptResultEvent;

        /// <summary>
        /// A null personality leaves IsEnhancedRecording false; the handle goes through the
        /// property so the endianness flag is set before anything else runs.
        /// </summary>
        public MaestroRecording(int connectionHandle, MaestroPersonality personality)
        {
            ConnectionHandle = connectionHandle;
            _personality = personality;
            IsEnhancedRecording = _personality?.ContainesFeature(ENHANCED_RECORDING) ?? false;
        }

        /// <summary>
        /// Stores the Clone of the setup as the one StartRecording, the decoders and
        /// GetCurrentBufferIndex read; it must run before StartRecording, and if Clone returns
        /// another type the stored setup is null.
        /// </summary>
        public void ConfigureRecording(MaestroRecordingSetup setup)
        {
            _setup = setup.Clone() as MaestroRecordingSetup;
        }

        /// <summary>
        /// Starts a recording from the configured setup in a fixed order: first the signal list and
        /// trigger words are built, then the length is set, then the begin call runs, and last the
        /// header is read back to set the sample layout used by later uploads.
        /// </summary>
        public bool StartRecording()
        {
            uint nrc = 0;
            // Resetting these flags lets uploads run again after an earlier StopRecording and
            // restarts buffer alternation at buffer 0.
            _recorderActive = true;
            _currentReadyBufferNumber = 0;
            _isUploadMode = false;

            uint[] pntrc;
            // Must run before any upload in enhanced mode, since it is where OrderEnhancedSignals
            // fills _actualSignalsIndexes; rc is the bitmask of used slots and pntrc the address
            // list, whose length nrc is passed only to the enhanced begin call.
            uint rc = FormRc(_setup, out pntrc);
            if (pntrc != null)
            {
                nrc = (uint)pntrc.Length;
            }

            uint[] pntTrigger;
            if (IsEnhancedRecording)
            {
                FromTriggerEnhanced(_setup, out pntTrigger);
            }
            else
            {
                FormTrigger(_setup, out pntTrigger);
            }
            
            uint resolution = (uint)_setup.TimeResolution;
            // The cast truncates, and at least two samples are kept: with AutoInterval 1,
            // SamplingTime 0.001 and resolution 4 the length is 1 / 0.004 = 250, while any product
            // above AutoInterval gives 0, which becomes 2.
            if (_setup.TriggerSetup.TriggerMode == RecordingTriggerMode.Automatic)
            {
                uint tmpLength = (uint)(AutoInterval / (_setup.SamplingTime * resolution));
                _dataLength = Math.Max((uint)2, tmpLength); ;
            }
            else
            {
                _dataLength = (uint)_setup.RecordingLength;
            }

            if (IsEnhancedRecording)
            {
                MMCConnection.BeginEnhancedRecording(ConnectionHandle, resolution, _dataLength, pntTrigger, pntrc, nrc);
            }
            else
            {
                // Either PI manager feature selects the Ex begin call; both classic calls take the
                // same mask, trigger block and address list.
                if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2) ||
                    _personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER3))
                {
                    MMCConnection.BeginRecordingEx(ConnectionHandle, resolution, _dataLength, rc, pntTrigger, pntrc);
                }
                else
                {
                    MMCConnection.BeginRecording(ConnectionHandle, resolution, _dataLength, rc, pntTrigger, pntrc);
                }
            }

            // The header is read right after the recorder starts. Because _isUploadMode is false
            // here, _dataLength keeps the value computed above, while sample size, factors,
            // offsets, _rvArray and _typesArray all come from the device.
            if (IsEnhancedRecording)
            {
                UploadEnhancedRecorderHeaderParam(out _sampleSize, out _factors,
                out _offsets, out _enhancedCycleSize, out _res);
            }
            else
            {
                UploadRecorderHeaderParam(out _sampleSize, out _factors,
                out _offsets, out _res);
            }
            // Returns true on every path shown; the connection calls' outcomes are not turned into
            // false here.
            return true;
        }

        /// <summary>
        /// Polls the recorder: the low byte of data is the recording phase and bits 8-15 the number
        /// of ready buffers, so data 0x0203 gives phase 3 and two ready buffers.
        /// </summary>
        public RecordingStatus GetRecordingStatus()
        {
            uint record_index, data;
            MMCConnection.GetRecordingStatus(ConnectionHandle, out record_index, out data);
            uint step = (data & 0x000000FF);
            uint nb = (data & 0x0000FF00) >> 8;

            if (_recordingStatus == null)
            {
                _recordingStatus = new RecordingStatus();
            }

            _recordingStatus.RecordignIndex = record_index;
            _recordingStatus.RecordingPhase = (MaestroRecordStep)step;
            _recordingStatus.ReadyBuffers = nb;

            return _recordingStatus;
        }

        /// <summary>
        /// Reads all _dataLength records of one buffer in chunks of at most 350 words and returns
        /// them joined into one array. With _sampleSize 3 and _dataLength 250, maxCount is 116, so
        /// chunks start at samples 0, 116 and 232. The last one holds min(348, 750 - 696) / 3 = 18
        /// samples and ends at sample 249.
        /// </summary>
        public int[] UploadRecordingDataBuff(int? bufferIndex = null)
        {
            // Integer division, so a chunk always holds whole records; _sampleSize must be nonzero
            // here, which UploadBuffer checks before calling in.
            int maxCount = (int)(350 / _sampleSize);
            int all = (int)(_dataLength * _sampleSize);
            int[] alldata = new int[all];
            int[] data = new int[350];
            int currentLength = 0;

            // Chosen once, so every chunk of this upload comes from the same buffer.
            uint index = GetCurrentBufferIndex(bufferIndex);

            for (uint i = 0; i < _dataLength; i += (uint)maxCount)
            {
                // Checked before each chunk: once StopRecording has cleared _recorderActive
                // outside upload mode, the upload returns null and discards the words already
                // read.
                if (!_recorderActive && !_isUploadMode)
                {
                    return null;
                }
                uint numberOfSamples = (uint)(Math.Min(maxCount * _sampleSize, all - (i * _sampleSize)) / _sampleSize);
                uint StartIndx = i;
                uint EndIndx = i + numberOfSamples - 1;
                // EndIndx is inclusive, so a chunk of numberOfSamples records spans StartIndx to
                // StartIndx + numberOfSamples - 1.
                MMCConnection.GetRecordingData(ConnectionHandle, StartIndx, EndIndx, index, out data);

                // currentLength never passes all, so words beyond the expected total are dropped.
                for (int j = 0; j < numberOfSamples * _sampleSize; j++)
                {
                    if (currentLength < all)
                    {
                        alldata[currentLength++] = data[j];
                    }
                }
                if (AcceptResultEvent != null)
                {
                    // d is the percentage of records already requested and rd scales it by 100/80;
                    // at i = 116 of 250, d is 46 and rd is 57.
                    uint d = i * 100 / _dataLength;
                    uint rd = d * 100 / 80;
                    AcceptResultEvent(rd, null);
                }
            }
            return alldata;
        }

        /// <summary>
        /// Turns one buffer's raw words into one scaled double series per signal, keyed by signal
        /// number from 0; returns null if the raw upload was cut short by StopRecording.
        /// </summary>
        public RecordingData UploadRecordingData(int? bufferIndex = null)
        {
            RecordingData res = new RecordingData();
            res.RecordedResoultion = _res;

            int[] all = UploadRecordingDataBuff(bufferIndex);
            if (all == null)
            {
                return null;
            }

            // The signal count comes from the last header read, not from the setup, so it matches
            // the decoded layout.
            int numOfSignals = _rvArray.Length;
            for (int i = 0; i < numOfSignals; i++)
            {
                double[] vx = new double[_dataLength];
                FormDataArrayN(i, all, ref vx);
                res.Data[i] = vx;
                if (AcceptResultEvent != null)
                {
                    // Second progress phase: d is the percentage of signals decoded and rd scales
                    // it by 100/20, so signal 1 of 4 gives d 25 and rd 125.
                    int d = (i) * 100 / (numOfSignals);
                    int rd = d * 100 / 20;
                    AcceptResultEvent(rd, null);
                }
            }

            return res;
        }

        /// <summary>
        /// Uploads a buffer without depending on StartRecording. It reads the header itself in
        /// upload mode, which also sets _dataLength from the header, then decodes the data and
        /// re-keys each series by its signal's raw header value.
        /// </summary>
        public RecordingData UploadBuffer(int? bufferIndex = null)
        {
            _isUploadMode = true;
            _recorderActive = true;
            if (IsEnhancedRecording)
            {
                UploadEnhancedRecorderHeaderParam(out _sampleSize, out _factors,
                   out _offsets, out _enhancedCycleSize, out _res);
            }
            else
            {
                UploadRecorderHeaderParam(out _sampleSize, out _factors, out _offsets, out _res);
            }

            RecordingData uploadRes = null;
            // A zero sample size would make the chunk arithmetic divide by zero, so no data is
            // read in that case.
            if (_sampleSize != 0)
            {
                uploadRes = UploadRecordingData(bufferIndex);
            }

            // The caller always receives an object, never null; Data is only filled when decoding
            // produced a result.
            RecordingData resNewRvOrder = new RecordingData();
            if (uploadRes != null)
            {
                resNewRvOrder.RecordedResoultion = uploadRes.RecordedResoultion;
                resNewRvOrder.Data = new Dictionary<int, double[]>();

                for (int i = 0; i < uploadRes.Data.Count; i++)
                {
                    // Keys are the header Value entries in header order, so two signals with the
                    // same raw value would make Dictionary.Add throw.
                    resNewRvOrder.Data.Add((int)_rvArray[i], uploadRes.Data[i]);
                }
            }

            // _recorderActive stays true after an upload, so a later chunked upload is not blocked
            // until StopRecording runs.
            _isUploadMode = false;
            return resNewRvOrder;
        }

        /// <summary>
        /// The flag is cleared before the device call, so any later upload outside UploadBuffer
        /// returns null at its first chunk check.
        /// </summary>
        public void StopRecording()
        {
            _recorderActive = false;
            MMCConnection.StopRecording(ConnectionHandle);
        }

        /// <summary>
        /// Fills vx with one signal's values from the joined words, taking no more values than vx's
        /// length. In enhanced mode it first finds the signal's byte offset in a record and its
        /// index in the size-sorted layout. In classic mode it reads a fixed word offset from each
        /// record.
        /// </summary>
        public void FormDataArrayN(int signalNum, int[] input, ref double[] vx)
        {
            
            if (IsEnhancedRecording)
            {
                // startIndex sums the byte sizes of the signals laid out before the wanted one:
                // with header types DOUBLE, DWORD, WORD the WORD signal starts at 8 + 4 = 12
                // bytes.
                int startIndex = 0;
                int totalSignalsLength = _rvArray.Length;
                int indexInArray = signalNum;
                for (int j = 0; j < totalSignalsLength; j++)
                {
                    // Outside upload mode the sorted position j is matched through
                    // _actualSignalsIndexes, so signalNum stays a position in the setup; in upload
                    // mode header order is used directly.
                    if (signalNum == (_isUploadMode ? j : _actualSignalsIndexes[j]))
                    {
                        indexInArray = j;
                        break;
                    }
                    startIndex += (GetSize(_typesArray[j].Item1)) / 8;
                }
                // The factor and type lookups in FormEnhancedDataArrayN use sorted positions, so
                // the sorted index is passed except in upload mode, where the two orders are the
                // same.
                FormEnhancedDataArrayN(_isUploadMode ? signalNum : indexInArray, input, startIndex, _enhancedCycleSize, ref vx);
            }
            else
            {
                // In the classic layout each record is _sampleSize words, and this signal's first
                // word sits at off within it.
                int off = _offsets[signalNum];
                double factor = _factors[signalNum];


                int inIndex = 0;
                int bitNumInByte = -1;
                // Entries with direction bits 0 or 1 are PI variables; only those with type code
                // 15, outside upload mode, get a bit number, otherwise it stays -1.
                bool isInput = _typesArray[signalNum].Item2 < (uint)PIVarDirection.ePI_NONE;
                int typ = (int)_typesArray[signalNum].Item1;

                if (isInput && typ == 15 && !_isUploadMode)
                {
                    // Without PI_MANAGER3 the bit comes from the setup's BitOfsset, with it from
                    // BitNumberInByte; both are taken modulo 8, so BitOfsset 11 selects bit 3.
                    bitNumInByte = (int)(!_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER3) ? 
                        (uint)(Convert.ToInt32(_setup.SignalData[signalNum].PIData.BitOfsset) % 8) : 
                        _setup.SignalData[signalNum].PIData.BitNumberInByte % 8);
                }

                // With offsets 0 and 2 and _sampleSize 3 (a two-word value followed by a one-word
                // value), the second signal is read from words 2, 5, 8 and so on.
                for (int i = 0; i < input.Length; i += _sampleSize)
                {
                    if (inIndex >= vx.Length)
                    {
                        return;
                    }

                    // The following word is passed for two-word types; at the very end of the
                    // input it is replaced by 0.
                    int a1 = input[i + off];
                    int a2 = 0;
                    if (i + off + 1 < input.Length)
                    {
                        a2 = input[i + off + 1];
                    }
                    vx[inIndex++] = GetValueByType(typ, a1, a2, 0, bitNumInByte) * factor;
                }
            }

        }

        /// <summary>
        /// Reads one signal from enhanced records. startIndex is a byte offset that grows by
        /// cycleSize per sample, and each value is taken from the 32-bit word startIndex / 4, at
        /// byte startIndex % 4 within that word.
        /// </summary>
        private void FormEnhancedDataArrayN(int signalNum, int[] input, int startIndex, int cycleSize, ref double[] vx)
        {
            double factor = _factors[signalNum];

            int inIndex = 0;
            int bitNumInByte = -1;
            int typ = (int)_typesArray[signalNum].Item1;

            // Same bit rule as the classic decode, but the setup entry is found through
            // _actualSignalsIndexes because signalNum is a sorted position here.
            if (_typesArray[signalNum].Item2 < (uint)PIVarDirection.ePI_NONE && typ == 15 && !_isUploadMode)
            {
                bitNumInByte = (int)(!_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER3) ? 
                    (uint)(Convert.ToInt32(_setup.SignalData[_actualSignalsIndexes[signalNum]].PIData.BitOfsset) % 8) : 
                    _setup.SignalData[_actualSignalsIndexes[signalNum]].PIData.BitNumberInByte % 8);
            }

            // With a 16-byte cycle and startIndex 12, values come from word 3 byte 0, then word 7
            // byte 0, then word 11; the loop stops when either the input or vx runs out.
            for (int i = startIndex / 4; i < input.Length && inIndex < vx.Length; i = startIndex / 4)
            {
                int a1 = input[i];
                int a2 = 0;
                if (i + 1 < input.Length)
                {
                    a2 = input[i + 1];
                }
                vx[inIndex++] = GetValueByType(typ, a1, a2, startIndex % 4, bitNumInByte) * factor;
                startIndex += cycleSize;
            }
        }

        /// <summary>
        /// Converts one raw 32-bit word, plus the next word for 64-bit types, to a double according
        /// to the header type code. startIndex selects the byte within the word for 8- and 16-bit
        /// types, and a type not listed yields 0.
        /// </summary>
        private double GetValueByType(int type, int val, int nextVal, int startIndex, int bitOffset)
        {
            double res = 0;

            switch (type)
            {
                //BYTE
                case (int)MaestroParamType.BYTE:
                    {
                        res = GetValueByte((uint)val, startIndex);
                        break;
                    }
                //SBYTE
                case (int)MaestroParamType.SBYTE:
                    {
                        res = GetValueSByte(val, startIndex);
                        break;
                    }
                //WORD
                case (int)MaestroParamType.WORD:
                    {
                        res = GetValueUShort((uint)val, startIndex);
                        break;
                    }
                //SWORD
                case (int)MaestroParamType.SWORD:
                    {
                        res = GetValueShort(val, startIndex);
                        break;
                    }
                //DWORD
                case (int)MaestroParamType.DWORD:
                // TIME is read like DWORD, as the unsigned value of the whole word.
                case (int)MaestroParamType.TIME:
                    {
                        res = (uint)(val);
                        break;
                    }
                //SDWORD
                case (int)MaestroParamType.SDWORD:
                case (int)MaestroParamType.TIME_DIFF:
                    {
                        res = (val);
                        break;
                    }
                //FLOAT
                case (int)MaestroParamType.FLOAT:
                    {
                        res = GetValueFloat(val);
                        break;
                    }
                //DOUBLE, TIME_LONG
                case (int)MaestroParamType.DOUBLE:
                case (int)MaestroParamType.TIME_LONG:
                    {
                        // The two words are ordered by the connection's byte order before the
                        // eight bytes are read as a double.
                        res = GetValueDouble(_isBigEndians, (uint)val, (uint)nextVal);
                        break;
                    }
                //QWORD, TIME_LONG_DIFF
                case (int)MaestroParamType.QWORD:
                case (int)MaestroParamType.TIME_LONG_DIFF:
                    {
                        // Converted to double on return, so values above 2^53 lose their low bits.
                        res = GetValueULong(_isBigEndians, (uint)val, (uint)nextVal);
                        break;
                    }
                //LONG, SQWORD
                case (int)MaestroParamType.LONG:
                case (int)MaestroParamType.SQWORD:
                    {
                        res = GetValueLong(_isBigEndians, (uint)val, (uint)nextVal);
                        break;
                    }
                case (int)MaestroParamType.BOOLEAN:
                    {
                        // In enhanced mode a boolean takes one byte, so only its own byte of the
                        // word is kept.
                        if (IsEnhancedRecording)
                        {
                            val = GetValueByte((uint)val, startIndex);
                        }
                        // Outside upload mode only the selected bit is kept: val 0b0100 with
                        // bitOffset 2 gives 1.
                        if (!_isUploadMode)
                        {
                            val = (val & (0x01 << (bitOffset))) >> bitOffset;
                        }
                        res = val;
                        break;
                    }

            }
            return res;
        }

        /// <summary>
        /// Queries the connection for the current handle; called from the ConnectionHandle setter.
        /// </summary>
        private void RefreshIsBigEndian()
        {
            _isBigEndians = !MMCConnection.IsLittleEndianConnetion(_hndl);
        }

        #region FormRc

        /// <summary>
        /// Builds the address list handed to the begin call and returns a bitmask with one bit per
        /// address slot. Signals whose values span two words take two slots in a row, so a counting
        /// pass comes first to size the array. With one such signal followed by one plain signal,
        /// slots 0, 1 and 2 are used and the mask is 0b111 = 7.
        /// </summary>
        private uint FormRc(MaestroRecordingSetup setup, out uint[] signalArray)
        {
            // In enhanced mode the list is built from the size-sorted copy, and this call also
            // fills _actualSignalsIndexes.
            MaestroRecordingSetup orderedSetup = IsEnhancedRecording ?  OrderEnhancedSignals(setup) : setup;
            
            uint rc = 0;
            int length = orderedSetup.SignalData.Count;

            int lenRc = 0;
            // First pass counts slots: one per signal plus one more for two-word types, the PI
            // data types 7, 8 and 10 being those GetSize sizes at 64 bits.
            for (int i = 0; i < length; i++)
            {
                lenRc++;
                RecordingSignalSetup current = orderedSetup.SignalData[i];
                if (!current.IsPI)
                {
                    //if signal is float or double we need to set another signal that store real value
                    if (current.SignalMetaData.SignalType == 1 ||
                        current.SignalMetaData.SignalType == 2)
                    {
                        lenRc++;
                    }
                }
                else
                {
                    switch (Convert.ToInt32(current.PIData.DataType))
                    {
                        case 7:
                        case 8:
                        case 10:
                            {
                                lenRc++;
                                break;
                            }
                    }
                }
            }

            signalArray = new uint[lenRc];
            int index = 0;
            for (int i = 0; i < length; i++)
            {
                RecordingSignalSetup current = orderedSetup.SignalData[i];
                uint axisRef = (uint)current.AxisRef;

                if (current.IsPI)
                {
                    uint di = InOutValue(current.PIData.InOutType);
                    // PI address: VarOffset in the low bits, direction in bits 14-15, axis
                    // reference from bit 16; VarOffset 5, output, axis 2 gives 5 | (1 << 14) | (2
                    // << 16) = 0x24005.
                    signalArray[index] = current.PIData.VarOffset | (axisRef << 16) | (di << 14);
                }
                else
                {
                    // Non-PI address: signal index in the low bits and axis reference from bit 16;
                    // with PI_MANAGER2 the direction bits are set to 3, the value InOutValue gives
                    // for neither input nor output.
                    signalArray[index] = (uint)current.SignalMetaData.SignalIndex | (axisRef << 16);
                    if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                    {
                        signalArray[index] |= 3 << 14;
                    }
                }



                // index counts slots, not signals, so after a two-word signal the next signal's
                // bit is one further on.
                uint nmask = 1u << index;
                if (i != 0)
                {
                    rc = rc | nmask;
                }
                else
                {
                    rc = nmask;
                }

                //if signal is float or double we need to set another signal that store real value
                bool bFloatOrDouble;
                if (!current.IsPI)
                {
                    bFloatOrDouble = current.SignalMetaData.SignalType == 1 || current.SignalMetaData.SignalType == 2;
                }
                else
                {
                    switch (Convert.ToInt32(current.PIData.DataType))
                    {
                        case 7:
                        case 8:
                        case 10:
                            {
                                bFloatOrDouble = true;
                                break;
                            }
                        default:
                            {
                                bFloatOrDouble = false;
                                break;
                            }
                    }
                }
                // The second slot of a two-word signal repeats the PI address, or uses the next
                // signal index for a non-PI signal.
                if (bFloatOrDouble == true)
                {
                    index++;
                    if (current.IsPI)
                    {
                        uint di = InOutValue(current.PIData.InOutType);
                        signalArray[index] = current.PIData.VarOffset | (axisRef << 16) | (di << 14);
                    }
                    else
                    {
                        signalArray[index] = (uint)(current.SignalMetaData.SignalIndex + 1) | (axisRef << 16);
                        if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                        {
                            signalArray[index] |= 3 << 14;
                        }
                    }

                    nmask = 1u << index;
                    rc = rc | nmask;
                }

                index++;
            }
            return rc;
        }

        /// <summary>
        /// Counts set bits by summing in pairs, then nibbles, then bytes through the multiply;
        /// 0b1011 gives 3.
        /// </summary>
        private uint NumberOfSetBits(uint i)
        {
            i = i - ((i >> 1) & 0x55555555);
            i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
            return (uint)(((((i + (i >> 4)) & 0xF0F0F0F) * 0x1010101) & 0xffffffff) >> 24);
        }

        /// <summary>
        /// Returns a copy of the setup sorted by signal size, largest first, and records for each
        /// sorted position which original setup entry it came from.
        /// </summary>
        private MaestroRecordingSetup OrderEnhancedSignals(MaestroRecordingSetup setup)
        {
            var orderedSetup = (MaestroRecordingSetup)setup.Clone();
            _actualSignalsIndexes = new int[_setup.SignalData.Count];
            // Descending by bit size, so 64-bit signals precede 32-, 16- and 8-bit ones.
            orderedSetup.SignalData.Sort((s1, s2) => GetSize(s2).CompareTo(GetSize(s1)));

            for (int i = 0; i < _setup.SignalData.Count; i++)
            {

                for (int j = 0; j < orderedSetup.SignalData.Count; j++)
                {
                    var accessSameSignalMetadata =
                        _setup.SignalData[i].SignalMetaData != null &&
                        orderedSetup.SignalData[j].SignalMetaData != null &&
                        _setup.SignalData[i].SignalMetaData.SignalIndex == orderedSetup.SignalData[j].SignalMetaData.SignalIndex;

                    var accessSameSignalPIData =
                        _setup.SignalData[i].PIData != null &&
                        orderedSetup.SignalData[j].PIData != null &&
                        _setup.SignalData[i].PIData.InOutType == orderedSetup.SignalData[j].PIData.InOutType &&
                        _setup.SignalData[i].PIData.VarOffset == orderedSetup.SignalData[j].PIData.VarOffset;

                    // A signal is identified by its axis plus either its metadata signal index or
                    // its PI direction and variable offset; for each setup entry the first
                    // matching sorted position wins.
                    if (_setup.SignalData[i].AxisRef == orderedSetup.SignalData[j].AxisRef &&
                        (accessSameSignalMetadata || accessSameSignalPIData))
                    {
                        _actualSignalsIndexes[j] = i;
                        break;
                    }
                }
            }
            return orderedSetup;
        }

        /// <summary>
        /// Bit size of a setup signal: PI signals map their DataType string, with any string not
        /// listed giving 0, and other signals use SignalSize as given.
        /// </summary>
        private int GetSize(RecordingSignalSetup signalSetup)
        {
            int size = 0;
            if (signalSetup.IsPI)
            {
                switch (signalSetup.PIData.DataType)
                {
                    //BYTE 8 bits, SBYTE 8 bits, BOOLEAN 8 bits
                    case "0":
                    case "1":
                    case "2":
                        size = 8;
                        break;
                    //WORD 16 bits, SWORD 16 bits
                    case "3":
                    case "4":
                        size = 16;
                        break;
                    //DWORD 32 bits, SDWORD 32 bits, FLOAT 32 bits
                    case "5":
                    case "6":
                    case "9":
                        size = 32;
                        break;
                    //DOUBLE 64 bits, TIME 64 bits
                    case "7":
                    case "8":
                    case "10":
                        size = 64;
                        break;
                }
            }
            else
            {
                size = signalSetup.SignalMetaData.SignalSize;
            }

            return size;
        }

        /// <summary>
        /// Bit size of a header type code, 0 for codes not listed; FormDataArrayN divides it by 8
        /// to step through enhanced records.
        /// </summary>
        private int GetSize(uint type)
        {
            int size = 0;

            switch (type)
            {
                //BYTE 8 bits, SBYTE 8 bits
                case (int)MaestroParamType.BYTE:
                case (int)MaestroParamType.SBYTE:
                case (int)MaestroParamType.BOOLEAN:
                    size = 8;
                    break;
                //WORD 16 bits, SWORD 16 bits
                case (int)MaestroParamType.WORD:
                case (int)MaestroParamType.SWORD:
                    size = 16;
                    break;
                //DWORD 32 bits, SDWORD 32 bits, FLOAT 32 bits, TIME, TIME_DIFF
                case (int)MaestroParamType.DWORD:
                case (int)MaestroParamType.SDWORD:
                case (int)MaestroParamType.FLOAT:
                case (int)MaestroParamType.TIME:
                case (int)MaestroParamType.TIME_DIFF:
                    size = 32;
                    break;
                //DOUBLE 64 bits, TIME_LONG
                case (int)MaestroParamType.DOUBLE:
                case (int)MaestroParamType.TIME_LONG:
                case (int)MaestroParamType.QWORD:
                case (int)MaestroParamType.TIME_LONG_DIFF:
                case (int)MaestroParamType.LONG:
                case (int)MaestroParamType.SQWORD:
                    size = 64;
                    break;
            }

            return size;
        }

        #endregion
        #region FormTrigger

        /// <summary>
        /// Fills the eight-word trigger block for the classic begin call. Word 1 is the trigger
        /// signal address, word 2 the delay, word 3 the trigger type with mode flags in bits 16 and
        /// 17, and words 4-5 the levels or mask; words 0, 6 and 7 stay 0.
        /// </summary>
        private void FormTrigger(MaestroRecordingSetup setup, out uint[] paramArray)
        {
            paramArray = new uint[8];
            TriggerSetup trgSetup = setup.TriggerSetup;
            RecordingSignalSetup trgSig = trgSetup.TriggerSignal;

            // Automatic mode sends only bit 17 in word 3 and leaves the rest zero.
            if (trgSetup.TriggerMode == RecordingTriggerMode.Automatic)
            {
                paramArray[3] |= (1 << 17);
            }
            else
            {
                // An address is built when there is a trigger signal or the setup type is Manual;
                // a Manual setup without a signal gets only the axis bits and, with PI_MANAGER2,
                // direction 3.
                if ((trgSig != null) || (trgSetup.SetupType == TriggerSetupType.Manual))
                {
                    uint trgSigAdd = 0;
                    if (trgSig != null)
                    {
                        if (trgSig.IsPI == false)
                        {
                            trgSigAdd = (uint)trgSig.SignalMetaData.SignalIndex;
                            if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                            {
                                trgSigAdd |= 3 << 14;
                            }
                        }
                        else
                        {
                            uint di = InOutValue(trgSig.PIData.InOutType);
                            trgSigAdd = trgSig.PIData.VarOffset | (di << 14);
                        }
                    }
                    else
                    {
                        if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                        {
                            trgSigAdd |= 3 << 14;
                        }
                    }

                    //down bit set the axis reference
                    trgSigAdd |= (uint)(trgSetup.AxisRef << 16);

                    paramArray[1] = trgSigAdd;
                }
                else
                {
                    paramArray[1] = 0;
                }

                // The delay is passed through its string form and parsed as an unsigned integer
                // under the invariant culture, so a negative value makes uint.Parse throw.
                paramArray[2] = uint.Parse(trgSetup.Delay.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);

                uint low = (uint)trgSetup.Low;
                uint high = (uint)trgSetup.High;
                int bitOfsset = 0;
                if (trgSig != null && trgSig.PIData != null)
                {
                    bitOfsset = (int)trgSig.PIData.BitOfsset;
                }

                // For these signal and PI types the levels are sent as the bit pattern of their
                // float value, written through FData and read back through UData, instead of being
                // cast to integers.
                if (trgSig != null &&
                    ((trgSig.IsPI == false &&
                      (trgSig.SignalMetaData.SignalType == 1 ||
                       trgSig.SignalMetaData.SignalType == 2 ||
                       trgSig.SignalMetaData.SignalType == 3)) ||
                     (trgSig.PIData != null && trgSig.PIData.DataType == "9") ||
                     (trgSig.PIData != null && trgSig.PIData.DataType == "10")))
                {
                    UnGmasRec bTmp = default(UnGmasRec);
                    bTmp.FData = (float)trgSetup.Low;
                    low = bTmp.UData;
                    bTmp.FData = (float)trgSetup.High;
                    high = bTmp.UData;
                }

                if (trgSetup != null)
                {
                    switch (trgSetup.SetupType)
                    {
                        // Auto setup type sends the Continuous trigger and forces the delay back
                        // to 0.
                        case TriggerSetupType.Auto:
                            {
                                paramArray[3] = (uint)RecordingTriggerTypeOnTarget.Continuous;
                                paramArray[2] = Convert.ToUInt32(0);
                                break;
                            }
                        case TriggerSetupType.Manual:
                            {
                                paramArray[3] = (uint)RecordingTriggerTypeOnTarget.State;
                                break;
                            }
                        case TriggerSetupType.Normal:
                            {
                                switch (trgSetup.SlopeType)
                                {
                                    case TriggerSlope.Rising:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.RisingEdge;
                                            paramArray[4] = high;
                                            break;
                                        }
                                    case TriggerSlope.Falling:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.FallingEdge;
                                            paramArray[4] = low;
                                            break;
                                        }
                                    case TriggerSlope.IntoWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EnterWindow;
                                            paramArray[4] = low;
                                            paramArray[5] = high;
                                            break;
                                        }
                                    case TriggerSlope.OutsideWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.ExitWindow;
                                            paramArray[4] = low;
                                            paramArray[5] = high;
                                            break;
                                        }
                                    case TriggerSlope.Bg:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.BiggerThan;
                                            paramArray[4] = high;
                                            break;
                                        }
                                    case TriggerSlope.Lt:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.SmallerThan;
                                            paramArray[4] = low;
                                            break;
                                        }
                                    case TriggerSlope.InsideAWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EnterAbsoluteWindow;
                                            paramArray[4] = low;
                                            paramArray[5] = high;
                                            break;
                                        }
                                    case TriggerSlope.OutsideAWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.ExitAbsoluteWindow;
                                            paramArray[4] = low;
                                            paramArray[5] = high;
                                            break;
                                        }
                                    case TriggerSlope.RisingWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.RisingEdgeWithMask;
                                            // The mask has one bit at BitOfsset modulo 8:
                                            // BitOfsset 11 gives 1 << 3 = 8, and an offset of 0
                                            // gives 1.
                                            if (bitOfsset != 0)
                                            {
                                                paramArray[4] = (uint)(1 << (bitOfsset % 8));
                                            }
                                            else
                                            {
                                                paramArray[4] = 1;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.FallingWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.FallingEdgeWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                paramArray[4] = (uint)(1 << (bitOfsset % 8));
                                            }
                                            else
                                            {
                                                paramArray[4] = 1;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.EqWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EqWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                // The comparison value is moved to the same bit
                                                // position as the mask, so Low 1 with BitOfsset 3
                                                // gives 8.
                                                paramArray[4] = (uint)(low << (bitOfsset % 8));
                                            }
                                            else
                                            {
                                                paramArray[4] = low;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.NotEqWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.NotEqWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                paramArray[4] = (uint)(low << (bitOfsset % 8));
                                            }
                                            else
                                            {
                                                paramArray[4] = low;
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                        case TriggerSetupType.HybridManual:
                            {
                                // HybridManual returns at once, so word 3 stays 0 and no mode flag
                                // is added.
                                return;
                            }
                        default:
                            break;
                    }
                }

                // Manual mode sets bits 16 and 17 of word 3, Normal sets bit 16 only; these are
                // ORed onto the trigger type chosen above.
                if (trgSetup.TriggerMode == RecordingTriggerMode.Manual)
                {
                    paramArray[3] |= (1 << 16);
                    paramArray[3] |= (1 << 17);
                }
                if (trgSetup.TriggerMode == RecordingTriggerMode.Normal)
                {
                    paramArray[3] |= (1 << 16);
                }
            }
        }

        #endregion
        #region FromTriggerEnhanced

        /// <summary>
        /// Enhanced counterpart of FormTrigger. Levels are 64 bits wide and split into low and high
        /// words, so threshold slopes use words 4-5 and window slopes words 4-7. Masks use the bit
        /// offset modulo 16.
        /// </summary>
        private void FromTriggerEnhanced(MaestroRecordingSetup setup, out uint[] paramArray)
        {
            paramArray = new uint[8];
            TriggerSetup trgSetup = setup.TriggerSetup;
            RecordingSignalSetup trgSig = trgSetup.TriggerSignal;

            if (trgSetup.TriggerMode == RecordingTriggerMode.Automatic)
            {
                paramArray[3] |= (1 << 17);
            }
            else
            {
                if ((trgSig != null) || (trgSetup.SetupType == TriggerSetupType.Manual))
                {
                    uint trgSigAdd = 0;
                    if (trgSig != null)
                    {
                        if (trgSig.IsPI == false)
                        {
                            trgSigAdd = (uint)trgSig.SignalMetaData.SignalIndex;
                            if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                            {
                                trgSigAdd |= 3 << 14;
                            }
                        }
                        else
                        {
                            uint di = InOutValue(trgSig.PIData.InOutType);
                            trgSigAdd = trgSig.PIData.VarOffset | (di << 14);
                        }
                    }
                    else
                    {
                        if (_personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2))
                        {
                            trgSigAdd |= 3 << 14;
                        }
                    }

                    //down bit set the axis reference
                    trgSigAdd |= (uint)(trgSetup.AxisRef << 16);

                    paramArray[1] = trgSigAdd;
                }
                else
                {
                    paramArray[1] = 0;
                }

                paramArray[2] = uint.Parse(trgSetup.Delay.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);

                // Levels are truncated to a signed 64-bit integer and split into halves, so a Low
                // of -1 gives 0xFFFFFFFF in both words.
                ulong low64 = (ulong)(long)trgSetup.Low;
                uint lowLowBits = (uint)(low64 & 0xFFFFFFFF);
                uint lowHighBits = (uint)(low64 >> 32);

                ulong high64 = (ulong)(long)trgSetup.High;
                uint highLowBits = (uint)(high64 & 0xFFFFFFFF);
                uint highHighBits = (uint)(high64 >> 32);


                int bitOfsset = 0;
                if (trgSig != null && trgSig.PIData != null)
                {
                    bitOfsset = (int)trgSig.PIData.BitOfsset;
                }

                if (trgSig != null)
                {
                    //float
                    if (trgSig.IsPI == false && trgSig.SignalMetaData.SignalType == 3 ||
                        trgSig.PIData != null && trgSig.PIData.DataType == "9")
                    {
                        UnGmasRec bTmp = default(UnGmasRec);
                        bTmp.FData = (float)trgSetup.Low;
                        lowLowBits = bTmp.UData;
                        bTmp.FData = (float)trgSetup.High;
                        highLowBits = bTmp.UData;
                        lowHighBits = 0;
                        highHighBits = 0;
                    }
                    else if (trgSig.IsPI == false && (trgSig.SignalMetaData.SignalType == 2 || trgSig.SignalMetaData.SignalType == 1) ||
                        trgSig.PIData != null && trgSig.PIData.DataType == "10")
                    {
                        // Double-typed signals send the full 64-bit pattern of the level, written
                        // through DData and read through UData; low64 is updated as well, so the
                        // mask cases below shift that pattern.
                        UnEnhancedGmasRec bTmp = default(UnEnhancedGmasRec);
                        bTmp.DData = trgSetup.Low;
                        low64 = bTmp.UData;
                        lowLowBits = (uint)(bTmp.UData & 0xFFFFFFFF);
                        lowHighBits = (uint)(bTmp.UData >> 32);

                        bTmp.DData = trgSetup.High;
                        highLowBits = (uint)(bTmp.UData & 0xFFFFFFFF);
                        highHighBits = (uint)(bTmp.UData >> 32);
                    }
                }

                if (trgSetup != null)
                {
                    switch (trgSetup.SetupType)
                    {
                        case TriggerSetupType.Auto:
                            {
                                paramArray[3] = (uint)RecordingTriggerTypeOnTarget.Continuous;
                                paramArray[2] = Convert.ToUInt32(0);
                                break;
                            }
                        case TriggerSetupType.Manual:
                            {
                                paramArray[3] = (uint)RecordingTriggerTypeOnTarget.State;
                                break;
                            }
                        case TriggerSetupType.Normal:
                            {
                                switch (trgSetup.SlopeType)
                                {
                                    case TriggerSlope.Rising:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.RisingEdge;
                                            paramArray[4] = highLowBits;
                                            paramArray[5] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.Falling:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.FallingEdge;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            break;
                                        }
                                    case TriggerSlope.IntoWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EnterWindow;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            paramArray[6] = highLowBits;
                                            paramArray[7] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.OutsideWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.ExitWindow;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            paramArray[6] = highLowBits;
                                            paramArray[7] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.Bg:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.BiggerThan;
                                            paramArray[4] = highLowBits;
                                            paramArray[5] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.Lt:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.SmallerThan;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            break;
                                        }
                                    case TriggerSlope.InsideAWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EnterAbsoluteWindow;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            paramArray[6] = highLowBits;
                                            paramArray[7] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.OutsideAWindow:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.ExitAbsoluteWindow;
                                            paramArray[4] = lowLowBits;
                                            paramArray[5] = lowHighBits;
                                            paramArray[6] = highLowBits;
                                            paramArray[7] = highHighBits;
                                            break;
                                        }
                                    case TriggerSlope.RisingWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.RisingEdgeWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                // With BitOfsset 11 the mask is 1 << 11 = 0x800;
                                                // since the shift is below 16, the high word is
                                                // always 0.
                                                ulong edigeMask = 1UL << bitOfsset % 16;
                                                paramArray[4] = (uint)(edigeMask & 0xFFFFFFFF);
                                                paramArray[5] = (uint)(edigeMask >> 32);
                                            }
                                            else
                                            {
                                                paramArray[4] = 1;
                                                paramArray[5] = 0;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.FallingWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.FallingEdgeWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                ulong edigeMask = 1UL << bitOfsset % 16;
                                                paramArray[4] = (uint)(edigeMask & 0xFFFFFFFF);
                                                paramArray[5] = (uint)(edigeMask >> 32);
                                            }
                                            else
                                            {
                                                paramArray[4] = 1;
                                                paramArray[5] = 0;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.EqWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.EqWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                // The 64-bit Low value is shifted to the bit
                                                // position and its two halves go into words 4 and 5;
                                                // bits shifted past bit 63 are lost.
                                                ulong low = (ulong)(low64 << bitOfsset % 16);
                                                paramArray[4] = (uint)(low & 0xFFFFFFFF);
                                                paramArray[5] = (uint)(low >> 32);
                                            }
                                            else
                                            {
                                                paramArray[4] = lowLowBits;
                                                paramArray[5] = lowHighBits;
                                            }
                                            break;
                                        }
                                    case TriggerSlope.NotEqWithMask:
                                        {
                                            paramArray[3] = (uint)RecordingTriggerTypeOnTarget.NotEqWithMask;
                                            if (bitOfsset != 0)
                                            {
                                                ulong low = (ulong)(low64 << bitOfsset % 16);
                                                paramArray[4] = (uint)(low & 0xFFFFFFFF);
                                                paramArray[5] = (uint)(low >> 32);
                                            }
                                            else
                                            {
                                                paramArray[4] = lowLowBits;
                                                paramArray[5] = lowHighBits;
                                            }
                                            break;
                                        }
                                }
                                break;
                            }
                        case TriggerSetupType.HybridManual:
                            {
                                return;
                            }
                        default:
                            break;
                    }
                }

                if (trgSetup.TriggerMode == RecordingTriggerMode.Manual)
                {
                    paramArray[3] |= (1 << 16);
                    paramArray[3] |= (1 << 17);
                }
                if (trgSetup.TriggerMode == RecordingTriggerMode.Normal)
                {
                    paramArray[3] |= (1 << 16);
                }
            }
        }

        #endregion

        #region InOutValue

        /// <summary>
        /// Maps the I/O type to the direction code stored in bits 14-15 of an address: Input 0,
        /// Output 1, anything else 3.
        /// </summary>
        private uint InOutValue(InOutputTypeEnum ioEnum)
        {
            uint res;
            switch (ioEnum)
            {
                case InOutputTypeEnum.Input:
                    res = (uint)(PIVarDirection.ePI_INPUT);
                    break;

                case InOutputTypeEnum.Output:
                    res = (uint)(PIVarDirection.ePI_OUTPUT);
                    break;

                default:
                    res = (uint)(PIVarDirection.ePI_NONE);
                    break;
            }

            return res;
        }
        #endregion
        #region UploadRecorderHeaderParam

        /// <summary>
        /// Reads the classic header and derives the record layout. One record holds one 32-bit word
        /// per set bit of Rc, and each signal's offset is the position of its first word, skipping
        /// the second word of a two-word value.
        /// </summary>
        private void UploadRecorderHeaderParam(out int sampleSize, out double[] factors,
                                                out int[] offsets, out double res)
        {
            UploadRecorderHeaderParam param;
            MMCConnection.GetRecordingDataHeader(ConnectionHandle, out param);
            res = param.Rg * (param.Ts * 1E-6);
            RecordValueParam[] pntrc = param.Rv;
            List<double> nfactor = new List<double>();
            List<int> noffset = new List<int>();
            List<uint> rvSigList = new List<uint>();
            List<Tuple<uint, uint>> typesList = new List<Tuple<uint, uint>>();

            // Both callers pass _sampleSize itself as this out argument, so the loop bound below
            // already sees the new count.
            sampleSize = (int)NumberOfSetBits(param.Rc);
            bool isPIManger2 = _personality.ContainesFeature(MaestroFeatureVersion_PI_MANAGER2);
            for (int record_index = 0; record_index < _sampleSize; record_index++)
            {
                // Bits 14-15 of the header value, the same field InOutValue fills when addresses
                // are built.
                uint di = pntrc[record_index].Value >> 14 & 0x3;

                nfactor.Add(pntrc[record_index].Factor);
                noffset.Add(record_index);
                rvSigList.Add(pntrc[record_index].Value);
                typesList.Add(new Tuple<uint, uint>(pntrc[record_index].Type, di));
                // These type and direction combinations are treated as taking two header entries,
                // and skipping the second keeps one entry per signal; with Rc 0b111 and a two-word
                // first signal the offsets are 0 and 2.
                if ((isPIManger2 && ((di == 0 || di == 1) && (pntrc[record_index].Type == 7 || pntrc[record_index].Type == 8 || pntrc[record_index].Type == 10)
                                || (di == 3 && pntrc[record_index].Type == 9))) ||
                    (!isPIManger2 && pntrc[record_index].Type == 9))
                {
                    record_index++;
                }
            }

            factors = nfactor.ToArray();
            offsets = noffset.ToArray();
            _rvArray = rvSigList.ToArray();
            _typesArray = typesList.ToArray();

            // Only UploadBuffer takes the length from the header; StartRecording keeps the length
            // it computed.
            if (_isUploadMode)
            {
                _dataLength = param.Rl;
            }
        }

        /// <summary>
        /// Reads the enhanced header: records are measured in bytes rather than by a slot mask, and
        /// the per-signal type codes come from a separate Type array.
        /// </summary>
        private void UploadEnhancedRecorderHeaderParam(out int sampleSize, out double[] factors,
                                                out int[] offsets, out int enhancedCycleSize, out double res)
        {
            UploadEnhancedRecorderHeaderParam param;
            MMCConnection.GetEnhancedRecordingDataHeader(ConnectionHandle, out param);
            res = param.Rg * (param.Ts * 1E-6);
            var enhancedRvs = param.Rv;
            // The cycle size is read from the first two bytes of Nrv in host byte order (its low
            // 16 bits on a little-endian host), and _sampleSize is that byte count in whole 32-bit
            // words, so 16 bytes give 4.
            enhancedCycleSize = GetValueUShort(param.Nrv, 0);
            sampleSize = enhancedCycleSize / 4;
            List<double> nfactor = new List<double>();
            List<int> noffset = new List<int>();
            List<uint> rvSigList = new List<uint>();
            List<Tuple<uint, uint>> typesList = new List<Tuple<uint, uint>>();

            // The top byte of Nrv bounds the loop over header entries; the loop steps past the
            // extra entry of each 64-bit type.
            int numberOfSignals = (int)(param.Nrv >> 24);
            for (int d = 0; d < numberOfSignals; d++)
            {
                uint di = enhancedRvs[d].Value >> 14 & 0x3;

                nfactor.Add(enhancedRvs[d].Factor);
                noffset.Add(d);
                rvSigList.Add(enhancedRvs[d].Value);
                typesList.Add(new Tuple<uint, uint>(param.Type[d], di));
                // A 64-bit type takes two entries, so the next one is skipped to keep one entry
                // per signal.
                if (IsDouble(param.Type[d]))
                {
                    d++;
                }
            }

            factors = nfactor.ToArray();
            offsets = noffset.ToArray();
            _rvArray = rvSigList.ToArray();
            _typesArray = typesList.ToArray();

            if (_isUploadMode)
            {
                _dataLength = param.Rl;
            }
        }

        /// <summary>
        /// True for the 64-bit type codes, the same set GetSize puts at 64 bits and GetValueByType
        /// rebuilds from two words.
        /// </summary>
        private static bool IsDouble(byte type)
        {
            return type == (uint)MaestroParamType.DOUBLE || 
                   type == (uint)MaestroParamType.QWORD ||
                   type == (uint)MaestroParamType.LONG ||
                   type == (uint)MaestroParamType.TIME_LONG ||
                   type == (uint)MaestroParamType.SQWORD ||
                   type == (uint)MaestroParamType.TIME_LONG_DIFF;
        }

        #endregion

        #region ConversionHandlers
        /// <summary>
        /// Picks the buffer to read, and an explicit index always wins. Without one, upload mode
        /// uses buffer 0, Automatic mode keeps the current number, and other modes follow the ready
        /// count: one ready buffer means 0 and two mean 1. Any other count leaves the previous
        /// choice.
        /// </summary>
        private uint GetCurrentBufferIndex(int? bufferIndex)
        {
            if (bufferIndex == null)
            {
                if (_isUploadMode)
                {
                    _currentReadyBufferNumber = 0;
                }
                else if ((uint)(_setup.TriggerSetup.TriggerMode) != (uint)RecordingTriggerMode.Automatic)
                {
                    switch (GetRecordingStatus().ReadyBuffers)
                    {
                        // In non manual mode, when number of ready buffers is 3 this is an error
                        // but this is not valid for manual mode, the firmware does not support 3 buffers
                        // When 3 buffers are ready (for manual mode) we need to alternate the buffers
                        case 3:
                            {
                                _currentReadyBufferNumber = _currentReadyBufferNumber == 0 ? (uint) 1 : 0;
                                break;
                            }
                        case 1:
                            {
                                _currentReadyBufferNumber = 0;
                                break;
                            }
                        case 2:
                            {
                                _currentReadyBufferNumber = 1;
                                break;
                            }
                    }
                }
            }
            else
            {
                _currentReadyBufferNumber = (uint)bufferIndex;
            }

            return _currentReadyBufferNumber;
        }
        #endregion

        #region GetValueHandlers

        /// <summary>
        /// Rebuilds a double from two 32-bit words: on a little-endian connection a1 supplies the
        /// first four bytes, on a big-endian one a2 does, and the bytes inside each word keep host
        /// order. With a1 0 and a2 0x3FF00000 on a little-endian connection and host, the result is
        /// 1.0.
        /// </summary>
        private double GetValueDouble(bool isBigEndians, uint a1, uint a2)
        {
            byte[] res = BitConverter.GetBytes(a1);
            byte[] res1 = BitConverter.GetBytes(a2);
            byte[] double_data = new byte[8];
            for (int j = 0; j < 4; j++)
            {
                if (isBigEndians == true)
                {
                    double_data[j] = res1[j];
                    double_data[j + 4] = res[j];
                }
                else
                {
                    double_data[j] = res[j];
                    double_data[j + 4] = res1[j];
                }
            }
            return BitConverter.ToDouble(double_data, 0);
        }

        /// <summary>
        /// Same word ordering as GetValueDouble, read as a signed 64-bit integer.
        /// </summary>
        private long GetValueLong(bool isBigEndians, uint a1, uint a2)
        {
            byte[] res = BitConverter.GetBytes(a1);
            byte[] res1 = BitConverter.GetBytes(a2);
            byte[] double_data = new byte[8];
            for (int j = 0; j < 4; j++)
            {
                if (isBigEndians == true)
                {
                    double_data[j] = res1[j];
                    double_data[j + 4] = res[j];
                }
                else
                {
                    double_data[j] = res[j];
                    double_data[j + 4] = res1[j];
                }
            }
            return BitConverter.ToInt64(double_data, 0);
        }

        /// <summary>
        /// Same word ordering as GetValueDouble, read as an unsigned 64-bit integer.
        /// </summary>
        private ulong GetValueULong(bool isBigEndians, uint a1, uint a2)
        {
            byte[] res = BitConverter.GetBytes(a1);
            byte[] res1 = BitConverter.GetBytes(a2);
            byte[] double_data = new byte[8];
            for (int j = 0; j < 4; j++)
            {
                if (isBigEndians == true)
                {
                    double_data[j] = res1[j];
                    double_data[j + 4] = res[j];
                }
                else
                {
                    double_data[j] = res[j];
                    double_data[j + 4] = res1[j];
                }
            }
            return BitConverter.ToUInt64(double_data, 0);
        }


        /// <summary>
        /// Reinterprets the word's bits as a float rather than converting its integer value.
        /// </summary>
        private float GetValueFloat(int a1)
        {
            byte[] res = BitConverter.GetBytes(a1);
            return BitConverter.ToSingle(res, 0);
        }

        /// <summary>
        /// Reads two bytes starting at startIndex of the word's host-order bytes, so startIndex can
        /// be 0 to 2; 3 leaves too few bytes and BitConverter throws.
        /// </summary>
        private short GetValueShort(int a1, int startIndex)
        {
            byte[] res = BitConverter.GetBytes(a1);
            return BitConverter.ToInt16(res, startIndex);
        }
        private ushort GetValueUShort(uint a1, int startIndex)
        {
            byte[] res = BitConverter.GetBytes(a1);
            return BitConverter.ToUInt16(res, startIndex);
        }

        /// <summary>
        /// Byte startIndex of the word's host-order bytes read as signed, so 0xFF gives -1; a
        /// startIndex outside 0-3 throws.
        /// </summary>
        private sbyte GetValueSByte(int a1, int startIndex)
        {
            byte[] res = BitConverter.GetBytes(a1);

            if (startIndex < 0 || startIndex >= res.Length)
            {
                throw new IndexOutOfRangeException("GetValueSByte");
            }

            return (sbyte)res[startIndex];
        }

        /// <summary>
        /// Unsigned counterpart of GetValueSByte, used for BYTE values and for enhanced booleans.
        /// </summary>
        private byte GetValueByte(uint a1, int startIndex)
        {
            byte[] res = BitConverter.GetBytes(a1);

            if (startIndex < 0 || startIndex >= res.Length)
            {
                throw new IndexOutOfRangeException("GetValueByte");
            }

            return res[startIndex];
        }
        /// <summary>
        /// True when the byte at startIndex of the word's host-order bytes is nonzero.
        /// </summary>
        private bool GetValueBool(int a1, int startIndex)
        {
            byte[] res = BitConverter.GetBytes(a1);
            return BitConverter.ToBoolean(res, startIndex);
        }
        #endregion

    }

}
