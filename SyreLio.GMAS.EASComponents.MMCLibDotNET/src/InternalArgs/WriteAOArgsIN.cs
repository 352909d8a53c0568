using System;
using System.Linq;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteAOArgsIN : SwapInParam
    {
        Int16 _value;	//type of word, value
        byte _index;//type of byte, corresponds to the AOUT index, the Analog output device number. For single exis AOUT. The value by default is 0


        public override UInt16 CommandID
        {
            get
            {
                return 8366;
            }
        }
        public Int16 Length
        {
            // The 8 header bytes are followed by a 4-byte payload: Value (2), Index (1), and one
            // zero byte.
            get { return 12; }
        }

        public Int16 Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// Convert the data from the in args to a byte[]
        /// </summary>
        /// <returns>array of bytes contains the IN args data</returns>
        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(CommandID);
            // The payload length field is 4.
            Int16 _lenTmp = swap((Int16)(Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);
            Int16 _valueTmp = swap(Value);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_valueTmp), 0, Bin, 8, sizeof(Int16));
            // Index is a single byte and is not swapped. Byte 11 stays zero.
            Bin[10] = _index;
            return Bin;
        }
    }
}
