/*
 * Parses the reply to an axis lookup by CAN ID into an axis index, a status and an error ID. The
 * fields live in a private struct whose marshalled size, cached once in a static, is the payload
 * size each DataIn demands. After the checks, the three swapped 16-bit values are read in order.
 * The ref overload also copies status and error to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetAxisByCANID_OUT : SwapOutParam
    {
        private struct InnerGetAxisByCANID
        {
            public UInt16 usAxisIdx;
            public UInt16 usStatus;
            public Int16 usErrorID;
        }
        
        private GetAxisByCANID_OUT.InnerGetAxisByCANID dataStruct;
        
        private static int ClassSize = 0;
        public override ushort Status
        {
            get
            {
                return dataStruct.usStatus;
            }
            protected set
            {
                dataStruct.usStatus = value;
            }
        }
        
        public override short ErrorID
        {
            get
            {
                return dataStruct.usErrorID;
            }
            protected set
            {
                dataStruct.usErrorID = value;
            }
        }
        
        public UInt16 AxisIdx
        {
            get
            {
                return dataStruct.usAxisIdx;
            }
            set
            {
                dataStruct.usAxisIdx = value;
            }
        }

        public override int Sizeof
        {
            get
            {
                if (ClassSize == 0)
                {
                    // Three 16-bit fields marshal to 6 bytes with no padding, so a valid reply is
                    // 14 bytes.
                    ClassSize = Marshal.SizeOf(dataStruct);
                    return ClassSize;
                }
                else
                    return ClassSize;
            }
        }
        
        public GetAxisByCANID_OUT()
        {
            dataStruct = new GetAxisByCANID_OUT.InnerGetAxisByCANID();
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            if (length != Sizeof + 8)
                return false;

            // AxisIdx is at offset 8, Status at 10 and ErrorID at 12, right after the header.
            AxisIdx = swap(BitConverter.ToUInt16(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 10));
            ErrorID = swap(BitConverter.ToInt16(data, 12));

            return true;
        }
        
        /// <summary>
        /// If any check fails, false is returned and neither the fields nor the ref arguments
        /// change.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            if (length != Sizeof + 8)
                return false;

            AxisIdx = swap(BitConverter.ToUInt16(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 10));
            error = ErrorID = swap(BitConverter.ToInt16(data, 12));
            
            return true;
        }
    }
}
