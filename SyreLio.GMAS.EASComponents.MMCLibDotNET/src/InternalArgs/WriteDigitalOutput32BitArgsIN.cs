/*
 * Builds the request for command 8241, which writes a 32-bit value to a digital output. After the
 * 8-byte header come the output number, the value and an Enable byte. Length comes from
 * Marshal.SizeOf of the private struct rather than a constant, so it follows the struct's padded
 * size.
 */
using System;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteDigitalOutput32BitArgsIN : SwapInParam
    {
        private struct WriteDigitalOutput32BitArgs
        {
            public int OutputNumber;		//[in] 32 bit Output number (index)
            public uint Value;				//[in] the value to write
            public byte Enable;				//[in] Set board output to 0=false, 1=true
        };

        WriteDigitalOutput32BitArgs dataStruct;
        public override UInt16 CommandID
        {
            get { return 8241; }
        }
        public Int16 Length
        {
            // 4 + 4 + 1 = 9 bytes, padded to 12 by 4-byte alignment. So Length is 20 and the
            // header's payload length is 12.
            get { return (short)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }
        public int OutputNumber
        {
            get { return dataStruct.OutputNumber; }
            set { dataStruct.OutputNumber = value; }
        }
        public uint Value
        {
            get { return dataStruct.Value; }
            set { dataStruct.Value = value; }
        }
        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        public WriteDigitalOutput32BitArgsIN()
        {
            dataStruct = new WriteDigitalOutput32BitArgs();
        }

        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);

            Int32 outputNumberTmp = swap(OutputNumber);
            UInt32 valueTmp = swap(Value);


            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));

            // Output number is at offset 8, value at 12 and Enable at 16. Bytes 17 to 19 stay zero
            // as padding.
            Array.Copy(BitConverter.GetBytes(outputNumberTmp), 0, Bin, 8, sizeof(Int32));
            Array.Copy(BitConverter.GetBytes(valueTmp), 0, Bin, 12, sizeof(UInt32));
            Bin[16] = Enable;


            return Bin;
        }
    }
}
