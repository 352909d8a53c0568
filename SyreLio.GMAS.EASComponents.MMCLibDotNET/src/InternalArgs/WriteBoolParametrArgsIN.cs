/*
 * Builds the request for command 8237, which writes a boolean-style value to a parameter. Behind
 * the 8-byte header come the value, parameter number and array index as 32-bit fields, plus an
 * Enable byte. The frame size comes from Marshal.SizeOf of the private struct, which pads its 13
 * bytes of fields to 16, so the frame is 24 bytes.
 */
using System.Text;
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteBoolParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// The struct only stores the values and supplies the size. DataOut writes each field by
        /// hand at fixed offsets, independent of how the struct itself would be marshaled.
        /// </summary>
        private struct WriteBoolParametrArgs
        {
            public int Value;					//[in] the value to write
            public uint ParameterNumber;		//[in] the GMAS parameter to write
            public int ParameterArrIndex;		//[in] the GMAS parameter array index (if applicable)
            public byte Enable;					//[in] Set board output to 0=false, 1=true
        };

        WriteBoolParametrArgs dataStruct;

        public override UInt16 CommandID
        {
            get { return 8237; }
        }
        public Int16 Length
        {
            // Marshal.SizeOf gives 16 (4 + 4 + 4 + 1, rounded up to 4-byte alignment). So Length
            // is 24 and the header's payload length is 16.
            get { return (short)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }
        public int Value 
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

        public WriteBoolParametrArgsIN()
        {
            dataStruct = new WriteBoolParametrArgs();
        }

        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);

            Int32 valueTmp = swap(this.Value);
            UInt32 paramNumTmp = swap(this.ParameterNumber);
            Int32 paramArrIndexTmp = swap(this.ParameterArrIndex);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));
            
            // Value is at offset 8, parameter number at 12, index at 16 and Enable at 20. Bytes 21
            // to 23 stay zero.
            Array.Copy(BitConverter.GetBytes(valueTmp), 0, Bin, 8, sizeof(Int32));
            Array.Copy(BitConverter.GetBytes(paramNumTmp), 0, Bin, 12, sizeof(UInt32));
            Array.Copy(BitConverter.GetBytes(paramArrIndexTmp), 0, Bin, 16, sizeof(Int32));
            Bin[20] = Enable;

            return Bin;
        }

    }
}
