/*
 * Wraps an ACR motion controller reached over Ethernet through a swappable COM channel, with typed
 * helpers for parameters, flags, drive control and jogging. Most reads end in GetParamsRaw, which
 * sends one comma-separated "P<n>" request. Flag reads are turned into reads of the 32-bit
 * parameter that holds the flag. SDO transfers to network drives go in three steps: write the
 * transfer parameters, raise a request flag, poll until the controller clears it, then read the
 * error code and data. Compax3 values go through two such transfers using a packed request word,
 * and LastSdoTransferStartTimeUtc is the one timer that every transfer's timeout is measured
 * against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviRen.ComWrappers;
using TalviRen.Hardware.Seldelio;
using System.Threading;
using System.Diagnostics;

namespace TalviRen
{
    /// <summary>
    /// Besides the channel, the only state kept here is the last SDO start time and the last
    /// Compax3 data type, so any sequencing between callers is left to them.
    /// </summary>
    public class AcrController
    {
        /// <summary>
        /// Every read, write and event subscription goes through this channel; it is replaced only
        /// by the constructors and SetComAcrServerChannel.
        /// </summary>
        private IComAcrServer_Channel _acr;

        /// <summary>
        /// Builds its own ComAcrServerAdapter channel; use the other constructor to supply a
        /// different channel.
        /// </summary>
        public AcrController()
        {
            _acr = new ComAcrServerAdapter();
        }

        /// <summary>
        /// Uses the given channel as is; a null channel only fails on the first call that uses it.
        /// </summary>
        public AcrController(IComAcrServer_Channel acr)
        {
            _acr = acr;
        }

        /// <summary>
        /// Replaces the channel for all later calls; it does not move DataWaiting handlers already
        /// attached to the old channel.
        /// </summary>
        public void SetComAcrServerChannel(IComAcrServer_Channel acr)
        {
            _acr = acr;
        }

        /// <summary>
        /// Subscriptions are forwarded to the channel that is current at the moment of adding or
        /// removing, so removing after a channel swap targets the new channel, not the one the
        /// handler is on.
        /// </summary>
        public event DataWaitingEventHandler DataWaiting
        {
            add { _acr.DataWaiting += value; }
            remove { _acr.DataWaiting -= value; }
        }

        /// <summary>
        /// Sets the target IP on the channel before pinging, because both the ping and the connect
        /// use that address.
        /// </summary>
        public void Connect(string ipAddress)
        {
            _acr.bstrIP = ipAddress;

            int useDefaultPort = 0;
            // Any failure of the ping becomes a TimeoutException, so the original exception type
            // and message are lost; the connect is only attempted after a successful ping.
            try
            {
                _acr.EthernetPing();
            }
            catch
            {
                throw new TimeoutException("Failed to ping controller");
            }
            // The second argument is the zero held in useDefaultPort.
            _acr.Connect(3, useDefaultPort);
        }

        public void Disconnect()
        {
            _acr.Disconnect();
        }

        public bool IsOffline
        {
            get { return _acr.isOffline; }
        }

        public string Read()
        {
            return _acr.Read();
        }

        public void Write(string textToSend)
        {
            _acr.Write(textToSend);
        }

        /// <summary>
        /// Appends CR LF so the controller receives a complete command line; the text commands for
        /// jogging and axis redefinition below go out through here.
        /// </summary>
        public void WriteLine(string lineToSend)
        {
            Write(lineToSend + "\r\n");
        }

        public bool TestConnect()
        {
            return _acr.TestConnect();
        }

        public string ComAcrServerVersion { get { return _acr.bstrVersion; } }

        /// <summary>
        /// Arithmetic shift then mask: for intValue 72 (binary 1001000) and bitPosition 3, 72
        /// &gt;&gt; 3 = 9 and 9 &amp; 1 = 1, so the result is true.
        /// </summary>
        public static bool ExtractBitFromInt(int bitPosition, int intValue)
        {
            bool bitIsSet = (((intValue >> bitPosition) & 1) == 1);
            return bitIsSet;
        }

        /// <summary>
        /// Flags are packed 32 per parameter starting at 4096: bit 70 gives parameter 4096 + 70/32
        /// = 4098 and position 70 % 32 = 6.
        /// </summary>
        public static void GetAcrBitParameterAndPosition(int bitNumber, out int parameterNumber, out int bitPosition)
        {
            parameterNumber = 4096 + (bitNumber / 32);
            bitPosition = bitNumber % 32;
        }             

        /// <summary>
        /// Builds one request for all parameters, e.g. {4096, 4097} becomes "P4096,P4097", so
        /// several values cost a single round trip; the callers below rely on results coming back
        /// in request order.
        /// </summary>
        public object[] GetParamsRaw(params int[] parameters)
        {
            var stringsToRequest = new List<string>();
            foreach (var pp in parameters)
                stringsToRequest.Add("P" + pp);
            var manyStringsToRequest = String.Join(",", stringsToRequest.ToArray());

            // The channel result is cast straight to object[]; any other return type throws
            // InvalidCastException here.
            var res = (object[])_acr.GetACRCustom(manyStringsToRequest);
            return res;
        }

        /// <summary>
        /// Accepts only boxed int or boxed float per element and widens both to double; any other
        /// element type, such as double, throws InvalidCastException with the type name.
        /// </summary>
        public double[] GetParams(params int[] parameters)
        {
            var paramsRaw = GetParamsRaw(parameters);
            var returnedParams = new List<double>();
            foreach (var pp in paramsRaw)
            {
                if (pp is int)
                    returnedParams.Add((int)pp);
                else if (pp is float)
                    returnedParams.Add((float)pp);
                else
                    throw new InvalidCastException("Unexpected type returned from ACR library: " + pp.GetType().ToString());
            }
            return returnedParams.ToArray();
        }

        /// <summary>
        /// Pairs each requested parameter number with the value at the same index; a number
        /// requested twice ends up as a single key.
        /// </summary>
        public Dictionary<int, double> GetParamsByIndex(params int[] parameters)
        {
            var d = new Dictionary<int, double>();
            var values = GetParams(parameters);
            for (int ii = 0; ii < values.Length; ii++)
            {
                int p = parameters[ii];
                double pv = values[ii];
                d[p] = pv;
            }
            return d;
        }

        /// <summary>
        /// Unboxing needs an exact type match, so every element must come back as a boxed float; a
        /// boxed int throws InvalidCastException.
        /// </summary>
        public float[] GetParamsFloat(params int[] parameters)
        {
            var paramsRaw = GetParamsRaw(parameters);
            var returnedParams = new List<float>();
            foreach (var pp in paramsRaw)
            {
                float f = (float)pp;
                returnedParams.Add(f);
            }
            return returnedParams.ToArray();
        }

        /// <summary>
        /// Every element must come back as a boxed int; a boxed float throws InvalidCastException
        /// during unboxing.
        /// </summary>
        public int[] GetParamsInt(params int[] parameters)
        {
            var paramsRaw = GetParamsRaw(parameters);
            var returnedParams = new List<int>();
            foreach (var pp in paramsRaw)
                returnedParams.Add((int)pp);
            return returnedParams.ToArray();
        }

        /// <summary>
        /// The single int fills the params array with one element, so the result array has exactly
        /// one entry to return.
        /// </summary>
        public object GetParamRaw(int parameter)
        { 
            var paramsRaw = GetParamsRaw(parameter); // note: don't guard into new parameters[] { value }
            return paramsRaw[0]; 
        }

        public double GetParam(int parameter)
        { 
            var paramsRaw = GetParams(parameter); // note: don't guard into new parameters[] { value }
            return paramsRaw[0]; 
        }

        public float GetParamFloat(int parameter)
        {
            var paramsRaw = GetParamsFloat(parameter);
            return paramsRaw[0]; 
        }

        public int GetParamInt(int parameter)
        {
            var paramsRaw = GetParamsInt(parameter);
            return paramsRaw[0];
        }

        /// <summary>
        /// The double is narrowed to float before it is sent, so precision beyond float is lost.
        /// </summary>
        public void SetParamFloat(int parameterNumber, double parameterValue)
        {
            _acr.SetParmFloat(parameterNumber, (float)parameterValue, true);
        }

        public void SetParamInt(int parameterNumber, int parameterValue)
        {
            _acr.SetParmLong(parameterNumber, parameterValue, true);
        }

        /// <summary>
        /// Reads the whole 32-bit parameter that holds the flag and extracts one bit; GetBits
        /// batches the same work for several flags.
        /// </summary>
        public bool GetBit(int bitNumber)
        {
            int parameterNumber, bitPosition;
            GetAcrBitParameterAndPosition(bitNumber, out parameterNumber, out bitPosition);
            int valueOfParameter = GetParamInt(parameterNumber);
            bool result = ExtractBitFromInt(bitPosition, valueOfParameter);
            return result;
        }

        /// <summary>
        /// Writes the flag by number through SetFlag, so the other 31 flags in the same parameter
        /// are not read or rewritten.
        /// </summary>
        public void SetBit(int bitNumber, bool bitValue)
        {
            _acr.SetFlag(bitNumber, bitValue, true);
        }

        /// <summary>
        /// Maps each requested flag number to its value; duplicate flag numbers collapse to one
        /// key.
        /// </summary>
        public Dictionary<int, bool> GetBitsByIndex(params int[] bitNumbers)
        {
            var d = new Dictionary<int, bool>();

            bool[] bitResultByIndex = GetBits(bitNumbers);
            for (int ii = 0; ii < bitResultByIndex.Length; ii++)
            {
                var bitNumber = bitNumbers[ii];
                var bitResult = bitResultByIndex[ii];
                d[bitNumber] = bitResult;
            }
            return d;
        }

        /// <summary>
        /// Groups flags by their parameter so each parameter is requested once, keeping the result
        /// in the order of bitNumbers. For bits 5, 40 and 33 the parameters are 4096, 4097, 4097;
        /// only "P4096,P4097" is sent, and indices map 4096 to 0 and 4097 to 1.
        /// </summary>
        public bool[] GetBits(params int[] bitNumbers)
        {
            var acrParams = new List<int>();
            var paramsPosition = new List<int>(); // Bit position is which individual "flag" in the parameter we want to watch
            var parameterIndices = new Dictionary<int, int>(); // ACR Parameter -> index in parameters array
            var parameters = new List<int>(); // parameters to request from ACR
            foreach (var abn in bitNumbers)
            {
                int bp, bpb;
                GetAcrBitParameterAndPosition(abn, out bp, out bpb);
                acrParams.Add(bp);
                paramsPosition.Add(bpb);
                // The first time a parameter is seen it is given the next slot in the request
                // list; later flags in the same parameter reuse that slot.
                if (!parameterIndices.ContainsKey(bp))
                {
                    parameterIndices.Add(bp, parameters.Count);
                    parameters.Add(bp);
                }
            }

            // One request covers all distinct parameters; the int read means each must come back
            // as a boxed int.
            int[] pvResult = GetParamsInt(parameters.ToArray());

            var bitsResult = new List<bool>();
            // Timing tests (1000 iter):
            //  10.9s to get 10 1-bit statuses individually w/GetACRCustom
            //   1.2s to get all of those statuses as 2 parameters of 1 2-byte each
            for (int ii = 0; ii < acrParams.Count; ii++)
            {
                int bp = acrParams[ii];
                int bpb = paramsPosition[ii];

                // Looks up where this flag's parameter sits in the reply, so 40 and 33 both read
                // pvResult[1], at positions 8 and 1.
                int pvi = parameterIndices[bp];
                int pv = pvResult[pvi];
                bool bitResult = ExtractBitFromInt(bpb, pv);
                bitsResult.Add(bitResult);
            }

            return bitsResult.ToArray();
        }

        /// <summary>
        /// The node, index, subindex and data type must all be written before the request flag is
        /// raised, because raising the flag is what starts the transfer on the controller.
        /// </summary>
        public void BeginGetSdoValue(int nodeId, int eplIndex, int eplSubindex, SdoDataType dataType)
        {
            SetParamInt(AcrParameter.SdoTransferNodeId, nodeId);
            SetParamInt(AcrParameter.SdoTransferIndexNumber, eplIndex);
            SetParamInt(AcrParameter.SdoTransferSubIndexNumber, eplSubindex);
            SetParamInt(AcrParameter.SdoTransferDataType, (int)dataType);
            SetBit(AcrBit.GetViaSdoTransfer, true);
            // The timer is started only after the flag is set; GetSdoValue and the Compax3 helpers
            // measure their timeouts from this moment.
            LastSdoTransferStartTimeUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Completion is read as the request flag having been cleared again, which costs one
        /// parameter read per check.
        /// </summary>
        public bool IsGetSdoComplete
        {
            get
            {
                return !GetBit(AcrBit.GetViaSdoTransfer);
            }
        }

        /// <summary>
        /// The error code is checked before the data is used. A nonzero code throws
        /// SeldelioEplException carrying that code.
        /// </summary>
        public double FinishGetSdoValue()
        {
            // Error code and data are fetched in one request so both come from the same reply.
            var paramsToGet = new int[] {
                AcrParameter.EplOperationErrorCode,
                AcrParameter.SdoTransferData};
            var p = GetParamsRaw(paramsToGet);
            int i0 = (int)p[0];
            if (i0 != 0)
            {
                throw new SeldelioEplException("Error retrieving SDO value", i0);
            }
            // The data slot may come back as float or int; either is widened to double, and any
            // other type throws on the int unboxing.
            if (p[1] is float)
            {
                return (float)p[1];
            }
            else
            {
                return (int)p[1];
            }
        }

        /// <summary>
        /// Blocks until the controller clears the request flag or timeoutSeconds passes since the
        /// start time, then returns the data or throws the EPL error from FinishGetSdoValue.
        /// </summary>
        public double GetSdoValue(int nodeId, int eplIndex, int eplSubindex, SdoDataType dataType, double timeoutSeconds)
        {
            BeginGetSdoValue(nodeId, eplIndex, eplSubindex, dataType);
            while (!IsGetSdoComplete)
            {
                if (SecondsSinceLastSdoTransferStart > timeoutSeconds)
                {
                    throw new TimeoutException("GetSdoValue timeout " + SecondsSinceLastSdoTransferStart + ", " + timeoutSeconds);
                }
                // Sleeps 10 ms between checks, since each completion check is a full round trip to
                // the controller.
                Thread.Sleep(10);
            }
            return FinishGetSdoValue();
        }

        /// <summary>
        /// Writes the value to SdoTransferData and up to eight extra values to the following
        /// parameters; extras beyond the eighth are silently dropped.
        /// </summary>
        public void BeginSetSdoValue(int nodeId, int eplIndex, int eplSubindex, SdoDataType dataType, int newValue, params int[] additionalValues)
        {
            SetParamInt(AcrParameter.SdoTransferNodeId, nodeId);
            SetParamInt(AcrParameter.SdoTransferIndexNumber, eplIndex);
            SetParamInt(AcrParameter.SdoTransferSubIndexNumber, eplSubindex);
            SetParamInt(AcrParameter.SdoTransferDataType, (int)dataType);
            SetParamInt(AcrParameter.SdoTransferData, newValue);
            // With additionalValues {7, 9}, 7 goes to SdoTransferData + 1 and 9 to SdoTransferData
            // + 2.
            for (int ii = 0; ii < additionalValues.Length && ii < 8; ++ii)
                SetParamInt(AcrParameter.SdoTransferData + 1 + ii, additionalValues[ii]);
            // The send flag is raised only after every data parameter is in place, so the
            // controller never starts with partial data.
            SetBit(AcrBit.SendViaSdoTransfer, true);
            LastSdoTransferStartTimeUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// True once the controller has cleared the send flag; it does not say whether the transfer
        /// succeeded, which FinishSetSdoValue checks.
        /// </summary>
        public bool IsSetSdoComplete
        {
            get
            {
                return !GetBit(AcrBit.SendViaSdoTransfer);
            }
        }

        /// <summary>
        /// Reads only the EPL error code; nonzero throws SeldelioEplException carrying that code.
        /// </summary>
        public void FinishSetSdoValue()
        {
            int i0 = GetParamInt(AcrParameter.EplOperationErrorCode);
            if (i0 != 0)
            {
                throw new SeldelioEplException("Error retrieving SDO value", i0);
            }
        }

        /// <summary>
        /// Note the argument order: the timeout comes before the value, unlike BeginSetSdoValue.
        /// Polls every 10 ms and then checks the error code.
        /// </summary>
        public void SetSdoValue(int nodeId, int eplIndex, int eplSubindex, SdoDataType dataType, double timeoutSeconds, int value, params int[] additionalValues)
        {
            BeginSetSdoValue(nodeId, eplIndex, eplSubindex, dataType, value, additionalValues);
            while (!IsSetSdoComplete)
            {
                if (SecondsSinceLastSdoTransferStart > timeoutSeconds)
                {
                    throw new TimeoutException("SetSdoValue timeout");
                }
                Thread.Sleep(10);
            }
            FinishSetSdoValue();
        }

        /// <summary>
        /// One timestamp is shared by get and set transfers, so starting a new transfer restarts
        /// the clock for any other poll in progress; before the first transfer it holds the default
        /// DateTime value.
        /// </summary>
        public DateTime LastSdoTransferStartTimeUtc { get; private set; }

        /// <summary>
        /// Elapsed seconds since the last Begin call; every SDO and Compax3 timeout compares
        /// against this.
        /// </summary>
        public double SecondsSinceLastSdoTransferStart
        {
            get
            {
                return (DateTime.UtcNow - LastSdoTransferStartTimeUtc).TotalSeconds;
            }
        }

        /// <summary>
        /// Set by every Compax3 read that gets as far as reading the response header, including
        /// reads of types that then throw NotImplementedException.
        /// </summary>
        public C3DataType DataTypeFromGetCompax3Value { get; private set; }

        /// <summary>
        /// Splits the packed parameter into index and subindex with Compax3Parameter.Unpack and
        /// reads it with the three-argument overload.
        /// </summary>
        public object GetCompax3Value(int nodeId, int packedC3Parameter)
        {
            int cx, cy;
            Compax3Parameter.Unpack(packedC3Parameter, out cx, out cy);
            return GetCompax3Value(nodeId, cx, cy);
        }

        /// <summary>
        /// Runs two SDO transfers: a string write to 0x2200 carrying a packed read request, then a
        /// string read from 0x2201. It decodes the raw response words from controller memory
        /// according to the type byte in the response header. The returned object is a string, int,
        /// long or double depending on that type.
        /// </summary>
        public object GetCompax3Value(int nodeId, int c3Index, int c3Subindex)
        {
            const int C3T_CHAR = 0;
            const int C3T_UCHAR = 1;
            const int C3T_UINT8 = 2;
            const int C3T_COS22 = 3;
            const int C3T_UINT32 = 5;
            const int C3T_COS32 = 6;
            const int C3T_REAL = 7;

            // Wierd set commands must be done before SDO read
            int GACYCLIC_REQUEST = 51 << 24;
            // The expected length must be set before either transfer starts, since both use it.
            SetParamInt(AcrParameter.SdoTransferExpectedLength, 20);
            // Layout: command code in the top byte, subindex in bits 16 to 23, index in the low 16
            // bits. Index 690, subindex 1 gives 0x330102B2.
            int readRequest = GACYCLIC_REQUEST | (c3Subindex << 16) | c3Index;
            BeginSetSdoValue(nodeId, 0x2200, 0, SdoDataType.String, readRequest);
            // This poll has no sleep and gives up after one second; the second step below has the
            // same limit, measured from its own Begin call.
            while (!IsSetSdoComplete)
            {
                if (SecondsSinceLastSdoTransferStart > 1.00)
                {
                    throw new TimeoutException("C3 Read Timeout step 1");
                }
            }
            FinishSetSdoValue();

            // Now read SDO response
            BeginGetSdoValue(nodeId, 0x2201, 0, SdoDataType.String);
            while (!IsGetSdoComplete)
            {
                if (SecondsSinceLastSdoTransferStart > 1.00)
                {
                    throw new TimeoutException("C3 Read Timeout step 2");
                }
            }
            // Called here for its error check: a nonzero EPL error code throws before the response
            // is decoded.
            FinishGetSdoValue();  // current value should be zero as the command is ongoing

            // resp[0] is a header word; resp[1] onward hold the payload, with the most significant
            // bytes first.
            int[] resp = GetSdoResponseValues();
            // The type code is the low byte of the header and the payload byte count is bits 16 to
            // 23.
            int headerDataType = (resp[0] >> 0) & 0xFF;
            int headerNumDataBytes = (resp[0] >> 16) & 0xFF;
            int value1 = resp[1];
            int value2 = resp[2];

            // Recorded before branching, so callers can inspect the type even when decoding below
            // throws.
            DataTypeFromGetCompax3Value = (C3DataType)headerDataType;

            // Up to 16 payload bytes are taken from resp[1] to resp[4], four per word, high byte
            // first.
            if ((headerDataType == C3T_CHAR) || (headerDataType == C3T_UCHAR))
            {
                string result = "";
                for (int ii = 0; ii < headerNumDataBytes && ii < 16; ++ii)
                {
                    // For ii = 5: pack = 1 and shift = 8 * (3 - 1) = 16, so the byte comes from
                    // bits 16 to 23 of resp[2].
                    int pack = ii / 4;
                    int shift = 8 * (3 - (ii % 4));
                    byte thechar = (byte)(resp[1 + pack] >> shift);
                    if (headerDataType == C3T_CHAR)
                    {
                        result += Convert.ToChar(thechar);
                    }
                    else if (headerDataType == C3T_UCHAR)
                    {
                        // Unsigned bytes become two-digit hex values separated by spaces; bytes
                        // 0x1A and 0x02 give "1A 02" after the trailing space is trimmed.
                        result += thechar.ToString("X2") + " ";
                    }
                }
                if (headerDataType == C3T_UCHAR)
                {
                    result = result.TrimEnd();
                }
                return result;
            }
            else if (headerDataType == C3T_UINT8)
            {
                // The byte sits in bits 8 to 15 of the first payload word; the shift also keeps
                // any higher bits, and the result is a boxed int.
                return value1 >> 8;
            }
            else if (headerDataType == C3T_UINT32)
            {
                // Joins a 48-bit value: all of value1 shifted up 16, plus the top 16 bits of
                // value2; returned as a boxed long.
                Int64 fullValue = (((Int64)value1) << 16) | (((Int64)value2 >> 16) & 0xFFFF);
                return fullValue;
            }
            else if (headerDataType == C3T_COS22)
            {
                // The 24-bit value above the low byte of value1 is scaled to the range 0 to 2 and
                // wrapped to -1 to 1. Example: value1 = 0x40000000 gives 4194304 / 16777215 * 2,
                // about 0.5.
                double cos22 = 2.0 * ((value1 >> 8) / 16777215.0);
                if (cos22 > 1.0)
                {
                    cos22 -= 2.0;
                }
                return cos22;
            }
            else if (headerDataType == C3T_COS32)
            {
                // Same 48-bit join as the UINT32 case, scaled by 2 / (2^48 - 1) and wrapped above
                // 1 into the range from -1 to 1.
                Int64 fullValue = (((Int64)value1) << 16) | (((Int64)value2 >> 16) & 0xFFFF);
                const double POS32 = 281474976710655.0;
                double cos32 = 2.0 * (fullValue / POS32);
                if (cos32 > 1.0)
                {
                    cos32 -= 2.0;
                }
                return cos32;
            }
            else if (headerDataType == C3T_REAL)
            {
                // Fixed point with 24 integer bits and 24 fraction bits. value1 = 0x180 and value2
                // = 0 give an integer part of 1 and a fraction of 0x800000 / 16777216 = 0.5, so
                // 1.5; integer parts at or above 8388608 are read as negative by subtracting
                // 16777216.
                int fullValueUp = (value1 >> 8) & 0xFFFFFF;
                int fullValueDn = (((value1 & 0xFF) << 16) | ((value2 >> 16) & 0xFFFF)) & 0xFFFFFF;
                double multiFactorDn = (double)fullValueDn / 16777216.0;
                double fullFactorDerp = fullValueUp + multiFactorDn;
                if (fullFactorDerp >= 8388608)
                    return fullFactorDerp - 16777216.0;
                else
                    return fullFactorDerp;
            }
            else
            {
                // Type codes without a branch above end here; DataTypeFromGetCompax3Value still
                // holds the code that was read.
                throw new NotImplementedException("SDO data type " + headerDataType + " not implemented");
            }
        }

        /// <summary>
        /// Reads eight raw words of controller memory starting at the address the channel reports
        /// for SdoTransferData, so the full response is available, not just the single data
        /// parameter.
        /// </summary>
        public int[] GetSdoResponseValues()
        {
            int dataAddress = 0;

            int addrResponse = _acr.GetParmAddr(AcrParameter.SdoTransferData);
            
            // The first argument is the zero held in dataAddress; every element returned must be a
            // boxed int for the loop below.
            object[] vals = _acr.GetACRMemory(dataAddress, addrResponse, 8);
            int[] values = new int[vals.Length];
            for (int ii = 0; ii < vals.Length; ++ii)
                values[ii] = (int)vals[ii];
            return values;
        }

        /// <summary>
        /// Uses a 1000 ms timeout for the write transfer.
        /// </summary>
        public void SetCompax3Value(int nodeId, int c3Index, int c3Subindex, object value, C3DataType c3Type)
        {
            SetCompax3Value(nodeId, c3Index, c3Subindex, value, c3Type, 1000.0);
        }

        /// <summary>
        /// Writes the encoded value into SdoTransferData2 onward, then runs one SDO string write to
        /// 0x2200 whose data is a packed write request. Only I24, REAL, F24 and ASTR are encoded;
        /// other types throw before anything is sent except the expected length.
        /// </summary>
        public void SetCompax3Value(int nodeId, int c3Index, int c3Subindex, object value, C3DataType c3Type, double timeoutMsec)
        {
            // Only boxed double and int are converted to a number; the ASTR branch reads value as
            // a string instead.
            double valueAsDouble = 0.0;
            if (value is double)
                valueAsDouble = (double)value;
            else if (value is int)
                valueAsDouble = (double)(int)value;

            // Set first, as for reads, so it is in place before the transfer starts.
            SetParamInt(AcrParameter.SdoTransferExpectedLength, 20);

            //Info: Compax TELNET cmd num.: 67108864 | $Num,DatNum
            int writeRequest = (4 << 24) | (c3Subindex << 16) | c3Index;

            // The write request uses the same layout as the read request with command code 4 in
            // the top byte. I24 places the integer in the upper 24 bits: 1 becomes 0x100 and -1
            // becomes 0xFFFFFF00.
            if (c3Type == C3DataType.I24)
            {
                SetParamInt(AcrParameter.SdoTransferData2, (int)valueAsDouble << 8);
            }
            else if (c3Type == C3DataType.REAL)
            {
                // e.g. add. value: D2=1 / D3=45056 --> 65536*1+45056 [low*65536+high (bits 8..15 must be zero)]

                double cosValue = valueAsDouble;
                // The bound matches the signed 24-bit integer part used by the REAL decoder, so
                // values here survive a round trip.
                if (cosValue < -8388608 || cosValue >= 8388608)
                {
                    throw new ArgumentOutOfRangeException("C3 REAL values must be between -8388608 and +8388608. Received: " + cosValue);
                }
                // Negative values are moved into the unsigned range: -1.5 becomes 16777214.5,
                // which the reader maps back by subtracting 16777216.
                if (cosValue < 0)  // Some kind of wrap for negative numbers
                {
                    cosValue += 16777216.0;
                }
                const double POS24 = 16777216.0;
                // The integer part and 24-bit fraction are split: 1.5 gives value1 = 1 and
                // value2up = 0.5 * 16777216 = 0x800000.
                int value1 = (int)cosValue;  // Integer part
                double decPart = cosValue - value1;
                int value2up = ((int)(decPart * POS24)) & 0xFFFFFF;

                // The top fraction byte goes in the low byte of outUp and the lower 16 fraction
                // bits in the top half of outDn. For 1.5 that gives outUp = 0x180 and outDn = 0,
                // which is the pair the REAL reader decodes back to 1.5.
                int outUp = (value1 << 8) | ((value2up >> 16) & 0xFF);
                int outDn = (int)((value2up << 16) & 0xFFFF0000);

                SetParamInt(AcrParameter.SdoTransferData2, outUp);
                SetParamInt(AcrParameter.SdoTransferData3, outDn);
            }
            else if (c3Type == C3DataType.F24)
            {
                // F24 data_Format: Only give signed fractional value (3) then bit-shift by 8 0..16777215
                
                if (valueAsDouble <= -1.0 || valueAsDouble >= 1.0)
                {
                    throw new ArgumentOutOfRangeException("F24 value must be between -1 and +1");
                }

                // Maps -1 to 1 onto 0 to 16777215 and truncates: 0.0 gives 8388607, then the shift
                // puts it in the upper 24 bits.
                int valueF24 = (int)( (((valueAsDouble + 1) / 2) * 16777215));
                valueF24 <<= 8; // Shift 8 bits left --> Compax value
                
                SetParamInt(AcrParameter.SdoTransferData2, valueF24);
            }
            else if (c3Type == C3DataType.ASTR)
            {
                // The value must be a string; each character is cut to its low 8 bits, and strings
                // shorter than 16 are padded with spaces while longer ones are cut at 16.
                string s = (string)value;
                byte[] x = new byte[16];
                for (int ii = 0; ii < 16; ++ii)
                {
                    if (s.Length > ii)
                    {
                        x[ii] = (byte)s[ii];
                    }
                    else
                    {
                        x[ii] = (byte)' ';
                    }
                }
                // Packs four bytes per word, first character highest, into SdoTransferData2 to
                // SdoTransferData2 + 3; "ABCD" fills the first word as 0x41424344.
                for(int ii = 0 ; ii < 4 ; ++ii)
                {
                    int jj = 4 * ii;
                    int packed = (x[jj + 0] << 24) | (x[jj + 1] << 16) | (x[jj + 2] << 8) | (x[jj + 3] << 0);
                    SetParamInt(AcrParameter.SdoTransferData2 + ii, packed);
                }

            }
            else
            {
                throw new NotImplementedException("Datatype not yet implemented: " + c3Type);
            }

            // The request is sent only after the data parameters are written, because raising the
            // send flag starts the transfer.
            BeginSetSdoValue(nodeId, 0x2200, 0, SdoDataType.String, writeRequest);
            while (!IsSetSdoComplete)
            {
                // The timeout is given in milliseconds and converted here; like the read path,
                // this poll does not sleep.
                if (SecondsSinceLastSdoTransferStart > timeoutMsec / 1000.0)
                {
                    throw new TimeoutException("C3 Write Timeout step 1");
                }
            }
            FinishSetSdoValue();
        }

        /// <summary>
        /// Splits a decimal-packed version: 20312 gives major 2, minor 3, revision 12; the double
        /// from GetParam is truncated to int first.
        /// </summary>
        public void GetFirmware(out int firmwareMajor, out int firmwareMinor, out int firmwareRev)
        {
            var fwraw = (int)GetParam(AcrParameter.BoardFirmwareVersion);
            firmwareMajor = fwraw / 10000;
            firmwareMinor = (fwraw / 100) % 100;
            firmwareRev = fwraw % 100;
        }

        /// <summary>
        /// Blocking read with a one-second timeout; the double result is truncated to int.
        /// </summary>
        public int GetStatusWord1(int nodeId)
        {
            double value = GetSdoValue(nodeId, 0x6041, 0, SdoDataType.U16, 1.0);
            return (int)value;
        }

        /// <summary>
        /// Starts the same read without waiting; pair it with EndGetStatusWord1 and use
        /// SecondsSinceLastSdoTransferStart for any timeout.
        /// </summary>
        public void BeginGetStatusWord1(int nodeId)
        {
            BeginGetSdoValue(nodeId, 0x6041, 0, SdoDataType.U16);
        }

        /// <summary>
        /// Returns false with value 0 while the transfer is still running; once complete it returns
        /// true, or throws if the EPL error code is nonzero.
        /// </summary>
        public bool EndGetStatusWord1(out int value)
        {
            if (IsGetSdoComplete)
            {
                value = (int)FinishGetSdoValue();
                return true;
            }
            else
            {
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// The cast needs a boxed double, so this works only when the drive reports a COS22, COS32
        /// or REAL type for this value.
        /// </summary>
        public double GetCommutationOffset(int nodeId)
        {
            double value = (double)GetCompax3Value(nodeId, 690, 1);
            return value;
        }

        public double GetCommutationMovement(int nodeId)
        {
            double value = (double)GetCompax3Value(nodeId, 690, 2);
            return value;
        }

        public double GetCommutationMaxSpeed(int nodeId)
        {
            double value = (double)GetCompax3Value(nodeId, 690, 3);
            return value;
        }

        /// <summary>
        /// The value must come back as a boxed int; it is divided by 2000, so 4000 gives 2 seconds.
        /// </summary>
        public double GetCommutationElapsedTimeSeconds(int nodeId)
        {
            int value = (int)GetCompax3Value(nodeId, 690, 4);
            return value / 2000.0;
        }

        /// <summary>
        /// Writes 1 to index 0x2016, subindex 10, with a one-second timeout.
        /// </summary>
        public void ValidateParameters(int nodeId)
        {
            SetSdoValue(nodeId, 0x2016, 10, SdoDataType.U16, 1.0, 1);
        }

        public int GetCommutationIterations(int nodeId)
        {
            int value = (int)GetCompax3Value(nodeId, 690, 5);
            return value;
        }

        /// <summary>
        /// Joins two 16-character string values, so the result is up to 32 characters with any
        /// space padding kept; a non-string result throws on the cast.
        /// </summary>
        public string GetMotorName(int nodeId)
        {
            var n0 = GetCompax3Value(nodeId, 231, 50);
            var n1 = GetCompax3Value(nodeId, 231, 51);
            var s0 = (string)n0;
            var s1 = (string)n1;
            var full = s0 + s1;
            return full;
        }

        /// <summary>
        /// Pads to 32 characters and writes two halves of 16; characters past the 32nd are dropped,
        /// and a null name throws at PadRight.
        /// </summary>
        public void SetMotorName(int nodeId, string motorName)
        {
            motorName = motorName.PadRight(32);
            var s0 = motorName.Substring(0, 16);
            var s1 = motorName.Substring(16, 16);
            SetCompax3Value(nodeId, 231, 50, s0, C3DataType.ASTR);
            SetCompax3Value(nodeId, 231, 51, s1, C3DataType.ASTR);
        }

        /// <summary>
        /// -1 written as I24 becomes 0xFFFFFF00.
        /// </summary>
        public void ClearCompax3ErrorHistory(int nodeId)
        {
            int NC = -1;
            int value = NC;
            SetCompax3Value(nodeId, 551, 1, value, C3DataType.I24);
        }

        /// <summary>
        /// Sets the program's run flag; the controller acts on it, and no completion is awaited
        /// here.
        /// </summary>
        public void RunProgram(int progNumber)
        {
            SetBit(AcrBit.RunProgram(progNumber), true);
        }

        public void HaltProgram(int progNumber)
        {
            SetBit(AcrBit.HaltProgram(progNumber), true);
        }

        public void StartEplNetwork()
        {
            SetBit(AcrBit.StartEplNetwork, true);
        }

        /// <summary>
        /// Stopping is done by setting the reset flag, not by clearing the start flag.
        /// </summary>
        public void StopEplNetwork()
        {
            SetBit(AcrBit.ResetEplNetwork, true);
        }

        public bool IsEplNetworkRunning
        {
            get
            {
                return GetBit(AcrBit.EplNetworkOperational);
            }
        }

        /// <summary>
        /// The remap parameter is always written, 1 or 0, before the start flag so it is in place
        /// when the network starts.
        /// </summary>
        public void StartCanNetwork(bool remapPioToXio)
        {
            if(remapPioToXio)
            {
                SetParamInt(AcrParameter.RemapDigitalIoBits, 1);
            }
            else
            {
                SetParamInt(AcrParameter.RemapDigitalIoBits, 0);
            }
            SetBit(AcrBit.StartCanNetwork, true);
        }

        public void StopCanNetwork()
        {
            SetBit(AcrBit.ResetCanNetwork, true);
        }

        /// <summary>
        /// Jog direction flags are cleared first, whether enabling or disabling.
        /// </summary>
        public void SetDriveEnabled(int axis, bool shouldEnable)
        {
            JogOff(axis); // Should we? 
            SetBit(AcrBit.DriveEnableOutput(axis), shouldEnable);
        }

        /// <summary>
        /// Reads the physical enable state, which can differ from the output flag SetDriveEnabled
        /// writes.
        /// </summary>
        public bool IsDriveEnabled(int axis)
        {
            bool isDriveEnabled = GetBit(AcrBit.PhysicalDriveEnableState(axis));
            return isDriveEnabled;
        }

        /// <summary>
        /// If a jog is active it is stopped and this waits, with no time limit, until the jog flag
        /// clears before the reset flag is raised.
        /// </summary>
        public void ResetDrive(int axis)
        {
            if(IsJogActive(axis))
            {
                JogOff(axis);
                while (IsJogActive(axis))
                {
                    Thread.Sleep(10);
                }
            }
            SetBit(AcrBit.DriveReset(axis), true);
        }

        /// <summary>
        /// Reset is complete once the controller has cleared the reset flag that ResetDrive raised.
        /// </summary>
        public bool IsResetComplete(int axis)
        {
            return !GetBit(AcrBit.DriveReset(axis));
        }

        public bool IsDriveFaultLatched(int axis)
        {
            return GetBit(AcrBit.DriveFaultLatched(axis));
        }

        public bool IsAriesDriveFaulted(int axis)
        {
            return GetBit(AcrBit.AriesDriveFaulted(axis));
        }

        /// <summary>
        /// Sends a single control character with no line ending; ClearAllKills sends the next
        /// control character.
        /// </summary>
        public void KillAllMotion()
        {
            Write("\u0018");
        }

        public void ClearAllKills()
        {
            Write("\u0019");
        }

        public int GetEplNodeFailureCount(int eplNode)
        {
            return GetParamInt(AcrParameter.EplNodeFailureCount(eplNode));
        }

        public int GetEplNodeStatus(int axis)
        {
            return GetParamInt(AcrParameter.EplNodeStatus(axis));
        }

        /// <summary>
        /// Codes 0, 1 and 2 have text; any other code returns "UNHANDLED".
        /// </summary>
        public static string EplStatusToText(int eplStatus)
        {
            switch (eplStatus)
            {
                case 0: return "Not found";
                case 1: return "Found";
                case 2: return "Lost";
                default: return "UNHANDLED";
            }
        }

        /// <summary>
        /// Exact match on the vendor ID parameter for the axis; IsCompax3EplDrive uses the same
        /// test with a different ID.
        /// </summary>
        public bool IsAriesEplDrive(int axis)
        {
            const int ARIES_VENDOR_ID = 0x89;
            return GetEplDriveVendorId(axis) == ARIES_VENDOR_ID;
        }

        public bool IsCompax3EplDrive(int axis)
        {
            const int COMPAX3_VENDOR_ID = 0x2000089;
            return GetEplDriveVendorId(axis) == COMPAX3_VENDOR_ID;
        }

        public int GetEplDriveVendorId(int axis)
        {
            return GetParamInt(AcrParameter.EplDriveVendorId(axis));
        }

        public int GetCompax3ErrorCode(int axis)
        {
            return GetParamInt(AcrParameter.Compax3ErrorCode(axis));
        }

        public int GetAriesDriveErrorFlags(int axis)
        {
            return GetParamInt(AcrParameter.AriesDriveErrorFlags(axis));
        }

        public int GetAriesDriveStatus1Flags(int axis)
        {
            return GetParamInt(AcrParameter.AriesDriveStatus1Flags(axis));
        }

        public int GetAriesDriveStatus2Flags(int axis)
        {
            return GetParamInt(AcrParameter.AriesDriveStatus2Flags(axis));
        }

        public bool GetLatchedExcessPositionError(int axis)
        {
            return GetBit(AcrBit.LatchedExcessPositionError(axis));
        }

        /// <summary>
        /// Drive error flags are read only when status word 1 shows a fault; otherwise a latched
        /// excess position error is reported, and if neither applies the result is an empty array.
        /// </summary>
        public void GetAriesDriveErrors(int axis, out bool hasErrors, out string[] errors)
        {
            int driveStatus1 = GetAriesDriveStatus1Flags(axis);
            if (AriesAcrErrors.IsAxisFaulted(driveStatus1))
            {
                int driveErrors = GetAriesDriveErrorFlags(axis);
                int driveStatus2 = GetAriesDriveStatus2Flags(axis);
                errors = AriesAcrErrors.GetErrors(axis, driveErrors, driveStatus1, driveStatus2);
                hasErrors = true;
            }
            else if (GetLatchedExcessPositionError(axis))
            {
                errors = new string[] { "Excess position error" };
                hasErrors = true;
            }
            else
            {
                errors = new string[0];
                hasErrors = false;
            }
        }

        public void GetCompax3DriveErrors(int axis, out bool hasErrors, out string[] errors)
        {
            const bool ignoreBenignFbiTimeoutErrors = false;
            GetCompax3DriveErrors(axis, ignoreBenignFbiTimeoutErrors, out hasErrors, out errors);
        }

        /// <summary>
        /// An FBI timeout counts as benign only when the EPL node failure count for the same number
        /// is zero; any other error code returns false.
        /// </summary>
        public bool HasBenignError(int axis)
        {
            int compaxErrorCode = GetCompax3ErrorCode(axis);
            if (compaxErrorCode == Compax3ErrorCodes.FbiTimeout)
            {
                int eplNodeFailureCount = GetEplNodeFailureCount(axis);
                if (eplNodeFailureCount == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A Compax3 error code takes precedence; the excess position check runs only when no
        /// reportable code was found, so at most one message is returned.
        /// </summary>
        public void GetCompax3DriveErrors(int axis, bool ignoreBenignFbiTimeoutErrors, out bool hasErrors, out string[] errors)
        {
            errors = new string[0];
            hasErrors = false;
            int compaxErrorCode = GetCompax3ErrorCode(axis);
            if(compaxErrorCode != 0)
            {
                bool isReportable = true;
                // With ignoring on, an FBI timeout is dropped if the node failure count for this
                // axis number is zero, the same test HasBenignError uses.
                if( (compaxErrorCode == Compax3ErrorCodes.FbiTimeout) &&
                    ignoreBenignFbiTimeoutErrors)
                {
                    int eplNodeFailureCount = GetEplNodeFailureCount(axis);
                    if(eplNodeFailureCount == 0)
                    {
                        isReportable = false;
                    }
                }
                if (isReportable)
                {
                    errors = new string[] { compaxErrorCode + " " + Compax3ErrorCodes.GetDescription(compaxErrorCode) };
                    hasErrors = true;
                }
            }
            
            if(!hasErrors)
            {
                if (GetLatchedExcessPositionError(axis))
                {
                    errors = new string[] { "Excess position error" };
                    hasErrors = true;
                }
            }
        }

        /// <summary>
        /// The Compax3 path uses the overload that reports FBI timeouts too.
        /// </summary>
        public void GetDriveErrors(int axis, bool isAriesDrive, out bool hasErrors, out string[] errors)
        {
            if (isAriesDrive)
            {
                GetAriesDriveErrors(axis, out hasErrors, out errors);
            }
            else
            {
                GetCompax3DriveErrors(axis, out hasErrors, out errors);
            }
        }

        /// <summary>
        /// Any nonzero value in the initialization state parameter counts as initialized.
        /// </summary>
        public bool HasEncoderBeenInitialized(int axis)
        {
            return GetParamInt(AcrParameter.EncoderInitializationState(axis)) != 0;
        }

        public void SetEncoderInitializationStatus(int axis, bool hasBeenInitialized)
        {
            SetParamInt(AcrParameter.EncoderInitializationState(axis), hasBeenInitialized ? 1 : 0);
        }

        public void SetEncoderSavingEnabled(int axis, bool isEnabled)
        {
            // Bit is named as disabled, but we don't.
            SetBit(AcrBit.FocuserEncoderSavingDisabled(axis), !isEnabled);
        }

        /// <summary>
        /// Raw position in encoder ticks; GetEncoderScalingFactor gives the divisor to scaled
        /// units.
        /// </summary>
        public int GetActualPositionTicks(int axis)
        {
            return GetParamInt(AcrParameter.ActualPosition(axis));
        }

        public float GetEncoderScalingFactor(int axis)
        {
            return GetParamFloat(AcrParameter.PositionScaleFactor(axis));
        }

        public int GetFollowingError(int axis)
        {
            return GetParamInt(AcrParameter.FollowingError(axis));
        }

        public float GetFinalOutputLevel(int axis)
        {
            return GetParamFloat(AcrParameter.FinalOutputSignal(axis));
        }

        public bool IsJogActive(int axis)
        {
            return GetBit(AcrBit.JogActive(axis));
        }

        public bool IsHaltButtonPressed
        {
            get
            {
                return GetBit(AcrBit.UnlatchedMotionEnableInput);
            }
        }

        /// <summary>
        /// The Compax3 node number is the axis number plus one here, and the value 1 is written as
        /// I24.
        /// </summary>
        public void ResetCommutation(int axis)
        {
            int nodeId = axis + 1;
            int value = 1;
            SetCompax3Value(nodeId, 2190, 10, value, C3DataType.I24);
        }

        /// <summary>
        /// The division is left to the controller: for axis 0 and 5000 ticks the line reads "RES
        /// AXIS0 (5000/P&lt;n&gt;)", with n the scale factor parameter of axis 0.
        /// </summary>
        public void SetEncoderTicks(int axis, int ticks)
        {
            int pScale = AcrParameter.PositionScaleFactor(axis);
            WriteLine(String.Format("RES AXIS{0} ({1}/P{2})", axis, ticks, pScale));
        }

        /// <summary>
        /// The value text comes from StringUtil.FormatDoubleStrict before it is placed in the
        /// command.
        /// </summary>
        public void SetEncoderScaled(int axis, double value)
        {
            string valueString = StringUtil.FormatDoubleStrict(value);
            WriteLine(String.Format("RES AXIS{0} ({1})", axis, valueString));
        }

        public double GetInstantaneousJogVelocity(int axis)
        {
            return GetParam(AcrParameter.InstantaneousJogVelocity(axis));
        }

        /// <summary>
        /// Rejects negative speeds; direction is set separately through the jog flags.
        /// </summary>
        public void SetJogVelocityAbs(int axis, double velocity)
        {
            if(velocity < 0)
            {
                throw new ArgumentOutOfRangeException("Absolute velocity must not be negative. Got " + velocity + " for axis " + axis);
            }
            SetParamFloat(AcrParameter.JogVelocitySetting(axis), velocity);
        }

        public void SetJogAcceleration(int axis, double acceleration)
        {
            if (acceleration < 0)
            {
                throw new ArgumentOutOfRangeException("Acceleration must not be negative. Got " + acceleration + " for axis " + axis);
            }
            SetParamFloat(AcrParameter.JogAccelerationSetting(axis), acceleration);
        }

        public void SetJogDeceleration(int axis, double deceleration)
        {
            if (deceleration < 0)
            {
                throw new ArgumentOutOfRangeException("Deceleration must not be negative. Got " + deceleration + " for axis " + axis);
            }
            SetParamFloat(AcrParameter.JogDecelerationSetting(axis), deceleration);
        }

        public void SetJogJerk(int axis, double jerk)
        {
            if (jerk < 0)
            {
                throw new ArgumentOutOfRangeException("Jerk setting must not be negative. Got " + jerk + " for axis " + axis);
            }
            SetParamFloat(AcrParameter.JogJerkSetting(axis), jerk);
        }

        /// <summary>
        /// Each setter checks its own argument, so a negative jerk throws after velocity,
        /// acceleration and deceleration have already been written.
        /// </summary>
        public void SetJogParams(int axis, double absoluteVelocity, double acceleration, double deceleration, double jerk)
        {
            SetJogVelocityAbs(axis, absoluteVelocity);
            SetJogAcceleration(axis, acceleration);
            SetJogDeceleration(axis, deceleration);
            SetJogJerk(axis, jerk);
        }

        public void SetJogDir(int axis, bool isForward)
        {
            // Must use this command, J commands no longer work.
            SetJogDir(axis, isForward ? +1 : -1);
        }

        /// <summary>
        /// Zero clears both flags. For a direction the opposite flag is cleared before the wanted
        /// one is set, so both are never set at once between the two writes.
        /// </summary>
        public void SetJogDir(int axis, int directionSign)
        {
            int forward = AcrBit.JogForward(axis);
            int reverse = AcrBit.JogReverse(axis);
            if (directionSign == 0)
            {
                SetBit(forward, false);
                SetBit(reverse, false);
            }
            else if (directionSign > 0)
            {
                SetBit(reverse, false);
                SetBit(forward, true);
            }
            else
            {
                SetBit(forward, false);
                SetBit(reverse, true);
            }
        }

        public void Jog(int axis, double absoluteVelocity, double acceleration, double deceleration, double jerk, bool isForward)
        {
            SetJogParams(axis, absoluteVelocity, acceleration, deceleration, jerk);
            SetJogDir(axis, isForward);
        }

        /// <summary>
        /// A negative velocity jogs in reverse at its magnitude; zero jogs forward at zero speed.
        /// </summary>
        public void Jog(int axis, double velocity, double acceleration, double deceleration, double jerk)
        {
            if (velocity < 0)
            {
                Jog(axis, -velocity, acceleration, deceleration, jerk, false);
            }
            else
            {
                Jog(axis, velocity, acceleration, deceleration, jerk, true);
            }
        }

        public void JogOff(int axis)
        {
            SetJogDir(axis, 0);
        }

        /// <summary>
        /// Writes deceleration and jerk without the sign checks of the other setters, then clears
        /// both direction flags.
        /// </summary>
        public void JogOff(int axis, double deceleration, double jerk)
        {
            SetParamFloat(AcrParameter.JogDecelerationSetting(axis), deceleration);
            SetParamFloat(AcrParameter.JogJerkSetting(axis), jerk);
            JogOff(axis);
        }
        
        /// <summary>
        /// Sends one line with three assignments separated by colons, using P100 as scratch: P100 =
        /// secondary setpoint - actual position - following error; jog offset += current position -
        /// P100; current position = P100.
        /// </summary>
        public void SyncJogCoordinatesBUGGY(int axis)
        {
            int axisSecondary = AcrParameter.SecondarySetpoint(axis);
            int axisActual = AcrParameter.ActualPosition(axis);
            int axisFollowingErr = AcrParameter.FollowingError(axis);
            int jogOffset = AcrParameter.JogOffset(axis);
            int currentPosition = AcrParameter.CurrentPosition(axis);
            int workingParam = 100;
            // "parking" spot in memory
            // best-effort sync position
            // clear follow error
            {
                string command =
                    String.Format("P{0}=P{1}-P{2}-P{3} : ", workingParam, axisSecondary, axisActual, axisFollowingErr) +
                    String.Format("P{0}=P{1}+P{2}-P{3} :", jogOffset, jogOffset, currentPosition, workingParam) +
                    String.Format("P{0}=P{1}", currentPosition, workingParam);
                WriteLine(command);
            }
        }

        /// <summary>
        /// The controller evaluates actual position divided by the scale factor and uses that as
        /// the jog position.
        /// </summary>
        public void SyncJogCoordinatesForStoppedAxis(int axis)
        {
            int pos = AcrParameter.ActualPosition(axis);
            int scale = AcrParameter.PositionScaleFactor(axis);

            string command =
                String.Format("JOG RES AXIS{0} (P{1}/P{2})", axis, pos, scale);
            WriteLine(command);
        }

        /// <summary>
        /// The position text comes from StringUtil.FormatDoubleStrict; JogInc builds the same kind
        /// of line with INC.
        /// </summary>
        public void JogAbs(int axis, double position)
        {
            string command =
                String.Format("JOG ABS AXIS{0} ({1})", axis, StringUtil.FormatDoubleStrict(position));
            WriteLine(command);
        }

        public void JogInc(int axis, double relPos)
        {
            string command =
                String.Format("JOG INC AXIS{0} ({1})", axis, StringUtil.FormatDoubleStrict(relPos));
            WriteLine(command);
        }

        /// <summary>
        /// An output level of 15.2585 gives 15.2585 / 0.30517 / 100 = 0.5; GetCurrentMilliampsRms
        /// multiplies this fraction by the reference current, so 2000 mA gives 1000 mA.
        /// </summary>
        public double GetOutputLevelAsFractionOfReferenceCurrent(int axis)
        {
            double fractionRms = GetFinalOutputLevel(axis) / 0.30517 / 100.0;
            return fractionRms;
        }

        public double GetCurrentMilliampsRms(int axis, double referenceCurrentMilliamps)
        {
            double fractionRms = GetOutputLevelAsFractionOfReferenceCurrent(axis);
            return fractionRms*referenceCurrentMilliamps;
        }

        /// <summary>
        /// Clears the jog flags, then waits up to two seconds for the jog to stop before disabling
        /// the drive whether or not it has stopped.
        /// </summary>
        public void StopAndDisableDrive(int axis)
        {
            JogOff(axis);  // Let's fully stop first

            Stopwatch sw = Stopwatch.StartNew();
            // The poll has no sleep, so it reads the flag as fast as the channel allows.
            while (sw.ElapsedMilliseconds < 2000)
            {
                if (!GetBit(AcrBit.JogActive(axis)))
                {
                    break;
                }
            }

            SetDriveEnabled(axis, false);  // Hardkill
        }

        /// <summary>
        /// Looks up the drive type from the vendor ID before choosing the reset path.
        /// </summary>
        public void ResetAndEnableDrive(int axis)
        {
            bool isAries = IsAriesEplDrive(axis);
            ResetAndEnableDrive(axis, isAries);
        }

        /// <summary>
        /// Kills are cleared first on both paths. Aries drives are reset only when faulted; other
        /// drives are always reset. The drive is then enabled, which also clears the jog flags.
        /// </summary>
        public void ResetAndEnableDrive(int axis, bool isAries)
        {
            ClearAllKills();
            if (isAries)
            {
                if (IsAriesDriveFaulted(axis))
                {
                    // Position is captured before the reset so it can be written back after the
                    // three-second wait.
                    int actualPositionTicksBeforeReset = GetActualPositionTicks(axis);
                    ResetDrive(axis);
                    System.Threading.Thread.Sleep(3000);

                    // HACK: Control Toolbox does this after resetting the drive, without resetting ticks
                    int scaleFactor = AcrParameter.PositionScaleFactor(axis);
                    // Restores the captured tick count divided by the scale factor parameter on
                    // the controller.
                    WriteLine(String.Format("RES AXIS{0} ({1}/P{2})", axis, actualPositionTicksBeforeReset, scaleFactor));
                }
            }
            else
            {
                ResetDrive(axis);

                // Wait up to a second for bus OK
                Stopwatch sw = Stopwatch.StartNew();
                // Waits up to one second for the reset flag to clear, then enables the drive even
                // if it has not.
                while (sw.ElapsedMilliseconds < 1000)
                {
                    if (IsResetComplete(axis))
                    {
                        break;
                    }
                }
            }
            SetDriveEnabled(axis, true);
        }

        public double GetPositiveSoftwareLimitPpuScaled(int eplAxis)
        {
            return GetParam(AcrParameter.PositiveSoftLimitPosition(eplAxis));
        }

        public double GetNegativeSoftwareLimitPpuScaled(int eplAxis)
        {
            return GetParam(AcrParameter.NegativeSoftLimitPosition(eplAxis));
        }

        public bool IsPositiveSoftwareLimitEnabled(int eplAxis)
        {
            return GetBit(AcrBit.PositiveSoftLimitEnabled(eplAxis));
        }

        public bool IsNegativeSoftwareLimitEnabled(int eplAxis)
        {
            return GetBit(AcrBit.NegativeSoftLimitEnabled(eplAxis));
        }

        public void SetPositiveSoftwareLimitEnabled(int eplAxis, bool enabled)
        {
            SetBit(AcrBit.PositiveSoftLimitEnabled(eplAxis), enabled);
        }

        public void SetNegativeSoftwareLimitEnabled(int eplAxis, bool enabled)
        {
            SetBit(AcrBit.NegativeSoftLimitEnabled(eplAxis), enabled);
        }

        public void SetSoftwareLimitsEnabled(int eplAxis, bool enabled)
        {
            SetPositiveSoftwareLimitEnabled(eplAxis, enabled);
            SetNegativeSoftwareLimitEnabled(eplAxis, enabled);
        }

        public void SetPositiveSoftwareLimitPosition(int eplAxis, double positionPpuScaled)
        {
            SetParamFloat(AcrParameter.PositiveSoftLimitPosition(eplAxis), positionPpuScaled);
        }

        public void SetNegativeSoftwareLimitPosition(int eplAxis, double positionPpuScaled)
        {
            SetParamFloat(AcrParameter.NegativeSoftLimitPosition(eplAxis), positionPpuScaled);
        }

        public void SetSoftwareLimitDeceleration(int eplAxis, double decelScaledUnits)
        {
            SetParamFloat(AcrParameter.SoftLimitDeceleration(eplAxis), decelScaledUnits);
        }

        /// <summary>
        /// Limits are set relative to the scaled position: 10000 ticks with scale factor 1000 is
        /// 10, so offsets -2 and +3 give limits 8 and 13. Both limits are then enabled.
        /// </summary>
        public void SetSoftwareLimitsRelativeToCurrentPosition(
            int eplAxis, 
            double relativeNegativeLimitPpuScaled, 
            double relativePositiveLimitPpuScaled)
        {
            double encoderRaw = GetActualPositionTicks(eplAxis);
            double encoderScalingFactor = GetEncoderScalingFactor(eplAxis);
            
            double encoderScaled = encoderRaw / encoderScalingFactor;

            SetPositiveSoftwareLimitPosition(eplAxis, encoderScaled + relativePositiveLimitPpuScaled);
            SetNegativeSoftwareLimitPosition(eplAxis, encoderScaled + relativeNegativeLimitPpuScaled);
            SetSoftwareLimitsEnabled(eplAxis, true);
        }

        /// <summary>
        /// Shifts both limits by the encoder change: before 10 and after 0 give an offset of -10,
        /// moving limits 8 and 13 to -2 and 3.
        /// </summary>
        public void OffsetSoftwareLimits(
            int eplAxis,
            double encoderValueBeforeResetPpuScaled,
            double encoderValueAfterResetPpuScaled)
        {
            double encoderOffsetPpu = encoderValueAfterResetPpuScaled - encoderValueBeforeResetPpuScaled;
            double negativeSoftLimitPpu = GetNegativeSoftwareLimitPpuScaled(eplAxis);
            double positiveSoftLimitPpu = GetPositiveSoftwareLimitPpuScaled(eplAxis);
            SetNegativeSoftwareLimitPosition(eplAxis, negativeSoftLimitPpu + encoderOffsetPpu);
            SetPositiveSoftwareLimitPosition(eplAxis, positiveSoftLimitPpu + encoderOffsetPpu);
        }

        /// <summary>
        /// Reads all seven flags through one batched request; flags that share a parameter cost a
        /// single read, and each field is looked up by flag number.
        /// </summary>
        public AcrCanNetworkStatus GetCanNetworkStatus()
        {
            var bits = new int[] {
                        AcrBit.StartCanNetwork,
                        AcrBit.ResetCanNetwork,
                        AcrBit.CanNetworkOperational,
                        AcrBit.CanNetworkStartFailed,
                        AcrBit.CanNetworkNodeFailure,
                        AcrBit.CanNetworkStarting,
                        AcrBit.CanNetworkResetting };
            var bitResults = GetBitsByIndex(bits);

            var status = new AcrCanNetworkStatus();
            status.StartCanNetwork = bitResults[AcrBit.StartCanNetwork];
            status.ResetCanNetwork = bitResults[AcrBit.ResetCanNetwork];
            status.CanNetworkOperational = bitResults[AcrBit.CanNetworkOperational];
            status.CanNetworkStartFailed = bitResults[AcrBit.CanNetworkStartFailed];
            status.CanNetworkNodeFailure = bitResults[AcrBit.CanNetworkNodeFailure];
            status.CanNetworkStarting = bitResults[AcrBit.CanNetworkStarting];
            status.CanNetworkResetting = bitResults[AcrBit.CanNetworkResetting];
            return status;
        }
    }
}
