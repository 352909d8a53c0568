/*
 * Parses the reply to a PDO parameter read into a 64-bit value, a status and an error ID held in a
 * private struct. Each DataIn runs the same three checks, then reads the swapped fields at fixed
 * offsets. The ref overload also writes status and error out to the caller. The expected payload
 * size is the struct's marshalled size, computed once and kept in a static.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GeneralParamPDOReadArgsOUT : SwapOutParam
    {
        private struct InnerGeneralParamPDOReadArgs
        {
            public UInt64 u64Value;
            public UInt16 usStatus;
            public Int16 sError;
        }
        
        private GeneralParamPDOReadArgsOUT.InnerGeneralParamPDOReadArgs dataStruct;

        private static int ClassSize = 0;
        
        public override int Sizeof
        {
            get
            {
                if (ClassSize == 0)
                {
                    // Marshal.SizeOf pads the 8 + 2 + 2 = 12 bytes of fields to 16 because of the
                    // UInt64's alignment, so Sizeof is 16 and a valid reply is 24 bytes.
                    ClassSize = Marshal.SizeOf(dataStruct);
                    return ClassSize;
                }
                else
                    return ClassSize;
            }
        }

        public UInt64 Value
        {
            get
            {
                return dataStruct.u64Value;
            }
            set
            {
                dataStruct.u64Value = value;
            }
        }
        
        public override UInt16 Status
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
        
        public override Int16 ErrorID
        {
            get
            {
                return dataStruct.sError;
            }
            protected set
            {
                dataStruct.sError = value;
            }
        }

        public GeneralParamPDOReadArgsOUT()
        {
            dataStruct = new GeneralParamPDOReadArgsOUT.InnerGeneralParamPDOReadArgs();
        }

        public override bool DataIn(int length, byte[] data)
        {
            // This check comes first so that a frame shorter than the header is rejected before
            // bytes 2-3 are read.
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            if (length != Sizeof + 8)
                return false;

            int i = 8;
            Value = swap(BitConverter.ToUInt64(data, i));
            i += 8;
            Status = swap(BitConverter.ToUInt16(data, i));
            i += 2;
            // Value occupies offsets 8-15, Status 16-17 and ErrorID 18-19; the last four bytes of
            // the frame are not read.
            ErrorID = swap(BitConverter.ToInt16(data, i));

            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            if (length != Sizeof + 8)
                return false;

            int i = 8;
            Value = swap(BitConverter.ToUInt64(data, i));
            i += 8;
            status = Status = swap(BitConverter.ToUInt16(data, i));
            i += 2;
            error = ErrorID = swap(BitConverter.ToInt16(data, i));

            return true;
        }
    }
}
