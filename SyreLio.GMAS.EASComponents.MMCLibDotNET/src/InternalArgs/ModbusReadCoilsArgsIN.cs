using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// This class has members for reading coils modbus
    /// by InterM_Cmd API
    /// </summary>
    internal class ModbusReadCoilsArgsIN : SwapInParam
    {
        /// <summary>
        /// Command 0x1072 reads Modbus coils. The body holds two 4-byte values after the header, 16
        /// bytes in total.
        /// </summary>
        private int _startRef;
        private int _refCount;

        /// <summary>
        /// coil reference interpereted as signed 32 bit mumber
        /// </summary>
        public int StartRef { get { return _startRef; } set { _startRef = value; } }
        /// <summary>
        /// Quantity of the coil involved in this call
        /// </summary>
        public int RefCount { get { return _refCount; } set { _refCount = value; } }
        public override ushort CommandID
        {
            get
            {
                return 0x1072;      // MODBUS_FUNCTION_eMB_READ_COILS
            }
        }

        public short Length
        {
            get
            {
                    return (sizeof(ushort) + sizeof(ushort) + sizeof(short) + sizeof(ushort) + (2 * sizeof(int)));
            }
        }
        /// <summary>
        /// Gets struct with formetted data and converts it to array of bytes
        /// </summary>
        /// <returns></returns>      
        public override byte[] DataOut()
        {
            int offset = 8;
            ushort cmdID = swap(CommandID);
            // Both ints are byte-swapped before being written, and the header length excludes the
            // 8 header bytes, giving a value of 8.
            short  Len   = swap((short)(Length - 8));
            int startref = swap(StartRef);
            int refCount = swap(RefCount);
            byte[] dataOut = new byte[Length];
            dataOut.Initialize();
            BitConverter.GetBytes(cmdID).CopyTo(dataOut, 0);
            BitConverter.GetBytes(Len).CopyTo(dataOut, 4);
            BitConverter.GetBytes(startref).CopyTo(dataOut, offset);
            offset += sizeof(int);
            BitConverter.GetBytes(refCount).CopyTo(dataOut, offset);


            return dataOut;
        }
    }
}
