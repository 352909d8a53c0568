/*
 * Decodes the reply to a group numeric-parameter read: a double value followed by status and error
 * ID. After checking the reply size against Sizeof, DataIn reads the value through SwapIn at the
 * start of the payload. It reads the two 16-bit codes at fixed offsets. The ref overload also
 * copies status and error to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GroupReadParametrArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The fields add up to 8 + 2 + 2 = 12 bytes. Padding to a multiple of the double's 8-byte
        /// alignment makes the struct 16 bytes, so a valid reply carries 16 payload bytes.
        /// </summary>
        private struct GroupInnerReadParametr
        {
            public Double dbValue;
            public UInt16 usStatus;
            public Int16 sErrorID;
        }

        private GroupInnerReadParametr dataStruct;

        private static int ClassSize = 0;
        public override int Sizeof {
            get {
                if (GroupReadParametrArgsOUT.ClassSize != 0) {
                    return GroupReadParametrArgsOUT.ClassSize;
                }
                GroupReadParametrArgsOUT.ClassSize = Marshal.SizeOf(this.dataStruct);
                return GroupReadParametrArgsOUT.ClassSize;
            }
        }

        public Double Value {
            get {
                return this.dataStruct.dbValue;
            }
            private set {
                this.dataStruct.dbValue = value;
            }
        }

        public override UInt16 Status {
            get {
                return this.dataStruct.usStatus;
            }
            protected set {
            this.dataStruct.usStatus = value;
            }
        }
        public override Int16 ErrorID {
            get {
                return this.dataStruct.sErrorID;
            }
            protected set {
                this.dataStruct.sErrorID = value;
            }
        }
        


        public GroupReadParametrArgsOUT() {
            this.dataStruct = new GroupInnerReadParametr();
        }

        public override bool DataIn(int length, byte[] data)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        // The reply size at bytes 2-3 and the caller's length must both match Sizeof. On a
        // mismatch it returns false with nothing assigned.
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        Double tmpVal;
        // The double is read through SwapIn rather than BitConverter directly.
        SwapIn(data, MMC_HEADER_LEN, out tmpVal);
        this.Value = tmpVal;
        // Status at byte 16 and error ID at byte 18 follow the value when the payload starts at
        // byte 8. Bytes 20-23 are padding and are not read.
        this.Status = this.swap(BitConverter.ToUInt16(data, 16));
        this.ErrorID = this.swap(BitConverter.ToInt16(data, 18));
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        Double tmpVal;
        SwapIn(data, MMC_HEADER_LEN, out tmpVal);
        this.Value = tmpVal;
        UInt16 tmpVal1=this.Status = this.swap(BitConverter.ToUInt16(data, 16));
        status = tmpVal1;
        Int16 tmpVal2=this.ErrorID = this.swap(BitConverter.ToInt16(data, 18));
        error = tmpVal2;
            return true;
        }
    }
}
