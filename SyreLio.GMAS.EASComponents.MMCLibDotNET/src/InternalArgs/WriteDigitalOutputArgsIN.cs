/*
 * Builds the request for command 8241, which writes a one-byte value to a digital output. After
 * the 8-byte header come the output number, then the Enable and Value bytes. Length comes from
 * Marshal.SizeOf of the private struct.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteDigitalOutputArgsIN : SwapInParam
    {
        /// <summary>
        /// Enable precedes Value both in this struct and in the frame DataOut builds.
        /// </summary>
        private struct WriteDigitalOutputArgs
        {
            public int OutputNumber;		//[in] Output number (index)
            public byte Enable;				//[in] Set board output to 0=false, 1=true
            public byte Value;				//[in] The value to write

        };

        WriteDigitalOutputArgs dataStruct;

        public override UInt16 CommandID
        {
            get { return 8241; }
        }
        public Int16 Length
        {
            // 4 + 1 + 1 = 6 bytes, padded to 8 by 4-byte alignment. So Length is 16 and the
            // header's payload length is 8.
            get { return (short)(System.Runtime.InteropServices.Marshal.SizeOf(dataStruct) + 8); }
        }
        public int OutputNumber
        {
            get { return dataStruct.OutputNumber; }
            set { dataStruct.OutputNumber = value; }
        }
        public byte Value
        {
            get { return dataStruct.Value; }
            set { dataStruct.Value = value; }
        }
        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        public WriteDigitalOutputArgsIN()
        {
            dataStruct = new WriteDigitalOutputArgs();
        }

        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);

            Int32 outputNumberTmp = swap(OutputNumber);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));

            // Output number occupies offsets 8 to 11, Enable 12 and Value 13, and bytes 14 and 15
            // stay zero. The byte fields need no swapping.
            Array.Copy(BitConverter.GetBytes(outputNumberTmp), 0, Bin, 8, sizeof(Int32));
            Bin[12] = Enable;
            Bin[13] = Value;

            return Bin;
        }
    }
}
