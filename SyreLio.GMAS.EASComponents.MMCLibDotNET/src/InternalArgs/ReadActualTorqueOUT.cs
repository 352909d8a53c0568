/*
 * Decodes the reply to a read-actual-torque request into the value exposed as Position, a status,
 * an error ID and a validity byte. The layout and checks follow the actual-position reply, plus an
 * extra byte read from offset 20 without swap. Sizeof is cached in a static field shared by all
 * instances.
 */
using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadActualTorqueOUT : SwapOutParam
    {
        private struct InnerReadActualTorque
        {
            //float64
            public double Position;//*Position Value*/
            public UInt16 usStatus;/*NML status code value*/
            public Int16 usErrorID;/*NML error code value*/
            
            //byte
            public byte ucValid;/*0 - Invalid, 1 - Valid*/
        }

        private InnerReadActualTorque dataStruct;

        private static Int32 ClassSize = 0;
        public Double Position { get { return dataStruct.Position; } private set { dataStruct.Position = value; } }

        public override ushort Status { get { return dataStruct.usStatus; } protected set { dataStruct.usStatus = value; } }

        public override short ErrorID { get { return dataStruct.usErrorID; } protected set { dataStruct.usErrorID = value; } }

        public byte Valid { get { return dataStruct.ucValid; } private set { dataStruct.ucValid = value; } }
        
        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;
                // A double, two shorts and a byte take 13 bytes, padded to 16 under default
                // sequential layout, so an accepted reply is 24 bytes long with 16 in bytes 2–3.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        
        public ReadActualTorqueOUT()
        {
            dataStruct = new InnerReadActualTorque();
        }


        public override bool DataIn(Int32 length, Byte[] data)
        {
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;

            Double position;
            SwapIn(data, 8, out position);
            Position = position;
            Status = swap(BitConverter.ToUInt16(data, 16));
            ErrorID = swap(BitConverter.ToInt16(data, 18));
            // Valid sits at byte 20, inside the padded payload; bytes 21–23 are ignored.
            Valid = data[20];

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;
            Double position;
            SwapIn(data, 8, out position);
            Position = position;
            // Status and error ID reach the ref arguments only after the length check passes.
            status = Status = swap(BitConverter.ToUInt16(data, 16));
            error = ErrorID = swap(BitConverter.ToInt16(data, 18));
            Valid = data[20];
            return true;
        }
    }
}
