/*
 * Request and reply packets for asking whether the Modbus server is running. The request is a
 * 9-byte packet whose only payload byte comes from _dummy. The reply parser expects a fixed
 * six-byte payload holding the running flag, the status and the error ID. It checks both the
 * header's length field and the total length before reading any field.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ModbusIsServerRunningArgsIN : SwapInParam
    {
        byte _dummy;
        public override ushort CommandID
        {
            get
            {
                return 0x1071;  //MODBUS_FUNCTION_eMB_IS_SERVER_RUNNING
            }
        }

        public short Length
        {
            get
            {
                 // One payload byte after the 8-byte header: 1 + 2 + 2 + 2 + 2 = 9, so the header
                 // reports 1.
                 return 0x01 + sizeof(ushort) + sizeof(ushort) + sizeof(short) + sizeof(ushort);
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
            short length = swap((short)(Length - 8));
            byte[] dataOut = new byte[Length];
            dataOut.Initialize();
            // Only the command ID and length are written in the header; bytes 2-3 and 6-7 stay
            // zero.
            BitConverter.GetBytes(cmdID).CopyTo(dataOut, 0);
            BitConverter.GetBytes(length).CopyTo(dataOut, 4);
            dataOut[offset] = _dummy;
            
            return dataOut;
        }
    }
    internal class ModbusIsServerRunningArgsOUT : SwapOutParam
    {
        ushort _isRunning;
        ushort _status;
        short _errID;
        private static int ClassSize = 0;

        /// <summary>
        /// Read-only to callers; only DataIn sets it, from the first payload word.
        /// </summary>
        public ushort IsRunning
        {
            get { return _isRunning; }
        }

        public override ushort Status
        {
            get { return _status; }
            protected set { _status = value; }
        }
        public override short ErrorID
        {
            get { return _errID; }
            protected set { _errID = value; }
        }
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }
                // Computed from field sizes, not Marshal.SizeOf: 2 + 2 + 2 = 6. A valid reply is
                // therefore 14 bytes with 6 in header bytes 2-3.
                ClassSize = (sizeof(ushort) + sizeof(ushort) + sizeof(ushort));
                return ClassSize;
            }
        }


        public override bool DataIn(int length, byte[] data)
        {

            if (length < 8)
            {
                return false;
            }

            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }
            // Offsets are: running flag at 8, status at 10, error at 12.
            int offset = 8;
            _isRunning = swap(System.BitConverter.ToUInt16(data, offset)); 
            offset += sizeof(ushort);
            _status = swap(BitConverter.ToUInt16(data, offset));
            offset += sizeof(ushort);
            _errID = swap(BitConverter.ToInt16(data, offset));
            offset += sizeof(ushort);
            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
            {
                return false;
            }

            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }
            int offset = 8;
            _isRunning = swap(System.BitConverter.ToUInt16(data, offset));
            offset += sizeof(ushort);
            // One assignment stores status and error in the fields and copies them to the caller.
            // On a rejected packet the ref arguments keep their values.
            status = _status = swap(BitConverter.ToUInt16(data, offset));
            offset += sizeof(ushort);
            error = _errID = swap(BitConverter.ToInt16(data, offset));
            offset += sizeof(ushort);
            return true;
        }
  
        
}
}
