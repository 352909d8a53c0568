/*
 * Decodes the reply to a group boolean-parameter read: a 32-bit value followed by status and error
 * ID. Sizeof is taken once from the marshalled struct and fixes the only reply size that DataIn
 * accepts. The fields are then read in sequence with a running offset. The overload with ref
 * parameters also returns status and error to its caller.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GroupReadBoolParametrArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The struct marshals to 8 bytes (4 + 2 + 2) with no padding, so a valid reply is 8 bytes
        /// plus the header.
        /// </summary>
        private struct GroupInnerReadBoolParametr
        {
            public UInt32 uiValue;
            public UInt16 usStatus;
            public Int16 sErrorID;
        }

        private GroupInnerReadBoolParametr dataStruct;

        /// <summary>
        /// This static caches Sizeof for all instances. Zero means Marshal.SizeOf has not been
        /// called yet.
        /// </summary>
        private static int ClassSize = 0;
        public override int Sizeof {
            get {
                if (GroupReadBoolParametrArgsOUT.ClassSize != 0) {
                    return GroupReadBoolParametrArgsOUT.ClassSize;
                }
                GroupReadBoolParametrArgsOUT.ClassSize = Marshal.SizeOf(this.dataStruct);
                return GroupReadBoolParametrArgsOUT.ClassSize;
            }
        }

        /// <summary>
        /// This is the raw 32-bit value as received. No conversion to bool happens here.
        /// </summary>
        public UInt32 Value {
            get {
                return this.dataStruct.uiValue;
            }
            private set {
                this.dataStruct.uiValue = value;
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
        


        public GroupReadBoolParametrArgsOUT() {
            this.dataStruct = new GroupInnerReadBoolParametr();
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < MMC_HEADER_LEN)
                return false;
            // This rejects a reply whose size field at bytes 2-3, or whose total length, differs
            // from the expected size. Nothing is assigned on a false return. data must hold at
            // least length bytes.
            if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
                return false;
            // The offset advances by each field's size. The reads must therefore keep the struct
            // order: value, status, error.
            int offset = MMC_HEADER_LEN;
            UInt32 tmpVal;
            tmpVal = this.swap(BitConverter.ToUInt32(data, offset));
            offset += sizeof(UInt32);
            this.Value = tmpVal;
            this.Status = this.swap(BitConverter.ToUInt16(data, offset));
            offset += sizeof(UInt16);
            this.ErrorID = this.swap(BitConverter.ToInt16(data, offset));
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        int offset = MMC_HEADER_LEN;
        UInt32 tmpVal;
        tmpVal = this.swap(BitConverter.ToUInt32(data, offset));
        offset += sizeof(UInt32);
        this.Value = tmpVal;
        UInt16 tmpVal1=this.Status = this.swap(BitConverter.ToUInt16(data, offset));
        status = tmpVal1;
        offset += sizeof(UInt16);
        // Status and error are both stored on this object and copied out through the ref
        // parameters.
        Int16 tmpVal2=this.ErrorID = this.swap(BitConverter.ToInt16(data, offset));
        error = tmpVal2;
            return true;
        }
    }
}
