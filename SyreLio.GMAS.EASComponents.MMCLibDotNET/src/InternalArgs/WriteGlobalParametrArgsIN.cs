using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteGlobalParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// With the double's 8-byte alignment, Marshal.SizeOf gives 24 bytes (17 bytes of fields
        /// plus padding), so Length is 32.
        /// </summary>
        private struct WriteGlobalParametrArgs
        {
            public double Value;                //[in] the value to write
            public uint ParameterNumber;		//[in] the GMAS parameter to write
            public int ParameterArrIndex;		//[in] the GMAS parameter array index (if applicable)
            public byte Enable;					//[in] Enable new help actions: 0 - Do not intialize the AccelSoftLimit, DecelSoftLimit, FastStopDecel, "Recorder Source" 1 - Initilaize the following parameters after writting the desired new value:1. Accel Soft Limit (2228) 2. Decel Soft Limit (2229) 3. Fast Stop Decel (2230) 4. Recorder Source (1283)
        };

        WriteGlobalParametrArgs dataStruct;

        public override UInt16 CommandID
        {
            get { return 4140; }
        }
        public Int16 Length
        {
            get { return (short)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }
        public double Value 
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

        public WriteGlobalParametrArgsIN()
        {
            dataStruct = new WriteGlobalParametrArgs();
        }
        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(Length - 8));
            UInt64 valueTmp;
            // The double's raw bytes are reinterpreted and byte-swapped as a 64-bit integer, so
            // the bit pattern reaches the wire in network order unchanged.
            SwapIn(BitConverter.GetBytes(Value), 0, out valueTmp);

            UInt32 paramNumTmp = swap(ParameterNumber);
            Int32 paramArrIndexTmp = swap(ParameterArrIndex);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            // Bytes 6 and 7 are not written here and stay zero.
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));

            int offset = 8;
            Array.Copy(BitConverter.GetBytes(valueTmp), 0, Bin, offset, sizeof(UInt64));
            offset += sizeof(UInt64);
            Array.Copy(BitConverter.GetBytes(paramNumTmp), 0, Bin, offset, sizeof(UInt32));
            offset += sizeof(UInt32);
            Array.Copy(BitConverter.GetBytes(paramArrIndexTmp), 0, Bin, offset, sizeof(Int32));
            offset += sizeof(Int32);
            // Enable is at offset 24. Bytes 25 to 31 stay zero.
            Bin[offset] = Enable;

            return Bin;
        }

    }
}
