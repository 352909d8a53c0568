/*
 * Decodes the reply to a read-actual-position request into a position, a status and an error ID.
 * Sizeof is the marshalled size of the private struct, cached in a static field shared by all
 * instances. Both DataIn overloads accept only a reply of exactly that payload plus the 8-byte
 * header. The position is read by SwapIn from the base class, while status and error ID go through
 * swap.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadActualPositionOUT : SwapOutParam
    {
        private struct InnerReadActualPosition
        {
            //float64
            public double Position;//*Position Value*/
            public UInt16 usStatus;/*NML status code value*/
            public Int16 usErrorID;/*NML error code value*/
        }
        private static Int32 ClassSize = 0;
        private InnerReadActualPosition dataStruct;
        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;
                // Default sequential layout pads a double and two shorts from 12 to 16 bytes, so a
                // valid reply has 16 in bytes 2–3 and is 24 bytes long.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        public Double Position { get { return dataStruct.Position; } private set { dataStruct.Position = value; } }

        public override ushort Status { get { return dataStruct.usStatus; } protected set { dataStruct.usStatus = value; } }

        public override short ErrorID { get { return dataStruct.usErrorID; } protected set { dataStruct.usErrorID = value; } }

        public ReadActualPositionOUT()
        {
            dataStruct = new InnerReadActualPosition();
        }

        public override bool DataIn(Int32 length, Byte[] data)
        {
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;

            Double position;
            // Position occupies 8–15, status 16–17 and error ID 18–19; bytes 20–23 are padding and
            // are not read.
            SwapIn(data, 8, out position);
            Position = position;
            Status = swap(BitConverter.ToUInt16(data, 16));
            ErrorID = swap(BitConverter.ToInt16(data, 18));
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
            // Status and error ID are stored and copied to the ref arguments in one step; on
            // failure the ref arguments are untouched.
            status = Status = swap(BitConverter.ToUInt16(data, 16));
            error = ErrorID = swap(BitConverter.ToInt16(data, 18));
            return true;
        }
    }
}
