/*
 * Builds the request for command 4141, which writes a boolean-style global parameter. After the
 * 8-byte header come the value, parameter number and array index as 32-bit fields, plus an Enable
 * byte. The layout matches WriteBoolParametrArgsIN, except that Value is unsigned here.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteGlobalBoolParametrArgsIN : SwapInParam
    {
        private struct WriteGlobalBoolParametrArgs
        {
            public uint Value;					//[in] the value to write
            public uint ParameterNumber;		//[in] the GMAS parameter to write
            public int ParameterArrIndex;		//[in] The GMAS parameter array index (if applicable). The default ParameterIndex value should be 0.
            public byte Enable;					//[in] Is the Boolean parameter value 1=true or not 0=false.
        };

        WriteGlobalBoolParametrArgs dataStruct;

        public override UInt16 CommandID
        {
            get { return 4141; }
        }
        public Int16 Length
        {
            // 4 + 4 + 4 + 1 = 13 bytes, padded to 16 by Marshal.SizeOf. So the frame is 24 bytes
            // and the header's payload length is 16.
            get { return (short)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }
        public uint Value 
        {
            get { return dataStruct.Value; } 
            set { dataStruct.Value = value; } 
        }
        public uint ParameterNumber 
        {
            get { return dataStruct.ParameterNumber; } 
            set { dataStruct.ParameterNumber = value; } 
        }
        public int ParameterArrIndex 
        { 
            get { return dataStruct.ParameterArrIndex; } 
            set { dataStruct.ParameterArrIndex = value; } 
        }
        public byte Enable 
        { 
            get { return dataStruct.Enable; } 
            set { dataStruct.Enable = value; } 
        }

        public WriteGlobalBoolParametrArgsIN()
        {
            dataStruct = new WriteGlobalBoolParametrArgs();
        }
        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(Length - 8));
            // The axis reference goes into bytes 6 and 7 of the header.
            UInt16 _axisRefTmp = swap(AxisReference);

            UInt32 valueTmp = swap(this.Value);
            UInt32 paramNumTmp = swap(ParameterNumber);
            Int32 paramArrIndexTmp = swap(ParameterArrIndex);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));

            // Value is at offset 8, parameter number at 12, index at 16 and Enable at 20. Bytes 21
            // to 23 stay zero.
            Array.Copy(BitConverter.GetBytes(valueTmp), 0, Bin, 8, sizeof(UInt32));
            Array.Copy(BitConverter.GetBytes(paramNumTmp), 0, Bin, 12, sizeof(UInt32));
            Array.Copy(BitConverter.GetBytes(paramArrIndexTmp), 0, Bin, 16, sizeof(Int32));
            Bin[20] = Enable;

            return Bin;
        }

    }
}
