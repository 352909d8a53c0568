/*
 * Request and reply packets for the EtherCAT configuration-mode check. The request has no
 * meaningful payload: PutHeader writes a header for a one-byte payload, and that byte stays zero.
 * The reply parser checks the payload length in header bytes 2-3 and the total length against the
 * marshaled size of its private struct. It then reads the status, the error ID and a one-byte
 * result.
 */
using System;
using System.Runtime.InteropServices;



namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class IsEthercatConfigModeArgsIN : SwapInParam
    {
        private byte dummy = 0;
        public override ushort CommandID { get { return 0x108E; } }
        /// <summary>
        /// 1 + 2 + 2 + 2 + 2 = 9 bytes, the 8-byte header plus one payload byte, so the header
        /// reports 9 - 8 = 1.
        /// </summary>
        public short Length { get { return 0x01 + sizeof (ushort) + sizeof (ushort) + sizeof (short) + sizeof (ushort); } }
        public IsEthercatConfigModeArgsIN()
        {
        }

        
        public override byte[] DataOut()
        {
            var dataOut = new byte[Length];

            // The payload byte at offset 8 keeps its allocated value of zero.
            PutHeader(dataOut, (short) (Length - 8));

            return dataOut;
        }
    }
    internal class IsEthercatConfigModeArgsOUT : SwapOutParam
    {
        private struct InnerReadBoolParametr
        {
            public ushort usStatus;
            public short usErrorID;
            public byte result;
        }

        private InnerReadBoolParametr dataStruct;
        private static int ClassSize = 0;
        public byte Result { get { return dataStruct.result; } private set { dataStruct.result = value; } }
        public override ushort Status { get { return dataStruct.usStatus; } protected set { dataStruct.usStatus = value; } }
        public override short ErrorID { get { return dataStruct.usErrorID; } protected set { dataStruct.usErrorID = value; } }
        public override int Sizeof
        {
            get
            {
                // Marshal.SizeOf pads a ushort, a short and a byte from 5 to 6 bytes. Sizeof is
                // therefore 6, and a valid reply is 14 bytes long.
                if (ClassSize != 0)
                {
                    return ClassSize;
                }
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public IsEthercatConfigModeArgsOUT()
        {
            dataStruct = new InnerReadBoolParametr();
        }

        /// <summary>
        /// Parse args input 
        /// </summary>
        /// <param name="length">length input </param>
        /// <param name="data"> data input </param>
        /// <returns></returns>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
            {
                return false;
            }

            // Both checks must pass: the header field must equal 6 and the total length must be
            // 14. Otherwise DataIn returns false and no field changes.
            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof    ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }

            // Status is at 8, error at 10 and the result byte at 12; the result needs no swap.
            Status = swap(System.BitConverter.ToUInt16(data, 8));
            ErrorID = swap(System.BitConverter.ToInt16(data, 10));
            Result = data[12];

            return true;
        }

        /// <summary>
        /// Parse args input 
        /// </summary>
        /// <param name="length">length input</param>
        /// <param name="data">data input</param>
        /// <param name="error">error</param>
        /// <param name="status">status</param>
        /// <returns></returns>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
            {
                return false;
            }

            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof    ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }

            // Same parse as the two-argument overload, which also copies status and error into the
            // caller's variables. On failure those variables are left as passed in.
            status = Status = swap(System.BitConverter.ToUInt16(data, 8));
            error  = ErrorID = swap(System.BitConverter.ToInt16(data, 10));
            Result = data[12];

            return true;
        }
    }
}
