/*
 * Parses the reply to the notification-insert command into a function-block handle, a status and
 * an error ID. DataIn first checks the packet against the marshaled size of the private struct,
 * which is cached in a static, and only then reads the fields. The overload with ref parameters
 * reuses that parse and copies status and error out on success.
 */
using System;
using System.Runtime.InteropServices;



namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class InsertNotificationFbArgsOut : SwapOutParam
    {
        protected InsertNotificationFbOutStruct DataStruct;
        static int classSize = 0;
        protected struct InsertNotificationFbOutStruct
        {
            public uint FBHandle;
            public ushort CmdStatus;
            public short ErrorID;
        }
        public uint FBHandle
        {
            get { return DataStruct.FBHandle; }
            protected set { DataStruct.FBHandle = value; }
        }

        public override ushort Status
        {
            get { return DataStruct.CmdStatus; }
            protected set { DataStruct.CmdStatus = value; }
        }

        public override short ErrorID
        {
            get { return DataStruct.ErrorID; }
            protected set { DataStruct.ErrorID = value; }
        }

        /// <summary>
        /// Marshal.SizeOf of a uint, a ushort and a short is 8. Sizeof is therefore 8, and a valid
        /// reply is 16 bytes long.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (classSize == 0)
                {
                    classSize = Marshal.SizeOf(DataStruct);
                }
                return classSize;
            }
        }

        public int SizeofWithHeader { get { return Sizeof + 8; } }
        public InsertNotificationFbArgsOut()
        {
            DataStruct = new InsertNotificationFbOutStruct();
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
            {
                return false;
            }

            // Header bytes 2-3 hold the payload length, and both it and the total length must
            // match exactly. A 16-byte packet with 8 in that field passes; anything else returns
            // false without touching the fields.
            int curOffset = 2;
            var receivedLength = swap(BitConverter.ToUInt16(data, curOffset));
            if (receivedLength != (ushort)Sizeof ||
                length != (SizeofWithHeader))
            {
                return false;
            }

            // Payload order matches the struct: handle at 8, status at 12, error at 14.
            curOffset = 8;
            FBHandle = swap(BitConverter.ToUInt32(data, curOffset));
            curOffset = 12;
            Status = swap(BitConverter.ToUInt16(data, curOffset));
            curOffset = 14;
            ErrorID = swap(BitConverter.ToInt16(data, curOffset));
            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            var toReturn = DataIn(length, data);
            // The ref arguments keep their incoming values when parsing fails.
            if (toReturn)
            {
                error = ErrorID;
                status = Status;
            }
            return toReturn;
        }
    }
}
